/*
 * Holds the settings and drawing references of one spianamento as plain get/set properties over
 * private fields. Defaults include angles of 45, a distance and a campionamento of 10, projection
 * colour index 32, and several flags that start true. No property validates or derives its value.
 * Nothing here keeps related members in step, such as ObjectId with Handle or IsMultiAngles with
 * AnglesList.
 */
using System.Collections.Generic;
using ZenriTra.Class.AnpBase;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    public class AnpSpianamento
    {
        private ObjectId m_cObjectId;

        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }

        private long m_cHandle;

        public long Handle
        {
            get { return m_cHandle; }
            set { m_cHandle = value; }
        }



        private long m_cModelHandle;

        public long ModelHandle
        {
            get { return m_cModelHandle; }
            set { m_cModelHandle = value; }
        }

        private long m_cModelProjHandle;

        public long ModelProjHandle
        {
            get { return m_cModelProjHandle; }
            set { m_cModelProjHandle = value; }
        }

        private ObjectId m_cGroupId;

        public ObjectId GroupId
        {
            get { return m_cGroupId; }
            set { m_cGroupId = value; }
        }

        private ObjectId m_cPolyId;

        public ObjectId PolyId
        {
            get { return m_cPolyId; }
            set { m_cPolyId = value; }
        }

        private ObjectId m_cPolyBorderId;

        public ObjectId PolyBorderId
        {
            get { return m_cPolyBorderId; }
            set { m_cPolyBorderId = value; }
        }

        private string m_csName;

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }


        private bool m_bIsMultiAngles;

        public bool IsMultiAngles
        {
            get { return m_bIsMultiAngles; }
            set { m_bIsMultiAngles = value; }
        }


        /// <summary>
        /// Starts as an empty list, so it reads as null only if a caller assigns null. The setter
        /// replaces the list reference rather than copying its items.
        /// </summary>
        private List<AnpProgrAngle> cProgrAngles = new List<AnpProgrAngle>();
        public List<AnpProgrAngle> AnglesList
        {
            get { return cProgrAngles; }
            set { cProgrAngles = value; }
        }

        /// <summary>
        /// AngleS and AngleE default to 45 and are stored as given, with no unit conversion in this
        /// class.
        /// </summary>
        private double m_dAngleS = 45;

        public double AngleS
        {
            get { return m_dAngleS; }
            set { m_dAngleS = value; }
        }

        private double m_dAngleE = 45;

        public double AngleE
        {
            get { return m_dAngleE; }
            set { m_dAngleE = value; }
        }

        /// <summary>
        /// Distance and Campionamento both default to 10 and are independent fields.
        /// </summary>
        private double m_dDist = 10;

        public double Distance
        {
            get { return m_dDist; }
            set { m_dDist = value; }
        }

        private double m_dCampionamento = 10;

        public double Campionamento
        {
            get { return m_dCampionamento; }
            set { m_dCampionamento = value; }
        }


        /// <summary>
        /// CreateModelProj, SpianamentoOrizz, CreateSurfExtern and CalcVolume default to true;
        /// every other flag in the class starts false.
        /// </summary>
        private bool m_bCreateModelProj = true;

        public bool CreateModelProj
        {
            get { return m_bCreateModelProj; }
            set { m_bCreateModelProj = value; }
        }

        private short m_nColorProjIndex = 32;

        public short ColorProjIndex
        {
            get { return m_nColorProjIndex; }
            set { m_nColorProjIndex = value; }
        }


        /// <summary>
        /// LayerName starts null, as Name does, until a caller sets it.
        /// </summary>
        private string csLayerName;

        public string LayerName
        {
            get { return csLayerName; }
            set { csLayerName = value; }
        }


        private bool m_bSpianamentoOrizz = true;

        public bool SpianamentoOrizz
        {
            get { return m_bSpianamentoOrizz; }
            set { m_bSpianamentoOrizz = value; }
        }

        /// <summary>
        /// QuotaBase starts at 0 and has no link to SpianamentoOrizz or to any other member.
        /// </summary>
        private double m_dQuotaBase;

        public double QuotaBase
        {
            get { return m_dQuotaBase; }
            set { m_dQuotaBase = value; }
        }

        private bool bInverse;

        public bool IsInverse
        {
            get { return bInverse; }
            set { bInverse = value; }
        }


        private bool m_bCreateSurfExtern = true;

        public bool CreateSurfExtern
        {
            get { return m_bCreateSurfExtern; }
            set { m_bCreateSurfExtern = value; }
        }

        private bool m_bCalcVolume = true;

        public bool CalcVolume
        {
            get { return m_bCalcVolume; }
            set { m_bCalcVolume = value; }
        }


        /// <summary>
        /// IsSideSin, IsSup and IsScarpata are independent flags, and nothing here stops several of
        /// them being true at once.
        /// </summary>
        private bool bIsSideSin;

        public bool IsSideSin
        {
            get { return bIsSideSin; }
            set { bIsSideSin = value; }
        }

        private bool bIsSup;

        public bool IsSup
        {
            get { return bIsSup; }
            set { bIsSup = value; }
        }

        private bool bIsScarpata;

        public bool IsScarpata
        {
            get { return bIsScarpata; }
            set { bIsScarpata = value; }
        }
    }
}
