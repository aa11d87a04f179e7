using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.Geometry;
using AC = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace ZenriTra.Dialogs.Solid
{

    #region Solid manager

    /// <summary>
    /// Manager oggetti di tipo solido conversioni formati
    /// </summary>
    class AnpSolidMngr
    {
        #region Create OBJ and FBX vector file from solid

        /// <summary>
        /// Generate OBJ file from solid
        /// </summary>
        /// <param name="csFileName">Export file name</param>
        /// <param name="cModelSel">elect Model</param>
        /// <param name="nPrec">Mesh precision</param>
        /// <returns>True/False</returns>
        public static bool ModelToFbx(string csFileName, AnpModel cModelSel, int nPrec)
        {
            try
            {
                // lista layer temporanei
                List<string> layerSearch = new List<string>();

                // preparo nomi tipo di file
                csFileName = Path.ChangeExtension(csFileName, "obj");

                // preparo lista degli oggetti nel modello di lavoro
                List<ObjectId> pEntityId;
                // Only 3DSOLID entities on the model's layers are converted.
                AnpLayerMng.GetEntitiesArrayFromLayers(cModelSel.Layers, "3DSOLID", out pEntityId);

                ((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();

                // Prepara nuovo modello per FBX
                AnpModel cModelFbx = new AnpModel(DateTime.Now.ToString());

                // cicla su ogni entità
                foreach (ObjectId pIdEntity in pEntityId)
                {
                    string csSourceLayer = AnpPromptMng.GetEntityById(pIdEntity).Layer;
                    // Every mesh goes to a layer named after its source layer with the _3DT
                    // suffix, so solids sharing a layer share one mesh layer.
                    string csDestLayer = csSourceLayer + "_3DT"; // Layer per la mesh tridim

                    // Se il layer non esiste lo creo INPUT CON COLORE
                    if (!AnpLayerMng.HasLayer(csDestLayer))
                    {
                        // A new mesh layer takes the colour of its source layer.
                        Color pColor = AnpLayerMng.GetColor(csSourceLayer);
                        AnpLayerMng.Create(csDestLayer, true, pColor, false, out _);
                    }

                    // The list keeps each mesh layer only once, so the model gets one entry per
                    // layer and each temporary layer is deleted only once.
                    if (!layerSearch.Contains(csDestLayer))
                    {
                        layerSearch.Add(csDestLayer);
                        cModelFbx.AddLayer(new AnpLayer(csDestLayer, ObjectId.Null));
                    }

                    AnpPromptMng.MeshFromSolid(pIdEntity, (uint)nPrec, true, csDestLayer);

                } // chiude ciclo su oggetti modello

                ((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();

                // esporta OBJ file
                if (!AnpOnreRenderExportMng.ExportObjFile(csFileName, cModelFbx, "", out string csReport, "", false, false))
                {
                    // A failed export only prints the report; the method still cleans up and
                    // returns true.
                    AnpPromptMng.WriteMessage(csReport);
                }

                // Pulizia modello
                AnpModelMng.ClearModel(cModelFbx);

                // Cancella modello temporaneo
                AnpModelMng.DeleteModel(cModelFbx);

                // Cancello layer temporanei
                foreach (string csLayer in layerSearch)
                    AnpLayerMng.DeleteLayer(csLayer);

                // fine
                return true;
            }
            catch (Autodesk.AutoCAD.Runtime.Exception e)
            {
                // Only AutoCAD runtime exceptions are caught; any other exception type propagates
                // to the caller.
                AnpPromptMng.WriteMessage(e.Message);
                // On error the temporary model and layers are not removed, and the undo mark may
                // be left open.
                return false;
            }

        }

        #endregion

        /// <summary>
        /// Ricostruisce l'asse (polilinea 3D) di un solido tubo.
        /// Restituisce l'ObjectId della polilinea creata in ModelSpace.
        /// </summary>
        public static ObjectId BuildAxisPolylineFromPipe(ObjectId solidId)
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            // Model space is opened for write, so the document is locked while the polyline is
            // added.
            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                Solid3d sol = tr.GetObject(solidId, OpenMode.ForRead) as Solid3d;
                if (sol == null)
                    return ObjectId.Null;

                // Converti il solido in Brep
                Brep brep = new Brep(sol);

                // Raccoglie le LineSegment3d della faccia laterale (tubo)
                List<LineSegment3d> lateralLines = new List<LineSegment3d>();

                using (BrepEdgeEnumerator it = brep.Edges.GetEnumerator())
                {
                    while (it.MoveNext())
                    {
                        Curve3d c = it.Current.Curve;

                        // Brep edges may come wrapped as external curves; unwrapping exposes the
                        // native curve so straight edges are recognised as LineSegment3d.
                        if (c is ExternalCurve3d ec)
                            c = ec.NativeCurve;

                        if (c is LineSegment3d seg)
                        {
                            // Degenerate edges shorter than the global point tolerance are skipped
                            // so they cannot form a direction group of their own.
                            if (seg.Length > Tolerance.Global.EqualPoint)
                                lateralLines.Add(seg);
                        }
                    }
                }

                if (lateralLines.Count == 0)
                    return ObjectId.Null;

                // Direzione principale delle lineee laterali
                Vector3d mainDir = lateralLines
                        .GroupBy(l => l.Direction.GetNormal(), new VectorComparer())
                        .OrderByDescending(g => g.Count())
                        .First()
                        .Key.GetNormal();

                // Tieni solo lineee parallele alla direzione principale
                List<LineSegment3d> axisSegs = lateralLines
                        .Where(l => l.Direction.GetNormal().IsParallelTo(mainDir))
                        .ToList();

                if (axisSegs.Count == 0)
                    return ObjectId.Null;

                // Constutisce la lista dei vertici dell'asse
                List<Point3d> pts = new List<Point3d>();

                // Parte da un segmento qualsiasi
                LineSegment3d start = axisSegs[0];
                pts.Add(start.StartPoint);
                pts.Add(start.EndPoint);

                // The first segment is consumed so it cannot be matched again as the next
                // neighbour.
                axisSegs.RemoveAt(0);

                // Concatena i segmenti adiacenti
                while (axisSegs.Count > 0)
                {
                    Point3d last = pts.Last();

                    // The 1e-6 tolerance for chaining is fixed and independent of the global
                    // tolerance used to filter zero-length edges, so endpoints further apart than
                    // that break the chain.
                    LineSegment3d next = axisSegs.FirstOrDefault(s =>
                            s.StartPoint.IsEqualTo(last, new Tolerance(1e-6, 1e-6)) ||
                            s.EndPoint.IsEqualTo(last, new Tolerance(1e-6, 1e-6)));

                    // If no remaining segment touches the last point the chain is grown backwards
                    // from its first point; when neither end is touched the chain stops here and
                    // leftover parallel segments are dropped.
                    if (next == null)
                    {
                        Point3d first = pts.First();
                        LineSegment3d prev = axisSegs.FirstOrDefault(s =>
                                s.StartPoint.IsEqualTo(first, new Tolerance(1e-6, 1e-6)) ||
                                s.EndPoint.IsEqualTo(first, new Tolerance(1e-6, 1e-6)));
                        if (prev == null)
                            break;
                        if (prev.StartPoint.IsEqualTo(first, new Tolerance(1e-6, 1e-6)))
                            pts.Insert(0, prev.EndPoint);
                        else
                            pts.Insert(0, prev.StartPoint);
                        axisSegs.Remove(prev);
                        continue;
                    }

                    // A segment may touch the chain at either end; the opposite end is the one
                    // appended, so the vertex order keeps running along the chain.
                    if (next.StartPoint.IsEqualTo(last, new Tolerance(1e-6, 1e-6)))
                        pts.Add(next.EndPoint);
                    else
                        pts.Add(next.StartPoint);

                    axisSegs.Remove(next);
                }

                // Crea la polilinea d'asse
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                Point3dCollection col = new Point3dCollection();
                foreach (Point3d p in pts)
                    col.Add(p);

                // A simple, open 3D polyline through the chained points; with one segment it has
                // just two vertices.
                Polyline3d pl = new Polyline3d(Poly3dType.SimplePoly, col, false);
                ms.AppendEntity(pl);
                tr.AddNewlyCreatedDBObject(pl, true);
                // The commit must come before returning the id, otherwise the new polyline is
                // rolled back when the transaction is disposed.
                tr.Commit();

                return pl.ObjectId;
            }
        }

        /// <summary>
        /// Selezione di un tubo e creazione delle polilinee d'asse dei tubi del suo layer
        /// </summary>
        internal static void PipeExplode() 
        {
            BuildAxisForLayer();
        }

        /// <summary>
        /// Preso il layer del tubo selezionato, apre tutti gli oggetti nel Model space che sono 3dSolid,
        /// e su ognuno di essi invoca la funzione BuildAxisPolylineFromPipe
        /// </summary>
        public static void BuildAxisForLayer()
        {
            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;

            // Fase di selezione di un singolo tubo per ricavare il layer da editare
            PromptEntityResult per = doc.Editor.GetEntity("\nSeleziona un tubo: ");

            if (per.Status != PromptStatus.OK)
                return;

            using (doc.LockDocument())
            using (Transaction tr = db.TransactionManager.StartTransaction())
            {
                // Open the selected object for read
                Entity entSelected = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Entity;

                if (entSelected == null)
                    return;

                // Recupero del layer di appartenenza
                string entlayer = entSelected.Layer;

                // Apri BlockTable e il record Model Space
                BlockTable bt = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                BlockTableRecord ms = tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead) as BlockTableRecord;

                List<ObjectId> ObjecIds = new List<ObjectId>();
                        
                // Itera tutti gli oggetti del Model Space per recuperare quelli sullo stesso layer
                foreach (ObjectId id in ms)
                {
                    Entity ent = tr.GetObject(id, OpenMode.ForRead) as Entity;
                    if (ent == null)
                        continue;

                    // Only solids on the layer of the picked entity are collected; the picked
                    // entity itself is included when it is a solid.
                    if (ent.Layer != entlayer)
                        continue;

                    if (ent is Solid3d sol)
                        ObjecIds.Add(id);
                }

                // The transaction used only for reading is committed before the loop because each
                // axis build opens its own lock and transaction.
                tr.Commit();

                // Fase creazione polilinee d'asse
                foreach (ObjectId id in ObjecIds) 
                {
                    // The returned id is ignored, so solids yielding no straight edges are skipped
                    // silently.
                    BuildAxisPolylineFromPipe(id);
                }

            }
        }
    }

    #endregion
}
