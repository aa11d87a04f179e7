/*
 * Collects a set of AutoCAD layers for a model and turns the entities on them into extents,
 * GeoJSON files and Melbelix mobile projects. Layers are added by name through AnpLayerMng and
 * kept in m_cLayers. Every extent scan, export, dialog and mesh check walks that list, so it has
 * to be filled first. Each export builds a MapMobRoot in memory and picks a UTM zone through
 * LoadZone. It sets the projection with AnpPromptMng.ExportSetEnvironment before converting
 * coordinates with AnGdalNet.ApplyTrasform, then hands the root to MapMobDataMngr to write. Errors
 * in the export methods are caught and written to the command line, not thrown to the caller.
 */
using ZenriTra.AcadUtility;
using ZenriTra.Class;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using MapMobData.Net;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Interop;
using MapMobData.Net.Models;
using System.ComponentModel;
using Exception = System.Exception;


namespace ZenriTra
{
    /// <summary>
    /// Name, BlockName, ObjectId and Handle are only stored and returned here. The extent, export
    /// and dialog members of this class depend on Layers alone, so a model built from a name only
    /// still works once layers are added.
    /// </summary>
    public class AnpModel
    {
        #region get-set
        private ObjectId m_cObjectId;
        private string m_csName = "";
        private string m_csBlockName = "";
        /// <summary>
        /// Layers covered by the model, in the order they were added. AddLayer(string) and
        /// AddLayerTransaction refuse a name already present, but AddLayer(AnpLayer) does not, so
        /// mixing them can leave two entries with one name. GetTargetLayers collapses such
        /// duplicates, while ToList keeps them.
        /// </summary>
        private List<AnpLayer> m_cLayers = new List<AnpLayer>();
        private long m_cHandle;
        /// <summary>
        /// Filled through GetXData out arguments by the point loops of the three export methods,
        /// and read back by PreProcessPoint. The value PreProcessPoint writes as Code is therefore
        /// whatever the last point loop left here, which may come from an earlier layer or be
        /// empty.
        /// </summary>
        private string csTextComm = string.Empty;
        /// <summary>
        /// Holds the ANP_POINT_CODE value of the point being exported; only the point loops read
        /// and write it.
        /// </summary>
        private string csCode = string.Empty;

        public string Name {
            get { return m_csName; }
            set { m_csName = value; }
        }

        public string BlockName {
            get { return m_csBlockName; }
            set { m_csBlockName = value; }
        }

        public ObjectId ObjectId {
            get { return m_cObjectId; }
            set { m_cObjectId = value; }
        }

        public long Handle {
            get { return m_cHandle; }
            set { m_cHandle = value; }
        }

        public List<AnpLayer> Layers {
            get { return m_cLayers; }
            set { m_cLayers = value; }
        }

        /// <summary>
        /// Uses string ==, so the match is exact and case-sensitive: with a layer named "Walls",
        /// asking for "WALLS" returns false. The first matching entry is enough; duplicates do not
        /// change the result.
        /// </summary>
        public bool ExistLayer( string  csLayerName )
        {
            AnpLayer cFoundLayer =  m_cLayers.FirstOrDefault(obj => obj.Name == csLayerName);

            if (cFoundLayer != null)
                return true;

            return false;
        }

        public string LastError { get; set; }

        #endregion get-set

        #region costruttori

        /// <summary>
        /// Keeps the id of the drawing object the model came from together with its name; the layer
        /// list starts empty in both constructors.
        /// </summary>
        public AnpModel(ObjectId cId, string csName )
        {
            m_cObjectId = cId;
            m_csName = csName;
        }

        /// <summary>
        /// The name-only form leaves ObjectId at its default value, ObjectId.Null.
        /// </summary>
        public AnpModel(string csName)
        {
            m_csName = csName;
        }

        /// <summary>
        /// Appends without any duplicate check; the string overloads do that check before calling
        /// here. A null list, which the Layers setter allows, is replaced with a new empty one
        /// before the add.
        /// </summary>
        public void AddLayer( AnpLayer cLayer)
        {
            if ( m_cLayers == null)
            {
                m_cLayers = new List<AnpLayer>();
            }
            m_cLayers.Add( cLayer );
        }

        /// <summary>
        /// A name already in the list ends the call at once. Otherwise the layer id is resolved
        /// through AnpLayerMng.GetLayerObjectId, and a failed lookup also ends the call silently,
        /// with nothing added. A caller that must know whether the layer was taken can check
        /// ExistLayer afterwards. Example: adding "WALLS" twice gives one entry, and "walls" then
        /// counts as a new name.
        /// </summary>
        public void AddLayer( string csLayer)
        {
            foreach(AnpLayer cLay in m_cLayers )
            {
                if (cLay.Name == csLayer )
                    return;
            }

            ObjectId cLayerId;

            if (!AnpLayerMng.GetLayerObjectId(csLayer, out cLayerId))
                return;

            AnpLayer cNewLayer = new AnpLayer(csLayer, cLayerId);

            this.AddLayer(cNewLayer);
        }

        /// <summary>
        /// Same flow as AddLayer(string): name check, id lookup, silent return on a failed lookup.
        /// The id comes from AnpLayerMng.GetLayerObjectIdTransaction instead.
        /// </summary>
        public void AddLayerTransaction(string csLayer)
        {
            foreach (AnpLayer cLay in m_cLayers)
            {
                if (cLay.Name == csLayer)
                    return;
            }

            ObjectId cLayerId;

            if (!AnpLayerMng.GetLayerObjectIdTransaction(csLayer, out cLayerId))
                return;

            AnpLayer cNewLayer = new AnpLayer(csLayer, cLayerId);

            this.AddLayer(cNewLayer);
        }

        #endregion costruttori

