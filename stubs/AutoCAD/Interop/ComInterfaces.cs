// Stand-in for the AutoCAD COM interop (Autodesk.AutoCAD.Interop / .Interop.Common): written from the callers in this repository, not the product.

namespace Autodesk.AutoCAD.Interop
{
    public partial interface AcadApplication
    {
        Autodesk.AutoCAD.Interop.AcadDocument ActiveDocument { get; set; }
        Autodesk.AutoCAD.Interop.AcadApplication Application { get; set; }
        Autodesk.AutoCAD.Interop.AcadDocuments Documents { get; set; }
        object GetInterfaceObject(string name);
        int HWND { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadPreferences Preferences { get; set; }
        void ZoomCenter(double[] doubles, int index);
        void ZoomExtents();
        void ZoomWindow(double[] doubles, double[] doubles1);
    }

    public partial interface AcadDocument : Autodesk.AutoCAD.Interop.Common.AcadDatabase
    {
        Autodesk.AutoCAD.Interop.Common.AcadLayer ActiveLayer { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadLayout ActiveLayout { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadBlocks Blocks { get; set; }
        void Close(bool flag, object value);
        Autodesk.AutoCAD.Interop.Common.AcadDatabase Database { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadDictionaries Dictionaries { get; set; }
        void EndUndoMark();
        Autodesk.AutoCAD.Interop.Common.AcadGroups Groups { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadObject HandleToObject { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadLayers Layers { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadLayouts Layouts { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadModelSpace ModelSpace { get; set; }
        void New(string name);
        Autodesk.AutoCAD.Interop.Common.AcadObject ObjectIdToObject { get; set; }
        void Open(string name, object value);
        Autodesk.AutoCAD.Interop.Common.AcadPaperSpace PaperSpace { get; set; }
        void PostCommand(string name);
        Autodesk.AutoCAD.Interop.Common.AcadSelectionSets SelectionSets();
        void SendCommand(string name);
        void StartUndoMark();
        Autodesk.AutoCAD.Interop.Common.AcadUtility Utility { get; set; }
    }

    public partial interface AcadDocuments
    {
        Autodesk.AutoCAD.Interop.AcadDocument Add(object value);
        Autodesk.AutoCAD.Interop.AcadDocument Item { get; set; }
        Autodesk.AutoCAD.Interop.AcadDocument Open();
    }

    public partial interface AcadObject
    {
    }

    public partial interface IAcadApplication
    {
        int HWND { get; set; }
    }

    public partial interface IAcadDocument : Autodesk.AutoCAD.Interop.Common.AcadDatabase
    {
        void EndUndoMark();
        void StartUndoMark();
    }
}

namespace Autodesk.AutoCAD.Interop.Common
{
    public enum ACAD_COLOR
    {
    }

    public enum ACAD_LWEIGHT
    {
        acLnWt060 = 60,
        acLnWt100 = 100,
    }

    public enum AcExtendOption
    {
        acExtendBoth,
    }

    public partial interface Acad3DFace : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        object get_Coordinate(int index);
    }

    public partial interface Acad3DPolyline : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        bool Closed { get; set; }
        void Delete();
        double Length { get; set; }
    }

    public partial interface Acad3DSolid : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface AcadAcCmColor
    {
    }

    public partial interface AcadArc : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface AcadBlock : Autodesk.AutoCAD.Interop.Common.AcadObject, System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Interop.Common.AcadEntity>
    {
        Autodesk.AutoCAD.Interop.Common.Acad3DFace Add3DFace(double[] doubles, double[] doubles1, double[] doubles2, double[] doubles3);
        Autodesk.AutoCAD.Interop.Common.Acad3DPolyline Add3DPoly(double[] doubles);
        Autodesk.AutoCAD.Interop.Common.AcadArc AddArc(double[] doubles, double value, double value2, double value3);
        Autodesk.AutoCAD.Interop.Common.Acad3DSolid AddBox();
        Autodesk.AutoCAD.Interop.Common.AcadCircle AddCircle(double[] doubles, double value);
        Autodesk.AutoCAD.Interop.Common.AcadEllipse AddEllipse();
        Autodesk.AutoCAD.Interop.Common.Acad3DSolid AddExtrudedSolid(Autodesk.AutoCAD.Interop.Common.AcadRegion acadRegion, double value, double value2);
        Autodesk.AutoCAD.Interop.Common.AcadHatch AddHatch();
        Autodesk.AutoCAD.Interop.Common.AcadLWPolyline AddLightWeightPolyline();
        Autodesk.AutoCAD.Interop.Common.AcadLine AddLine(double[] doubles, double[] doubles1);
        Autodesk.AutoCAD.Interop.Common.AcadMText AddMText();
        Autodesk.AutoCAD.Interop.Common.AcadPoint AddPoint(double[] doubles);
        Autodesk.AutoCAD.Interop.Common.AcadPolyfaceMesh AddPolyfaceMesh();
        Autodesk.AutoCAD.Interop.Common.AcadPolyline AddPolyline(double[] doubles);
        Autodesk.AutoCAD.Interop.Common.AcadRasterImage AddRaster(string name, double[] doubles, double value, double value3);
        Autodesk.AutoCAD.Interop.Common.AcadSolid AddSolid();
        Autodesk.AutoCAD.Interop.Common.AcadSpline AddSpline();
        Autodesk.AutoCAD.Interop.Common.AcadText AddText(string name, double[] doubles, double value);
        int Count { get; set; }
        bool Explodable { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadBlockReference InsertBlock();
        Autodesk.AutoCAD.Interop.Common.AcadEntity Item(int index);
        string Name { get; set; }
    }

    public partial interface AcadBlockReference
    {
    }

    public partial interface AcadBlocks : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Interop.Common.AcadBlock>
    {
        Autodesk.AutoCAD.Interop.Common.AcadBlock Add(double[] doubles, string name);
        Autodesk.AutoCAD.Interop.Common.AcadBlock Item { get; set; }
    }

    public partial interface AcadCircle : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        object Center { get; set; }
        double Radius { get; set; }
    }

    public partial interface AcadColor
    {
    }

    public partial interface AcadDatabase : Autodesk.AutoCAD.Interop.Common.AcadObject
    {
        Autodesk.AutoCAD.Interop.Common.AcadBlocks Blocks { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadGroups Groups { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadObject HandleToObject { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadLayers Layers { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadModelSpace ModelSpace { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadObject ObjectIdToObject(long arg);
        Autodesk.AutoCAD.Interop.Common.AcadPaperSpace PaperSpace { get; set; }
    }

    public partial interface AcadDictionaries
    {
    }

    public partial interface AcadEllipse
    {
    }

    public partial interface AcadEntity : Autodesk.AutoCAD.Interop.Common.AcadObject
    {
        void Erase();
        string Layer { get; set; }
        Autodesk.AutoCAD.Interop.Common.ACAD_LWEIGHT Lineweight { get; set; }
        void Move(double[] doubles, double[] doubles1);
        string ObjectName { get; set; }
        void Rotate(double[] doubles, double value);
        void Rotate3D(double[] doubles, double[] doubles1, double value);
        void ScaleEntity(double[] doubles, double value);
        Autodesk.AutoCAD.Interop.Common.AcadAcCmColor TrueColor { get; set; }
        Autodesk.AutoCAD.Interop.Common.ACAD_COLOR color { get; set; }
    }

    public partial interface AcadGroup : Autodesk.AutoCAD.Interop.Common.AcadObject
    {
        void AppendItems(object objects);
        string Name { get; set; }
        void RemoveItems(object objects);
    }

    public partial interface AcadGroups : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Interop.Common.AcadGroup>
    {
        Autodesk.AutoCAD.Interop.Common.AcadGroup Add(string name);
        Autodesk.AutoCAD.Interop.Common.AcadGroup Item { get; set; }
    }

    public partial interface AcadHatch : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        void GetLoopAt();
    }

    public partial interface AcadLWPolyline
    {
    }

    public partial interface AcadLayer
    {
    }

    public partial interface AcadLayers : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Interop.Common.AcadLayer>
    {
        Autodesk.AutoCAD.Interop.Common.AcadLayer Add();
        Autodesk.AutoCAD.Interop.Common.AcadLayer Item { get; set; }
    }

    public partial interface AcadLayout : Autodesk.AutoCAD.Interop.Common.AcadObject
    {
        Autodesk.AutoCAD.Interop.Common.AcadBlock Block { get; set; }
        string Name { get; set; }
        string StyleSheet { get; set; }
    }

    public partial interface AcadLayouts : System.Collections.Generic.IEnumerable<Autodesk.AutoCAD.Interop.Common.AcadLayout>
    {
    }

    public partial interface AcadLine : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        object EndPoint { get; set; }
        string Linetype { get; set; }
        object StartPoint { get; set; }
    }

    public partial interface AcadMText : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        string TextString { get; set; }
    }

    public partial interface AcadModelSpace : Autodesk.AutoCAD.Interop.Common.AcadBlock
    {
        object AddRegion(Autodesk.AutoCAD.Interop.Common.AcadEntity[] acadEntitys);
        Autodesk.AutoCAD.Interop.Common.AcadTable AddTable(double[] doubles, int index, int index2, double value, double value4);
    }

    public partial interface AcadObject
    {
        string Handle { get; set; }
        long ObjectID { get; set; }
    }

    public partial interface AcadPViewport : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        object Center { get; set; }
        void Display(bool flag);
        int Height { get; set; }
        object SnapBasePoint { get; set; }
        bool ViewportOn { get; set; }
        int Width { get; set; }
    }

    public partial interface AcadPaperSpace : Autodesk.AutoCAD.Interop.Common.AcadBlock
    {
    }

    public partial interface AcadPoint : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        object Coordinates { get; set; }
    }

    public partial interface AcadPolyfaceMesh : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        int NumberOfVertices { get; set; }
        object get_Coordinate(int index);
    }

    public partial interface AcadPolyline : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        double Area { get; set; }
        bool Closed { get; set; }
        int Elevation { get; set; }
        void Erase();
        double Length { get; set; }
        object Offset(double value);
    }

    public partial interface AcadPreferences
    {
        Autodesk.AutoCAD.Interop.Common.AcadPreferencesDisplay Display { get; set; }
        Autodesk.AutoCAD.Interop.Common.AcadPreferencesFiles Files { get; set; }
    }

    public partial interface AcadPreferencesDisplay
    {
    }

    public partial interface AcadPreferencesFiles
    {
    }

    public partial interface AcadRasterImage : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface AcadRegion : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        void Delete();
    }

    public partial interface AcadSelectionSet
    {
    }

    public partial interface AcadSelectionSets
    {
        Autodesk.AutoCAD.Interop.Common.AcadSelectionSet Add();
        Autodesk.AutoCAD.Interop.Common.AcadSelectionSet Item { get; set; }
    }

    public partial interface AcadSolid
    {
    }

    public partial interface AcadSpline : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface AcadTable : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface AcadText : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        void Delete();
        double Height { get; set; }
        object InsertionPoint { get; set; }
        object IntersectWith(Autodesk.AutoCAD.Interop.Common.AcadEntity acadEntity, Autodesk.AutoCAD.Interop.Common.AcExtendOption acExtendOption);
        object IntersectWith(object value, Autodesk.AutoCAD.Interop.Common.AcExtendOption acExtendOption);
        void Rotate(double[] doubles, double value);
        double Rotation { get; set; }
        string TextString { get; set; }
    }

    public partial interface AcadUtility
    {
    }

    public partial interface IAcad3DPolyline : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        bool Closed { get; set; }
    }

    public partial interface IAcadCircle : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface IAcadGroup : Autodesk.AutoCAD.Interop.Common.AcadObject
    {
    }

    public partial interface IAcadLine : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface IAcadModelSpace : Autodesk.AutoCAD.Interop.Common.AcadBlock
    {
    }

    public partial interface IAcadPolyline : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
        bool Closed { get; set; }
    }

    public partial interface IAcadRasterImage : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }

    public partial interface IAcadText : Autodesk.AutoCAD.Interop.Common.AcadEntity
    {
    }
}
