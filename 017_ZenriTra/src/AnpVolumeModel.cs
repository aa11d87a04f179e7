/*
 * Holds the inputs and results of one AnpVolumeModel: the handles of two model surfaces, a
 * polyline id, two grid steps, drawing and report flags, a base level and an AnpVolumeType. The
 * result properties Riporto, Scavo, Area, AreaTerreno, AreaProgetto and DetailsFileName are
 * auto-properties that start at 0 or null and are filled only by callers. Instances come only from
 * the two constructors, and both take a name.
 */
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpVolumeModel
    {
        #region private_var
        private string m_csName;
        private ObjectId m_cObjectId;
        /// <summary>
        /// ModelHandle and ModelProjHandle read these two long fields, which are 0 until set.
        /// </summary>
        private long m_cModel;
        private long m_cModelProj;
        private ObjectId m_cPolylineId;
        /// <summary>
        /// PassoX and PassoY both start at 5. IsHoriz, DrawSurfaceBase and the draw and report
        /// flags start false, and QuotaBase starts at 0.
        /// </summary>
        private double m_dPassoX = 5;
        private double m_dPassoY = 5;
        private bool m_bDrawAree;
        private bool m_bDrawTriangles;
        private bool m_bPrintReport;
        private bool m_bIsHoriz = false;
        private double m_dQuotaBase = 0;
        private bool m_bDrawSurfaceBase = false;
        /// <summary>
        /// ModelPianoBaseId is an ObjectId rather than a long handle like the two model fields, and
        /// it starts as ObjectId.Null.
        /// </summary>
        private ObjectId m_cModelPianoBaseId = ObjectId.Null;
        private AnpVolumeType m_cType;
        #endregion
        #region properties
        public string Name
        {
            get
            {
                return m_csName;
            }
            set
            {
                m_csName = value;
            }
        }

        public ObjectId ObjectId
        {
            get
            {
                return m_cObjectId;
            }
            set
            {
                m_cObjectId = value;
            }
        }

        public long ModelHandle
        {
            get
            {
                return m_cModel;
            }
            set
            {
                m_cModel = value;
            }
        }

        public long ModelProjHandle
        {
            get
            {
                return m_cModelProj;
            }
            set
            {
                m_cModelProj = value;
            }
        }

        public ObjectId PolylineId
        {
            get
            {
                return m_cPolylineId;
            }
            set
            {
                m_cPolylineId = value;
            }
        }
        public double PassoX
        {
            get
            {
                return m_dPassoX;
            }
            set
            {
                m_dPassoX = value;
            }
        }
        public double PassoY
        {
            get
            {
                return m_dPassoY;
            }
            set
            {
                m_dPassoY = value;
            }
        }
        public bool DrawAree
        {
            get
            {
                return m_bDrawAree;
            }
            set
            {
                m_bDrawAree = value;
            }
        }
        public bool DrawTriangles
        {
            get
            {
                return m_bDrawTriangles;
            }
            set
            {
                m_bDrawTriangles = value;
            }
        }
        public bool PrintReport
        {
            get
            {
                return m_bPrintReport;
            }
            set
            {
                m_bPrintReport = value;
            }
        }

        public bool IsHoriz
        {
            get
            {
                return m_bIsHoriz;
            }
            set
            {
                m_bIsHoriz = value;
            }
        }

        public double QuotaBase
        {
            get
            {
                return m_dQuotaBase;
            }
            set
            {
                m_dQuotaBase = value;
            }
        }

        public bool DrawSurfaceBase
        {
            get
            {
                return m_bDrawSurfaceBase;
            }
            set
            {
                m_bDrawSurfaceBase = value;
            }
        }

        public ObjectId ModelPianoBaseId
        {
            get
            {
                return m_cModelPianoBaseId;
            }
            set
            {
                m_cModelPianoBaseId = value;
            }
        }

        #endregion
        #region constructor
        /// <summary>
        /// Leaves Type at the default value of AnpVolumeType; use the two-argument constructor when
        /// the type is known at creation.
        /// </summary>
        public AnpVolumeModel(string csName)
        {
            m_csName = csName;
         }

        #endregion
        #region helper_properties
            /// <summary>
            /// These results hold no logic: setting one does not update the others, so Area is not
            /// derived here from AreaTerreno or AreaProgetto.
            /// </summary>
            public double Riporto
        {
            get;set;
        }
        public double Scavo
        {
            get;set;
        }
        public double Area
        {
            get;set;
        }
        public double AreaTerreno
        {
            get;set;
        }
        public double AreaProgetto
        {
            get;set;
        }
        public string DetailsFileName
        {
            get;set;
        }
        public AnpVolumeType Type
        {
            get
            {
                return m_cType;
            }
            set
            {
                m_cType = value;
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Sets the name and Type together, while every other field keeps its initializer.
        /// </summary>
        public AnpVolumeModel(string csName, AnpVolumeType cType)
        {
            m_csName = csName;
            m_cType = cType;
        }
        #endregion
    }
}
