/*
 * Runs each uninstaller assembly through the installer host in a fresh folder, then checks from
 * the driver helper's call log and the LocalMachine registry whether the audio driver was removed.
 * Run holds the shared path: it seeds files, runs the uninstall, checks which files went away and
 * returns the log. Keys under UpgradeCodes and the reference count under InstallInfo decide
 * whether the driver stays.
 */
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	// The uninstallers run through the example host's Uninstall, as the installer host runs them.
	public class UninstallTests
	{
		const string UpgradeCodes = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes";
		const string InstallInfo = @"SOFTWARE\ZalriDor\InstallInfo";

		/// <summary>
		/// part picks the uninstaller by file-name prefix; extra arguments follow "IsJr=" plus
		/// isJr.
		/// </summary>
		static string Run(string part, string isJr, params string[] more)
		{
			string dir = TestEnv.NewFolder();
			string bin = TestEnv.BinFile("");
			// Both install-state files are seeded empty and must be gone afterwards, whatever isJr
			// is.
			File.WriteAllText(Path.Combine(bin, "MorphJRDriverInstallClass.InstallState"), "");
			File.WriteAllText(Path.Combine(bin, "MorphDriverInstallClass.InstallState"), "");
			// The shortcuts go in the current folder, which NewFolder has just set.
			File.WriteAllText("MorphVOX.lnk", "");
			File.WriteAllText("MorphVOXJr.lnk", "");
			InstallerHost.Program.Run("uninstall", TestEnv.BinFile(part + "_ZalriDorMorphDriverUninstall2.dll"), new[] { "IsJr=" + isJr }.Concat(more).ToArray());
			Assert.False(File.Exists(Path.Combine(bin, "MorphJRDriverInstallClass.InstallState")));
			Assert.False(File.Exists(Path.Combine(bin, "MorphDriverInstallClass.InstallState")));
			// With IsJr=1 only MorphVOXJr.lnk is removed; with any other value only MorphVOX.lnk
			// is.
			Assert.Equal(isJr != "1", File.Exists("MorphVOXJr.lnk"));
			Assert.Equal(isJr == "1", File.Exists("MorphVOX.lnk"));
			return TestEnv.DriverLog();
		}

		[Theory]
		[InlineData("001")]
		[InlineData("002")]
		public void UninstallRemovesStateShortcutAndDriver(string part)
		{
			// Clearing UpgradeCodes leaves no registered product code to keep the driver.
			TestEnv.DeleteKey(Registry.LocalMachine, UpgradeCodes);
			string log = Run(part, "1");
			Assert.Contains("UninstallDriver", log);
			Assert.Contains("ScreamingBAudio.inf *ScreamingBAudio", log);
			// A manual uninstall: assemblypath without a folder falls back to the uninstaller's own folder.
			Assert.Contains(TestEnv.BinFile("ScreamingBAudio.inf"), Run(part, "1", "assemblypath=manual.dll"));
		}

		[Theory]
		[InlineData("001", "1", "036808B1A8D4B284D9E1FE45F2E725EE")]
		[InlineData("002", "0", "B9C5AD61D6B2E7B4C90C4D77E0DD2A62")]
		public void UpgradeCodeKeyKeepsTheDriver(string part, string isJr, string code)
		{
			TestEnv.DeleteKey(Registry.LocalMachine, UpgradeCodes);
			// An empty subkey named by the code is enough to keep the driver.
			Registry.LocalMachine.CreateSubKey(UpgradeCodes + "\\" + code).Close();
			try
			{
				Assert.DoesNotContain("UninstallDriver", Run(part, isJr));
			}
			finally
			{
				TestEnv.DeleteKey(Registry.LocalMachine, UpgradeCodes);
			}
		}

		[Fact]
		public void DriverReferenceCountIsDecrementedOrDeleted()
		{
			TestEnv.DeleteKey(Registry.LocalMachine, UpgradeCodes);
			// A count of 3 drops to 2 and keeps the driver; a count of 1 removes the driver and
			// deletes the value.
			using (RegistryKey info = Registry.LocalMachine.CreateSubKey(InstallInfo))
				info.SetValue("AudioDriverRefCnt", 3);
			Assert.DoesNotContain("UninstallDriver", Run("002", "1"));
			using (RegistryKey info = Registry.LocalMachine.OpenSubKey(InstallInfo, true))
			{
				Assert.Equal(2, info.GetValue("AudioDriverRefCnt"));
				info.SetValue("AudioDriverRefCnt", 1);
			}
			Assert.Contains("UninstallDriver", Run("002", "1"));
			using (RegistryKey info = Registry.LocalMachine.OpenSubKey(InstallInfo))
				Assert.Null(info.GetValue("AudioDriverRefCnt"));
			TestEnv.DeleteKey(Registry.LocalMachine, @"SOFTWARE\ZalriDor");
		}
	}
}
