// Stand-in for the installer program that hosts InstallHelper (the setup's custom action, .NET Framework's installutil.exe).
// Mono's installutil gives an installer no Context (so Context.Parameters is unreachable) and rejects /name=value
// arguments. This host does what .NET's does for it: each /name=value goes into Context.Parameters,
// /u uninstalls, and every [RunInstaller(true)] Installer in the named assembly is run.
// Usage: mono InstallUtil.exe [/u] /name=value ... Assembly.dll
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Reflection;

class InstallUtil
{
    static void Main(string[] args)
    {
        bool uninstall = false;
        string assemblyFile = null;
        InstallContext context = new InstallContext();
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (arg == "/u" || arg == "/uninstall")
                uninstall = true;
            else if (arg.StartsWith("/") && eq > 0)
                context.Parameters[arg.Substring(1, eq - 1)] = arg.Substring(eq + 1);
            else
                assemblyFile = arg;
        }

        foreach (Type type in Assembly.LoadFrom(assemblyFile).GetTypes())
        {
            object[] attrs = type.GetCustomAttributes(typeof(RunInstallerAttribute), false);
            if (!type.IsSubclassOf(typeof(Installer)) || attrs.Length == 0 || !((RunInstallerAttribute)attrs[0]).RunInstaller)
                continue;
            Installer installer = (Installer)Activator.CreateInstance(type);
            installer.Context = context;
            if (uninstall)
                installer.Uninstall(null);
            else
                installer.Install(new Hashtable());
            Console.WriteLine((uninstall ? "Uninstalled: " : "Installed: ") + type.FullName);
        }
    }
}
