using System;
using System.IO;
using Microsoft.Win32;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// Shared test plumbing: a fresh working folder (the Startup folder is "" under Mono, so
	// shortcuts land in the current folder), the driver helper stand-in's call record and
	// registry clean-up.
	public static class TestEnv
	{
		public static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), "voicemorph-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Directory.SetCurrentDirectory(dir);
			Environment.SetEnvironmentVariable("MORPH_DRIVER_LOG", Path.Combine(dir, "driver.log"));
			return dir;
		}

		public static string DriverLog()
		{
			string log = Environment.GetEnvironmentVariable("MORPH_DRIVER_LOG");
			return File.Exists(log) ? File.ReadAllText(log) : "";
		}

		public static void DeleteKey(RegistryKey root, string path)
		{
			try { root.DeleteSubKeyTree(path); } catch (ArgumentException) { }
		}

		public static string BinFile(string name)
		{
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
		}
	}
}
