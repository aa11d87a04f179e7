/*
 * Holds one vegetation entry: its names, path, folder and file, layer, and a coverage percentage
 * m_nPerc that the constructor sets to 25.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Virtual
{
    public class RensavikTreeItem
    {
        // vegetazione
        public String Name;
        public String m_csPathName;
        public Int32 m_nPerc;           // percentuale ricoprimento 
        public String FolderName;
        public String FileName;

        public string LayerName;
        public ObjectId LayerId;

        public RensavikTreeItem()
        {
            m_nPerc = 25;
        }
    }
}
