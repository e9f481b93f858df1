namespace A
{
	/// <summary>
	/// One sound in the wave cache: its file name, its samples without the wave header, and the
	/// length of the whole stream it was read from.
	/// </summary>
	public class WaveCacheEntry
	{
		private string fileName;
		private byte[] data;
		private int length;

		public WaveCacheEntry(string fileName, byte[] data, int length)
		{
			this.fileName = fileName;
			this.data = data;
			this.length = length;
		}

		public string FileName
		{
			get { return fileName; }
		}

		public byte[] Data
		{
			get { return data; }
		}

		public int Length
		{
			get { return length; }
		}
	}

	/// <summary>
	/// A sound effect: its cache id, its name, and the archive and entry that hold it.
	/// </summary>
	public class SoundItem
	{
		private System.Guid id;
		private string name;
		private string entry;
		private string archive;

		public SoundItem(System.Guid id, string name, string archive, string entry)
		{
			this.id = id;
			this.name = name;
			this.archive = archive;
			this.entry = entry;
		}

		public System.Guid Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Entry
		{
			get { return entry; }
		}

		public string Archive
		{
			get { return archive; }
		}

		public override string ToString()
		{
			return name;
		}
	}
}
