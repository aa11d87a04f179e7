using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RecentFile
{
    /// <summary>
    /// The last documents opened or saved, newest first, kept in recent.txt beside the other
    /// BeldaLio files in the local folder.
    /// </summary>
    public class RecentFileList
    {
        public const int MaxFiles = 8;
        private readonly string m_csFile;

        public RecentFileList(string csFile)
        {
            m_csFile = csFile;
        }

        public List<string> Files
        {
            get
            {
                if (!File.Exists(m_csFile))
                    return new List<string>();
                return File.ReadAllLines(m_csFile).Where(l => l.Trim().Length > 0).Take(MaxFiles).ToList();
            }
        }

        /// <summary>
        /// Puts the file first; an older entry for the same file is dropped.
        /// </summary>
        public void Add(string csFileName)
        {
            if (String.IsNullOrEmpty(csFileName))
                return;
            List<string> cFiles = Files;
            cFiles.RemoveAll(f => String.Equals(f, csFileName, StringComparison.OrdinalIgnoreCase));
            cFiles.Insert(0, csFileName);
            Directory.CreateDirectory(Path.GetDirectoryName(m_csFile));
            File.WriteAllLines(m_csFile, cFiles.Take(MaxFiles).ToArray());
        }
    }
}
