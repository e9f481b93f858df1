/*
 * Enforces a single running copy of the application. A named mutex is built from a table string
 * plus the executable's file name, and it tells whether another copy already exists. If one does,
 * the other copy's main window is found by matching process name and executable path. It is then
 * restored if minimized and brought to the front. Otherwise the given form runs as the
 * application's main loop.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics; 
using System.IO;
using System.Reflection;

namespace ZalriDor.PersonalVoice
{
  public class ProcessUtil
  {
    // win32 method declarations...
    [DllImport("user32.dll")] 
    static extern int ShowWindow(IntPtr hWnd, int nCmdShow); 
    [DllImport("User32")] 
    static extern int SetForegroundWindow(IntPtr hWnd); 
    [DllImport("User32.dll")] 
    static extern int IsIconic(IntPtr hWnd);

    // win32 constants
    private const int SW_RESTORE = 9;	

    /// <summary>
    /// Holds the mutex from the latest check, so the named object's handle stays referenced after
    /// the check returns.
    /// </summary>
    private static Mutex mutex;
    
    // return IntPtr.Zero if no existing app found.
    private static IntPtr GetExistingProcess()
    {
      IntPtr HWND = IntPtr.Zero;
      Process current = Process.GetCurrentProcess();
      Process [] processes = Process.GetProcessesByName(current.ProcessName);
      // The first other process that has the same executable path and a visible main window wins.
      // A same-named process from a different path, or one with no window, is skipped.
      foreach (Process process in processes )
      {
        if (process.Id != current.Id)
        {
          // The two process have to be the same file name and have a window
          if ((process.MainModule.FileName == current.MainModule.FileName) && (process.MainWindowHandle != IntPtr.Zero))
          {           
            HWND = process.MainWindowHandle;
            break;
          }
        }
      }

      return HWND;
    }

    // launch a new process or activate an existing process...
    private static void SetForegroundApp()
    {
      IntPtr HWND = GetExistingProcess();      

      if (HWND != IntPtr.Zero)
      {
        // restore window...
        if ( IsIconic(HWND) != 0)
          ShowWindow(HWND, SW_RESTORE);
        SetForegroundWindow(HWND);
      }
    }

    public static bool AttemptApplicationStart(Form f)
    {
      if (IsAnotherInstanceRunning())
      {
        SetForegroundApp();
        return false;
      }

      // Blocks until the form closes, so true is returned only after the application has run.
      Application.Run(f);	

      return true;
    }

    public static bool IsOnlyInstance()
    {
      if (IsAnotherInstanceRunning())
      {
        return false;
      }

      return true;
    }

    private static bool IsAnotherInstanceRunning()
    {
      string exeName = new FileInfo(Assembly.GetExecutingAssembly().Location).Name;
      bool unique;

      // Passing true asks for initial ownership. The unique flag reports whether this call created
      // the named mutex or opened one that already existed.
      mutex = new Mutex(true, A.StringTable.Get(15972) + exeName, out unique);

      if (unique)
      {
        // This process created the mutex, so ownership is released at once. The named object
        // itself still exists while the handle is held.
        mutex.ReleaseMutex();
      }

      return !unique;
    }
  }
}
