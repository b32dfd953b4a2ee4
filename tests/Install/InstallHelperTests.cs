/*
 * Runs InstallHelper's Install and Uninstall against a throwaway directory tree. Each test
 * instance creates a unique temp root holding Desktop, app and menu/购物助手 folders and points
 * XDG_DESKTOP_DIR at the Desktop folder. Dispose restores the old variable and deletes the tree.
 * Helper builds a fresh InstallHelper whose Context parameters name those folders, and Shortcuts
 * lists the three paths where the link is expected, with the desktop one first. The tests check
 * that Install writes all three links with the target path, that Uninstall removes them, and that
 * an existing desktop link makes Install write nothing.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using GalveVan.InstallLib;
using Xunit;

namespace GalveVan.Tests.Install
{
    // InstallHelper run as its host runs it: parameters in Context, the desktop (XDG_DESKTOP_DIR) in a temp folder.
    // The code joins paths with backslashes, so these tests need MONO_IOMAP=all.
    public class InstallHelperTests : IDisposable
    {
        private const string Link = "购物助手.lnk";
        /// <summary>
        /// A 32-hex-digit GUID (format N, no dashes) makes the root unique for each test instance,
        /// since xUnit builds a new instance for every test.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "gv-install-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is captured before the constructor changes the variable, so Dispose can put it
        /// back. It is null if the variable was unset, and setting null removes the variable again.
        /// </summary>
        private readonly string oldDesktop = Environment.GetEnvironmentVariable("XDG_DESKTOP_DIR");
        private readonly string desktop, app, menu;

        public InstallHelperTests()
        {
            desktop = Path.Combine(root, "Desktop");
            app = Path.Combine(root, "app");
            menu = Path.Combine(root, "menu");
            Directory.CreateDirectory(desktop);
            Directory.CreateDirectory(app);
            Directory.CreateDirectory(Path.Combine(menu, "购物助手"));
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", oldDesktop);
            Directory.Delete(root, true);
        }

        private InstallHelper Helper()
        {
            InstallHelper helper = new InstallHelper();
            helper.Context = new InstallContext();
            helper.Context.Parameters["targetdir"] = app;
            helper.Context.Parameters["targetname"] = "Melroro.exe";
            helper.Context.Parameters["menudir"] = menu;
            helper.Context.Parameters["linkname"] = Link;
            helper.Context.Parameters["description"] = "购物助手";
            return helper;
        }

        private string[] Shortcuts()
        {
            return new string[] { Path.Combine(desktop, Link), Path.Combine(app, Link), Path.Combine(Path.Combine(menu, "购物助手"), Link) };
        }

        [Fact]
        public void Install_WritesDesktopShortcutAndTwoCopiesWithTarget()
        {
            Helper().Install(new Hashtable());
            foreach (string file in Shortcuts())
                Assert.Contains("TargetPath=" + app + "\\Melroro.exe", File.ReadAllText(file));
        }

        [Fact]
        public void Uninstall_RemovesAllThreeShortcuts()
        {
            Helper().Install(new Hashtable());
            Helper().Uninstall(null);
            foreach (string file in Shortcuts())
                Assert.False(File.Exists(file), file);
        }

        [Fact]
        public void Install_WithExistingDesktopShortcut_WritesNothing()
        {
            string[] files = Shortcuts();
            // Only the desktop link is seeded here. Install must leave its text as "old" and
            // create neither copy.
            File.WriteAllText(files[0], "old");
            Helper().Install(new Hashtable());
            Assert.Equal("old", File.ReadAllText(files[0]));
            Assert.False(File.Exists(files[1]));
            Assert.False(File.Exists(files[2]));
        }
    }
}
