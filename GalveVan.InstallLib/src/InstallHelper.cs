/*
 * Creates a Windows shortcut to the installed program when the installer runs, then copies it into
 * the install folder and into a fixed subfolder of the menu folder. At uninstall it deletes those
 * same three paths. All settings come from installer context parameters, and paths are joined with
 * a single backslash.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.ComponentModel;
using IWshRuntimeLibrary;

namespace GalveVan.InstallLib
{
    [RunInstaller(true)]
    public class InstallHelper : Installer
    {
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            string targetdir = this.Context.Parameters["targetdir"];
            string targetname = this.Context.Parameters["targetname"];
            string menudir = this.Context.Parameters["menudir"];
            string linkname = this.Context.Parameters["linkname"];
            string description = this.Context.Parameters["description"];

            string desktopFile = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + linkname;

            // If a file with this name is already on the desktop, Install returns at once, so no
            // shortcut is written and neither copy is made.
            if (System.IO.File.Exists(desktopFile))
            {
                return;
            }

            WshShell sh = new IWshRuntimeLibrary.WshShellClass();
            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)sh.CreateShortcut(desktopFile);

            shortcut.TargetPath = targetdir + @"\" + targetname;
            shortcut.WorkingDirectory = targetdir;
            // A WindowStyle of 1 opens the target in a normal window.
            shortcut.WindowStyle = 1;
            shortcut.Description = description;
            shortcut.IconLocation = targetdir + @"\桌面图标.ico";

            shortcut.Save();

            // The saved desktop shortcut is the source for both copies. File.Copy throws if the
            // destination file already exists or its folder is missing.
            System.IO.File.Copy(desktopFile, targetdir + @"\" + linkname);
            System.IO.File.Copy(desktopFile, menudir + @"\购物助手\" + linkname);

        }

        public override void Uninstall(IDictionary stateSaver)
        {
            string targetdir = this.Context.Parameters["targetdir"];
            string menudir = this.Context.Parameters["menudir"];
            string linkname = this.Context.Parameters["linkname"];

            string desktopFile = System.Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + @"\" + linkname;

            // DelFile skips paths that do not exist, so Uninstall still completes if Install
            // returned early or a copy was already removed.
            DelFile(desktopFile);
            DelFile(targetdir + @"\" + linkname);
            DelFile(menudir + @"\购物助手\" + linkname);
        }

        private void DelFile(string filename)
        {
            if (System.IO.File.Exists(filename))
            {
                System.IO.File.Delete(filename);
            }
        }

    }


}
