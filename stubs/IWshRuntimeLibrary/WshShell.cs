// Stand-in for the Windows Script Host Object Model (COM interop IWshRuntimeLibrary), which exists only on Windows.
// Only the members InstallHelper uses. Save() writes the shortcut file as plain "Name=value" lines
// holding the properties that were set, in place of a binary .lnk file.
using System.IO;
using System.Text;

namespace IWshRuntimeLibrary
{
    public interface WshShell
    {
        object CreateShortcut(string PathLink);
    }

    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        int WindowStyle { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass : WshShell
    {
        public object CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    class WshShortcut : IWshShortcut
    {
        private string fullName;
        private string targetPath = "";
        private string workingDirectory = "";
        private int windowStyle = 1;
        private string description = "";
        private string iconLocation = "";

        public WshShortcut(string fullName)
        {
            this.fullName = fullName;
        }

        public string TargetPath { get { return targetPath; } set { targetPath = value; } }
        public string WorkingDirectory { get { return workingDirectory; } set { workingDirectory = value; } }
        public int WindowStyle { get { return windowStyle; } set { windowStyle = value; } }
        public string Description { get { return description; } set { description = value; } }
        public string IconLocation { get { return iconLocation; } set { iconLocation = value; } }

        public void Save()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("[Shortcut]");
            sb.AppendLine("TargetPath=" + targetPath);
            sb.AppendLine("WorkingDirectory=" + workingDirectory);
            sb.AppendLine("WindowStyle=" + windowStyle);
            sb.AppendLine("Description=" + description);
            sb.AppendLine("IconLocation=" + iconLocation);
            File.WriteAllText(fullName, sb.ToString(), Encoding.UTF8);
        }
    }
}
