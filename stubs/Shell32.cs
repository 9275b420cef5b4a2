// Stand-in for the Windows shell's COM objects (Shell32), which these machines lack. It works on
// plain files: the common start menu is the folder startmenu under the folder that the setting
// STUB_ROOT names, and a shortcut is a file "<name>.lnk" of two lines, "Path=<target>" and
// "Arguments=<arguments>". Backslashes in a path are read as folder separators.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Shell32
{
    public enum ShellSpecialFolderConstants
    {
        ssfCOMMONSTARTMENU = 22
    }

    public interface Shell
    {
        /// <summary>The folder, or null when it does not exist.</summary>
        Folder NameSpace(object vDir);
    }

    public class ShellClass : Shell
    {
        public Folder NameSpace(object vDir)
        {
            string path = vDir is ShellSpecialFolderConstants
                ? Path.Combine(Environment.GetEnvironmentVariable("STUB_ROOT") ?? ".", "startmenu")
                : FolderItem.LocalPath((string)vDir);
            return Directory.Exists(path) ? new Folder2(path) : null;
        }
    }

    public class Folder
    {
        protected readonly string path;

        internal Folder(string path)
        {
            this.path = path;
        }

        public IEnumerable Items()
        {
            List<FolderItem> items = new List<FolderItem>();
            foreach (string entry in Directory.GetFileSystemEntries(this.path))
                items.Add(new FolderItem(entry));
            return items;
        }
    }

    public class Folder2 : Folder
    {
        internal Folder2(string path)
            : base(path)
        {
        }

        public FolderItem Self
        {
            get { return new FolderItem(this.path); }
        }
    }

    public class FolderItem
    {
        internal FolderItem(string path)
        {
            this.Path = path;
        }

        public string Path { get; private set; }

        public bool IsLink
        {
            get { return this.Path.EndsWith(".lnk", StringComparison.OrdinalIgnoreCase) && File.Exists(this.Path); }
        }

        /// <summary>The name as the shell shows it, without the .lnk of a shortcut.</summary>
        public string Name
        {
            get { return this.IsLink ? System.IO.Path.GetFileNameWithoutExtension(this.Path) : System.IO.Path.GetFileName(this.Path); }
        }

        public object GetLink
        {
            get { return new ShellLinkObject(this.Path); }
        }

        internal static string LocalPath(string path)
        {
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }

    public class ShellLinkObject
    {
        private readonly string target;

        internal ShellLinkObject(string file)
        {
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.StartsWith("Path=")) this.target = line.Substring(5);
                if (line.StartsWith("Arguments=")) this.Arguments = line.Substring(10);
            }
        }

        public string Arguments { get; set; }

        public void Save(object file)
        {
            File.WriteAllLines(FolderItem.LocalPath((string)file), new[] { "Path=" + this.target, "Arguments=" + this.Arguments });
        }
    }
}
