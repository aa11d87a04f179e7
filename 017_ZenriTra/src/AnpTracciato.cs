/*
 * Describes one AnpTracciato in the drawing: its name and block name, its handles, the ObjectIds
 * of its polyline, group and name text, a list of AnpCurve, and an attached AnpProfile. The
 * profile is linked both ways. Assigning Profilo sets the profile's Tracciato back to this object,
 * and later changes to Handle and ModelHandle are copied onto the profile. The three-argument
 * constructor creates that profile itself, while the parameterless one leaves Profilo null until a
 * caller assigns it.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public class AnpTracciato
    {
        #region private_var
        //nome tracciato
        private string m_csName;
        //nome blocco tracciato
        private string m_csBlockName;
        //Handle tracciato madre
        private long m_nModelHandle;
        //oggetto id
        private ObjectId m_cObjectId = ObjectId.Null;
        //handle
        private long m_cHandle;
        //oggetto id gruppo linea
        private ObjectId m_cGroupId = ObjectId.Null;
        //lista curve
        private List<AnpCurve> m_cCurveList = new List<AnpCurve>();
        /// <summary>
        /// These are the defaults for a new object. ColorIndex and ColorCurveIndex start different,
        /// at 3 and 1.
        /// </summary>
        private int m_nCampionamento = 1;
        private int m_nDistProgressive = 25;
        private short m_nColorIndex = 3;
        private short m_nColorcurveIndex = 1;
        private ObjectId m_cPolyId = ObjectId.Null;
        private ObjectId m_cTextNameId = ObjectId.Null;
        #endregion
        #region properties
        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }
        public string BlockName
        {
            get
            {
                return m_csBlockName;
            }
            set
            {
                m_csBlockName = value;
            }
        }
        //Handle tracciato madre
        public long ModelHandle
        {
            get
            {
                return m_nModelHandle; //tracciato
            }
            set
            {
                m_nModelHandle = value;
                // Copies the value onto the profile only when one is attached. A profile assigned
                // later keeps its own ModelHandle, so assign Profilo before setting the handles.
                if (Profilo != null)
                    Profilo.ModelHandle = ModelHandle;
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
        public long Handle
        {
            get
            {
                return m_cHandle;
            }
            set
            {
                m_cHandle = value;
                // Same propagation as ModelHandle: Profilo.Handle follows this Handle only if the
                // profile was attached first.
                if (Profilo != null)
                    Profilo.Handle = Handle;
            }
        }
        public ObjectId GroupId
        {
            get
            {
                return m_cGroupId;
            }
            set
            {
                m_cGroupId = value;
            }
        }
        public ObjectId PolyId
        {
            get
            {
                return m_cPolyId;
            }
            set
            {
                m_cPolyId = value;
            }
        }

        public ObjectId TextNameId
        {
            get
            {
                return m_cTextNameId;
            }
            set
            {
                m_cTextNameId = value;
            }
        }
        /// <summary>
        /// Internal, and returns the live list, so code in the assembly edits the curves in place.
        /// </summary>
        internal List<AnpCurve> Curve
        {
            get
            {
                return m_cCurveList;
            }
            set
            {
                m_cCurveList = value;
            }
        }
        public int Campionamento
        {
            get
            {
                return m_nCampionamento;
            }
            set
            {
                m_nCampionamento = value;
            }
        }
        public int DistProgressive
        {
            get
            {
                return m_nDistProgressive;
            }
            set
            {
                m_nDistProgressive = value;
            }
        }
        public short ColorIndex
        {
            get
            {
                return m_nColorIndex;
            }
            set
            {
                m_nColorIndex = value;
            }
        }
        public short ColorCurveIndex
        {
            get
            {
                return m_nColorcurveIndex;
            }
            set
            {
                m_nColorcurveIndex = value;
            }
        }
        public AnpProfile Profilo
        {
            get { return m_cProfilo; }

            // The value must not be null, because its Tracciato is set right away. Assigning a
            // profile does not copy Handle or ModelHandle onto it.
            set { m_cProfilo = value;
                m_cProfilo.Tracciato = this;
            }
        }
        private AnpProfile m_cProfilo = null;
        #endregion

        #region constructor
        public AnpTracciato()
        {
        }
        /// <summary>
        /// This constructor passes only the ObjectId, name and Handle on to the new profile.
        /// ModelHandle is not passed here and reaches the profile only through the ModelHandle
        /// setter.
        /// </summary>
        public AnpTracciato(ObjectId cId, long nHandle, string csName)
        {
            m_cObjectId = cId;
            m_csName = csName;
            m_cHandle = nHandle;
            // Fields are written directly instead of through the setters, so the Handle
            // propagation does not run. That is why the handle is copied onto the profile by hand
            // on the next line.
            m_cProfilo = new AnpProfile(cId, csName);
            m_cProfilo.Handle = nHandle;
            m_cProfilo.Tracciato = this;
            m_cProfilo.IsTracciatoProfile = true;
            m_cProfilo.DrawProfileSections = true;
            m_cProfilo.Finche.ViewFincaPunti = false;
            m_cProfilo.Finche.ViewFincaDistEttometriche = true;
        }
        #endregion
    }
}
