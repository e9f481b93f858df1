 using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using IWshRuntimeLibrary;
using ZalriDor.MorphInstallClass.com.zalridor.MorphVoxJr;

namespace ZalriDor.MorphInstallClass
{
	/// <summary>
	/// Installer class implementation for the Morph Driver Installer helper DLL.
	/// This formally installs the Morph audio device so that it shows up in 
	/// Control Panel.
	/// </summary>
	[RunInstaller(true)]
	public class MorphDriverInstallerClass : System.Configuration.Install.Installer
	{
		// Interop import to access PInvoke'd helper DLL for driver installation.
		[DllImport("MorphDriverInstallHelper.dll", EntryPoint="InstallDriver")]
		private static extern int InstallDriver( string driverInfPath, string driverID );

		// Very important, this is how the driver is actually formally installed.
		// We should be using one of the device ids from the driver INF file
		private string _driverID = "*ScreamingBAudio";	
		private string _infFile = "ScreamingBAudio.inf";	
		private string _appFile = "MorphVOXJr.exe";	
		private string _appLink = "MorphVOXJr.lnk";	
	  
		// Designer generated vars...
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Class constructor.
		/// </summary>
		public MorphDriverInstallerClass()
		{
			// This call is required by the Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		/// <summary>
		/// This is the main Installation method.
		/// </summary>
		/// <param name="savedState"></param>
		public override void Install(IDictionary savedState)
		{
			// DEBUG permanent trace
			EventLog GBEventLog = new EventLog("SB Install");
			GBEventLog.Source = "ZalriDor";
			EventLogTraceListener myTraceListener = new EventLogTraceListener(GBEventLog);
			// Debug and Trace share one listener collection in .NET Framework, so the
			// Trace.WriteLine in the outer catch also goes to this event log.
			Debug.Listeners.Add(myTraceListener);
			// END DEBUG permanent
			base.Install (savedState);
			
			try
			{
				// Get the path to teh INF -- this is the same directory where this
				// the installer assembly lives.
				string cppath = Context.Parameters["assemblypath"];
				// Parse off the dll name
				int slashIndex = cppath == null ? -1 : cppath.LastIndexOf("\\");
				string folder = slashIndex < 0 ? String.Empty : cppath.Substring (0, slashIndex);

				// This path is taken when assemblypath is missing, has no backslash, or has its only
				// backslash as its first character. The folder then comes from the running
				// assembly's location instead.
				if (folder.Length == 0) 
				{
					folder = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
				}
					
				// Tack on our INF name
				string driverPath = Path.Combine (folder,_infFile);

				// PInvoke over to SetupAPI to perform driver installation process...
				int ret = InstallDriver( driverPath, _driverID );
				// The helper's return values 0 and 1 both count as success. Any other value only
				// shows a warning and skips the reference count, and installation carries on.
				if (ret != 1 && ret != 0)
				{
					System.Windows.Forms.MessageBox.Show("Error: " + ret,"Driver Installation Error",
						System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning );
				}
				else
				{
					RegistryKey HKLM = Registry.LocalMachine;
                
					if (null != HKLM)
					{
						// The count is kept only when this key already exists. It is never created
						// here.
						RegistryKey SBInfo = HKLM.OpenSubKey ( @"SOFTWARE\ZalriDor\InstallInfo", true);
						
						if (null != SBInfo)
						{
							// A missing value starts the count at 1, and an existing one is
							// incremented, so a stored 2 becomes 3. The cast expects a DWORD
							// value.
							int refCnt = 1;
							object refCntVal = SBInfo.GetValue("AudioDriverRefCnt");

							if (null != refCntVal)
							{
								refCnt = (int) refCntVal;
								refCnt++;
							}

							SBInfo.SetValue ("AudioDriverRefCnt", refCnt);
							SBInfo.Close();
						}
					}
				}

				bool setDefaultDevice = false;

				try 
				{
					// A missing, empty or non-numeric parameter leaves the flag false. Any nonzero
					// integer sets it, and the same holds for the two flags below.
					string sValue = Context.Parameters["SetDefaultDevice"];

					if (sValue.Length > 0)
					{	
						setDefaultDevice = (0 != int.Parse (sValue));
					}
				}
				catch
				{
				}


				if (setDefaultDevice)
				{
					RegistryKey HKCU = Registry.CurrentUser;

					if (HKCU != null)
					{
						RegistryKey SoundMapper = HKCU.OpenSubKey (@"Software\Microsoft\Multimedia\Sound Mapper", true);

						if (SoundMapper == null)
						{
							SoundMapper = HKCU.CreateSubKey (@"Software\Microsoft\Multimedia\Sound Mapper");
						}

						if (SoundMapper != null)
						{
							SoundMapper.SetValue ("Record", "ZalriDor Audio Driver");
							SoundMapper.SetValue ("ConsoleVoiceComRecord", "ZalriDor Audio Driver");
							// Integer values are written as DWORDs.
							SoundMapper.SetValue ("PreferredOnly", 0);
							SoundMapper.SetValue ("SetupPreferredAudioDevicesCount", 0);
							SoundMapper.Close();
						}
					}
				}
			
				bool launchOnStart = false;

				try 
				{
					string sValue = Context.Parameters["LaunchOnStart"];

					if (sValue.Length > 0)
					{	
						launchOnStart = (0 != int.Parse (sValue));
					}
				}
				catch
				{
				}

				if (launchOnStart)
				{
					// Setup the short cut link to the application
					try 
					{
						string linkPath = Environment.GetFolderPath (Environment.SpecialFolder.Startup);
						linkPath = System.IO.Path.Combine  (linkPath, _appLink);

						// The shortcut target is built from the running assembly's folder, while
						// the launch below uses the folder taken from assemblypath.
						string morphPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly().Location );
						morphPath = System.IO.Path.Combine (morphPath, _appFile);
					
						WshShell shell = new WshShell();
							
						IWshShortcut shortCut = (IWshShortcut)shell.CreateShortcut (linkPath);
							
						// Set up a shortcut to the application.
						shortCut.TargetPath = morphPath;
						// The ",0" suffix picks the first icon resource in the executable.
						shortCut.IconLocation = morphPath + ",0";
						shortCut.Save();
					}
					catch 
					{
					}
				}

				// Launch it...
				bool launchApp = false;

				try 
				{
					string sValue = Context.Parameters["InstallLaunch"];

					if (sValue.Length > 0)
					{	
						launchApp = (0 != int.Parse (sValue));
					}
				}
				catch 
				{
				}

				if (launchApp)
				{
					Process.Start (System.IO.Path.Combine( folder , _appFile));
				}

				// The version report runs whatever the driver result was. It waits at most 5000
				// ms, and any failure is swallowed so it cannot fail the install.
				com.zalridor.MorphVoxJr.MorphVoxJrService m= new ZalriDor.MorphInstallClass.com.zalridor.MorphVoxJr.MorphVoxJrService();
				if (null != m)
				{
					m.Timeout = 5000;

					try
					{
						m.JRInstall(Assembly.GetExecutingAssembly().GetName().Version.ToString());
					}
					catch
					{
					}
				}
			}
			catch (Exception ex)
			{
				// The exception is logged and not rethrown, so the installer reports success and
				// nothing is rolled back.
				Trace.WriteLine ("Exception: " + ex.ToString());
			}

			Debug.Listeners.Remove(myTraceListener);
			myTraceListener.Close();
			GBEventLog.Dispose();
		}

		/// <summary>
		/// Designer built Init method.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
	}
}
