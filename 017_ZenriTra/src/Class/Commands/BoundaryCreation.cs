/*
 * Traces a closed boundary around a point and, when the first traced object is a polyline, adds it
 * to the current space within the caller's transaction and returns its id.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class.Commands
{
    public static class BoundaryCreation
    {
        /// <summary>
        /// Returns ObjectId.Null when nothing is traced, when the first object is not a Polyline,
        /// or when an AutoCAD exception is reported. The caller must commit tr to keep the
        /// polyline.
        /// </summary>
        public static ObjectId CreatePolylineBoundary(Point3d point, Database db, Transaction tr)
        {
            Editor ed = Application.DocumentManager.MdiActiveDocument.Editor;
            try
            {
                PromptPointOptions ppo = new PromptPointOptions("\nPunto interno per il contorno: ");
                ppo.UseBasePoint = true;
                ppo.BasePoint = point;

                // The second argument, true, asks TraceBoundary to detect islands; only
                // boundary[0] is used.
                DBObjectCollection boundary = ed.TraceBoundary(point, true);
                if (boundary != null && boundary.Count > 0)
                {
                    Polyline pl = boundary[0] as Polyline;
                    if (pl != null)
                    {
                        BlockTableRecord ms = tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite) as BlockTableRecord;
                        ms.AppendEntity(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);
                        return pl.ObjectId;
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception ex)
            {
                ed.WriteMessage("\nErrore nella creazione del contorno: " + ex.Message);
            }
            return ObjectId.Null;
        }
    }
}
