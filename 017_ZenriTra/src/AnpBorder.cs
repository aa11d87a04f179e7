using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    //Tipo di bordo di una superficie: contorno esterno o zona nascosta (buco)
    public enum AnpBorderType
    {
        OUT,
        HIDE
    }

    //Bordo di una superficie: polilinea di contorno
    public partial class AnpBorder
    {
        //Nome
        private string m_csName;
        //Polilinea del bordo
        private ObjectId m_cPolyId;
        //Tipo di bordo
        private AnpBorderType m_nType;
        //Polilinea 2D (LWPOLYLINE) o 3D
        private bool m_bIsPoly2D;
        //Layer
        private string m_csLayer;
        //Punti del bordo
        private List<Point3d> m_cPointsList = new List<Point3d>();

        //Costruttore
        public AnpBorder(string csName, ObjectId cPolyId, AnpBorderType nType, bool bIsPoly2D, string csLayer)
        {
            m_csName = csName;
            m_cPolyId = cPolyId;
            m_nType = nType;
            m_bIsPoly2D = bIsPoly2D;
            m_csLayer = csLayer;
        }

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public ObjectId PolyId
        {
            get { return m_cPolyId; }
            set { m_cPolyId = value; }
        }

        public AnpBorderType Type
        {
            get { return m_nType; }
            set { m_nType = value; }
        }

        public bool IsPoly2D
        {
            get { return m_bIsPoly2D; }
            set { m_bIsPoly2D = value; }
        }

        public string Layer
        {
            get { return m_csLayer; }
            set { m_csLayer = value; }
        }

        public List<Point3d> PointsList
        {
            get { return m_cPointsList; }
            set { m_cPointsList = value; }
        }
    }
}
