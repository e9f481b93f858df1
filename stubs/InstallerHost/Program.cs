// Example installer host. It does the part of the Windows installer host that Mono's installutil
// cannot (it passes no custom parameters and never calls Uninstall): it loads an installer
// assembly, creates each [RunInstaller(true)] Installer in it, sets its Context from the command
// line and calls Install or Uninstall. Like the Windows host it sets assemblypath to the
// assembly's full path unless the command line gives one; the file name is joined with a
// backslash, which the installers look for, so the folder they take from it stays a Linux path.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Reflection;

namespace InstallerHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2 || (args[0] != "install" && args[0] != "uninstall"))
			{
				Console.Error.WriteLine("usage: InstallerHost install|uninstall <installer.dll> [name=value ...]");
				return 2;
			}
			string[] parameters = new string[args.Length - 2];
			Array.Copy(args, 2, parameters, 0, parameters.Length);
			Run(args[0], args[1], parameters);
			return 0;
		}

		public static void Run(string action, string installerPath, params string[] parameters)
		{
			string fullPath = Path.GetFullPath(installerPath);
			Assembly assembly = Assembly.LoadFrom(fullPath);
			foreach (Type type in assembly.GetTypes())
			{
				RunInstallerAttribute run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
				if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type))
					continue;
				using (Installer installer = (Installer)Activator.CreateInstance(type))
				{
					installer.Context = new InstallContext();
					installer.Context.Parameters["assemblypath"] = Path.GetDirectoryName(fullPath) + "\\" + Path.GetFileName(fullPath);
					foreach (string parameter in parameters)
					{
						int eq = parameter.IndexOf('=');
						installer.Context.Parameters[parameter.Substring(0, eq)] = parameter.Substring(eq + 1);
					}
					IDictionary state = new Hashtable();
					if (action == "uninstall")
						installer.Uninstall(state);
					else
						installer.Install(state);
				}
			}
		}
	}
}
