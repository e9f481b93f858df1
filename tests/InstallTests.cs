/*
 * Runs the installer DLL through InstallerHost.Run, as its host would, with a fresh folder as
 * assemblypath. The tests check the registry values, the driver log, the shortcut file, the launch
 * and the version reported to the registration server. The static constructor starts that server
 * once for the class, on a free loopback port named by http_proxy. The tests share machine and
 * user registry keys and delete them before and after use.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
	// The installer runs through the example host's Install, as the installer host runs it. Its
	// SOAP proxy reaches the registration service stand-in through http_proxy, set to a free port.
	public class InstallTests
	{
		const string InstallInfo = @"SOFTWARE\ZalriDor\InstallInfo";
		const string SoundMapper = @"Software\Microsoft\Multimedia\Sound Mapper";

		static InstallTests()
		{
			// Port 0 lets the system pick a free port; stopping the probe frees that port for the
			// server.
			System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			probe.Start();
			int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
			RegistrationServer.Program.Start(port);
		}

		// Installs with assemblypath in a fresh install folder, which holds a stand-in program that
		// leaves a file "launched" when it is started.
		static string Install(params string[] flags)
		{
			string dir = TestEnv.NewFolder();
			// A log per install folder means the version check sees only this install's report.
			Environment.SetEnvironmentVariable("REGISTRATION_LOG", Path.Combine(dir, "versions.txt"));
			string program = Path.Combine(dir, "MorphVOXJr.exe");
			File.WriteAllText(program, "#!/bin/sh\ntouch \"${0%/*}/launched\"\n");
			// Waits so the script is executable before the installer may start it.
			Process.Start("chmod", "+x " + program).WaitForExit();
			string[] parameters = new string[flags.Length + 1];
			// Uses backslashes like the real host, since the installers take the folder from this
			// path.
			parameters[0] = "assemblypath=" + Path.Combine(dir, "004_ZalriDorMorphInstallClass.dll").Replace('/', '\\');
			// Flags come later and Run applies parameters in order, so an assemblypath flag
			// overrides this one.
			flags.CopyTo(parameters, 1);
			InstallerHost.Program.Run("install", TestEnv.BinFile("004_ZalriDorMorphInstallClass.dll"), parameters);
			Assert.Equal("1.0.0.0\n", File.ReadAllText(Path.Combine(dir, "versions.txt")));
			return dir;
		}

		/// <summary>
		/// Polls every 100 ms, because the launched program runs on its own.
		/// </summary>
		static bool Launched(string dir, int tries)
		{
			for (int i = 0; i < tries && !File.Exists(Path.Combine(dir, "launched")); i++)
				Thread.Sleep(100);
			return File.Exists(Path.Combine(dir, "launched"));
		}

		[Fact]
		public void InstallAddsDriverDefaultDeviceShortcutLaunchesAndReportsVersion()
		{
			TestEnv.DeleteKey(Registry.LocalMachine, @"SOFTWARE\ZalriDor");
			TestEnv.DeleteKey(Registry.CurrentUser, SoundMapper);
			// With InstallInfo present but no count yet, the install writes a count of 1.
			Registry.LocalMachine.CreateSubKey(InstallInfo).Close();
			string dir = Install("SetDefaultDevice=1", "LaunchOnStart=1", "InstallLaunch=1");
			// The driver path is the folder taken from the backslashed assemblypath, joined with
			// "/" to the inf file.
			Assert.Equal("InstallDriver " + dir.Replace('/', '\\') + "/ScreamingBAudio.inf *ScreamingBAudio\n", TestEnv.DriverLog());
			using (RegistryKey info = Registry.LocalMachine.OpenSubKey(InstallInfo))
				Assert.Equal(1, info.GetValue("AudioDriverRefCnt"));
			using (RegistryKey mapper = Registry.CurrentUser.OpenSubKey(SoundMapper))
			{
				Assert.Equal("ZalriDor Audio Driver", mapper.GetValue("Record"));
				Assert.Equal("ZalriDor Audio Driver", mapper.GetValue("ConsoleVoiceComRecord"));
				Assert.Equal(0, mapper.GetValue("PreferredOnly"));
				Assert.Equal(0, mapper.GetValue("SetupPreferredAudioDevicesCount"));
			}
			string target = TestEnv.BinFile("MorphVOXJr.exe");
			// The shortcut points at the program beside the test binaries, with icon index 0.
			Assert.Equal(new[] { "TargetPath=" + target, "IconLocation=" + target + ",0" }, File.ReadAllLines(Path.Combine(dir, "MorphVOXJr.lnk")));
			Assert.True(Launched(dir, 50));
			TestEnv.DeleteKey(Registry.LocalMachine, @"SOFTWARE\ZalriDor");
			TestEnv.DeleteKey(Registry.CurrentUser, SoundMapper);
		}

		[Fact]
		public void DriverReferenceCountIsKeptOnlyWhenInstallInfoExists()
		{
			TestEnv.DeleteKey(Registry.LocalMachine, @"SOFTWARE\ZalriDor");
			Install();
			// Without InstallInfo, the install does not create it.
			Assert.Null(Registry.LocalMachine.OpenSubKey(InstallInfo));
			using (RegistryKey info = Registry.LocalMachine.CreateSubKey(InstallInfo))
				info.SetValue("AudioDriverRefCnt", 2);
			// An existing count of 2 becomes 3.
			Install();
			using (RegistryKey info = Registry.LocalMachine.OpenSubKey(InstallInfo))
				Assert.Equal(3, info.GetValue("AudioDriverRefCnt"));
			TestEnv.DeleteKey(Registry.LocalMachine, @"SOFTWARE\ZalriDor");
		}

		[Fact]
		public void AssemblyPathWithoutAFolderFallsBackToTheInstallerFolder()
		{
			// A bare file name has no folder, so the driver path falls back to the installer DLL's
			// own folder.
			Install("assemblypath=manual.dll");
			Assert.Equal("InstallDriver " + TestEnv.BinFile("ScreamingBAudio.inf") + " *ScreamingBAudio\n", TestEnv.DriverLog());
		}

		[Theory]
		[InlineData("0")]
		[InlineData("yes")]
		public void FlagsZeroOrNotNumericAreOff(string flag)
		{
			TestEnv.DeleteKey(Registry.CurrentUser, SoundMapper);
			string dir = Install("SetDefaultDevice=" + flag, "LaunchOnStart=" + flag, "InstallLaunch=" + flag);
			Assert.Null(Registry.CurrentUser.OpenSubKey(SoundMapper));
			Assert.False(File.Exists(Path.Combine(dir, "MorphVOXJr.lnk")));
			// Five tries keep this negative check to about half a second.
			Assert.False(Launched(dir, 5));
		}
	}
}
