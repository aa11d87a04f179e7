/*
 * Holds the parameters and drawing references of one AnpSurfaceGradoni as plain get/set properties
 * over fields, with no logic or validation. PolyId, GroupId and ObjectId refer to entities in the
 * drawing and start as ObjectId.Null, and ModelHandle links the object to a model surface by
 * handle. Every value starts at its field default until a caller sets it.
 */
using System.Xml.Serialization;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpSurfaceGradoni
    {

        #region private_var
        private ObjectId m_cObjectId = ObjectId.Null;
        private ObjectId m_cGroupId = ObjectId.Null;
        private ObjectId m_cPolyId = ObjectId.Null;
        private string m_csName;
        /// <summary>
        /// These backing fields lack the m_ prefix used elsewhere but behave the same. Pedata,
        /// Alzata, AngoloPendenza and NumPedate start at 5, 2, 45 and 3. AngoloPendenza reads and
        /// writes dAngle.
        /// </summary>
        private double dPedata = 5;
        private double dAlzata = 2;
        private double dAngle = 45;
        private int nNumPedate = 3;
        /// <summary>
        /// These fields have no initializers, so CreaVasca and QuoteSup start false and QuotaStart
        /// starts at 0.
        /// </summary>
        private bool bCreaVasca;
        private bool bQuoteSup;
        private double dQuotaStart;
        /// <summary>
        /// Both flags start true, so an instance where the caller never sets them has
        /// CreateSurfExtern and CreaSurfConvessa enabled. CreaSurfConvessa is backed by
        /// m_bConvessa, not by a field of the same name.
        /// </summary>
        private bool m_bCreateSurfExtern = true;
        private bool m_bConvessa = true;
        private long m_cModelHandle;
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
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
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
        public bool CreaVasca
        {
            get
            {
                return bCreaVasca;
            }
            set
            {
                bCreaVasca = value;
            }
        }
        public bool QuoteSup
        {
            get
            {
                return bQuoteSup;
            }
            set
            {
                bQuoteSup = value;
            }
        }
        public double QuotaStart
        {
            get
            {
                return dQuotaStart;
            }
            set
            {
                dQuotaStart = value;
            }
        }

        public double Pedata
        {
            get
            {
                return dPedata;
            }
            set
            {
                dPedata = value;
            }
        }
        public double Alzata
        {
            get
            {
                return dAlzata;
            }
            set
            {
                dAlzata = value;
            }
        }
        public double AngoloPendenza
        {
            get
            {
                return dAngle;
            }
            set
            {
                dAngle = value;
            }
        }
        public int NumPedate
        {
            get
            {
                return nNumPedate;
            }
            set
            {
                nNumPedate = value;
            }
        }

        public bool CreateSurfExtern
        {
            get
            {
                return m_bCreateSurfExtern;
            }
            set
            {
                m_bCreateSurfExtern = value;
            }
        }

        public bool CreaSurfConvessa
        {
            get
            {
                return m_bConvessa;
            }
            set
            {
                m_bConvessa = value;
            }
        }
        //Handle Superficie madre	
        public long ModelHandle
        {
            get
            {
                return m_cModelHandle;
            }
            set
            {
                m_cModelHandle = value;
            }
        }

        #endregion
    }
}
