/*
 * Turns a closed polyline into a set of roof solids, using a slope in degrees and a thickness that
 * the user enters. The polyline's vertices are read in one transaction and flattened to Z = 0.
 * That point list and the slope go to StraightSkeletonBuilder.BuildFaces, and each face it returns
 * goes to CreateSolidFromFace with the thickness. A second transaction makes sure the ROOF layer
 * exists and appends every non-null solid to model space. Exceptions are caught and shown on the
 * command line.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;

namespace RoofSkeleton
{
    public class RoofCommands
    {
        [Autodesk.AutoCAD.Runtime.CommandMethod("SKELETONROOF")]
        public void CreateSkeletonRoof()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Database db = doc.Database;
            Editor ed = doc.Editor;

            try
            {
                // 1. Selezione polilinea
                PromptEntityOptions peo = new PromptEntityOptions("\nSeleziona una polilinea chiusa (rettangolo): ");
                peo.SetRejectMessage("\nDeve essere una polilinea.");
                // Passing true also accepts classes derived from Polyline; any other entity shows
                // the reject message and the prompt repeats.
                peo.AddAllowedClass(typeof(Polyline), true);
                PromptEntityResult per = ed.GetEntity(peo);
                if (per.Status != PromptStatus.OK) return;

                // 2. Pendenza
                PromptDoubleOptions pdo = new PromptDoubleOptions("\nInserisci la pendenza (gradi): ");
                pdo.DefaultValue = 30.0;
                // Together with AllowZero, this means only strictly positive slopes are accepted;
                // pressing Enter uses 30.
                pdo.AllowNegative = false;
                pdo.AllowZero = false;
                PromptDoubleResult pdr = ed.GetDouble(pdo);
                if (pdr.Status != PromptStatus.OK) return;
                double pendenza = pdr.Value;

                // 3. Spessore
                PromptDoubleOptions pto = new PromptDoubleOptions("\nInserisci lo spessore del tetto: ");
                pto.DefaultValue = 0.3;
                pto.AllowNegative = false;
                pto.AllowZero = false;
                PromptDoubleResult ptr = ed.GetDouble(pto);
                if (ptr.Status != PromptStatus.OK) return;
                double spessore = ptr.Value;

                // 4-9. Leggi dati e genera scheletro
                List<Point3d> polygon = new List<Point3d>();

                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    Polyline poly = tr.GetObject(per.ObjectId, OpenMode.ForRead) as Polyline;
                    // The entity filter only checks the type, so closure is tested here; an open
                    // polyline ends the command before anything is drawn.
                    if (poly == null || !poly.Closed)
                    {
                        ed.WriteMessage("\nLa polilinea deve essere chiusa.");
                        return;
                    }
                    // Only vertex positions are taken, so arc segments become straight edges, and
                    // Z is forced to 0 whatever the polyline's elevation.
                    for (int i = 0; i < poly.NumberOfVertices; i++)
                    {
                        Point3d p3d = poly.GetPoint3dAt(i);
                        polygon.Add(new Point3d(p3d.X, p3d.Y, 0));
                    }
                    tr.Commit();
                }

                StraightSkeletonBuilder builder = new StraightSkeletonBuilder();
                ed.WriteMessage("\nGenerazione scheletro...");
                // This runs outside any transaction, so no database object is held open while the
                // faces are computed.
                List<List<Point3d>> faces = builder.BuildFaces(polygon, pendenza);
                if (faces.Count == 0)
                {
                    ed.WriteMessage("\nNessuna faccia generata.");
                    return;
                }

                // 10. Transazione unica
                using (Transaction tr = db.TransactionManager.StartTransaction())
                {
                    // Layer
                    LayerTable lt = tr.GetObject(db.LayerTableId, OpenMode.ForRead) as LayerTable;
                    // The layer is created only if it is missing; an existing ROOF layer keeps its
                    // own color and settings.
                    if (!lt.Has("ROOF"))
                    {
                        // The layer table was opened ForRead, so it must be upgraded before a
                        // record can be added.
                        lt.UpgradeOpen();
                        LayerTableRecord ltr = new LayerTableRecord();
                        ltr.Name = "ROOF";
                        ltr.Color = Color.FromColorIndex(ColorMethod.ByAci, 3);
                        lt.Add(ltr);
                        tr.AddNewlyCreatedDBObject(ltr, true);
                    }

                    BlockTable bt2 = tr.GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
                    BlockTableRecord ms = tr.GetObject(bt2[BlockTableRecord.ModelSpace], OpenMode.ForWrite) as BlockTableRecord;

                    int creati = 0;
                    foreach (List<Point3d> face in faces)
                    {
                        // A null result skips the face without counting it, so creati can be lower
                        // than faces.Count.
                        Solid3d solid = StraightSkeletonBuilder.CreateSolidFromFace(face, spessore);
                        if (solid != null)
                        {
                            solid.Layer = "ROOF";
                            ms.AppendEntity(solid);
                            tr.AddNewlyCreatedDBObject(solid, true);
                            creati++;
                        }
                    }

                    // Nothing is added to the drawing until this commit; if an exception is thrown
                    // earlier, the transaction is disposed uncommitted, so neither the solids nor
                    // the new layer remain.
                    tr.Commit();
                    ed.WriteMessage($"\nCreati {creati} solidi 3D per il tetto.");
                }
            }
            catch (System.Exception ex)
            {
                ed.WriteMessage("\nErrore: " + ex.Message);
            }
        }
    }
}