        #region report
        /// <summary>
        /// Unions the geometric extents of the entities that AnpLayerMng.GetEntitiesArrayFromLayers
        /// returns for the model's layers. The first entity that yields extents seeds cExtent and
        /// later ones widen it with AddExtents, so the default-built value never takes part in the
        /// union. Returns false when there are no layers or when no entity gave extents; cExtent
        /// then stays at its default.
        /// </summary>
        internal bool GetExtent(out Extents3d cExtent)
        {
            cExtent = new Extents3d();

            if (m_cLayers.Count == 0)
                return false;

            List<ObjectId> cEntities;

            AnpLayerMng.GetEntitiesArrayFromLayers(m_cLayers, "", out cEntities );

            int nEnt = 0;

            foreach ( ObjectId cId in cEntities )
            {
                DBObject cObj;

                AnpPromptMng.GetEntityById(cId, out cObj);

                // A lookup that gives a non-entity object, or null, fails the pattern test and is
                // skipped without being counted.
                if (!(cObj is Autodesk.AutoCAD.DatabaseServices.Entity cEnt))
                    continue;

                try
                {

                    // GeometricExtents throws for entities that have no measurable box. The
                    // message goes to the command line and the loop continues, so one such entity
                    // does not stop the union.
                    Extents3d cExtEnt = cEnt.GeometricExtents;
                    // nEnt counts only entities whose extents were read, which is why seeding
                    // depends on it rather than on the loop index. If the first three objects
                    // throw, the fourth still seeds the box.
                    if (nEnt == 0)
                    {
                        cExtent = cExtEnt;
                    }
                    else
                    {
                        cExtent.AddExtents(cExtEnt);
                    }

                    ++nEnt;
                }
                catch (Exception exc )
                {
                    AnpPromptMng.WriteMessage("\n" +  exc.Message);
                    continue;
                }
            }

            // Zero counted entities means cExtent was never assigned from real geometry, so false
            // tells the caller to ignore it.
            if (nEnt == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Builds a name set for the Contains tests in the model-space scans. The default string
        /// comparer is ordinal and case-sensitive, and duplicate names collapse: two AnpLayer
        /// entries named "A" give a one-element set.
        /// </summary>
        public static HashSet<string> GetTargetLayers(List<AnpLayer> cLayers)
        {
            var layerSet = new HashSet<string>();
            foreach ( AnpLayer cLay in cLayers )
            {
                layerSet.Add(cLay.Name);
            }

            return layerSet;
        }

        /// <summary>
        /// Returns the layer names in list order, keeping duplicates, unlike the HashSet overloads
        /// of GetTargetLayers.
        /// </summary>
        public List<string> ToList()
        {
            List<string> cList = new List<string>();

            foreach (AnpLayer cLay in m_cLayers)
            {
                cList.Add(cLay.Name);
            }

            return cList;
        }

        /// <summary>
        /// Same as the AnpLayer overload but for plain names; an empty list gives an empty set,
        /// which no entity layer can match.
        /// </summary>
        public static HashSet<string> GetTargetLayers(List<string> cLayers)
        {
            var layerSet = new HashSet<string>();

            foreach (string cLay in cLayers)
            {
                layerSet.Add(cLay);
            }

            return layerSet;
        }

        /// <summary>
        /// One-name set, so a single layer can be scanned with the same Contains test as a whole
        /// model.
        /// </summary>
        public static HashSet<string> GetTargetLayers(string csLayer )
        {
            var layerSet = new HashSet<string>() { csLayer };

            return layerSet;
        }

        /// <summary>
        /// Scans model space of the active document in its own transaction and unions the extents
        /// of entities whose layer name is in the model's set. Unlike GetExtent it does not go
        /// through AnpLayerMng, and entities without extents are skipped silently. When nothing
        /// matched, totalExtents is still null: reading Value throws InvalidOperationException, and
        /// the catch turns that into false with cExtent at its default.
        /// </summary>
        public bool GetExtentEx(out Extents3d cExtent)
        {
            cExtent = new Extents3d();

            try
            {
                // With no drawing open MdiActiveDocument is null; reading Database then throws,
                // and the outer catch returns false.
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                var db = doc.Database;
                var ed = doc.Editor;

                var layerSet = AnpModel.GetTargetLayers( m_cLayers ); 

                // Null until the first entity with extents is seen; it plays the role of the nEnt
                // counter in GetExtent.
                Extents3d? totalExtents = null;

                // Apri in lettura ottimizzata (no lock, no pick first)
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    // Scorri solo lo spazio modello
                    var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                    var modelSpace = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                    // Only model space is walked, so paper space layouts and block definitions are
                    // not scanned. A block reference placed in model space still contributes its
                    // own extents if its layer is in the set.
                    foreach (ObjectId id in modelSpace)
                    {
                        // Non-entity objects give null with the as-cast and are skipped before the
                        // layer test.
                        var ent = tr.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                        if (ent == null)
                            continue;

                        // Fast-path: salta immediatamente se il layer non è nel set
                        // (Entity.Layer è una stringa → confronto molto veloce)
                        if (!layerSet.Contains(ent.Layer))
                            continue;

                        try
                        {
                            var ext = ent.GeometricExtents;
                            // Example: a first entity with box (0,0)-(2,2) seeds the total, and a
                            // second with (1,-1)-(3,1) widens it through UnionExtents to
                            // (0,-1)-(3,2).
                            if (!totalExtents.HasValue)
                                totalExtents = ext;
                            else
                                totalExtents = UnionExtents(totalExtents.Value, ext);
                        }
                        catch
                        {
                            // Alcuni tipi possono non avere estensioni (es. attributi, entità eliminate, ecc.)
                            // Ignoriamo senza interrompere il ciclo.
                        }
                    }
                }

                // The transaction was disposed without Commit, which aborts it. Only reads were
                // made, so nothing is lost, and the Extents3d struct copied out remains valid.
                cExtent = totalExtents.Value;
                return true;
            }
            catch ( Exception exc )
            {
                return false;
            }
        }
        /// <summary>
        /// Same scan as GetExtentEx but through the transaction and database in
        /// AnpTransactionMng.m_ta and m_cCurDB. The caller must have that transaction open, since
        /// this method neither starts nor ends one. A null m_ta raises NullReferenceException,
        /// which the catch turns into false.
        /// </summary>
        public bool GetExtentExTr(out Extents3d cExtent )
        {
            cExtent = new Extents3d();

            try
            {
                var layerSet = GetTargetLayers(m_cLayers);

                Extents3d? totalExtents = null;

                // Apri in lettura ottimizzata (no lock, no pick first)
                var bt = (BlockTable)AnpTransactionMng.m_ta.GetObject(AnpTransactionMng.m_cCurDB.BlockTableId, OpenMode.ForRead);
                var modelSpace = (BlockTableRecord)AnpTransactionMng.m_ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

                foreach (ObjectId id in modelSpace)
                {
                    var ent = AnpTransactionMng.m_ta.GetObject(id, OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.Entity;
                    if (ent == null)
                        continue;

                    // Fast-path: salta immediatamente se il layer non è nel set
                    // (Entity.Layer è una stringa → confronto molto veloce)
                    if (!layerSet.Contains(ent.Layer))
                        continue;

                    try
                    {
                        var ext = ent.GeometricExtents;
                        if (!totalExtents.HasValue)
                            totalExtents = ext;
                        else
                            totalExtents = UnionExtents(totalExtents.Value, ext);
                    }
                    catch
                    {
                        // Alcuni tipi possono non avere estensioni (es. attributi, entità eliminate, ecc.)
                        // Ignoriamo senza interrompere il ciclo.
                    }
                }

                // As in GetExtentEx, no matching entity leaves totalExtents null, and the
                // exception from Value becomes a false return.
                cExtent = totalExtents.Value;
                return true;
            }
            catch (Exception exc)
            {
                return false;
            }
        }

        /// <summary>
        /// Takes the component-wise minimum of the two minimum corners and the maximum of the two
        /// maximum corners, so the result encloses both boxes. Example: (0,0,0)-(2,2,0) with
        /// (1,-1,0)-(3,1,5) gives (0,-1,0)-(3,2,5). Unlike Extents3d.AddExtents it returns a new
        /// value and leaves both inputs unchanged.
        /// </summary>
        public static Extents3d UnionExtents(Extents3d ext1, Extents3d ext2)
        {
            var minPt = new Point3d(
                Math.Min(ext1.MinPoint.X, ext2.MinPoint.X),
                Math.Min(ext1.MinPoint.Y, ext2.MinPoint.Y),
                Math.Min(ext1.MinPoint.Z, ext2.MinPoint.Z)
            );

            var maxPt = new Point3d(
                Math.Max(ext1.MaxPoint.X, ext2.MaxPoint.X),
                Math.Max(ext1.MaxPoint.Y, ext2.MaxPoint.Y),
                Math.Max(ext1.MaxPoint.Z, ext2.MaxPoint.Z)
            );

            return new Extents3d(minPt, maxPt);
        }


        /// <summary>
        /// Formats R, G and B as two uppercase hex digits each after a fixed FF prefix, ignoring
        /// the input's alpha. Example: R=16, G=32, B=255 gives "#FF1020FF".
        /// </summary>
        private string GetColorAsString(System.Drawing.Color cColor)
        {
            string csColor = string.Format("#FF{0:X2}{1:X2}{2:X2}", cColor.R, cColor.G, cColor.B);

            // Pure white (255,255,255) is not written as #FFFFFFFF but replaced by the fixed
            // string below; every other colour keeps its formatted value.
            if (cColor.R == 255 && cColor.G == 255 && cColor.B == 255)
            {
                csColor = "#FF00FF00";
            }

            return csColor;
        }

        #endregion report

        #region Metodi

        /// <summary>
        /// Asks AnpPromptMng.ZoneLoad for a zone without prompting first, and returns true at once
        /// when that succeeds, whatever zone it gave. Only on failure is the UTM zone dialog shown.
        /// A cancel, or a zero zone chosen in the dialog, writes "Zone not defined" and returns
        /// false. nZone is an out parameter, so callers that ignore the result still read whatever
        /// value the last step left in it.
        /// </summary>
        public static bool LoadZone( out int nZone )
        {
            nZone = 0;
            if (!AnpPromptMng.ZoneLoad(out nZone, false))
            {
                Dialogs.GeoMap.AnpUTMZoneSelectedDlg cDlg = new Dialogs.GeoMap.AnpUTMZoneSelectedDlg();
                cDlg.ShowDialog();
                if (cDlg.DialogResult == DialogResult.OK)
                {
                    // A zone of 0 from the dialog is handled like a cancel, so a true return from
                    // this branch always carries a non-zero zone.
                    nZone = cDlg.GetZone();
                    if (nZone == 0)
                    {
                        AnpPromptMng.WriteMessage("Zone not defined");
                        return false;
                    }
                }
                else
                {
                    AnpPromptMng.WriteMessage("Zone not defined");
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds one point entity to the project at cPoint, named with csDescr and coloured with
        /// csColor. X and Y come from AnGdalNet.ApplyTrasform, with its second output in X and its
        /// first in Y; Z is copied unchanged. Code comes from the csTextComm field, not from a
        /// parameter. Both callers call ExportSetEnvironment before reaching this method.
        /// </summary>
        private void PreProcessPoint( MapMobRoot cDataRoot, string csLayer, string csColor, Point3d cPoint, string csDescr)
        {
            MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
            cPoint1.Name = csDescr;
            cPoint1.EntityName = "point";
            cPoint1.LayerName = csLayer;
            cPoint1.Code = this.csTextComm;
            cPoint1.StrokeColor = csColor;

            // The exported point is flagged as neither deletable nor movable in the mobile
            // project.
            cPoint1.CanDelete = false;
            cPoint1.CanMove = false;

            double dHemisphereZ;
            double dHemisphereN;
            AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ, out dHemisphereN);

            cPoint1.X = dHemisphereN;
            cPoint1.Y = dHemisphereZ;
            cPoint1.Z = cPoint.Z;

            cDataRoot.Project.Entities.Add(cPoint1);
        }

        /// <summary>
        /// Adds cDbObject as one polyline entity named csPart, using the given colours and the
        /// vertices converted through ApplyTrasform. Only a lightweight Polyline or a Polyline3d is
        /// accepted. Any other object, including null, makes the method return before anything is
        /// added, which is the case when a text lies inside no polyline. Only the lightweight form
        /// supplies Thickness, used as StrokeWidth when positive.
        /// </summary>
        private void PreProcessPolyline( MapMobRoot cDataRoot, string csFillColor, string csStrokeColor, DBObject cDbObject, string csPart)
        {
            bool bIsClosed = false;
            double dTickness = 0;
            // cEnt is taken before the type tests so that Layer and ObjectId can be read the same
            // way for both polyline kinds.
            Autodesk.AutoCAD.DatabaseServices.Entity cEnt =  cDbObject as Autodesk.AutoCAD.DatabaseServices.Entity;
            if (!( cDbObject is Autodesk.AutoCAD.DatabaseServices.Polyline cPolyL))
            {
                if (!(cDbObject is Autodesk.AutoCAD.DatabaseServices.Polyline3d cPolyL3d))
                {
                    return;
                }
                bIsClosed = cPolyL3d.Closed;
            }
            else
            {
                bIsClosed = cPolyL.Closed;

                if (cPolyL.Thickness > 0)
                    dTickness = cPolyL.Thickness;
            }

            MapMobData.Net.Entities.Polyline cPolyline2 = new MapMobData.Net.Entities.Polyline();
            cPolyline2.EntityName = "polyline";
            cPolyline2.LayerName = cEnt.Layer;
            cPolyline2.StrokeColor = csStrokeColor;
            cPolyline2.FillColor = csFillColor;
            cPolyline2.Closed = bIsClosed;

            if (dTickness > 0)
            {
                cPolyline2.StrokeWidth = dTickness;
            }

            cPolyline2.Name = csPart;

            cDataRoot.Project.Entities.Add(cPolyline2);

            // Vertices are read again from the database by ObjectId through AnpPolylineMng, not
            // taken from the object passed in.
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);
            foreach (Point3d cPoint in cPoints)
            {
                double dHemisphereZ;
                double dHemisphereN;
                AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ, out dHemisphereN);
                MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                cPoint1.X = dHemisphereN;
                cPoint1.Y = dHemisphereZ;
                cPoint1.Z = cPoint.Z;

                cPoint1.Name = "";
                cPolyline2.Points.Add(cPoint1);
            }

            // First and last vertices within 0.01 drawing units mark the polyline closed even when
            // its Closed flag is false. Example: ends at (0,0) and (0.005,0.005) are about 0.007
            // apart and count as closed.
            if (cPoints[0].DistanceTo(cPoints[cPoints.Count - 1]) <= 0.01 )
                cPolyline2.Closed = true;
        }

        /// <summary>
        /// Writes every layer of the model to one GeoJSON file through
        /// MapMobDataMngr.ExportGeoJson. Without a path a save dialog is shown; cancelling it, or
        /// failing to get a zone, ends the call with nothing written. Each layer contributes
        /// points, lines, and then either text-labelled areas (bProcessText) or plain polylines,
        /// coloured from the layer's ACI index. Any exception, including a failed save, ends as a
        /// command-line message, so the method never throws to its caller.
        /// </summary>
        public void ExportGeoJson(string csFilePath, bool bProcessText = false)
        {
            int nCount = 0;
            try
            {


                if (string.IsNullOrEmpty(csFilePath))
                {
                    var ofd = new System.Windows.Forms.SaveFileDialog();
                    // The dialog proposes the drawing's file name without its extension, under a
                    // GeoJson filter.
                    ofd.FileName = System.IO.Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
                    ofd.Filter = @"GeoJson|*.json";
                    if (ofd.ShowDialog() == DialogResult.Cancel)
                        return;

                    csFilePath = ofd.FileName;
                }

                int nZone;

                if (!LoadZone(out nZone))
                {
                    return;
                }

                string csName;

                // The project is named after the output file, declared in the WGS84 EPSG code from
                // AnpPromptMng, and given a fixed zoom of 19.
                MapMobRoot cDataRoot = new MapMobRoot();
                cDataRoot.Project = new MapMobProject();
                cDataRoot.Project.Name = System.IO.Path.GetFileNameWithoutExtension(csFilePath);
                cDataRoot.Project.Epsg = AnpPromptMng.WGS84_EPSG;
                cDataRoot.Project.Zoom = 19;
                Extents3d cExten = new Extents3d();

                // Called once with the zone and the WGS84 code, before any coordinate below is
                // converted with ApplyTrasform.
                AnpPromptMng.ExportSetEnvironment(nZone, AnpPromptMng.WGS84_EPSG);

                foreach (AnpLayer csLayer in this.Layers)
                {
                    // Area polylines are fetched up front because the text pass later tests each
                    // text position against them.
                    List<DBObject> cAreaEntitys;
                    AnpLayerMng.GetEntitiesArrayFromLayer(csLayer.Name, "" +
                        "POLYLINE,LWPOLYLINE", out cAreaEntitys);

                    /***  POINT  **/
                    ObjectId[] CPoints;
                    AnpPromptMng.GetEntitiesIdByType("POINT", csLayer.Name, out CPoints);

                    // A point's name comes from its ANP_POINT_NAME extended data; an unnamed point
                    // gets N plus the running counter. nCount is shared with the line and polyline
                    // loops and is not reset per layer or per type. Example: two unnamed points
                    // give N1 and N2, and a line after them has both vertices named 3.
                    foreach (ObjectId id in CPoints)
                    {
                        csTextComm = string.Empty;
                        csCode = string.Empty;
                        DBObject cObj;
                        AnpPromptMng.GetEntityById(id, out cObj);

                        if (!Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName))
                        {
                            nCount = nCount + 1;
                            csName = "N" + nCount;
                        }
                        else
                        {
                            // Comment and code are read only for points with a stored name;
                            // otherwise they stay empty from the reset at the top of the loop.
                            Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", out csTextComm);
                            Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csCode);
                        }

                        Autodesk.AutoCAD.DatabaseServices.DBPoint cDbPoint = cObj as Autodesk.AutoCAD.DatabaseServices.DBPoint;
                        Entity cEnt = cDbPoint as Autodesk.AutoCAD.DatabaseServices.Entity;

                        MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                        cPoint1.Name = csName;
                        cPoint1.EntityName = "point";
                        cPoint1.LayerName = cEnt.Layer;
                        cPoint1.Description = csTextComm;
                        cPoint1.Code = csCode;
                        // The colour comes from the AnpLayer's ACI index, not from the entity's
                        // own colour setting. ColorTranslator.ToHtml turns it into an HTML colour
                        // string, used for stroke and fill alike.
                        Color cColPoint = Color.FromColorIndex(ColorMethod.ByAci, csLayer.ColorIndex);
                        cPoint1.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cColPoint.ColorValue);
                        cPoint1.FillColor = cPoint1.StrokeColor;

                        cPoint1.CanDelete = false;
                        cPoint1.CanMove = false;

                        cExten.AddPoint(new Point3d(cDbPoint.Position.X, cDbPoint.Position.Y, 0));

                        double dHemisphereZ;
                        double dHemisphereN;
                        // As elsewhere in this file, the second output of ApplyTrasform is written
                        // to X and the first to Y.
                        AnGdalNet.AnGdalNet.ApplyTrasform(cDbPoint.Position.X, cDbPoint.Position.Y, out dHemisphereZ, out dHemisphereN);
                        cPoint1.X = dHemisphereN;
                        cPoint1.Y = dHemisphereZ;
                        cPoint1.Z = cDbPoint.Position.Z;

                        cDataRoot.Project.Entities.Add(cPoint1);

                    }

                    /***  LINE  **/
                    ObjectId[] CObjs;
                    // Each LINE becomes a two-vertex polyline; its width is the line's Thickness
                    // when positive, else 3.
                    AnpPromptMng.GetEntitiesIdByType("LINE", csLayer.Name, out CObjs);
                    foreach (ObjectId id in CObjs)
                    {
                        DBObject cObj;
                        AnpPromptMng.GetEntityById(id, out cObj);
                        Entity cEnt = cObj as Entity;
                        Line cLn = cEnt as Line;

                        MapMobData.Net.Entities.Polyline cPolyline = new MapMobData.Net.Entities.Polyline();
                        cPolyline.EntityName = "polyline";
                        cPolyline.LayerName = cEnt.Layer;
                        Color cColPol = Color.FromColorIndex(ColorMethod.ByAci, csLayer.ColorIndex);
                        cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cColPol.ColorValue);
                        cPolyline.FillColor = cPolyline.StrokeColor;

                        cPolyline.StrokeWidth = cLn.Thickness > 0 ? cLn.Thickness : 3;
                        cDataRoot.Project.Entities.Add(cPolyline);
                        // The counter moves once per line, so both vertices of a line share the
                        // same name.
                        nCount = nCount + 1;

                        cExten.AddPoint(new Point3d(cLn.StartPoint.X, cLn.StartPoint.Y, cLn.StartPoint.Z));

                        double dHemisphereZ1;
                        double dHemisphereN1;
                        AnGdalNet.AnGdalNet.ApplyTrasform(cLn.StartPoint.X, cLn.StartPoint.Y, out dHemisphereZ1, out dHemisphereN1);

                        var cStartPoint = new Point3d(cLn.StartPoint.X, cLn.StartPoint.Y, cLn.StartPoint.Z);
                        MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();

                        cPoint1.X = dHemisphereN1;
                        cPoint1.Y = dHemisphereZ1;
                        cPoint1.Z = cStartPoint.Z;
                        cPoint1.Name = nCount.ToString();

                        cPolyline.Points.Add(cPoint1);

                        cExten.AddPoint(new Point3d(cLn.EndPoint.X, cLn.EndPoint.Y, cLn.EndPoint.Z));

                        double dHemisphereZ2;
                        double dHemisphereN2;
                        AnGdalNet.AnGdalNet.ApplyTrasform(cLn.EndPoint.X, cLn.EndPoint.Y, out dHemisphereZ2, out dHemisphereN2);

                        var cEndPoint = new Point3d(cLn.EndPoint.X, cLn.EndPoint.Y, cLn.EndPoint.Z);
                        MapMobData.Net.Entities.Point cPoint2 = new MapMobData.Net.Entities.Point();

                        cPoint2.X = dHemisphereN2;
                        cPoint2.Y = dHemisphereZ2;
                        cPoint2.Z = cEndPoint.Z;
                        cPoint2.Name = nCount.ToString();

                        cPolyline.Points.Add(cPoint2);
                    }

                    // With bProcessText, a layer's areas are exported only through the texts
                    // inside them. The continue at the end skips the plain polyline pass for that
                    // layer, so areas with no text are not written.
                    if (bProcessText)
                    {
                        List<DBObject> cCenterEntitys;

                        AnpLayerMng.GetEntitiesArrayFromLayer(csLayer.Name, "TEXT", out cCenterEntitys);

                        List<Polyline> cPolylines = new List<Polyline>();

                        // Each text is tested against every lightweight polyline of the layer
                        // (OfType keeps only Polyline, not Polyline3d), and those containing its
                        // insertion point are collected. The foreach casts every fetched item to
                        // DBText. Among the candidates, the one with the smallest Area is chosen.
                        // Example: a text inside an area of 50 that itself lies in an area of 400
                        // picks the area of 50.
                        foreach (DBText cTxt in cCenterEntitys)
                        {
                            Point3d cPoint1 = cTxt.Position;
                            foreach (Polyline cPolyline in cAreaEntitys.OfType<Polyline>())
                            {
                                if (AnpUtil.PointInPolygon(cPoint1, AnpPolylineMng.GetPoints3DFromPolyline(cPolyline)))
                                {
                                    cPolylines.Add(cPolyline);
                                }
                            }

                            string csTextCenter = cTxt.TextString;

                            // With no containing polyline, FirstOrDefault gives null and the
                            // colour stays empty. PreProcessPolyline then adds nothing, but the
                            // text's point is still added below.
                            Polyline cPolyW = cPolylines.OrderBy(a => a.Area).FirstOrDefault();

                            // The colour of the chosen polyline comes from its layer through
                            // AnpLayerMng.GetColorAsString and is used for stroke and fill alike.
                            string csCol = cPolyW == null ? string.Empty : AnpLayerMng.GetColorAsString(cPolyW.Layer);

                            this.PreProcessPolyline(cDataRoot, csCol, csCol, cPolyW, csTextCenter);
                            // The text becomes a point at its insertion position, named with its
                            // string and given a fixed colour string.
                            this.PreProcessPoint(cDataRoot, cTxt.Layer, "#00FF00", cPoint1, cTxt.TextString);

                            // The candidate list is reused for each text, so it must be cleared;
                            // otherwise polylines found for earlier texts would still compete in
                            // the smallest-area choice.
                            cPolylines.Clear();
                        }

                        continue;
                    }

                    /***  POLYLINE  **/
                    ObjectId[] CPolyObjs;
                    // Plain polyline pass, reached only when bProcessText is false.
                    AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", csLayer.Name, out CPolyObjs);



                    foreach (ObjectId id in CPolyObjs)
                    {
                        // A Polyline3d keeps width 1. A lightweight polyline uses its Thickness
                        // when positive, else 3. Any other object returned for the filter is
                        // skipped, and no closure test is applied in this pass.
                        double dTickness = 1;
                        bool bIsClosed = false;
                        DBObject cObj;
                        AnpPromptMng.GetEntityById(id, out cObj);
                        Entity cEnt = cObj as Entity;
                        Autodesk.AutoCAD.DatabaseServices.Polyline cPolyl = cObj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                        if (cPolyl == null)
                        {
                            if (!(cObj is Autodesk.AutoCAD.DatabaseServices.Polyline3d cPol3d))
                            {
                                continue;
                            }
                            bIsClosed = cPol3d.Closed;
                        }
                        else
                        {
                            bIsClosed = cPolyl.Closed;

                            dTickness = cPolyl.Thickness > 0 ? cPolyl.Thickness : 3;
                        }

                        MapMobData.Net.Entities.Polyline cPolyline2 = new MapMobData.Net.Entities.Polyline();
                        cPolyline2.EntityName = "polyline";
                        cPolyline2.LayerName = cEnt.Layer;
                        Color cColPol1 = Color.FromColorIndex(ColorMethod.ByAci, csLayer.ColorIndex);
                        cPolyline2.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cColPol1.ColorValue);
                        cPolyline2.FillColor = cPolyline2.StrokeColor;
                        cPolyline2.Closed = bIsClosed;

                        cPolyline2.StrokeWidth = dTickness;
                        cDataRoot.Project.Entities.Add(cPolyline2);


                        // Every vertex moves the shared counter, so vertex names keep rising
                        // across polylines and layers.
                        List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);
                        foreach (Point3d cPoint in cPoints)
                        {
                            nCount = nCount + 1;
                            cExten.AddPoint(cPoint);
                            double dHemisphereZ1;
                            double dHemisphereN1;
                            AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                            MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                            cPoint1.X = dHemisphereN1;
                            cPoint1.Y = dHemisphereZ1;
                            cPoint1.Z = cPoint.Z;

                            cPoint1.Name = nCount.ToString();
                            cPolyline2.Points.Add(cPoint1);
                        }
                    }

                }

                // A false return from the writer is turned into an exception, so it reaches the
                // single catch and is reported like any other failure.
                if (!MapMobDataMngr.ExportGeoJson(cDataRoot, csFilePath))
                {
                    throw new Exception("Failed save " + csFilePath);
                }
            }
            catch (Exception exc)
            {
                AnpPromptMng.WriteMessage(exc.Message);
            }
        }

        /// <summary>
        /// Exports one layer, named by csLayer, with caller-supplied fill and stroke strings,
        /// ignoring the model's own layer list. When bProcessText is set and the layer has texts,
        /// the file is written right after the text pass and the method returns. Otherwise only
        /// closed polylines are written, and one is skipped when cDataRoot.Project.ExistPoly
        /// returns true for its layer, centre and area. Failures are reported on the command line
        /// only.
        /// </summary>
        public void ExportLayerGeoJson(string csLayer, string csFilePath, string csFillColor, string csStrokeColor, bool bProcessText = false)
        {
            int nCount = 0;
            try
            {
                if (string.IsNullOrEmpty(csFilePath))
                {
                    var ofd = new System.Windows.Forms.SaveFileDialog();
                    ofd.FileName = System.IO.Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
                    ofd.Filter = @"GeoJson|*.json";
                    if (ofd.ShowDialog() == DialogResult.Cancel)
                        return;

                    csFilePath = ofd.FileName;
                }

                int nZone;

                if (!LoadZone(out nZone))
                {
                    return;
                }

                string csName;

                MapMobRoot cDataRoot = new MapMobRoot();
                cDataRoot.Project = new MapMobProject();
                cDataRoot.Project.Name = System.IO.Path.GetFileNameWithoutExtension(csFilePath);
                cDataRoot.Project.Epsg = AnpPromptMng.WGS84_EPSG;
                cDataRoot.Project.Zoom = 19;
                Extents3d cExten = new Extents3d();

                AnpPromptMng.ExportSetEnvironment(nZone, AnpPromptMng.WGS84_EPSG);

                // Area polylines are fetched before the point and line loops because the text pass
                // needs them for its containment tests.
                List<DBObject> cAreaEntitys;
                AnpLayerMng.GetEntitiesArrayFromLayer(csLayer, "" +
                    "POLYLINE,LWPOLYLINE", out cAreaEntitys);

                /***  POINT  **/
                ObjectId[] CPoints;
                AnpPromptMng.GetEntitiesIdByType("POINT", csLayer, out CPoints);

                foreach (ObjectId id in CPoints)
                {
                    // The comment and the code are reset here, so a point with no stored name
                    // does not keep the previous point's values.
                    csTextComm = string.Empty;
                    csCode = string.Empty;
                    DBObject cObj;
                    AnpPromptMng.GetEntityById(id, out cObj);

                    if (!Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName))
                    {
                        nCount = nCount + 1;
                        csName = "N" + nCount;
                    }
                    else
                    {
                        Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", out csTextComm);
                        Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_CODE", out csCode);
                    }

                    Autodesk.AutoCAD.DatabaseServices.DBPoint cDbPoint = cObj as Autodesk.AutoCAD.DatabaseServices.DBPoint;
                    Entity cEnt = cDbPoint as Autodesk.AutoCAD.DatabaseServices.Entity;

                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                    cPoint1.Name = csName;
                    cPoint1.EntityName = "point";
                    cPoint1.LayerName = cEnt.Layer;
                    cPoint1.Code = csCode;
                    cPoint1.Description = csTextComm;
                    // Points use the caller's stroke and fill strings as given, not the layer's
                    // colour.
                    cPoint1.StrokeColor = csStrokeColor;
                    cPoint1.FillColor = csFillColor;

                    cPoint1.CanDelete = false;
                    cPoint1.CanMove = false;

                    cExten.AddPoint(new Point3d(cDbPoint.Position.X, cDbPoint.Position.Y, 0));


                    double dHemisphereZ;
                    double dHemisphereN;
                    AnGdalNet.AnGdalNet.ApplyTrasform(cDbPoint.Position.X, cDbPoint.Position.Y, out dHemisphereZ, out dHemisphereN);
                    cPoint1.X = dHemisphereN;
                    cPoint1.Y = dHemisphereZ;
                    cPoint1.Z = cDbPoint.Position.Z;

                    cDataRoot.Project.Entities.Add(cPoint1);

                }

                /***  LINE  **/
                ObjectId[] CObjs;
                AnpPromptMng.GetEntitiesIdByType("LINE", csLayer, out CObjs);
                foreach (ObjectId id in CObjs)
                {
                    DBObject cObj;
                    AnpPromptMng.GetEntityById(id, out cObj);
                    Entity cEnt = cObj as Entity;
                    Line cLn = cEnt as Line; 

                    MapMobData.Net.Entities.Polyline cPolyline = new MapMobData.Net.Entities.Polyline();
                    cPolyline.EntityName = "polyline";
                    cPolyline.LayerName = cEnt.Layer;
                    cPolyline.StrokeColor = csStrokeColor;
                    cPolyline.FillColor = csFillColor;

                   
                    // Width is set only for a positive Thickness; otherwise StrokeWidth is left as
                    // the new MapMobData polyline has it.
                    if (cLn.Thickness > 0)
                        cPolyline.StrokeWidth = cLn.Thickness;

                    cDataRoot.Project.Entities.Add(cPolyline);
                    nCount = nCount + 1;

                    cExten.AddPoint(new Point3d(cLn.StartPoint.X, cLn.StartPoint.Y, cLn.StartPoint.Z));
                    var cStartPoint = new Point3d(cLn.StartPoint.X, cLn.StartPoint.Y, cLn.StartPoint.Z);
                    double dHemisphereZ1;
                    double dHemisphereN1;
                    AnGdalNet.AnGdalNet.ApplyTrasform(cStartPoint.X, cStartPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();

                    cPoint1.X = dHemisphereN1;
                    cPoint1.Y = dHemisphereZ1;
                    cPoint1.Z = cStartPoint.Z;
                    cPoint1.Name = nCount.ToString();

                    cPolyline.Points.Add(cPoint1);

                    cExten.AddPoint(new Point3d(cLn.EndPoint.X, cLn.EndPoint.Y, cLn.EndPoint.Z));
                    var cEndPoint = new Point3d(cLn.EndPoint.X, cLn.EndPoint.Y, cLn.EndPoint.Z);
                    double dHemisphereZ2;
                    double dHemisphereN2;
                    AnGdalNet.AnGdalNet.ApplyTrasform(cEndPoint.X, cEndPoint.Y, out dHemisphereZ2, out dHemisphereN2);
                    MapMobData.Net.Entities.Point cPoint2 = new MapMobData.Net.Entities.Point();

                    cPoint2.X = dHemisphereN2;
                    cPoint2.Y = dHemisphereZ2;
                    cPoint2.Z = cEndPoint.Z;
                    cPoint2.Name = nCount.ToString();

                    cPolyline.Points.Add(cPoint2);
                }

                List<DBObject> cCenterEntitys;

                // Texts are fetched even without bProcessText; the test below then decides whether
                // the text pass runs.
                AnpLayerMng.GetEntitiesArrayFromLayer(csLayer, "TEXT", out cCenterEntitys);

                // bProcessText with no texts on the layer falls through to the polyline pass
                // rather than writing an areas-only file.
                if ( bProcessText && cCenterEntitys.Count > 0 )
                {
                    var cPolylines = new List<Polyline>();
                    foreach (DBText cTxt in cCenterEntitys)
                    {
                        Point3d cPoint1 = cTxt.Position;
                        foreach ( Polyline cPolyline in cAreaEntitys.OfType<Polyline>())
                        {
                            if (AnpUtil.PointInPolygon(cPoint1, AnpPolylineMng.GetPoints3DFromPolyline(cPolyline)))
                            {
                                cPolylines.Add(cPolyline);
                            }
                        }

                        string csTextCenter = cTxt.TextString;

                        Polyline cPolyW = cPolylines.OrderBy(a => a.Area).FirstOrDefault();

                        // Unlike ExportGeoJson, stroke and fill come from the parameters rather
                        // than from the chosen polyline's layer.
                        this.PreProcessPolyline(cDataRoot, csFillColor, csStrokeColor, cPolyW, csTextCenter);

                        this.PreProcessPoint(cDataRoot, cTxt.Layer, csStrokeColor, cPoint1, cTxt.TextString);

                        cPolylines.Clear();
                    }

                    // This branch saves and returns on its own, so the polyline pass below never
                    // runs for a layer whose texts were processed.
                    if (!MapMobDataMngr.ExportGeoJson(cDataRoot, csFilePath))
                    {
                        throw new Exception("Failed save " + csFilePath);
                    }

                    return;
                }

                /***  POLYLINE  **/
                ObjectId[] CPolyObjs;
                AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", csLayer, out CPolyObjs);
                foreach (ObjectId id in CPolyObjs)
                {
                    // A Polyline3d keeps thickness 0, which leaves StrokeWidth unset below; a
                    // lightweight polyline uses its Thickness when positive.
                    Point3d cCenter = new Point3d();
                    double dTickness = 0;
                    bool bIsClosed = false;
                    double dArea = 0;
                    DBObject cObj;
                    AnpPromptMng.GetEntityById(id, out cObj);
                    Entity cEnt = cObj as Entity;
                    Autodesk.AutoCAD.DatabaseServices.Polyline cPolyl = cObj as Autodesk.AutoCAD.DatabaseServices.Polyline; 
                    if ( cPolyl == null)
                    {
                        if(!(cObj is Autodesk.AutoCAD.DatabaseServices.Polyline3d cPol3d))
                        {
                            continue;
                        }
                        bIsClosed = cPol3d.Closed;
                        // Centre and area are read from the source entity, and the centre stays in
                        // drawing coordinates.
                        cCenter= AnpPolylineMng.GetCenterFromEnt(cPol3d);
                        dArea = cPol3d.Area;
                    }
                    else
                    {
                        bIsClosed = cPolyl.Closed;

                        if (cPolyl.Thickness > 0 )
                            dTickness = cPolyl.Thickness;

                        cCenter = AnpPolylineMng.GetCenterFromEnt(cPolyl);
                        dArea = cPolyl.Area;
                    }

                    // The centre keeps drawing coordinates with Z set to 0; the same object is
                    // stored later as the polyline's Bary, together with its Area.
                    MapMobData.Net.Entities.Point cPointC = new MapMobData.Net.Entities.Point(cCenter.X, cCenter.Y, 0);

                    // The ExistPoly check runs before any vertex is read, so a skipped polyline
                    // costs no vertex work and does not move nCount.
                    if (cDataRoot.Project.ExistPoly(cEnt.Layer, cPointC, dArea))
                        continue;

                    List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);
                    // Ends within 0.01 drawing units count as closed, as in PreProcessPolyline.
                    // Polylines that are still open after this test are dropped by the branch
                    // below and add neither vertices nor counter steps.
                    if (cPoints[0].DistanceTo(cPoints[cPoints.Count - 1]) <= 0.01)
                    {
                        bIsClosed = true;
                    }

                    if (bIsClosed)
                    {
                        MapMobData.Net.Entities.Polyline cPolyline2 = new MapMobData.Net.Entities.Polyline();
                        cPolyline2.EntityName = "polyline";
                        cPolyline2.LayerName = cEnt.Layer;
                        cPolyline2.Area = dArea;
                        cPolyline2.Bary = cPointC;

                        // Both stroke and fill take csFillColor in this loop.
                        cPolyline2.StrokeColor = csFillColor;
                        cPolyline2.FillColor = cPolyline2.StrokeColor;
                        cPolyline2.Closed = bIsClosed;

                        if (dTickness > 0)
                        {
                            cPolyline2.StrokeWidth = dTickness;
                        }
                        cDataRoot.Project.Entities.Add(cPolyline2);


                        foreach (Point3d cPoint in cPoints)
                        {
                            nCount = nCount + 1;
                            cExten.AddPoint(cPoint);
                            double dHemisphereZ1;
                            double dHemisphereN1;
                            AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                            MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                            cPoint1.X = dHemisphereN1;
                            cPoint1.Y = dHemisphereZ1;
                            cPoint1.Z = cPoint.Z;

                            cPoint1.Name = nCount.ToString();
                            cPolyline2.Points.Add(cPoint1);
                        }
                    }
                }

                if (!MapMobDataMngr.ExportGeoJson(cDataRoot, csFilePath))
                {
                    throw new Exception("Failed save " + csFilePath);
                }
            }
            catch (Exception exc)
            {
                AnpPromptMng.WriteMessage(exc.Message);
            }
        }

        /// <summary>
        /// Writes the model's layers as a Melbelix project (.anls), or with bExportRaster as a zip
        /// (.anlz) that also carries tile folders for raster images. Each AnpLayer becomes one
        /// MapMobData Layer entity, created the first time one of its sections finds entities. It
        /// holds points, lines, arcs, polylines, 3D faces and, when asked, rasters. With a zone,
        /// coordinates are converted and the project centre is set. With zone 0, drawing
        /// coordinates are written unchanged and Epsg is 0. csFilePath returns the path actually
        /// used.
        /// </summary>
        public void ExportWGS84(ref string csFilePath, out ObjectId cZoneObjId, bool bShowSaveFileDialog = true, bool bExportRaster = false )
        {
            cZoneObjId = ObjectId.Null;

            try
            {
                int nZone;

                // The boolean result is not used: only the value left in nZone decides between the
                // converted path and the raw-coordinate path below.
                AnpModel.LoadZone(out nZone);

                if ( nZone != 0)
                {
                    AnpPromptMng.ExportSetEnvironment(nZone, AnpPromptMng.WGS84_EPSG);
                    // The zone in use, or 0, is stored back through ZoneSave.
                    AnpPromptMng.ZoneSave( nZone );
                }
                else
                {
                    AnpPromptMng.ZoneSave(0);
                }

                string csName;

                if (bShowSaveFileDialog)
                {
                    var ofd = new System.Windows.Forms.SaveFileDialog();
                    ofd.FileName = System.IO.Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
                    // The filter offers .anls, or .anlz when rasters are exported.
                    ofd.Filter = @"Melbelix RTK|*.anls";

                    if (bExportRaster)
                        ofd.Filter = @"Melbelix RTK|*.anlz";

                    if (ofd.ShowDialog() == DialogResult.Cancel)
                        return;

                    csFilePath = ofd.FileName;
                }
                else
                {
                    // With no dialog and no path, the file goes to the temp folder under the
                    // drawing's name with a .json extension.
                    if (string.IsNullOrEmpty(csFilePath))
                    {
                        var csDirTemp = System.IO.Path.GetTempPath();

                        var csFileName = System.IO.Path.GetFileNameWithoutExtension(Program.AnpDocument.ActiveDocument.Name);
                        csFileName += ".json";

                        csFilePath = Path.Combine(csDirTemp, csFileName);
                    }
                }

                // 1. byDef Path for Image
                string path1 = Path.GetDirectoryName(csFilePath);
                // The tmp and layers folders sit next to the target file. They come from the final
                // path, after any save dialog or temp-path fallback.
                string outputFolder = @path1 + "\\tmp";
                string layersFolder = outputFolder + "\\layers";

                MapMobRoot cDataRoot = new MapMobRoot();
                cDataRoot.Project = new MapMobProject();
                cDataRoot.Project.Name = System.IO.Path.GetFileNameWithoutExtension(csFilePath);
                cDataRoot.Project.Epsg = AnpPromptMng.WGS84_EPSG;
                cDataRoot.Project.Zoom = 19;

                // Zone 0 marks the project as carrying no EPSG code, matching the raw drawing
                // coordinates written below.
                if ( nZone == 0)
                {
                    cDataRoot.Project.Epsg = 0;
                }

                Extents3d cExten = new Extents3d();
                // nCount and cExten run across all layers. nCount numbers unnamed points and
                // vertices, and cExten gathers positions for the project centre computed after the
                // loop.
                int nCount = 0;

                foreach (AnpLayer cLay in this.Layers)
                {
                    // Reset for each AnpLayer. A section creates or finds the layer entity only
                    // when it has entities to add, so a layer with nothing exportable adds no
                    // entry to the project.
                    MapMobData.Net.Entities.Layer cLayer = null;

                    /***  POINT  **/
                    ObjectId[] CPoints;
                    AnpPromptMng.GetEntitiesIdByType("POINT", cLay.Name, out CPoints);


                    if (CPoints.Count() > 0)
                    {
                        // The point section runs first, so it creates the layer entity without
                        // searching; later sections first look for an entity with the same name
                        // before creating one.
                        if (cLayer == null)
                        {
                            // The layer's Mrkid comes from the text of its ObjectId through
                            // AnpUtil.GetMrkid.
                            cLayer = new MapMobData.Net.Entities.Layer() { Name = cLay.Name,Mrkid = AnpUtil.GetMrkid(cLay.ObjectId.ToString()) };
                            cDataRoot.Project.Entities.Add(cLayer);
                        }
                        foreach (ObjectId id in CPoints)
                        {
                            this.csTextComm = string.Empty;
                            this.csCode = string.Empty;
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);

                            if (!Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_NAME", out csName))
                            {
                                nCount = nCount + 1;
                                csName = "N" + nCount;
                            }
                            else
                            {
                                Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_TEXTCOMM", out this.csTextComm);
                                Program.AnpDocument.Database.GetXData(id, AnpCommon.AppXDataName, "ANP_POINT_CODE", out this.csCode);
                            }

                            Autodesk.AutoCAD.DatabaseServices.DBPoint cDbPoint = cObj as Autodesk.AutoCAD.DatabaseServices.DBPoint;
                            Entity cEnt = cDbPoint as Entity;

                            MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                            cPoint1.Name = csName;
                            cPoint1.EntityName = "point";
                            cPoint1.LayerName = cEnt.Layer;
                            cPoint1.Code = this.csCode;
                            cPoint1.Description = this.csTextComm;

                            // ByLayer entities take the AnpLayer's ACI colour; any other colour
                            // setting is read from the entity itself and used for stroke and fill
                            // alike.
                            if (cEnt.Color.IsByLayer)
                            {
                                // Ottengo il colore del layer
                                Color cPolyColLay = Color.FromColorIndex(ColorMethod.ByAci, cLay.ColorIndex);
                                cPoint1.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyColLay.ColorValue);
                                cPoint1.FillColor = cPoint1.StrokeColor;
                            }
                            else
                            {
                                Color cPolyC = cEnt.Color;
                                cPoint1.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyC.ColorValue);
                                cPoint1.FillColor = cPoint1.StrokeColor;
                            }

                            cPoint1.CanDelete = false;
                            cPoint1.CanMove = false;

                            // With zone 0, X and Y are the drawing X and Y. Otherwise they are
                            // first set swapped and then overwritten by the converted values
                            // further down.
                            if (nZone == 0)
                            {
                                cPoint1.X = cDbPoint.Position.X;
                                cPoint1.Y = cDbPoint.Position.Y;
                            }
                            else
                            {
                                cPoint1.X = cDbPoint.Position.Y;
                                cPoint1.Y = cDbPoint.Position.X;
                            }

                            cPoint1.Z = cDbPoint.Position.Z;

                            #region Calcolo estensioni

                            var cFlatPoint = new Point3d(cDbPoint.Position.X, cDbPoint.Position.Y, 0);
                            // A position with a zero X or a zero Y is left out of the extents. A
                            // point at (0,250) or at (120,0) therefore does not count toward the
                            // project centre, while (120,250) does.
                            if (cFlatPoint.X != 0 && cFlatPoint.Y != 0)
                            {
                                cExten.AddPoint(cFlatPoint);
                            }

                            #endregion Calcolo estensioni

                            if (nZone != 0)
                            {
                                // Noi esportiamo solo geografiche
                                double lat0;
                                double lon0;
                                // The second output (lat0) goes to X and the first (lon0) to Y,
                                // the same order as every other conversion here.
                                AnGdalNet.AnGdalNet.ApplyTrasform(cDbPoint.Position.X, cDbPoint.Position.Y, out lon0, out lat0);
                                cPoint1.X = lat0;
                                cPoint1.Y = lon0;
                            }

                            // The point's Mrkid comes from the text of its ObjectId.
                            cPoint1.Mrkid = AnpUtil.GetMrkid(cDbPoint.ObjectId.ToString() );
                            cLayer.Entities.Add(cPoint1);
                        }
                    }

                    /***  LINE  **/
                    ObjectId[] CObjs;
                    AnpPromptMng.GetEntitiesIdByType("LINE", cLay.Name, out CObjs);
                    if (CObjs.Count() > 0)
                    {
                        if (cLayer == null)
                        {
                            // Find searches the project's top-level entities by Name, and the
                            // as-cast drops a match that is not a Layer. A Layer entity already
                            // added under this name is therefore reused rather than duplicated.
                            cLayer = (cDataRoot.Project.Entities.Find(o=>o.Name == cLay.Name)) as MapMobData.Net.Entities.Layer;
                            if (cLayer == null )
                            {
                                cLayer = new MapMobData.Net.Entities.Layer();
                                cLayer.Name = cLay.Name;
                                cLayer.Mrkid = AnpUtil.GetMrkid(cLay.ObjectId.ToString());
                                cDataRoot.Project.Entities.Add(cLayer);
                            }
                        }
                        foreach (ObjectId id in CObjs)
                        {
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);
                            Entity cEnt = cObj as Entity;
                            Line cLn = cEnt as Line;

                            // Se il segmento è troppo corto lo ignoriamo
                            if (cLn.Length < 0.03)
                            {
                                continue;
                            }

                            // Short lines are skipped before nCount moves, so they leave no gap in
                            // the vertex numbering.
                            MapMobData.Net.Entities.Polyline cPolyline = new MapMobData.Net.Entities.Polyline();
                            cPolyline.EntityName = "polyline";
                            cPolyline.LayerName = cEnt.Layer;
                            if (cEnt.Color.IsByLayer)
                            {
                                // Ottengo il colore del layer
                                Color cPolyColLay = Color.FromColorIndex(ColorMethod.ByAci, cLay.ColorIndex);
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyColLay.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }
                            else
                            {
                                Color cPolyC = cEnt.Color;
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyC.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }

                            // Width is the line's Thickness when positive, else 3.
                            cPolyline.StrokeWidth = cLn.Thickness <= 0 ? 3 : cLn.Thickness;

                            // Mrkid, Identifier and Name all carry the same value, derived from
                            // the line's ObjectId.
                            cPolyline.Mrkid = AnpUtil.GetMrkid(cEnt.ObjectId.ToString() );
                            cPolyline.Identifier = cPolyline.Mrkid;
                            cPolyline.Name = cPolyline.Mrkid;
                            cLayer.Entities.Add(cPolyline);

                            #region Calcolo estensioni
                            var cStartPoint = new Point3d(cLn.StartPoint.X, cLn.StartPoint.Y, cLn.StartPoint.Z);
                            if (cStartPoint.X != 0 && cStartPoint.Y != 0)
                            {
                                cExten.AddPoint(cStartPoint);
                            }
                            #endregion Calcolo estensioni

                            // One counter step per line, so both ends carry the same number. Line
                            // vertices get no Mrkid of their own, unlike the arc, polyline and
                            // face vertices below.
                            nCount = nCount + 1;
                            if ( nZone != 0)
                            {
                                double dHemisphereZ1;
                                double dHemisphereN1;
                                AnGdalNet.AnGdalNet.ApplyTrasform(cStartPoint.X, cStartPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                                MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();

                                cPoint1.X = dHemisphereN1;
                                cPoint1.Y = dHemisphereZ1;
                                cPoint1.Z = cStartPoint.Z;
                                cPoint1.Name = nCount.ToString();

                                cPolyline.Points.Add(cPoint1);
                            }
                            else
                            {
                                // With zone 0 the drawing coordinates are copied without swapping.
                                MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();

                                cPoint1.X = cStartPoint.X;
                                cPoint1.Y = cStartPoint.Y;
                                cPoint1.Z = cStartPoint.Z;
                                cPoint1.Name = nCount.ToString();

                                cPolyline.Points.Add(cPoint1);
                            }


                            var cEndPoint = new Point3d(cLn.EndPoint.X, cLn.EndPoint.Y, cLn.EndPoint.Z);
                            if (cEndPoint.X != 0 && cEndPoint.Y != 0)
                            {
                                cExten.AddPoint(cEndPoint);
                            }
                            if ( nZone != 0)
                            {
                                double dHemisphereZ2;
                                double dHemisphereN2;
                                AnGdalNet.AnGdalNet.ApplyTrasform(cEndPoint.X, cEndPoint.Y, out dHemisphereZ2, out dHemisphereN2);
                                MapMobData.Net.Entities.Point cPoint2 = new MapMobData.Net.Entities.Point();

                                cPoint2.X = dHemisphereN2;
                                cPoint2.Y = dHemisphereZ2;
                                cPoint2.Z = cEndPoint.Z;
                                cPoint2.Name = nCount.ToString();

                                cPolyline.Points.Add(cPoint2);
                            }
                            else
                            {
                                MapMobData.Net.Entities.Point cPoint2 = new MapMobData.Net.Entities.Point();

                                cPoint2.X = cEndPoint.X;
                                cPoint2.Y = cEndPoint.Y;
                                cPoint2.Z = cEndPoint.Z;
                                cPoint2.Name = nCount.ToString();
                                cPolyline.Points.Add(cPoint2);
                            }
                        }
                    }

/***  AARC  **/
                    ObjectId[] CObjs1;
                    AnpPromptMng.GetEntitiesIdByType("ARC", cLay.Name, out CObjs1);
                    if (CObjs1.Count() > 0)
                    {
                        if (cLayer == null)
                        {
                            cLayer = (cDataRoot.Project.Entities.Find(o => o.Name == cLay.Name)) as MapMobData.Net.Entities.Layer;
                            if (cLayer == null)
                            {
                                cLayer = new MapMobData.Net.Entities.Layer();
                                cLayer.Name = cLay.Name;
                                cLayer.Mrkid = AnpUtil.GetMrkid (cLay.ObjectId.ToString() );
                                cDataRoot.Project.Entities.Add(cLayer);
                            }
                        }

                        foreach (ObjectId id in CObjs1)
                        {
                            // Arcs are written as open polylines of width 1, whatever the arc's
                            // own thickness.
                            double dTickness1 = 1;
                            bool bIsClosed1 = false;
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);
                            Entity cEnt = cObj as Entity;
                            Autodesk.AutoCAD.DatabaseServices.Arc cArc = cObj as Autodesk.AutoCAD.DatabaseServices.Arc;

                            MapMobData.Net.Entities.Polyline cPolyline = new MapMobData.Net.Entities.Polyline();
                            cPolyline.EntityName = "polyline";
                            cPolyline.LayerName = cEnt.Layer;
                            if (cEnt.Color.IsByLayer)
                            {
                                // Ottengo il colore del layer
                                Color cPolyColLay = Color.FromColorIndex(ColorMethod.ByAci, cLay.ColorIndex);
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyColLay.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }
                            else
                            {
                                Color cPolyC = cEnt.Color;
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyC.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }
                            cPolyline.Closed = bIsClosed1;

                            cPolyline.StrokeWidth = dTickness1;

                            cPolyline.Mrkid = AnpUtil.GetMrkid(cEnt.ObjectId.ToString() );
                            cPolyline.Identifier = cPolyline.Mrkid;
                            cPolyline.Name = cPolyline.Mrkid;
                            cLayer.Entities.Add(cPolyline);

                            // The arc is replaced by the points that
                            // AnpPolylineMng.SampleArcBySteps returns for a step argument of 10.
                            // Each of them becomes a vertex and moves nCount.
                            List<Point3d> cPoints = AnpPolylineMng.SampleArcBySteps(cArc, 10);
                            foreach (Point3d cPoint in cPoints)
                            {
                                nCount = nCount + 1;
                                #region Calcolo estensioni

                                if (cPoint.X != 0 && cPoint.Y != 0)
                                {
                                    cExten.AddPoint(cPoint);
                                }
#endregion Calcolo estensioni

                                if (nZone != 0)
                                {
                                    double dHemisphereZ1;
                                    double dHemisphereN1;
                                    AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = dHemisphereN1;
                                    cPoint1.Y = dHemisphereZ1;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    // A vertex's Mrkid input is N, the counter and the entity id
                                    // text joined together. Example: counter 7 on an entity gives
                                    // "N7" followed by its id text, so vertices of one entity
                                    // still get distinct inputs.
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString() );
                                    cPolyline.Points.Add(cPoint1);
                                }
                                else
                                {
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = cPoint.X;
                                    cPoint1.Y = cPoint.Y;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString());
                                    cPolyline.Points.Add(cPoint1);
                                }
                            }
                        }
                    }

                    /***  PPOLYLINE Segmenti  **/
                    ObjectId[] CPolyObjs;
                    AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", cLay.Name, out CPolyObjs);
                    if (CPolyObjs.Count() > 0)
                    {
                        if (cLayer == null)
                        {
                            cLayer = (cDataRoot.Project.Entities.Find(o => o.Name == cLay.Name)) as MapMobData.Net.Entities.Layer;
                             if ( cLayer == null)
                            {
                                cLayer = new MapMobData.Net.Entities.Layer();
                                cLayer.Name = cLay.Name;
                                cLayer.Mrkid = AnpUtil.GetMrkid(cLay.ObjectId.ToString());
                                cDataRoot.Project.Entities.Add(cLayer);
                            }
                        }

                        foreach (ObjectId id in CPolyObjs)
                        {
                            // A Polyline3d keeps width 1 and never counts as having bulges. This
                            // keeps the bulge branch, which reads cPolyl, from running when cPolyl
                            // is null.
                            double dTickness = 1;
                            bool bIsClosed = false;
                            bool bHasBulges1 = false;
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);
                            Entity cEnt = cObj as Entity;
                            Autodesk.AutoCAD.DatabaseServices.Polyline cPolyl = cObj as Autodesk.AutoCAD.DatabaseServices.Polyline;
                            if (cPolyl == null)
                            {
                                if (!(cObj is Autodesk.AutoCAD.DatabaseServices.Polyline3d cPol3d))
                                {
                                    continue;
                                }
                                bIsClosed = cPol3d.Closed;
                            }
                            else
                            {
                                bIsClosed = cPolyl.Closed;
                                bHasBulges1 = cPolyl.HasBulges;

                                if (cPolyl.Thickness > 0)
                                    dTickness = cPolyl.Thickness;
                            }

                            // Vertices come from AnpPolylineMng first. For a lightweight polyline
                            // with arc segments, they are then replaced by exactly
                            // NumberOfVertices points built from its 2D vertices at its Elevation.
                            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);


                            if (bHasBulges1)
                            {
                                cPoints = new List<Point3d>();
                                for (int i = 0; i < cPolyl.NumberOfVertices; i++)
                                {
                                    // Example: a three-vertex polyline at elevation 5 with one
                                    // bulge gives three points, each with Z equal to 5.
                                    cPoints.Add(new Point3d(cPolyl.GetPoint2dAt(i).X, cPolyl.GetPoint2dAt(i).Y, cPolyl.Elevation));
                                }
                            }

                            MapMobData.Net.Entities.Polyline cPolyline2 = new MapMobData.Net.Entities.Polyline();
                            cPolyline2.EntityName = "polyline";
                            cPolyline2.LayerName = cEnt.Layer;

                            if (cEnt.Color.IsByLayer)
                            {
                                // Ottengo il colore del layer
                                Color cPolyColLay = Color.FromColorIndex(ColorMethod.ByAci, cLay.ColorIndex);
                                cPolyline2.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyColLay.ColorValue);
                                cPolyline2.FillColor = cPolyline2.StrokeColor;
                            }
                            else
                            {
                                Color cPolyC = cEnt.Color;
                                cPolyline2.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyC.ColorValue);
                                cPolyline2.FillColor = cPolyline2.StrokeColor;
                            }
                            // Closed comes from the entity's flag alone; this pass has no
                            // end-distance test.
                            cPolyline2.Closed = bIsClosed;

                            cPolyline2.StrokeWidth = dTickness;
                            cPolyline2.Mrkid = AnpUtil.GetMrkid(cEnt.ObjectId.ToString() );
                            cPolyline2.Identifier = cPolyline2.Mrkid;
                            cPolyline2.Name = cPolyline2.Mrkid;
                            cLayer.Entities.Add(cPolyline2);

                            foreach (Point3d cPoint in cPoints)
                            {
                                nCount = nCount + 1;

                                #region Calcolo estensioni

                                if (cPoint.X != 0 && cPoint.Y != 0)
                                {
                                    cExten.AddPoint(cPoint);
                                }
                                #endregion Calcolo estensioni

                                if (nZone != 0)
                                {
                                    double dHemisphereZ1;
                                    double dHemisphereN1;
                                    AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = dHemisphereN1;
                                    cPoint1.Y = dHemisphereZ1;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString() );
                                    cPolyline2.Points.Add(cPoint1);
                                }
                                else
                                {
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = cPoint.X;
                                    cPoint1.Y = cPoint.Y;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString() );
                                    cPolyline2.Points.Add(cPoint1);
                                }
                            }
                        }
                    }

                    /***  FACE segmenti3dFace  **/
                    ObjectId[] CObjs2;
                    AnpPromptMng.GetEntitiesIdByType("3DFACE", cLay.Name, out CObjs2);
                    if (CObjs2.Count() > 0)
                    {
                        if (cLayer == null)
                        {
                            cLayer = (cDataRoot.Project.Entities.Find(o => o.Name == cLay.Name)) as MapMobData.Net.Entities.Layer;
                            if (cLayer == null)
                            {
                                cLayer = new MapMobData.Net.Entities.Layer();
                                cLayer.Name = cLay.Name;
                                cLayer.Mrkid = AnpUtil.GetMrkid(cLay.ObjectId.ToString());
                                cDataRoot.Project.Entities.Add(cLayer);
                            }
                        }
                        foreach (ObjectId id in CObjs2)
                        {
                            bool bIsClosed2 = false;
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);
                            Entity cEnt = cObj as Entity;
                            Autodesk.AutoCAD.DatabaseServices.Face cFace = cObj as Autodesk.AutoCAD.DatabaseServices.Face;

                            // Objects of another class returned for the 3DFACE filter are skipped
                            // before any entity is created.
                            if (cFace == null)
                            {
                                continue;
                            }

                            // Faces are always exported closed, as an entity named "polygon" with
                            // width 3.
                            bIsClosed2 = true;

                            MapMobData.Net.Entities.Polyline cPolyline = new MapMobData.Net.Entities.Polyline();
                            cPolyline.EntityName = "polygon";
                            cPolyline.LayerName = cEnt.Layer;

                            if (cEnt.Color.IsByLayer)
                            {
                                // Ottengo il colore del layer
                                Color cPolyColLay = Color.FromColorIndex(ColorMethod.ByAci, cLay.ColorIndex);
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyColLay.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }
                            else
                            {
                                Color cPolyC = cEnt.Color;
                                cPolyline.StrokeColor = System.Drawing.ColorTranslator.ToHtml(cPolyC.ColorValue);
                                cPolyline.FillColor = cPolyline.StrokeColor;
                            }

                            cPolyline.Closed = bIsClosed2;

                            cPolyline.StrokeWidth = 3;

                            cPolyline.Mrkid = AnpUtil.GetMrkid(cEnt.ObjectId.ToString() );
                            cPolyline.Identifier = cPolyline.Mrkid;
                            cPolyline.Name = cPolyline.Mrkid;
                            cLayer.Entities.Add(cPolyline);

                            List<Point3d> cPoints;
                            AnpFacesMng.GetPointsFromFace(cObj, out cPoints, true);

                            foreach (Point3d cPoint in cPoints)
                            {
                                nCount = nCount + 1;

                                #region Calcolo estensioni

                                if (cPoint.X != 0 && cPoint.Y != 0)
                                {
                                    cExten.AddPoint(cPoint);
                                }
                                #endregion Calcolo estensioni

                                if (nZone != 0)
                                {
                                    double dHemisphereZ1;
                                    double dHemisphereN1;
                                    AnGdalNet.AnGdalNet.ApplyTrasform(cPoint.X, cPoint.Y, out dHemisphereZ1, out dHemisphereN1);
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = dHemisphereN1;
                                    cPoint1.Y = dHemisphereZ1;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString() );
                                    cPolyline.Points.Add(cPoint1);
                                }
                                else
                                {
                                    MapMobData.Net.Entities.Point cPoint1 = new MapMobData.Net.Entities.Point();
                                    cPoint1.X = cPoint.X;
                                    cPoint1.Y = cPoint.Y;
                                    cPoint1.Z = cPoint.Z;

                                    cPoint1.Name = nCount.ToString();
                                    cPoint1.Mrkid = AnpUtil.GetMrkid("N" + nCount + cEnt.ObjectId.ToString() );
                                    cPolyline.Points.Add(cPoint1);
                                }
                            }
                        }
                    }

                    /***  IMAGE  **/
                    ObjectId[] CImgObjs;
                    AnpPromptMng.GetEntitiesIdByType("IMAGE", cLay.Name, out CImgObjs);
                    // Raster images are fetched for every layer but handled only with
                    // bExportRaster; without it they are left out entirely.
                    if ( bExportRaster && CImgObjs.Count() > 0)
                    {
                        if (cLayer == null)
                        {
                            // Leggo se è già definito e lo prendo come riferimento
                            cLayer = (cDataRoot.Project.Entities.Find(o => o.Name == cLay.Name)) as MapMobData.Net.Entities.Layer;
                            if (cLayer == null)
                            {
                                cLayer = new MapMobData.Net.Entities.Layer();
                                cLayer.Name = cLay.Name;
                                cLayer.Mrkid = AnpUtil.GetMrkid(cLay.ObjectId.ToString());
                                cDataRoot.Project.Entities.Add(cLayer);
                            }
                        }

                        foreach (ObjectId id in CImgObjs)
                        {
                            DBObject cObj;
                            AnpPromptMng.GetEntityById(id, out cObj);
                            Entity cEnt = cObj as Entity;
                            Autodesk.AutoCAD.DatabaseServices.RasterImage cRaster = cObj as Autodesk.AutoCAD.DatabaseServices.RasterImage;

                            if (cRaster == null)
                            {
                                continue;
                            }

                            // Each raster becomes a nested Layer entity of type "4" inside the
                            // AnpLayer's entity, described by the JSON string put into XData.
                            MapMobData.Net.Entities.Layer cPolyline = new MapMobData.Net.Entities.Layer();
                            cPolyline.EntityName = "layer";
                            cPolyline.IsActive = true;
                            cPolyline.LayerName = cEnt.Layer;
                            cPolyline.Opacity = (float)0;
                            cPolyline.Attachments = new List<AttachmentModel>();
                            cPolyline.Code = string.Empty;
                            cPolyline.FillColor = string.Empty;

                            cPolyline.SortOrder = 0;
                            cPolyline.Tag = String.Empty;
                            cPolyline.Mrkid = AnpUtil.GetMrkid(cRaster.ObjectId.ToString());
                            cPolyline.LayerType = "4";

                            // Layer-data template: the numbered placeholders {0} to {7} are
                            // replaced one by one below, while {projectdir}, {z}, {x} and {y} stay
                            // in the URL as written. Inner quotes are escaped twice because the
                            // layer data is itself a JSON string inside the outer JSON object.
                            string csXData = "{\"LAYER_DATA\":\"{\\\"Attribution\\\":\\\"\\\",\\\"Bounds\\\":[{\\\"X\\\":{4},\\\"Y\\\":{5},\\\"Z\\\":0},{\\\"X\\\":{6},\\\"Y\\\":{7},\\\"Z\\\":0}],\\\"Epsg\\\":\\\"\\\",\\\"Format\\\":\\\"image/png\\\",\\\"IsActive\\\":true,\\\"LayerType\\\":\\\"0\\\",\\\"Name\\\":\\\"{1}\\\",\\\"Opacity\\\":0.0,\\\"SortOrder\\\":0,\\\"TileSize\\\":256,\\\"Title\\\":\\\"\\\",\\\"Url\\\":\\\"{projectdir}/layers/{0}/{z}/{x}/{y}.png\\\",\\\"ZoomMax\\\":{2},\\\"ZoomMin\\\":{3}}\"}";
                            // A new GUID names the tile folder under layers, so each raster gets
                            // its own folder and URL.
                            string cFolder = Guid.NewGuid().ToString();
                            csXData = csXData.Replace("{0}", cFolder);
                            csXData = csXData.Replace("{1}", string.Empty);
                            // The zoom range written is 14 to 20, and Name ({1}) is left empty.
                            csXData = csXData.Replace("{2}", "20"); // ZoomMax
                            csXData = csXData.Replace("{3}", "14"); // ZoomMin

                            // The raster zone is loaded with true as the second argument, unlike
                            // the call in LoadZone. A failed read or a zero zone ends the raster
                            // loop for this layer, so the remaining images on it are skipped while
                            // its other sections stay in the project.
                            if (!AnpPromptMng.ZoneLoad(out int nRasterZone, true))
                            {
                                break;
                            }
                            if(nRasterZone == 0)
                            {
                                break;
                            }

                            AnpPromptMng.ExportSetEnvironment(nRasterZone, AnpPromptMng.WGS84_EPSG);

                            // The image bounds corners are converted with ExportConvert;
                            // longitudes fill the X placeholders and latitudes the Y ones.
                            // InvariantCulture keeps a dot as decimal separator, e.g. 12.5 stays
                            // "12.5" whatever the system locale.
                            AnpPromptMng.ExportConvert(cRaster.Bounds.Value.MinPoint.X, cRaster.Bounds.Value.MinPoint.Y, out double cMinLat, out double cMinLon);
                            AnpPromptMng.ExportConvert(cRaster.Bounds.Value.MaxPoint.X, cRaster.Bounds.Value.MaxPoint.Y, out double cMaxLat, out double cMaxLon);

                            csXData = csXData.Replace("{4}", cMinLon.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            csXData = csXData.Replace("{5}", cMinLat.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            csXData = csXData.Replace("{6}", cMaxLon.ToString(System.Globalization.CultureInfo.InvariantCulture));

                            csXData = csXData.Replace("{7}", cMaxLat.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            cPolyline.XData = csXData;

                            // The raster layer is added only when
                            // AnpPromptMng.ShareOrthophotoToMelbelixMobile returns true and gives
                            // a source folder. That folder's content is then moved into
                            // tmp/layers/<GUID> beside the target file.
                            if (AnpPromptMng.ShareOrthophotoToMelbelixMobile(cRaster, out string csDirectoryInput))
                            {
                                if (!Directory.Exists(layersFolder))
                                    Directory.CreateDirectory(layersFolder);

                                string targetPath = Path.Combine(layersFolder, cFolder);
                                if (!Directory.Exists(targetPath))
                                {
                                    Directory.CreateDirectory(targetPath);
                                }
                                else
                                {
                                    // An existing target folder is deleted with its contents and
                                    // recreated, so it ends up holding only this raster's files.
                                    Directory.Delete(targetPath, true);
                                    Directory.CreateDirectory(targetPath);
                                }

                                AnpPromptMng.MoveDirectoryContent(csDirectoryInput, targetPath);
                                cLayer.Entities.Add(cPolyline);
                                // The non-recursive Delete works only on an empty folder, so it
                                // relies on MoveDirectoryContent having emptied the source; if
                                // not, it throws into the outer catch.
                                Directory.Delete(csDirectoryInput);
                            }
                        }
                    }
                }

                #region Barycenter
                // With a zone, the centre of the collected extents is converted and stored as the
                // project position. Example: extents (100,200)-(300,600) give half sizes 100 and
                // 200 and a centre of (200,400), which is then passed to ApplyTrasform.
                if (nZone != 0)
                {
                    double dHemisphereZ1;
                    double dHemisphereN1;

                    double dHemisphereZ2 = (cExten.MaxPoint.X - cExten.MinPoint.X) / 2;
                    double dHemisphereN2 = (cExten.MaxPoint.Y - cExten.MinPoint.Y) / 2;
                    double dCen1 = dHemisphereZ2 + cExten.MinPoint.X;
                    double dCen2 = dHemisphereN2 + cExten.MinPoint.Y;

                    AnGdalNet.AnGdalNet.ApplyTrasform(dCen1, dCen2, out dHemisphereZ1, out dHemisphereN1);

                    // The second output becomes latitude and the first longitude, for both the
                    // current and the last position.
                    cDataRoot.Project.LastLatitude = dHemisphereN1.ToString();
                    cDataRoot.Project.LastLongitude = dHemisphereZ1.ToString();
                    cDataRoot.Project.Latitude = dHemisphereN1.ToString();
                    cDataRoot.Project.Longitude = dHemisphereZ1.ToString();
                }
                #endregion Barycenter


                #region Raster Images
                // Without rasters, the project is saved straight to csFilePath with version string
                // "2.0" and the method ends here.
                if (!bExportRaster)
                {
                    if (!MapMobDataMngr.SaveData(cDataRoot, csFilePath, "2.0"))
                    {
                        throw new Exception("Failed save " + csFilePath);
                    }

                    return;
                }
                #endregion Raster Images

                // Scrivi JSON
                string csFile = Path.ChangeExtension(csFilePath, "anls");
                // With rasters, the project is first saved beside the target with an .anls
                // extension and then packed into the zip at csFilePath.
                if (!MapMobDataMngr.SaveData(cDataRoot, csFile, "2.0"))
                {
                    throw new Exception("Failed save " + csFilePath);
                }

                //Create Zip
                List<string> cDirsInput = new List<string>();

                cDirsInput.Add(outputFolder);

                List<string> cFilesInput = new List<string>();

                cFilesInput.Add(csFile);
                // The zip receives the tmp folder, holding the layers/<GUID> tile folders, and the
                // .anls file. Both are deleted afterwards, leaving only the archive.
                AnpPromptMng.CreateZip(cDirsInput, cFilesInput, csFilePath);

                File.Delete(csFile);
                Directory.Delete(outputFolder, true);
            }
            catch (Exception exc )
            {
                // Any failure, including a failed save, is reported on the command line only; by
                // then csFilePath may already hold the newly chosen path.
                AnpPromptMng.WriteMessage(exc.Message);
            }
        }

        /// <summary>
        /// Trova l'id della finestra
        /// </summary>
        public static IntPtr GetAutocadWinHandle() // NOTE Find AutoCAD main window handle (hWnd).
        {
            // ShowDialog below uses this handle as the native owner of WPF windows.
            return Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;
        }

        /// <summary>
        /// Shows a WPF window modally with the AutoCAD main window as its native owner, so it stays
        /// in front of AutoCAD while open. Window.ShowDialog returns a nullable bool; null is
        /// mapped to false, so true comes back only when the window's DialogResult was set to true.
        /// </summary>
        public static bool ShowDialog( System.Windows.Window cDlg )
        {
            WindowInteropHelper helper = new WindowInteropHelper(cDlg);

            helper.Owner = AnpModel.GetAutocadWinHandle();

            bool? bResult =  cDlg.ShowDialog();

            if ( bResult == null )
            {
                return false; 
            }

            return (bool)bResult;
        }

        /// <summary>
        /// Opens the take-off dialog for the model's layers as a modal child of AutoCAD and returns
        /// its result. An empty layer list is raised as an exception and, like any other failure,
        /// ends as false with the message in LastError. A false that comes from the dialog itself
        /// leaves LastError unchanged.
        /// </summary>
        public bool TakeOff()
        {
 

            try
            {
                if (m_cLayers.Count == 0)
                {
                    throw new Exception("No layers with selected model");
                }

                var hWnd = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow.Handle;

                // Crea la finestra WPF
                var cDlg = new Dialogs.TakeOff.AnTakeOffDlg(m_cLayers);

                // Esegui come figlia modale di AutoCAD
                bool reStult = Class.AcadUtility.WpfHelper.ShowAsChildOfAutoCADEx(cDlg);

                if (!reStult) return false;

                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Finestra ricerca blocca in base all'entita
        /// </summary>
        internal void BlocksByEntity()
        {
            try
            {
                // With no layers, a message is written and no dialog is opened; otherwise the
                // dialog receives the layer names in list order.
                if (m_cLayers.Count == 0)
                {
                    AnpPromptMng.WriteMessage("No layers with selected model");
                    return;
                }

                List<string> cLayers = new List<string>();
                foreach (AnpLayer cLay in m_cLayers )
                {
                    cLayers.Add(cLay.Name);
                }

                var cDlg = new Dialogs.Modelli.AnpModelBlockDlg(cLayers);
                Class.AcadUtility.WpfHelper.ShowAsDialogWithAutoCADParent( cDlg );
            }
            catch (Exception exc)
            {
               
            }
         }

        /// <summary>
        /// Se il modello ha le mesh
        /// </summary>
        internal bool HasMesh()
        {
            // Counts Face (3DFACE) entities in model space whose layer is one of the model's
            // layers, and returns true when at least one is found. The document is locked and an
            // open-close transaction is used for the reads. With no active document the result is
            // false without any scan.
            Autodesk.AutoCAD.ApplicationServices.Document cDoc = Program.AnpDocument.ActiveDocument;
            if (cDoc == null)
                return false;

            try
            {
                int nMesh = 0;

                Autodesk.AutoCAD.DatabaseServices.Database cDb = cDoc.Database;
                using (DocumentLock cDocLock = cDoc.LockDocument())
                {
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction cActiveTrans = cDb.TransactionManager.StartOpenCloseTransaction())
                    {
                        foreach( AnpLayer cLay in this.Layers)
                        {
                            // Model space is walked again for each layer: with 3 layers and 1,000
                            // objects, the class test runs 3,000 times. The test reads only the
                            // id, so non-face objects are never opened.
                            BlockTable cActiveBlkTable = (BlockTable)cActiveTrans.GetObject(cDb.BlockTableId, OpenMode.ForRead);
                            BlockTableRecord cActiveSpace = (BlockTableRecord)cActiveTrans.GetObject(cActiveBlkTable[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                            foreach (ObjectId cObjId in cActiveSpace)
                            {
                                // ObjectClass equality matches the Face class exactly; objects of
                                // other classes are skipped before GetObject.
                                if (cObjId.ObjectClass != RXObject.GetClass(typeof(Face)))
                                    continue;

                                Face cFace = (Face)cActiveTrans.GetObject(cObjId, OpenMode.ForRead);

                                if (cFace.Layer != cLay.Name )
                                    continue;

                                ++nMesh;
                            }
                        }
                    }
                }

                if (nMesh > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception exc)
            {
                // Any error is written to the editor and reported as false, the same answer as
                // when no face was found.
                cDoc.Editor.WriteMessage("\n" + exc.Message);

                return false;
            }
        }

/// <summary>
/// AcadWindow 
/// Dichiara Handle -> hWnd del parent.
/// Il Handler riceve hWnd del padre e ritorna IntPtr -> Dialog MDI os to Form System.Windows.Forms
/// </summary>
public class AcadWindow : System.Windows.Forms.IWin32Window
    {
        /// <summary>
        /// Fixed at construction; the Handle property returns it unchanged, as IWin32Window
        /// expects.
        /// </summary>
        private readonly IntPtr _handle;

        /// <summary>
        /// Passing GetAutocadWinHandle() here gives an owner object that Windows Forms calls such
        /// as Form.ShowDialog(owner) accept, so a form can be owned by the AutoCAD main window.
        /// </summary>
        public AcadWindow(IntPtr handle)
        {
            _handle = handle;
        }

        public IntPtr Handle
        {
            get { return _handle; }
        }
    }
        #endregion Metodi
    }
    }
