using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace A
{
	/// <summary>
	/// A zip archive of program data. A bare name is looked up as given, then beside the program,
	/// each with and without ".zip". An archive that cannot be found reads as empty.
	/// </summary>
	public class DataArchive
	{
		private string name;
		private string path;

		public DataArchive(string name)
		{
			this.name = name;
			for (int i = 0; i < 2 && name.Length > 0 && this.path == null; i++)
			{
				string candidate = i == 0 ? name : name + ".zip";
				string beside = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, candidate);
				if (File.Exists(candidate))
					this.path = candidate;
				else if (File.Exists(beside))
					this.path = beside;
			}
		}

		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// The entry's contents, or null when the archive has no such entry.
		/// </summary>
		public MemoryStream GetStream(string entryName)
		{
			if (path == null || entryName == null)
				return null;
			using (ZipArchive archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
			{
				foreach (ZipArchiveEntry entry in archive.Entries)
				{
					if (String.Compare(entry.FullName, entryName.Replace('\\', '/'), true) == 0)
					{
						MemoryStream stream = new MemoryStream();
						using (Stream data = entry.Open())
							data.CopyTo(stream);
						stream.Seek(0, SeekOrigin.Begin);
						return stream;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// The names of the entries that match a pattern with * and ? wildcards.
		/// </summary>
		public string[] GetFileNames(string pattern)
		{
			ArrayList names = new ArrayList();
			if (path != null)
			{
				Regex match = new Regex("^" + Regex.Escape(pattern.Replace('\\', '/')).Replace("\\*", ".*").Replace("\\?", ".") + "$", RegexOptions.IgnoreCase);
				using (ZipArchive archive = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read))
				{
					foreach (ZipArchiveEntry entry in archive.Entries)
					{
						if (entry.Name.Length > 0 && match.IsMatch(entry.FullName))
							names.Add(entry.FullName);
					}
				}
			}
			return (string[])names.ToArray(typeof(string));
		}

		public bool Contains(string entryName)
		{
			MemoryStream stream = GetStream(entryName);
			if (stream != null)
				stream.Close();
			return stream != null;
		}
	}
}
