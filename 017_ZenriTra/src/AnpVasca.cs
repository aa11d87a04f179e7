/*
 * Plain data holder for one AnpVasca: the ObjectIds of its polyline, its group and its
 * PolyBaseArgineId polyline, the handles that link it to model surfaces, and numeric settings. All
 * are read and written through properties with no logic or validation. Nothing in the class ties
 * the fields together, so the callers that fill them must keep them consistent, for example
 * handles that match existing surfaces.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpVasca
    {
        #region private_var
        /// <summary>
        /// Unlike the group and polyline ids below, this field has no initializer, so it starts at
        /// the default value of the ObjectId struct.
        /// </summary>
        private ObjectId m_cObjectId;
        private long m_cHandle;
        /// <summary>
        /// These are three independent handles, all 0 until set: ModelHandle, ModelProjHandle and
        /// ModelProjArginiHandle. Each holds one long and returns it unchanged.
        /// </summary>
        private long m_cModelHandle;
        private long m_cModelProjHandle;
        private long m_cModelProjArginiHandle;
        private ObjectId m_cGroupId = ObjectId.Null;
        private ObjectId m_cPolyId = ObjectId.Null;
        private string m_csName;
        /// <summary>
        /// LayerName starts as null, and QuotaBase starts at 0 because it has no initializer.
        /// </summary>
        private string csLayerName;
        private double m_dQuotaBase;
        /// <summary>
        /// AngleS and AngleE both start at 45 and are independent, so changing one leaves the other
        /// as it was. Campionamento here is a double, unlike the int property of the same name in
        /// AnpSurface.
        /// </summary>
        private double m_dAngleS = 45;
        private double m_dAngleE = 45;
        private double m_dCampionamento = 10;
        /// <summary>
        /// The remaining defaults stay in place until a caller sets the properties: 32 for
        /// ColorProjIndex, and 3 and 5 for ArgineHeight and ArgineWidth.
        /// </summary>
        private short m_nColorProjIndex = 32;
        private ObjectId m_cPolyBaseArgineId = ObjectId.Null;
        private double m_dArgineHeight = 3;
        private double m_dArgineWidth = 5;
        #endregion
        #region properties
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
            }
        }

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

        public long ModelProjHandle
        {
            get
            {
                return m_cModelProjHandle;
            }
            set
            {
                m_cModelProjHandle = value;
            }
        }

        public long ModelProjArginiHandle
        {
            get
            {
                return m_cModelProjArginiHandle;
            }
            set
            {
                m_cModelProjArginiHandle = value;
            }
        }
        public ObjectId GroupId
        {
            get { return m_cGroupId; }
            set { m_cGroupId = value; }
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
        public ObjectId PolyBaseArgineId
        {
            get
            {
                return m_cPolyBaseArgineId;
            }
            set
            {
                m_cPolyBaseArgineId = value;
            }
        }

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
        public string LayerName
        {
            get
            {
                return csLayerName;
            }
            set
            {
                csLayerName = value;
            }
        }
        public double AngleS
        {
            get
            {
                return m_dAngleS;
            }
            set
            {
                m_dAngleS = value;
            }
        }
        public double AngleE
        {
            get
            {
                return m_dAngleE;
            }
            set
            {
                m_dAngleE = value;
            }
        }
        public double Campionamento
        {
            get
            {
                return m_dCampionamento;
            }
            set
            {
                m_dCampionamento = value;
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
        public short ColorProjIndex
        {
            get
            {
                return m_nColorProjIndex;
            }
            set
            {
                m_nColorProjIndex = value;
            }
        }

        public double ArgineHeight
        {
            get
            {
                return m_dArgineHeight;
            }
            set
            {
                m_dArgineHeight = value;
            }
        }
        public double ArgineWidth
        {
            get
            {
                return m_dArgineWidth;
            }
            set
            {
                m_dArgineWidth = value;
            }
        }
        #endregion
    }

}
