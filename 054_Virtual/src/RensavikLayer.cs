/*
 * Holds one layer's name, object id and colour text behind plain get/set properties. Each property
 * reads or writes its own private field and nothing else.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.EditorInput;

namespace Virtual
{
    public class RensavikLayer
    {
        private String m_csName;
        private ObjectId m_cObjectId;
        private String m_csColor;

        public String Name
        {
            get { return this.m_csName; }
            set { this.m_csName = value; }
        }
        public ObjectId ObjectId
        {
            get { return this.m_cObjectId; }
            set { this.m_cObjectId = value; }
        }
        public String Color
        {
            get { return this.m_csColor; }
            set { this.m_csColor = value; }
        }
    }
}
