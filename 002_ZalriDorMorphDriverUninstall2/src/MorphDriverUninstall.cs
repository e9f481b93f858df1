/*
 * Runs at uninstall time. It removes leftover install state files and a Startup-folder shortcut,
 * then decides whether to remove a shared audio driver through a native helper. Uninstall sends
 * Debug output to an event log and finds the install directory. Before calling UninstallDriver, it
 * asks CheckAllowDriverDelete, which checks a registry upgrade-code key and lowers a driver
 * reference count. The "IsJr" parameter chooses which shortcut and which upgrade code apply.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Reflection;

namespace ZalriDor.MorphDriverUninstall2
{
    [RunInstaller(true)]
    public class MorphDriverUninstall : Installer
    {
        /// <summary>
        /// Native export that takes the .inf path and the hardware ID below; it must be loadable
        /// from the process's DLL search path.
        /// </summary>
        [DllImport("MorphDriverInstallHelper.dll", EntryPoint = "UninstallDriver")]
        static extern int UninstallDriver(string driverInfPath, string driverID);

        private string _appLink = "MorphVOX.lnk";
        private string _appLinkJr = "MorphVOXJr.lnk";
        String _driverID = "*ScreamingBAudio"; //Hardware ID from inf file
        String _infFile = "ScreamingBAudio.inf";

        /// <summary>
        /// Both state files are looked for in the install directory, whichever edition is being
        /// removed.
        /// </summary>
        private string _jrStateFile = "MorphJRDriverInstallClass.InstallState";
        private string _fullStateFile = "MorphDriverInstallClass.InstallState";

        private Container components = null;

        public MorphDriverUninstall()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
        }

        public override void Uninstall(IDictionary savedState)
        {
            //Set up some debug info because I don't think we have a debugger in the install
            EventLog appLog = new EventLog("SB Install");
            appLog.Source = "ZalriDor";
            EventLogTraceListener eventListener = new EventLogTraceListener(appLog);
            Debug.Listeners.Add(eventListener);

            base.Uninstall(savedState);

            // Keeps everything before the last backslash, so "C:\App\X.dll" becomes "C:\App"; a
            // null path or one with no backslash becomes empty.
            string dirPath = Context.Parameters["assemblypath"];
            int slashIndex = dirPath == null ? -1 : dirPath.LastIndexOf("\\");
            dirPath = slashIndex < 0 ? String.Empty : dirPath.Substring(0, slashIndex);

            // This is for manual install where the assebmbly path is not set
            if (dirPath.Length == 0)
            {
                dirPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }

            // Delete install state file
            String stateFilePath = Path.Combine(dirPath, _jrStateFile);
            if (File.Exists(stateFilePath))
            {
                File.Delete(stateFilePath);
            }
            stateFilePath = Path.Combine(dirPath, _fullStateFile);
            if (File.Exists(stateFilePath))
            {
                File.Delete(stateFilePath);
            }
        
            // Delete links for start menu
            string appLink;
		    // Only the exact string "1" selects the Jr shortcut; a missing or different value
		    // picks the full one.
		    if (Context.Parameters["IsJr"] == "1")
            {
			    appLink = _appLinkJr;
		    }
            else
            {
			    appLink = _appLink;
		    }
            // The shortcut is looked for in the current user's Startup folder.
            string linkPath = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            linkPath = Path.Combine(linkPath, appLink);
            if (File.Exists(linkPath))
            {
                File.Delete(linkPath);
            }

      
            // Any exception from the native call, such as the DLL failing to load, is written to
            // the event log and swallowed, so uninstall still completes.
            if (CheckAllowDriverDelete())
            {
                try
                {
                    string driverInfPath = Path.Combine(dirPath, _infFile);
                    UninstallDriver(driverInfPath, _driverID);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine("Exception = " + ex.ToString());
                }
            }

            // The listener is removed before it is closed, so later Debug output cannot reach a
            // closed listener.
            Debug.Listeners.Remove(eventListener);
            eventListener.Close();
            appLog.Dispose();
        }

        /// <summary>
        /// Returns false if either registry check says the driver is still in use, and updates the
        /// stored reference count as a side effect.
        /// </summary>
        private bool CheckAllowDriverDelete()
        {
            bool allowDelete = true;

            String upgradeCode;
            if (Context.Parameters["IsJr"] == "1")
            {
                upgradeCode = "036808B1A8D4B284D9E1FE45F2E725EE";
            }
            else
            {
                upgradeCode = "B9C5AD61D6B2E7B4C90C4D77E0DD2A62";
            }

            // Early versions of Morph (3.0 - ?) and all of Morph Jr use this to delete the driver.
            RegistryKey localKey = Registry.LocalMachine;
            if (localKey != null)
            {
                // Only the presence of the matching subkey is tested; it is not read further.
                RegistryKey upgradeKey = localKey.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Installer\\UpgradeCodes", true);
                if (upgradeKey != null)
                {
                    RegistryKey upgradeCodeKey = upgradeKey.OpenSubKey(upgradeCode);
                    if (upgradeCodeKey != null)
                    {
                        allowDelete = false;
                        upgradeCodeKey.Close();
                    }
                    upgradeKey.Close();
                }
            }

            // From Morph 3.4.205 this is used instead
            RegistryKey SBkey = localKey.OpenSubKey("SOFTWARE\\ZalriDor\\InstallInfo", true);
            if (SBkey != null)
            {
                object refCountVal = SBkey.GetValue("AudioDriverRefCnt");
                if (refCountVal != null)
                {
                    // Assumes a DWORD value; any other registry type makes this cast throw.
                    int refCount = (int)refCountVal;
                    if (refCount > 1)
                    {
                        allowDelete = false;
                    }

                    // A count of 1 or less removes the value, leaving deletion to the upgrade-code
                    // check. For example, a count of 3 writes back 2 and keeps the driver.
                    if (refCount <= 1 || allowDelete)
                    {
                        SBkey.DeleteValue("AudioDriverRefCnt");
                    }
                    else
                    {
                        refCount--;
                        SBkey.SetValue("AudioDriverRefCnt", refCount);
                    }
                }
                SBkey.Close();
            }
            // For example, with no upgrade-code key and no count value, this is true and the
            // driver is removed.
            return allowDelete;
        }
    }
}
