// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum AnnotativeStates
    {
    }

    public enum AttachmentPoint
    {
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
    }

    public enum BooleanOperationType
    {
        BoolIntersect,
        BoolSubtract,
        BoolUnite,
    }

    public enum CellAlignment
    {
        MiddleCenter,
        MiddleLeft,
        MiddleRight,
    }

    public enum CellMargins
    {
        Bottom,
        Left,
        Top,
    }

    public enum DuplicateRecordCloning
    {
        Ignore,
        Replace,
    }

    public enum DwgVersion
    {
        AC1015,
        AC1021,
    }

    public enum DxfCode
    {
        Start = 0,
        Text = 1,
        BlockName = 2,
        LinetypeName = 6,
        TextStyleName = 7,
        LayerName = 8,
        Handle = 5,
        XCoordinate = 10,
        YCoordinate = 20,
        ZCoordinate = 30,
        Thickness = 39,
        Real = 40,
        Angle = 50,
        Color = 62,
        Int16 = 70,
        Int32 = 90,
        Subclass = 100,
        Int8 = 280,
        Bool = 290,
        BinaryChunk = 310,
        SoftPointerId = 330,
        HardPointerId = 340,
        Operator = -4,
        ExtendedDataAsciiString = 1000,
        ExtendedDataRegAppName = 1001,
        ExtendedDataControlString = 1002,
        ExtendedDataLayerName = 1003,
        ExtendedDataBinaryChunk = 1004,
        ExtendedDataHandle = 1005,
        ExtendedDataXCoordinate = 1010,
        ExtendedDataReal = 1040,
        ExtendedDataDist = 1041,
        ExtendedDataScale = 1042,
        ExtendedDataInteger16 = 1070,
        ExtendedDataInteger32 = 1071,
    }

    public enum FileOpenMode
    {
        OpenForReadAndAllShare,
    }

    public enum FindFileHint
    {
    }

    /// <summary>Bit flags of a hatch loop (the callers test them with &amp;).</summary>
    [System.Flags]
    public enum HatchLoopTypes
    {
        Default = 0,
        External = 1,
        Textbox = 8,
        Outermost = 16,
        NotClosed = 32,
        TextIsland = 128,
    }

    public enum HatchObjectType
    {
    }

    public enum HatchPatternType
    {
        PreDefined,
    }

    public enum HatchStyle
    {
        Normal,
    }

    public enum Intersect
    {
        OnBothOperands = 0,
        ExtendThis = 1,
        ExtendArgument = 2,
        ExtendBoth = 3,
    }

    public enum LayerStateMasks
    {
    }

    public enum LineWeight
    {
        ByLineWeightDefault = -3,
        ByBlock = -2,
        ByLayer = -1,
        LineWeight000 = 0,
        LineWeight005 = 5,
        LineWeight009 = 9,
        LineWeight013 = 13,
        LineWeight015 = 15,
        LineWeight018 = 18,
        LineWeight020 = 20,
        LineWeight025 = 25,
        LineWeight030 = 30,
        LineWeight035 = 35,
        LineWeight040 = 40,
        LineWeight050 = 50,
        LineWeight053 = 53,
        LineWeight060 = 60,
        LineWeight070 = 70,
        LineWeight080 = 80,
        LineWeight090 = 90,
        LineWeight100 = 100,
        LineWeight106 = 106,
        LineWeight120 = 120,
        LineWeight140 = 140,
        LineWeight158 = 158,
        LineWeight200 = 200,
        LineWeight211 = 211,
    }

    public enum MeasurementValue
    {
        English,
        Metric,
    }

    public enum ObjectSnapModes
    {
        ModeCen,
        ModeEnd,
        ModeMid,
        ModeNear,
    }

    public enum OpenMode
    {
        ForRead = 0,
        ForWrite = 1,
        ForNotify = 2,
    }

    public enum PointCloudCropInverted
    {
    }

    public enum PointCloudCropType
    {
        Invalid = 0,
        Rectangular = 1,
        Polygonal = 2,
        Circular = 3,
    }

    public enum Poly2dType
    {
        SimplePoly = 0,
        FitCurvePoly = 1,
        QuadSplinePoly = 2,
        CubicSplinePoly = 3,
    }

    public enum Poly3dType
    {
        SimplePoly = 0,
        QuadSplinePoly = 1,
        CubicSplinePoly = 2,
    }

    public enum RowType
    {
    }

    public enum SegmentType
    {
        Line = 0,
        Arc = 1,
        Coincident = 2,
        Point = 3,
        Empty = 4,
    }

    public enum SplineType
    {
        ControlPoints,
    }

    public enum SubentityType
    {
        Face,
    }

    public enum TextHorizontalMode
    {
        TextLeft = 0,
        TextCenter = 1,
        TextRight = 2,
        TextAlign = 3,
        TextMid = 4,
        TextFit = 5,
    }

    public enum TextVerticalMode
    {
        TextBase = 0,
        TextBottom = 1,
        TextVerticalMid = 2,
        TextTop = 3,
    }

    public enum UnitsValue
    {
        Undefined = 0,
        Inches = 1,
        Feet = 2,
        Miles = 3,
        Millimeters = 4,
        Centimeters = 5,
        Meters = 6,
        Kilometers = 7,
        Microinches = 8,
        Mils = 9,
        Yards = 10,
        Angstroms = 11,
        Nanometers = 12,
        Microns = 13,
        Decimeters = 14,
        Dekameters = 15,
        Hectometers = 16,
        Gigameters = 17,
        Astronomical = 18,
        LightYears = 19,
        Parsecs = 20,
        USSurveyFeet = 21,
    }

    public enum Vertex2dType
    {
        SplineControlVertex,
    }

    public enum Vertex3dType
    {
        SimpleVertex,
        ControlVertex
    }

    public enum XrefStatus
    {
    }
}
