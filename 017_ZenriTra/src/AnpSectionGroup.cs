/*
 * Holds the settings for a group of sections as plain get/set properties, each backed by a private
 * field that has a default value. A new instance therefore already carries a full set of values,
 * for example scales of 1 and 0.5, a 3 by 3 grid and colour index 124. No setter checks, clamps or
 * converts its input, and no property is derived from another, so nothing here keeps related
 * values consistent. Object ids start as ObjectId.Null until they are assigned.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal to its assembly.
    /// </summary>
    class AnpSectionGroup
    {
        /// <summary>
        /// Starts as null, and nothing in this class sets it, so a reader may get a profile that
        /// was never assigned.
        /// </summary>
        private AnpProfile m_cProfile;

        public AnpProfile Profile
        {
            get { return m_cProfile; }
            set { m_cProfile = value; }
        }

        /// <summary>
        /// ProfDex and ProfSin both default to 20 and are stored separately; changing one leaves
        /// the other as it was.
        /// </summary>
        private double m_dProfDex = 20;

        public double ProfDex
        {
            get { return m_dProfDex; }
            set { m_dProfDex = value; }
        }

        private double m_dProfSin = 20;

        public double ProfSin
        {
            get { return m_dProfSin; }
            set { m_dProfSin = value; }
        }

        private double m_dDistanceFinc = 20;

        /// <summary>
        /// The public name DistanceTracce reads and writes the field m_dDistanceFinc; no field
        /// carries the property's own name.
        /// </summary>
        public double DistanceTracce
        {
            get { return m_dDistanceFinc; }
            set { m_dDistanceFinc = value; }
        }

        private double m_dDistanceCurve = 20;

        public double DistanceTracceCurve
        {
            get { return m_dDistanceCurve; }
            set { m_dDistanceCurve = value; }
        }

        private ObjectId m_cPointRefId;

        public ObjectId PointRefId
        {
            get { return m_cPointRefId; }
            set { m_cPointRefId = value; }
        }

        /// <summary>
        /// ScaleXDraw and ScaleYDraw default to 1, while ScaleX and ScaleY default to 0.5. The two
        /// pairs are separate fields, and setting one pair does not update the other.
        /// </summary>
        private double m_dScaleXDraw = 1;

        public double ScaleXDraw
        {
            get { return m_dScaleXDraw; }
            set { m_dScaleXDraw = value; }
        }

        private double m_dScaleYDraw = 1;

        public double ScaleYDraw
        {
            get { return m_dScaleYDraw; }
            set { m_dScaleYDraw = value; }
        }


        private double m_dScaleX = 0.5;

        public double ScaleX
        {
            get { return m_dScaleX; }
            set { m_dScaleX = value; }
        }

        private double m_dScaleY = 0.5;

        public double ScaleY
        {
            get { return m_dScaleY; }
            set { m_dScaleY = value; }
        }

        /// <summary>
        /// FontSizeDraw (0.14) and FontSize (1.4) differ by a factor of ten only in their defaults;
        /// nothing here keeps that ratio once either one is set.
        /// </summary>
        private double m_dFontSizeDraw = 0.14;

        public double FontSizeDraw
        {
            get { return m_dFontSizeDraw; }
            set { m_dFontSizeDraw = value; }
        }

        private double m_dFontSize = 1.4;

        public double FontSize
        {
            get { return m_dFontSize; }
            set { m_dFontSize = value; }
        }

        /// <summary>
        /// HeightFincheDraw and HeightFinche both start at 12.5 but are independent fields.
        /// </summary>
        private double m_dHeightFincheDraw = 12.5;

        public double HeightFincheDraw
        {
            get { return m_dHeightFincheDraw; }
            set { m_dHeightFincheDraw = value; }
        }

        private double m_dHeightFinche = 12.5;

        public double HeightFinche
        {
            get { return m_dHeightFinche; }
            set { m_dHeightFinche = value; }
        }

        /// <summary>
        /// Defaults to 124; the setter accepts any short with no range check.
        /// </summary>
        private short m_nColorIndex = 124;

        public short ColorIndex
        {
            get { return m_nColorIndex; }
            set { m_nColorIndex = value; }
        }

        private bool m_bColorLines = true;

        public bool ColorLines
        {
            get { return m_bColorLines; }
            set { m_bColorLines = value; }
        }

        /// <summary>
        /// Starts false and is changed only through its setter.
        /// </summary>
        private bool m_bRebuildStatus;

        public bool RebuildStatus
        {
            get { return m_bRebuildStatus; }
            set { m_bRebuildStatus = value; }
        }


        /// <summary>
        /// Both grading angles default to 0.785 and are stored as given, with no unit conversion in
        /// this class.
        /// </summary>
        private double m_cAngleGradingStart = 0.785;

        public double AngleGradingStart
        {
            get { return m_cAngleGradingStart; }
            set { m_cAngleGradingStart = value; }
        }


        private double m_cAngleGradingEnd = 0.785;

        public double AngleGradingEnd
        {
            get { return m_cAngleGradingEnd; }
            set { m_cAngleGradingEnd = value; }
        }

        private bool m_bDrawAreeSterroRiporto = true;

        public bool DrawAreeSterroRiporto
        {
            get { return m_bDrawAreeSterroRiporto; }
            set { m_bDrawAreeSterroRiporto = value; }
        }

        /// <summary>
        /// With the defaults, NumMaxGp (9) equals NumCols times NumRows (3 x 3), but no setter
        /// recomputes it, so changing the grid size leaves NumMaxGp unchanged.
        /// </summary>
        private int m_nNumCols = 3;

        public int NumCols
        {
            get { return m_nNumCols; }
            set { m_nNumCols = value; }
        }

        /// <summary>
        /// WidthCol and HeightRow are integers defaulting to 80, so a fractional size cannot be
        /// stored.
        /// </summary>
        private int m_nWidthCol = 80;

        public int WidthCol
        {
            get { return m_nWidthCol; }
            set { m_nWidthCol = value; }
        }

        private int m_nHeightRow = 80;

        public int HeightRow
        {
            get { return m_nHeightRow; }
            set { m_nHeightRow = value; }
        }

        private int m_nNumRows = 3;

        public int NumRows
        {
            get { return m_nNumRows; }
            set { m_nNumRows = value; }
        }

        private int m_nNumMaxGp = 9;

        public int NumMaxGp
        {
            get { return m_nNumMaxGp; }
            set { m_nNumMaxGp = value; }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool bCreateBox;

        public bool CreateBox
        {
            get { return bCreateBox; }
            set { bCreateBox = value; }
        }


        /// <summary>
        /// FoglioIndex, FoglioWidth and FoglioHeight all start at 0 until they are set.
        /// </summary>
        private int m_nFoglioIndex;

        public int FoglioIndex
        {
            get { return m_nFoglioIndex; }
            set { m_nFoglioIndex = value; }
        }

        private double m_dFoglioWidth;

        public double FoglioWidth
        {
            get { return m_dFoglioWidth; }
            set { m_dFoglioWidth = value; }
        }

        private double m_dFoglioHeight;

        public double FoglioHeight
        {
            get { return m_dFoglioHeight; }
            set { m_dFoglioHeight = value; }
        }

        private bool m_bCreateGroupsDraw;

        public bool CreateGroupsDraw
        {
            get { return m_bCreateGroupsDraw; }
            set { m_bCreateGroupsDraw = value; }
        }


        /// <summary>
        /// Of the three flags that follow, only CreateIngPlanimetria defaults to true;
        /// CreateIngTerreno and DrawDiffQuoteIng start false.
        /// </summary>
        private bool m_bCreateIngPlanimetria = true;

        public bool CreateIngPlanimetria
        {
            get { return m_bCreateIngPlanimetria; }
            set { m_bCreateIngPlanimetria = value; }
        }

        private bool m_bCreateIngTerreno;

        public bool CreateIngTerreno
        {
            get { return m_bCreateIngTerreno; }
            set { m_bCreateIngTerreno = value; }
        }

        private bool m_bDrawDiffQuoteIng;

        public bool DrawDiffQuoteIng
        {
            get { return m_bDrawDiffQuoteIng; }
            set { m_bDrawDiffQuoteIng = value; }
        }

        private double m_dScalePlanimetria = 1;

        public double ScalePlanimetria
        {
            get { return m_dScalePlanimetria; }
            set { m_dScalePlanimetria = value; }
        }

        private double m_dFontHeightTracce = 2;

        public double FontHeightTracce
        {
            get { return m_dFontHeightTracce; }
            set { m_dFontHeightTracce = value; }
        }

        private bool m_bDrawPicchettiPlan;

        public bool DrawPicchettiPlan
        {
            get { return m_bDrawPicchettiPlan; }
            set { m_bDrawPicchettiPlan = value; }
        }

        private double m_dHeightPicchetti = 0.7;

        public double HeightPicchetti
        {
            get { return m_dHeightPicchetti; }
            set { m_dHeightPicchetti = value; }
        }

        /// <summary>
        /// Prefix defaults to "S" and IndexStart to 1; either setter also accepts null or any
        /// integer.
        /// </summary>
        private string m_csPrefix = "S";

        public string Prefix
        {
            get { return m_csPrefix; }
            set { m_csPrefix = value; }
        }

        private int m_nIndexStart = 1;

        public int IndexStart
        {
            get { return m_nIndexStart; }
            set { m_nIndexStart = value; }
        }

        /// <summary>
        /// Holds ObjectId.Null until it is assigned.
        /// </summary>
        private ObjectId m_cSezAreeGroupId;

        public ObjectId SezAreeGroupId
        {
            get { return m_cSezAreeGroupId; }
            set { m_cSezAreeGroupId = value; }
        }
    }
}
