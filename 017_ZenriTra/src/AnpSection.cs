/*
 * Holds the state of one section: AutoCAD object ids for its drawn parts, its line and reference
 * points, drawing options, a profile and a list of remarkable points. Setting LineId looks up the
 * entity and caches it as SectionLine, so SectionLine follows the last id assigned.
 * RemarkablePointAdd stores a remarkable point and returns its list index. RemarkablePointDraw
 * uses that index to draw a circle on the polyline named by PolylineSectionId, so
 * PolylineSectionId must be set before drawing. The …Text properties convert numbers to and from
 * strings through AnpCommon.ConvertToDouble.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    public class AnpSection
    {
        string m_csName = null;
        ObjectId m_cObjectId;
        Int32 m_nGroupNumber = 0;
        /// <summary>
        /// This colour index is used unless LineColorIndex is assigned; the property exposes it as
        /// Int16, which is the same type as short.
        /// </summary>
        short m_nLineColorIndex = 5;
        ObjectId m_cLineId;
        Line m_cSectionLine = null;
        ObjectId m_cTextId;
        ObjectId m_cNameId;
        /// <summary>
        /// Each section starts with its own empty profile, so Profile is non-null unless a caller
        /// assigns null.
        /// </summary>
        AnpProfile m_cProfile = new AnpProfile("");
        long m_cHandle = 0;
        bool m_bIsFromPoly = false;
        double m_dQuotaStart = 0.0;
        public bool ProcessAssepointLine = true;
        ObjectId m_cPolyTracc3dId;
        Point3d m_cAssePointLine;
        Point3d m_cAssePointSection;
        Point3d m_cAssePointDrawSection;
        Point3d m_cAssePointSectionProj;
        Point3d m_cPointRef;
        ObjectId m_cPointRefId;
        Point3d m_cBordoLeftTop;
        Point3d m_cBordoRightBottom;
        ObjectId m_cGroupId;
        ObjectId m_cPicchettiGroupId;
        ObjectId m_cPolylineSectionId;
        ObjectId m_cPolylineProjId;
        double m_dIngombroLeft = 0.0;
        double m_dIngombroRigth = 0.0;
        bool m_bInvert = false;
        bool m_bInvertName = false;
        bool m_bDraw = true;
        Point3d m_cPointQuotaRif;
        double m_dQuotaRif = 0.0;
        double m_dDistFirstPointX = 9999;
        double m_dDistFirstPointY = 9999;
        double m_dDistLastPointX = 9999;
        double m_dDistLastPointY = 9999;
        List<AnpLine> m_cLinesSterroRiportoS = new List<AnpLine>();
        List<AnpLine> m_cLinesSterroRiportoE = new List<AnpLine>();

        /// <summary>
        /// The list is private and only ever appended to, so an index returned by
        /// RemarkablePointAdd keeps pointing at the same point for the life of the section.
        /// </summary>
        List<AnpRemarkablePoint> RemarkablePoints = new List<AnpRemarkablePoint>();

        /// <summary>
        /// Wraps an existing database object by id. SectionLine stays null until LineId is set, and
        /// Name stays null until it is assigned.
        /// </summary>
        public AnpSection(ObjectId cObjId)
        {
            m_cObjectId = cObjId;
            DrawPointIntersection = false;
        }

        /// <summary>
        /// Builds a section from a name, an axis point and two end points. This constructor does
        /// not add the new Line to any database, and ObjectId and LineId keep their default values.
        /// </summary>
        public AnpSection(string csName, Point3d cAssePointLine, Point3d cPointStart, Point3d cPointEnd)
        {
            m_csName = csName;
            m_cAssePointLine = cAssePointLine;
            m_cSectionLine = new Line(cPointStart, cPointEnd);
            DrawPointIntersection = false;
        }

        public string Name
        {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public ObjectId ObjectId
        {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }

        public Int32 GroupNumber
        {
            get { return m_nGroupNumber; }
            set { m_nGroupNumber = value; }
        }

        /// <summary>
        /// Setting the id also fetches the object through AnpPromptMng.GetEntityById and replaces
        /// SectionLine with it. The as cast yields null when the object is not a Line, and any line
        /// built by the second constructor is dropped.
        /// </summary>
        public ObjectId LineId
        {
            get { return m_cLineId; }
            set
            {
                m_cLineId = value;
                DBObject cLineObj = null;
                AnpPromptMng.GetEntityById(m_cLineId, out cLineObj);
                SectionLine = cLineObj as Line;
            }
        }

        public Line SectionLine
        {
            get { return m_cSectionLine; }
            set { m_cSectionLine = value; }
        }

        public ObjectId TextId
        {
            get { return m_cTextId; }
            set { m_cTextId = value; }
        }
        public ObjectId NameId
        {
            get { return m_cNameId; }
            set { m_cNameId = value; }
        }

        public long Handle
        {
            get { return m_cHandle; }
            set { m_cHandle = value; }
        }

        public Boolean IsFromPoly
        {
            get { return m_bIsFromPoly; }
            set { m_bIsFromPoly = value; }
        }

        public double QuotaStart
        {
            get { return m_dQuotaStart; }
            set { m_dQuotaStart = value; }
        }

        public ObjectId Polylinen3dTracciatoId
        {
            get { return m_cPolyTracc3dId; }
            set { m_cPolyTracc3dId = value; }
        }

        public Point3d AssePointLine
        {
            get { return m_cAssePointLine; }
            set { m_cAssePointLine = value; }
        }
        public Point3d AssePointSection
        {
            get { return m_cAssePointSection; }
            set { m_cAssePointSection = value; }
        }
        public Point3d AssePointDrawSection
        {
            get { return m_cAssePointDrawSection; }
            set { m_cAssePointDrawSection = value; }
        }

        public Point3d AssePointSectionProj
        {
            get { return m_cAssePointSectionProj; }
            set { m_cAssePointSectionProj = value; }
        }

        public Point3d PointRef
        {
            get { return m_cPointRef; }
            set { m_cPointRef = value; }
        }

        public ObjectId PointRefId
        {
            get { return m_cPointRefId; }
            set { m_cPointRefId = value; }
        }

        public Point3d BordoLeftTop
        {
            get { return m_cBordoLeftTop; }
            set { m_cBordoLeftTop = value; }
        }

        public Point3d BordoRightBottom
        {
            get { return m_cBordoRightBottom; }
            set { m_cBordoRightBottom = value; }
        }

        public ObjectId GroupId
        {
            get { return m_cGroupId; }
            set { m_cGroupId = value; }
        }

        public ObjectId PicchettiGroupId
        {
            get { return m_cPicchettiGroupId; }
            set { m_cPicchettiGroupId = value; }
        }

        public ObjectId PolylineSectionId
        {
            get { return m_cPolylineSectionId; }
            set { m_cPolylineSectionId = value; }
        }

        public ObjectId PolylineProjId
        {
            get { return m_cPolylineProjId; }
            set { m_cPolylineProjId = value; }
        }

        public Int16 LineColorIndex
        {
            get { return m_nLineColorIndex; }
            set { m_nLineColorIndex = value; }
        }

        public AnpProfile Profile
        {
            get { return m_cProfile; }
            set { m_cProfile = value; }
        }

        public double IngombroLeft
        {
            get { return m_dIngombroLeft; }
            set { m_dIngombroLeft = value; }
        }
        /// <summary>
        /// The getter formats with the default ToString and the setter parses with
        /// AnpCommon.ConvertToDouble. Unlike QuotaRifText there is no rounding, so the full value
        /// shows.
        /// </summary>
        public String IngombroLeftText
        {
            get { return m_dIngombroLeft.ToString(); }
            set { m_dIngombroLeft = AnpCommon.ConvertToDouble(value); }
        }

        public double IngombroRigth
        {
            get { return m_dIngombroRigth; }
            set { m_dIngombroRigth = value; }
        }
        /// <summary>
        /// Goes through the IngombroRigth property rather than the field, with the same formatting
        /// and parsing as IngombroLeftText.
        /// </summary>
        public String IngombroRigthText
        {
            get { return IngombroRigth.ToString(); }
            set { IngombroRigth = AnpCommon.ConvertToDouble(value); }
        }

        public Boolean Draw
        {
            get { return m_bDraw; }
            set { m_bDraw = value; }
        }

        public bool Invert
        {
            get { return m_bInvert; }
            set { m_bInvert = value; }
        }

        public bool InvertName
        {
            get { return m_bInvertName; }
            set { m_bInvertName = value; }
        }

        public double DistProjFirstPointX
        {
            get { return m_dDistFirstPointX; }
            set { m_dDistFirstPointX = value; }
        }
        public double DistProjFirstPointY
        {
            get { return m_dDistFirstPointY; }
            set { m_dDistFirstPointY = value; }
        }
        public double DistProjLastPointX
        {
            get { return m_dDistLastPointX; }
            set { m_dDistLastPointX = value; }
        }
        public double DistProjLastPointY
        {
            get { return m_dDistLastPointY; }
            set { m_dDistLastPointY = value; }
        }

        public Autodesk.AutoCAD.Geometry.Point3d PointQuotaRif
        {
            get { return m_cPointQuotaRif; }
            set { m_cPointQuotaRif = value; }
        }

        public double QuotaRif
        {
            get { return m_dQuotaRif; }
            set { m_dQuotaRif = value; }
        }
        /// <summary>
        /// The getter rounds to two decimals for display only, so 12.3456 shows as "12.35". Writing
        /// that text back stores 12.35, so a get-then-set round trip loses the extra digits.
        /// </summary>
        public String QuotaRifText
        {
            get { return Math.Round(m_dQuotaRif, 2).ToString(); }
            set { m_dQuotaRif = AnpCommon.ConvertToDouble(value); }
        }

        public List<AnpLine> LinesSterroRiportoS
        {
            get { return m_cLinesSterroRiportoS; }
            set { m_cLinesSterroRiportoS = value; }
        }
        public List<AnpLine> LinesSterroRiportoE
        {
            get { return m_cLinesSterroRiportoE; }
            set { m_cLinesSterroRiportoE = value; }
        }

        /// <summary>
        /// The setter is internal, so only code in this assembly changes the value; both
        /// constructors start it at false.
        /// </summary>
        public bool DrawPointIntersection { get; internal set; }

        /// <summary>
        /// Starts at 0.0 and, like DrawPointIntersection, can be set only from inside the assembly.
        /// </summary>
        public double Progressive { get; internal set; }

        /// <summary>
        /// Appends without checking for duplicates and returns the new position as Count - 1: 0 for
        /// the first point, 1 for the second. RemarkablePointDraw expects that index.
        /// </summary>
        internal void RemarkablePointAdd(AnpRemarkablePoint cRMPoint, out int nIndex)
        {
            this.RemarkablePoints.Add(cRMPoint);
            nIndex = this.RemarkablePoints.Count - 1;
        }

        /// <summary>
        /// Looks up the point by index, so an index not obtained from RemarkablePointAdd on this
        /// section makes the List indexer throw ArgumentOutOfRangeException. It then loads the
        /// polyline named by PolylineSectionId.
        /// </summary>
        internal void RemarkablePointDraw(int nIndex)
        {
            AnpRemarkablePoint cRMPoint = this.RemarkablePoints[nIndex];
            Polyline cPoly;
            AnpPolylineMng.GetPolylineFromId(this.PolylineSectionId, out cPoly);
            // GetPointAtDist measures DistFromOrigin along the polyline from its start, and the
            // circle drawn there has a radius of 1.0 in drawing units.
            AnpPromptMng.DrawCircle(cPoly.GetPointAtDist(cRMPoint.DistFromOrigin), 1.0);
        }
    }
}
