/*
 * Holds a file's parent directory, name, extension, full path and a code.
 */
using System;

namespace ANTarTreeCtrl
{
    class FileModel
    {
        String name;
        String _ParentDirectory;

        public string ParentDirectory
        {
            get
            {
                return _ParentDirectory;
            }

            set
            {
                _ParentDirectory = value;
            }
        }
        public string FileName
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }
        public string Code 
        {
            get;
            set;
        }

        public string FileExtension
        {
            get;
            set;
        }

        public string TotalPath 
        {
            get;
            set;
        }
        /// <summary>
        /// Only name, parent directory, extension and full path come from the constructor; Code
        /// stays null until set, and the full path is stored as given, not built from the other
        /// parts.
        /// </summary>
        public FileModel(String parentDir, String _name, String fileExt,String csTotalPath)
        {
            this.TotalPath = csTotalPath;
            name = _name;
            _ParentDirectory = parentDir;
            FileExtension = fileExt;
        }

    }
}
