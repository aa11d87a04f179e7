/*
 * Holds the settings and drawing references of one surface kept in the AutoCAD drawing, plus
 * static helpers that pick a surface name not yet in use. The object is a mutable set of fields
 * read and written through properties with no validation. ObjectIds point at entities and groups
 * in the current database, and long handles tie the surface to a model surface. Borders are kept
 * as a list of AnpBorder, and each border's Type decides whether GetBordersOut or GetBordersHide
 * returns its polyline id. CreateName reads the stored surfaces from the active document each time
 * it runs, so its answer depends on what has already been saved.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public class AnpSurface
    {
        #region static_methods
        /// <summary>
        /// Scans the list in order with an exact, case-sensitive string comparison and stops at the
        /// first match, so duplicate names in the list make no difference. An empty list returns
        /// false.
        /// </summary>
        public static bool ExistName(string csName, List<AnpSurface> SbList)
        {
            foreach (AnpSurface sb in SbList)
            {
                if (sb.Name == csName)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the resource label followed by the lowest positive number that no stored surface
        /// uses as a name. It returns that name but does not reserve it.
        /// </summary>
        public static string CreateName()
        {
            List<AnpSurface> surfaces;
            // Program.AnpDocument is dereferenced with the null-forgiving operator, so an active
            // document must already be set before this is called. The surface list is reloaded
            // from the database on every call.
            Program.AnpDocument!.Database.LoadSurfacesFromDb(out surfaces);
            int nNum = 0;
            // Counting starts at 1, not 0, because each pass increments before the test. With
            // label+1 and label+3 already stored, the loop tests 1 (taken), then 2 (free), and
            // stops, so gaps are filled before higher numbers.
            do
            {
                ++nNum;
            }
            while (ExistName(Properties.AnpCustomResource.lblSurface + nNum.ToString(), surfaces));
            // Rebuilds the name from the same label and the counter that passed the test. Nothing
            // is saved here, so two calls made before the new surface is stored return the same
            // name.
            return Properties.AnpCustomResource.lblSurface + nNum.ToString();
        }
        #endregion
        #region private_var
        //id oggetto modello
        private ObjectId m_cObjectId = ObjectId.Null;
        //handle oggetto modello
        private long m_cHandle;
        //lista bordi
        private List<AnpBorder> m_cBordersList = new List<AnpBorder>();
        //superficie visibile come linea
        private bool m_bCurve2D = false;
        //Quota superificie 2D
        private double m_dQuota2D = 0;
        //Handle Superficie madre	
        private long m_cModelHandle;

        /// <summary>
        /// Every value set from here to the end of the region is what a new AnpSurface carries
        /// until a caller overwrites it. Nothing in this class clamps or checks these values.
        /// </summary>
        private double m_dMaxLato = 80;
        private bool m_bExcludeTriangles = false;
        /// <summary>
        /// These are three separate group ids, exposed as GroupId, ColoriGroupId and
        /// CurveLivGroupId. Each stays ObjectId.Null until it is assigned.
        /// </summary>
        ObjectId m_cGroupId = ObjectId.Null;
        ObjectId m_cColoriGroupId = ObjectId.Null;
        ObjectId m_cCurveLivGroupId = ObjectId.Null;
        /// <summary>
        /// Name, LayerName, CurveLivLayerName and ParamLayer start as null, while ColoreLayerName
        /// starts as String.Empty. Code that concatenates or compares them must allow for null.
        /// </summary>
        private string m_csName;
        private short m_nColorIndex = 251;
        private string m_csLayerName;
        private string m_csColoreLayerName = String.Empty;
        private string m_csCurveLivLayerName;
        private AnpSurfaceType m_csType;
        private AnpSurfaceColorType m_csTypeColor;
        private bool m_bColor2D = false;
        private short m_nColorFond = 1;
        private short m_nColorInt = 7;
        private double m_dNodi = 5;
        private double m_dArrot = 0.2;
        private double m_dIntervalloFond = 5;
        private double m_dIntervalloInt = 1;
        private double m_dIntervalloTesti = 10;
        /// <summary>
        /// Although it carries an m_d prefix, this field is a bool, exposed as IsExtremeText.
        /// </summary>
        private bool m_dIsExtremeText = true;
        private double m_dHeightTesti = 1;
        private double m_dScaleTesti = 1;
        /// <summary>
        /// This field has no initializer, so NumCifreQuoteCurve starts at 0.
        /// </summary>
        private int m_nNumCifreQuoteCurve;
        private short m_nColorStart = 41;
        private short m_nColorEnd = 15;
        private int m_dCampionamento = 10;
        private bool m_bIsInport = false;
        private bool m_bIsTrianglesVisible = true;
        private bool m_bIsCurveVisible = true;
        private bool m_bIsColorssVisible = true;
        /// <summary>
        /// Held apart from m_cBordersList. Nothing here adds it to that list, so GetBordersOut and
        /// GetBordersHide include it only if it is also placed in Borders.
        /// </summary>
        private AnpBorder m_cBorderExern = null;
        private ObjectId m_cParamGroupId = ObjectId.Null;
        private double m_dParamPassoX = 5;
        private double m_dParamPassoY = 5;
        private string m_csParamLayer;
        private short m_nParamColor = 3;
        private bool m_bParamIncludePrincipal = true;
        /// <summary>
        /// Despite the m_n prefix, this field is a bool, exposed as VerifyVincles.
        /// </summary>
        private bool m_nVerifyVincles = false;
        private bool m_bNoPeel = true;	// default per retro compatibilità
        private bool m_bIsProgetto = false;
        private bool m_bDrawPolyFaceMesh = false;
        /// <summary>
        /// An empty value means no report name has been chosen yet; the FileReportName getter fills
        /// it on first read.
        /// </summary>
        private string m_csFileReportName = String.Empty;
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

        //superficie visibile come linea
        public bool Curve2D
        {
            get
            {
                return m_bCurve2D;
            }
            set
            {
                m_bCurve2D = value;
            }
        }
        //Quota superificie 2D
        public double Curve2DLevel
        {
            get
            {
                return m_dQuota2D;
            }
            set
            {
                m_dQuota2D = value;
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
        public double MaxLato
        {
            get
            {
                return m_dMaxLato;
            }
            set
            {
                m_dMaxLato = value;
            }
        }

        public bool ExcludeTriangles
        {
            get
            {
                return m_bExcludeTriangles;
            }
            set
            {
                m_bExcludeTriangles = value;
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
        public ObjectId ColoriGroupId
        {
            get { return m_cColoriGroupId; }
            set { m_cColoriGroupId = value; }
        }
        public ObjectId CurveLivGroupId
        {
            get { return m_cCurveLivGroupId; }
            set { m_cCurveLivGroupId = value; }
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
        public short ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }
        public string LayerName
        {
            get { return m_csLayerName; }
            set { m_csLayerName = value; }
        }
        public string ColoreLayerName
        {
            get { return m_csColoreLayerName; }
            set { m_csColoreLayerName = value; }
        }
        public string CurveLivLayerName
        {
            get { return m_csCurveLivLayerName; }
            set { m_csCurveLivLayerName = value; }
        }
        public AnpSurfaceType Type
        {
            get
            {
                return m_csType;
            }
            set
            {
                m_csType = value;
            }
        }
        public AnpSurfaceColorType TypeColor
        {
            get
            {
                return m_csTypeColor;
            }
            set
            {
                m_csTypeColor = value;
            }
        }
        public short ColorFond
        {
            get
            {
                return m_nColorFond;
            }
            set
            {
                m_nColorFond = value;
            }
        }
        public bool Color2D
        {
            get
            {
                return m_bColor2D;
            }
            set
            {
                m_bColor2D = value;
            }
        }
        public short ColorInt
        {
            get { return m_nColorInt; }
            set { m_nColorInt = value; }
        }
        public double Nodi
        {
            get
            {
                return m_dNodi;
            }
            set
            {
                m_dNodi = value;
            }
        }
        public double Arrot
        {
            get
            {
                return m_dArrot;
            }
            set
            {
                m_dArrot = value;
            }
        }
        public double IntervalloFond
        {
            get { return m_dIntervalloFond; }
            set { m_dIntervalloFond = value; }
        }
        public double IntervalloInt
        {
            get
            {
                return m_dIntervalloInt;
            }
            set
            {
                m_dIntervalloInt = value;
            }
        }
        public double IntervalloTesti
        {
            get
            {
                return m_dIntervalloTesti;
            }
            set
            {
                m_dIntervalloTesti = value;
            }
        }
        public bool IsExtremeText
        {
            get
            {
                return m_dIsExtremeText;
            }
            set
            {
                m_dIsExtremeText = value;
            }
        }
        public double HeightTesti
        {
            get { return m_dHeightTesti; }
            set { m_dHeightTesti = value; }
        }
        public double ScaleTesti
        {
            get { return m_dScaleTesti; }
            set { m_dScaleTesti = value; }
        }
        public int NumCifreQuoteCurve
        {
            get
            {
                return m_nNumCifreQuoteCurve;
            }
            set
            {
                m_nNumCifreQuoteCurve = value;
            }
        }
        public short ColorStart
        {
            get
            {
                return m_nColorStart;
            }
            set
            {
                m_nColorStart = value;
            }
        }
        public short ColorEnd
        {
            get
            {
                return m_nColorEnd;
            }
            set
            {
                m_nColorEnd = value;
            }
        }
        public int Campionamento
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
        public bool IsInport
        {
            get
            {
                return m_bIsInport;
            }
            set
            {
                m_bIsInport = value;
            }
        }
        public bool IsTrianglesVisible
        {
            get
            {
                return m_bIsTrianglesVisible;
            }
            set
            {
                m_bIsTrianglesVisible = value;
            }
        }
        public bool IsCurveVisible
        {
            get
            {
                return m_bIsCurveVisible;
            }
            set
            {
                m_bIsCurveVisible = value;
            }
        }
        public bool IsColorsVisible
        {
            get
            {
                return m_bIsColorssVisible;
            }
            set
            {
                m_bIsColorssVisible = value;
            }
        }
        public AnpBorder BorderExtern
        {
            get
            {
                return m_cBorderExern;
            }
            set
            {
                m_cBorderExern = value;
            }
        }
        public ObjectId ParamGroupId
        {
            get
            {
                return m_cParamGroupId;
            }
            set
            {
                m_cParamGroupId = value;
            }
        }
        public double ParamPassoX
        {
            get
            {
                return m_dParamPassoX;
            }
            set
            {
                m_dParamPassoX = value;
            }
        }
        public double ParamPassoY
        {
            get
            {
                return m_dParamPassoY;
            }
            set
            {
                m_dParamPassoY = value;
            }
        }

        public string ParamLayer
        {
            get
            {
                return m_csParamLayer;
            }
            set
            {
                m_csParamLayer = value;
            }
        }
        public short ParamColor
        {
            get
            {
                return m_nParamColor;
            }
            set
            {
                m_nParamColor = value;
            }
        }
        public bool ParamIncludePrincipal
        {
            get
            {
                return m_bParamIncludePrincipal;
            }
            set
            {
                m_bParamIncludePrincipal = value;
            }
        }
        public bool VerifyVincles
        {
            get
            {
                return m_nVerifyVincles;
            }
            set
            {
                m_nVerifyVincles = value;
            }
        }
        /// <summary>
        /// Returns the live list, not a copy, so adding or removing borders through it changes what
        /// GetBordersOut and GetBordersHide return. The setter replaces the reference, and both of
        /// those methods iterate it, so it must hold a list.
        /// </summary>
        public List<AnpBorder> Borders
        {
            get
            {
                return m_cBordersList;
            }
            set
            {
                m_cBordersList = value;
            }
        }
        public bool NoPeel
        {
            get
            {
                return m_bNoPeel;
            }
            set
            {
                m_bNoPeel = value;
            }
        }
        public bool IsProgetto
        {
            get
            {
                return m_bIsProgetto;
            }
            set
            {
                m_bIsProgetto = value;
            }
        }
        public bool DrawPolyFaceMesh
        {
            get
            {
                return m_bDrawPolyFaceMesh;
            }
            set
            {
                m_bDrawPolyFaceMesh = value;
            }
        }
        /// <summary>
        /// Picks a report file name the first time it is read and then keeps it. Every later read
        /// returns the same name until the setter changes it.
        /// </summary>
        public string FileReportName
        {
            get
            {
                // Null and empty are both treated as unset, so assigning either one makes the next
                // read generate a new random name.
                if (String.IsNullOrEmpty(m_csFileReportName))
                {
                    Random cRnd = new Random();
                    // Next(10000000) yields a value from 0 to 9999999, so a name looks like
                    // logTr1234567.txt. Two surfaces can draw the same number, and the name has no
                    // directory part.
                    int nNum = cRnd.Next(10000000);
                    m_csFileReportName = "logTr" + nNum.ToString() + ".txt";
                }
                return m_csFileReportName;
            }
            set
            {
                m_csFileReportName = value;
            }
        }
        #endregion
        #region methods
        /// <summary>
        /// Collects, in list order, the PolyId of each border whose Type is AnpBorderType.OUT. A
        /// new list is returned on every call, and it is empty when no border matches.
        /// </summary>
        public List<ObjectId> GetBordersOut()
        {
            List<ObjectId> cBordersList = new List<ObjectId>();
            foreach (AnpBorder border in m_cBordersList)
            {
                if (border.Type == AnpBorderType.OUT)
                {
                    cBordersList.Add(border.PolyId);
                }
            }
            return cBordersList;
        }
        /// <summary>
        /// Same scan as GetBordersOut but for AnpBorderType.HIDE. Since each border has a single
        /// Type, no border appears in both results.
        /// </summary>
        public List<ObjectId> GetBordersHide()
        {
            List<ObjectId> cBordersList = new List<ObjectId>();
            foreach (AnpBorder border in m_cBordersList)
            {
                if (border.Type == AnpBorderType.HIDE)
                {
                    cBordersList.Add(border.PolyId);
                }
            }
            return cBordersList;
        }
        #endregion
        #region constructor
        /// <summary>
        /// The constructor does no work, so every field keeps its initializer: an empty border
        /// list, ObjectId.Null ids, handles of 0 and the defaults listed above.
        /// </summary>
        public AnpSurface()
        {
        }
        #endregion

    }
}
