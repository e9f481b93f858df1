/*
 * Runs as the uninstall step of an installer: it sends debug and trace output to an event log,
 * runs the base uninstall, then deletes two install-state files and a startup-folder shortcut. It
 * then removes a driver through a native helper unless a registry check finds the selected
 * edition's upgrade-code key. The "IsJr" context parameter picks both the shortcut and the
 * registry key, and the event-log listener is detached at the end.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ZalriDor.MorphDriverUninstall2
{
	[RunInstaller(true)]
	public class MorphDriverUninstall : System.Configuration.Install.Installer
	{
		/// <summary>
		/// Native helper given the INF file path and the driver ID; the call below ignores its int
		/// return value.
		/// </summary>
		[DllImport ("MorphDriverInstallHelper.dll")]
		static extern int UninstallDriver(
			string driverInfPath,
			string driverID);

		/// <summary>
		/// These names are relative: the shortcuts are resolved against the user's Startup folder,
		/// and the state and INF files against the installer assembly's directory.
		/// </summary>
		private string _appLink = "MorphVOX.lnk";
		private string _appLinkJr = "MorphVOXJr.lnk";
		private string _driverID = "*ScreamingBAudio";
		private string _infFile = "ScreamingBAudio.inf";
		private string _jrStateFile = "MorphJRDriverInstallClass.InstallState";
		private string _fullStateFile = "MorphDriverInstallClass.InstallState";
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MorphDriverUninstall() : base()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion

		public override void Uninstall(IDictionary savedState)
		{
			EventLog eventLog =  new EventLog("SB Install");  
			eventLog.Source = "ZalriDor";  
			EventLogTraceListener traceListener = new EventLogTraceListener(eventLog);
			// In .NET Framework, Debug and Trace share one listener collection, so the
			// Trace.WriteLine in the catch below also goes to this event log.
			Debug.Listeners.Add(traceListener);

			base.Uninstall(savedState);

			string _assemblyPath = Context.Parameters["assemblypath"];
			// This keeps everything before the last backslash; a missing path, one without a
			// backslash or one whose only backslash is its first character yields an empty string,
			// handled below.
			int _slashIndex = _assemblyPath == null ? -1 : _assemblyPath.LastIndexOf("\\");
			string _assemblyDirectory = _slashIndex < 0 ? String.Empty : _assemblyPath.Substring(0, _slashIndex);
			if (_assemblyDirectory.Length == 0)
			{
				// Fallback: the directory of the running installer assembly.
				_assemblyDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
			}

			string _stateFile = Path.Combine(_assemblyDirectory, _jrStateFile);
			if (File.Exists(_stateFile))
			{
				File.Delete(_stateFile);
			}
			_stateFile = Path.Combine(_assemblyDirectory, _fullStateFile);
			if (File.Exists(_stateFile))
			{
				File.Delete(_stateFile);
			}

			string _appLinkToUse;
			// Only the exact string "1" selects the Jr shortcut; a missing parameter or any other
			// value selects the full one.
			if (Context.Parameters["IsJr"] == "1")
			{
				_appLinkToUse = _appLinkJr;
			}
			else
			{
				_appLinkToUse = _appLink;
			}

			String linkPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
			linkPath = System.IO.Path.Combine(linkPath, _appLinkToUse);
			if (File.Exists(linkPath))
			{
				File.Delete(linkPath);
			}

			// The driver is removed only when CheckAllowDriverDelete returns true.
			if (CheckAllowDriverDelete())
			{
				try
				{
					string _infPath = Path.Combine(_assemblyDirectory, _infFile);
					// Exceptions here, such as DllNotFoundException when the helper DLL cannot be
					// loaded, are logged rather than allowed to fail the uninstall.
					UninstallDriver(_infPath, _driverID);
				}
				catch(Exception ex)
				{
					Trace.WriteLine("Exception = " + ex.ToString());
				}
			}

			// The listener is removed before closing so later Debug output does not reach a closed
			// log.
			Debug.Listeners.Remove(traceListener);
			traceListener.Close();
			eventLog.Dispose();
		}

		/// <summary>
		/// Returns true unless the upgrade-code subkey for the edition chosen by "IsJr" exists; a
		/// missing parent key also leaves it true.
		/// </summary>
		private bool CheckAllowDriverDelete()
		{
			bool _driverDelete = true;
			string _upgradeCode;
			if (Context.Parameters["IsJr"] == "1")
			{
				_upgradeCode = "036808B1A8D4B284D9E1FE45F2E725EE";	// MorphVOX Jr
			}
			else
			{
				_upgradeCode = "B9C5AD61D6B2E7B4C90C4D77E0DD2A62";  //full
			}

			Microsoft.Win32.RegistryKey HKLM = Microsoft.Win32.Registry.LocalMachine;  
			if (HKLM != null)  
			{  
				Microsoft.Win32.RegistryKey HKLM_UpgradeCodes = HKLM.OpenSubKey( 
					@"SOFTWARE\Microsoft\Windows\CurrentVersion\Installer\UpgradeCodes", true);  
				if (HKLM_UpgradeCodes != null)  
				{  
					Microsoft.Win32.RegistryKey HKLM_UpgradeCode = HKLM_UpgradeCodes.OpenSubKey(_upgradeCode);  
					if (HKLM_UpgradeCode != null)  
					{  
						_driverDelete = false;
						HKLM_UpgradeCode.Close();
					}  
					HKLM_UpgradeCodes.Close();
				}  
			}   

			return _driverDelete;
 
		}
	}
}
