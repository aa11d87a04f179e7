// Stand-in for the Civil 3D / AEC COM interop: written from the callers in this repository, not the product.

namespace Autodesk.AECC.Interop.Land
{
    public partial interface AeccAlignment
    {
    }

    public enum AeccBoundaryType
    {
        aeccBoundaryDataClip,
        aeccBoundaryHide,
    }

    public partial interface AeccFeatureLine
    {
        string CodeName { get; }
        Autodesk.AECC.Interop.Land.AeccFeatureLinePoints FeatureLinePoints { get; }
    }

    public partial interface AeccFeatureLinePoint
    {
        object XYZ { get; }
    }

    public partial interface AeccFeatureLinePoints
    {
        int Count { get; }
        Autodesk.AECC.Interop.Land.AeccFeatureLinePoint Item(int index);
    }

    public partial interface AeccFeatureLines
    {
        int Count { get; }
        Autodesk.AECC.Interop.Land.AeccFeatureLine Item(int index);
    }

    public partial interface AeccFeatureLinesCol : System.Collections.Generic.IEnumerable<Autodesk.AECC.Interop.Land.AeccFeatureLines>
    {
    }

    public partial interface AeccProfile
    {
        double ElevationAt(double value);
    }

    public partial interface AeccSurface
    {
        Autodesk.AECC.Interop.Land.AeccSurfaceBoundaries Boundaries { get; }
        object Copy();
        void Delete();
        double FindElevationAtXY(double value, double value1);
        string Layer { get; set; }
        string Name { get; set; }
        int ObjectID { get; }
    }

    public partial interface AeccTinCreationData
    {
        string BaseLayer { get; set; }
        string Description { get; set; }
        string Layer { get; set; }
        string Name { get; set; }
        string Style { get; set; }
    }

    public partial class AeccTinCreationDataClass : Autodesk.AECC.Interop.Land.AeccTinCreationData
    {
        public AeccTinCreationDataClass() { }
        public string BaseLayer { get; set; }
        public string Description { get; set; }
        public string Layer { get; set; }
        public string Name { get; set; }
        public string Style { get; set; }
    }

    public partial interface AeccTinSurface
    {
        Autodesk.AECC.Interop.Land.AeccSurfaceBoundaries Boundaries { get; }
        Autodesk.AECC.Interop.Land.AeccTinSurfaceDefinitionProperties DefinitionProperties { get; }
        void Delete();
        string Layer { get; set; }
        string Name { get; set; }
        int ObjectID { get; }
        object OutputTriangles { get; }
        void PasteSurface(Autodesk.AECC.Interop.Land.AeccTinSurface aeccTinSurface);
        Autodesk.AECC.Interop.Land.AeccSurfacePointFiles PointFiles { get; }
        object Points { get; }
    }
}

namespace Autodesk.AECC.Interop.Roadway
{
    public partial interface AeccAppliedAssemblies : System.Collections.Generic.IEnumerable<Autodesk.AECC.Interop.Roadway.AeccAppliedAssembly>
    {
    }

    public partial interface AeccAppliedAssembly
    {
        Autodesk.AECC.Interop.Roadway.AeccCalculatedLinks GetLinks();
    }

    public partial interface AeccAssembly
    {
    }

    public partial interface AeccBaseline
    {
        Autodesk.AECC.Interop.Roadway.AeccBaselineRegions BaselineRegions { get; }
    }

    public partial interface AeccBaselineFeatureLines
    {
        Autodesk.AECC.Interop.Land.AeccFeatureLinesCol FeatureLinesCol { get; }
    }

    public partial interface AeccBaselineRegion
    {
        Autodesk.AECC.Interop.Roadway.AeccAppliedAssemblies AppliedAssemblies { get; }
        Autodesk.AECC.Interop.Roadway.AeccAssembly AssemblyDbEntity { get; }
        double[] GetSortedStations();
    }

    public partial interface AeccBaselineRegions : System.Collections.Generic.IEnumerable<Autodesk.AECC.Interop.Roadway.AeccBaselineRegion>
    {
    }

    public partial interface AeccCalculatedLink
    {
        Autodesk.AECC.Interop.Roadway.AeccCalculatedPoints CalculatedPoints { get; }
        Autodesk.AECC.Interop.Roadway.AeccAppliedSubassembly SubassemblyBelongedTo { get; }
    }

    public partial interface AeccCalculatedPoint
    {
        object GetStationOffsetElevationToBaseline();
    }

    public partial interface AeccCorridor
    {
        System.Collections.IEnumerable Baselines { get; }
        string Name { get; }
    }

    public partial interface AeccRoadwayState
    {
        void SoeToXyz(Autodesk.AECC.Interop.Land.AeccAlignment aeccAlignment, double value, double value2, double value3, ref double value4, ref double value5, ref double value6);
    }

    public partial interface AeccSubassembly
    {
        object Assembly { get; }
        string DotNetClassName { get; }
        string Name { get; }
    }

    public partial interface IAeccBaseline
    {
        Autodesk.AECC.Interop.Land.AeccAlignment Alignment { get; }
        Autodesk.AECC.Interop.Roadway.AeccBaselineRegions BaselineRegions { get; }
        Autodesk.AECC.Interop.Roadway.AeccBaselineFeatureLines MainBaselineFeatureLines { get; }
        Autodesk.AECC.Interop.Land.AeccProfile Profile { get; }
        Autodesk.AECC.Interop.Roadway.AeccAppliedAssembly get_AppliedAssembly(double value);
    }
}

namespace Autodesk.AECC.Interop.UiLand
{
    public partial interface IAeccApplication
    {
        object ActiveDocument { get; }
    }

    public partial interface IAeccDocument
    {
        Autodesk.AECC.Interop.Land.AeccSurfaces Surfaces { get; }
    }
}

namespace Autodesk.AECC.Interop.UiRoadway
{
    public partial interface IAeccRoadwayApplication
    {
        object ActiveDocument { get; }
    }

    public partial interface IAeccRoadwayDocument
    {
        Autodesk.AECC.Interop.Roadway.AeccCorridors Corridors { get; }
        Autodesk.AECC.Interop.Roadway.AeccRoadwayState RoadwayState { get; }
    }
}

namespace Autodesk.AECC.Interop
{
    internal static class __NsMarker { }
}

namespace Autodesk.AECC
{
    internal static class __NsMarker { }
}

namespace Autodesk.Aec.DatabaseServices
{
    public partial class MassElement : Autodesk.AutoCAD.DatabaseServices.Entity
    {
        public MassElement() { }
        public virtual void Explode(Autodesk.AutoCAD.DatabaseServices.DBObjectCollection dBObjectCollection) { }
    }
}

namespace Autodesk.Aec.PropertyData.DatabaseServices
{
    internal static class __NsMarker { }
}

namespace Autodesk.Aec.PropertyData
{
    internal static class __NsMarker { }
}

namespace Autodesk.Aec
{
    internal static class __NsMarker { }
}
