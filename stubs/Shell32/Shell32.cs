// Stand-in for the Windows Shell COM library (Shell32): ShellClass.NameSpace, Folder.Items/CopyHere and
// FolderItem, written from the callers. A zip file opens as a folder whose items are its entries; CopyHere
// into a plain folder extracts them (existing files are overwritten).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace Shell32
{
    public class ShellClass
    {
        /// <summary>The folder at the path: a directory, or a zip file seen as a folder; null when neither exists.</summary>
        public Folder NameSpace(object vDir)
        {
            string path = Convert.ToString(vDir);
            if (Directory.Exists(path) || File.Exists(path)) return new Folder(path, null);
            return null;
        }
    }

    public class Folder
    {
        internal readonly string Path;      // directory, or zip file
        internal readonly string EntryPrefix; // inside a zip: the folder's entry prefix ("" for the root)

        internal Folder(string path, string entryPrefix) { Path = path; EntryPrefix = entryPrefix; }

        internal bool IsZip => File.Exists(Path);

        public FolderItems Items()
        {
            var items = new List<FolderItem>();
            if (IsZip)
            {
                string prefix = EntryPrefix ?? "";
                using (ZipArchive zip = ZipFile.OpenRead(Path))
                {
                    var names = new SortedSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        string name = e.FullName.Replace('\\', '/');
                        if (!name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) || name.Length == prefix.Length) continue;
                        string rest = name.Substring(prefix.Length);
                        int slash = rest.IndexOf('/');
                        names.Add(slash < 0 ? rest : rest.Substring(0, slash + 1));
                    }
                    foreach (string n in names)
                        items.Add(new FolderItem(this, prefix + n, n.EndsWith("/")));
                }
            }
            else
            {
                foreach (string d in Directory.GetDirectories(Path)) items.Add(new FolderItem(this, d, true));
                foreach (string f in Directory.GetFiles(Path)) items.Add(new FolderItem(this, f, false));
            }
            return new FolderItems(items);
        }

        /// <summary>Copies the items into this folder (a directory); zip entries are extracted, folders recursively.</summary>
        public void CopyHere(object vItem, object vOptions)
        {
            IEnumerable<FolderItem> items = vItem is FolderItems list ? list.Cast<FolderItem>() : new[] { (FolderItem)vItem };
            Directory.CreateDirectory(Path);
            foreach (FolderItem item in items) item.CopyTo(Path);
        }
    }

    public class FolderItems : IEnumerable
    {
        private readonly List<FolderItem> items;
        internal FolderItems(List<FolderItem> items) { this.items = items; }
        public int Count => items.Count;
        public IEnumerator GetEnumerator() => items.GetEnumerator();
    }

    public class FolderItem
    {
        private readonly Folder parent;
        private readonly string key; // full path, or zip entry name
        internal FolderItem(Folder parent, string key, bool isFolder) { this.parent = parent; this.key = key; IsFolder = isFolder; }

        public bool IsFolder { get; }

        /// <summary>The item as a Folder (for folders).</summary>
        public object GetFolder => parent.IsZip ? new Folder(parent.Path, key) : new Folder(key, null);

        internal void CopyTo(string destDir)
        {
            if (!parent.IsZip)
            {
                string target = System.IO.Path.Combine(destDir, System.IO.Path.GetFileName(key.TrimEnd('/', '\\')));
                if (IsFolder) { var f = new Folder(target, null); Directory.CreateDirectory(target); f.CopyHere(new Folder(key, null).Items(), 0); }
                else File.Copy(key, target, true);
                return;
            }
            string baseName = key.TrimEnd('/');
            int cut = baseName.LastIndexOf('/');
            string prefixToDrop = cut < 0 ? "" : baseName.Substring(0, cut + 1);
            using (ZipArchive zip = ZipFile.OpenRead(parent.Path))
            {
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    string name = e.FullName.Replace('\\', '/');
                    bool match = IsFolder ? name.StartsWith(key, StringComparison.OrdinalIgnoreCase) : string.Equals(name, key, StringComparison.OrdinalIgnoreCase);
                    if (!match) continue;
                    string target = System.IO.Path.Combine(destDir, name.Substring(prefixToDrop.Length).Replace('/', System.IO.Path.DirectorySeparatorChar));
                    if (name.EndsWith("/")) { Directory.CreateDirectory(target); continue; }
                    Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                    e.ExtractToFile(target, true);
                }
            }
        }
    }
}
