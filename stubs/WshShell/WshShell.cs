// Stand-in for the Windows Script Host shortcut maker (COM class IWshRuntimeLibrary.WshShell),
// which Linux does not have. CreateShortcut returns a shortcut object implementing IWshShortcut;
// its Save writes a small text shortcut file at FullName holding the target and the icon:
// "TargetPath=<path>" and "IconLocation=<path,index>", one per line.
using System.IO;

namespace IWshRuntimeLibrary
{
	public class WshShell
	{
		public object CreateShortcut(string PathLink)
		{
			return new WshShortcut(Path.GetFullPath(PathLink));
		}
	}

	class WshShortcut : IWshShortcut
	{
		readonly string fullName;

		public WshShortcut(string fullName)
		{
			this.fullName = fullName;
		}

		public string FullName { get { return fullName; } }

		public string IconLocation { get; set; }

		public string TargetPath { get; set; }

		public void Save()
		{
			File.WriteAllLines(fullName, new[] { "TargetPath=" + TargetPath, "IconLocation=" + IconLocation });
		}
	}
}
