/*
 * Collects the drawing objects that a set of section lines cut through and returns them as point
 * lists with XY bounds. GetEntities first changes the model's layers and zooms the view. It then
 * fence-selects along each section line and reads every selected object inside one locked
 * transaction, turning it into AnpEntity records. A second pass keeps faces and 3D polylines as
 * they are and keeps points lying on a section line. It keeps other shapes only where one of their
 * edges, or the area they enclose, meets a section. Before returning the list through the out
 * parameter, the layer calls are repeated with each layer's stored flags.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using System.Drawing.Imaging;
using System.Windows.Threading;
using Surface = Autodesk.AutoCAD.DatabaseServices.Surface;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        /// <summary>
        /// Results built from polyface triangles, surface edges and the face/3D-polyline copies of
        /// the second pass carry no ObjectId. An object crossed by several section lines is
        /// collected once per section that selects it.
        /// </summary>
        private static void GetEntities(List<AnpSection> cSections, AnpModel cModelSel, bool bIsProfile, out List<AnpEntity> cEntitiesList)
        {
            // False is passed in the three positions that the closing loop fills with the layer's
            // IsFrozen, IsLocked and IsOff values.
            foreach (AnpLayer cLayer in cModelSel.Layers)
            {
                AnpLayerMng.Modify(cLayer.Name, false, false, null, false);
            }

            // Zooming to extents and regenerating must come before the fence selections, because
            // AutoCAD's on-screen selection only picks objects shown in the current view.
            AnpPromptMng.ZoomExtents();
            AnpPromptMng.Regen();

            List<DBObject> cAllDBObject = new List<DBObject>();
            // Each loop reports progress the same way: one call with true and the item count
            // before it, then calls with false and a running index inside it.
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgAnalisiInters, true, cSections.Count);
            int i = 0;
            foreach (AnpSection cSection in cSections)
            {
                Program.ProgressBarChanged2(Properties.AnpCustomResource.msgAnalisiInters, false, i++);

                // The fence runs from the start to the end of the section line and back to the
                // start, so it covers only the line itself.
                List<Point3d> fPoints = new List<Point3d>();
                Point3d fP1 = ((Curve)cSection.SectionLine).StartPoint;
                Point3d fP2 = ((Curve)cSection.SectionLine).EndPoint;
                fPoints.Add(fP1);
                fPoints.Add(fP2);
                fPoints.Add(fP1);

                ObjectId[] cIdArrayAll = AnpPromptMng.SelectFenceNoSelectAll(fPoints, cModelSel.Layers);
                // With exactly one hit, the model's 3D faces are searched for one containing the
                // whole section segment. If one is found, its id replaces the hit; if none is, the
                // section adds nothing. With no hits, the foreach below simply does nothing.
                if (cIdArrayAll.Length == 1)
                {
                    List<AnpEntity> faces;
                    AnpModelMng.GetFaces3DFromModel(cModelSel, out faces);
                    AnpEntity p;
                    if (AnpFacesMng.ContainSegment(faces, fP1, fP2, out p))
                        cIdArrayAll[0] = p.ObjectId;
                    else
                        continue;
                }

                // Only objects on one of the model's layers are kept; the inner loop stops at the
                // first layer name that matches.
                foreach (ObjectId cIdItem in cIdArrayAll)
                {
                    DBObject cDBObject;
                    AnpPromptMng.GetEntityById(cIdItem, out cDBObject);

                    Entity cEntitySel = cDBObject as Entity;

                    foreach (AnpLayer cLayer in cModelSel.Layers)
                    {
                        if (cEntitySel.Layer == cLayer.Name)
                        {
                            cAllDBObject.Add(cDBObject);
                            break;
                        }
                    }
                }
            }

            Program.ProgressBarChanged(Properties.AnpCustomResource.msgPBInit, true, cAllDBObject.Count);

            // The box starts at the first section's start point and grows over both ends of every
            // section. With no sections, all four values stay 0.
            double fExtentsAllMinY = 0;
            double fExtentsAllMaxY = 0;
            double fExtentsAllMinX = 0;
            double fExtentsAllMaxX = 0;
            if (cSections.Count > 0)
            {
                Point3d masterPoint1 = ((Curve)cSections[0].SectionLine).StartPoint;
                Point3d masterPoint2 = ((Curve)cSections[0].SectionLine).EndPoint;

                fExtentsAllMinY = masterPoint1.Y;
                fExtentsAllMaxY = masterPoint1.Y;
                fExtentsAllMinX = masterPoint1.X;
                fExtentsAllMaxX = masterPoint1.X;
            }
            foreach (AnpSection cSection in cSections)
            {
                Point3d masterPoint1 = ((Curve)cSection.SectionLine).StartPoint;
                Point3d masterPoint2 = ((Curve)cSection.SectionLine).EndPoint; 

                fExtentsAllMinY = Math.Min(fExtentsAllMinY, masterPoint1.Y);
                fExtentsAllMinY = Math.Min(fExtentsAllMinY, masterPoint2.Y);
                fExtentsAllMaxY = Math.Max(fExtentsAllMaxY, masterPoint1.Y);
                fExtentsAllMaxY = Math.Max(fExtentsAllMaxY, masterPoint2.Y);

                fExtentsAllMinX = Math.Min(fExtentsAllMinX, masterPoint1.X);
                fExtentsAllMinX = Math.Min(fExtentsAllMinX, masterPoint2.X);
                fExtentsAllMaxX = Math.Max(fExtentsAllMaxX, masterPoint1.X);
                fExtentsAllMaxX = Math.Max(fExtentsAllMaxX, masterPoint2.X);
            }

            //Estendo la selezione di alcuni metri su tutti i lati.
            fExtentsAllMinY = fExtentsAllMinY - 20;
            // With sections spanning X 100 to 300 and Y 50 to 80, the box becomes X 80 to 320 and
            // Y 30 to 100. Entities whose own bounds lie wholly outside it are dropped further
            // down.
            fExtentsAllMaxY = fExtentsAllMaxY + 20;
            fExtentsAllMinX = fExtentsAllMinX - 20;
            fExtentsAllMaxX = fExtentsAllMaxX + 20;


            List<AnpEntity> cEntitiesListPre = new List<AnpEntity>();

            int j = 0;
            // The document lock and the transaction cover all reads of polyline vertices and mesh
            // data. They are released only after every collected object has been converted.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                using (Transaction tr = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
                {
                    foreach (DBObject cDBObject in cAllDBObject)
                    {
                        AnpEntity oEntity = new AnpEntity();
                        oEntity.ObjectId = cDBObject.ObjectId;

                        Program.ProgressBarChanged(Properties.AnpCustomResource.msgPBInit, false, j++);
                        List<Point3d> cEntityPoints = new List<Point3d>();

                        // Each object falls into the first matching type, and anything not listed
                        // is skipped. Splines and arcs are tagged POLYLINE3D, so the second pass
                        // keeps them without a section test, as it does 3D polylines.
                        if (cDBObject is Polyline3d)
                        {
                            AnpPolylineMng.GetPoints3DFromPolyline3D(cDBObject as Polyline3d, tr, out cEntityPoints);
                            oEntity.EntityType = AnpEntityType.POLYLINE3D;
                        }
                        else if (cDBObject is Face)
                        {
                            AnpFacesMng.GetPointsFromFace(cDBObject as Face, out cEntityPoints, true);
                            oEntity.EntityType = AnpEntityType.FACE;
                        }
                        else if (cDBObject is PolyFaceMesh)
                        {
                            oEntity.EntityType = AnpEntityType.POLYFACE;
                            AnpFacesMng.GetPointsFromPolyFaceMesh(cDBObject as PolyFaceMesh, out cEntityPoints);
                        }
                        else if (cDBObject is Polyline)
                        {
                            Polyline cPolyline = cDBObject as Polyline;
                            oEntity.EntityType = AnpEntityType.POLYLINE;
                            // Lightweight polylines at elevation 0 carry no height and are
                            // skipped. The same rule drops 2D polylines at elevation 0, lines
                            // whose ends both have Z 0, and points with Z 0.
                            if (cPolyline.Elevation == 0)
                                continue;
                            cEntityPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyline);
                        }
                        else if (cDBObject is Polyline2d)
                        {
                            Polyline2d cPolyline2d = cDBObject as Polyline2d;
                            oEntity.EntityType = AnpEntityType.POLYLINE;
                            if (cPolyline2d.Elevation == 0)
                                continue;
                            AnpPolylineMng.GetPoints3DFromPolyline2D(cPolyline2d, tr, out cEntityPoints);
                        }
                        else if (cDBObject is Line)
                        {
                            cEntityPoints = new List<Point3d>();
                            oEntity.EntityType = AnpEntityType.LINE;
                            Point3d point1 = ((Curve)(Line)cDBObject).StartPoint;
                            Point3d point2 = ((Curve)(Line)cDBObject).EndPoint;
                            if (point1.Z == 0 && point2.Z == 0)
                                continue;
                            cEntityPoints.Add(point1);
                            cEntityPoints.Add(point2);
                        }
                        else if (cDBObject is Spline)
                        {
                            oEntity.EntityType = AnpEntityType.POLYLINE3D;
                            // Splines and arcs are sampled into points using the 0.2 argument. A
                            // result of fewer than two points cannot form a segment, so the object
                            // is skipped.
                            cEntityPoints = AnpPolylineMng.GetPoints3DFromSpline((Spline)cDBObject, 0.2);
                            if (cEntityPoints.Count < 2) 
                                continue;
                        }
                        else if (cDBObject is Arc)
                        {
                            oEntity.EntityType = AnpEntityType.POLYLINE3D;
                            cEntityPoints = AnpPolylineMng.GetPoints3DFromArc((Arc)cDBObject, 0.2);
                            if (cEntityPoints.Count < 2) 
                                continue;
                        }
                        else if (cDBObject is DBPoint)
                        {
                            cEntityPoints = new List<Point3d>();
                            oEntity.EntityType = AnpEntityType.POINT;
                            Point3d point = ((DBPoint)cDBObject).Position;
                            if (point.Z == 0)
                                continue;
                            cEntityPoints.Add(point);
                        }
                        else if (cDBObject is Surface)
                        {
                            // A surface gets no points here. Its edges are read further down,
                            // after the bounds check.
                            oEntity.EntityType = AnpEntityType.SURFACE;
                        }
                        else continue;

                        // The entity's bounds come from the points with the smallest and largest Y
                        // and X.
                        MyPoint3d cMinPointY = AnpUtil.GetMinPointY(cEntityPoints);
                        MyPoint3d cMaxPointY = AnpUtil.GetMaxPointY(cEntityPoints);
                        MyPoint3d cMinPointX = AnpUtil.GetMinPointX(cEntityPoints);
                        MyPoint3d cMaxPointX = AnpUtil.GetMaxPointX(cEntityPoints);

                        double fMinY = cMinPointY.Y;
                        double fMaxY = cMaxPointY.Y;
                        double fMinX = cMinPointX.X;
                        double fMaxX = cMaxPointX.X;

                        oEntity.MinX = fMinX;
                        oEntity.MinY = fMinY;
                        oEntity.MaxX = fMaxX;
                        oEntity.MaxY = fMaxY;

                        // The box test runs only when points exist, so surfaces are never rejected
                        // here. A rejected object is disposed before moving on.
                        if (cEntityPoints.Count > 0)
                        {
                            if (fMaxY < fExtentsAllMinY ||           //appena sopra non vale
                                fMinY > fExtentsAllMaxY ||           //appena al di sotto non vale
                                fMaxX < fExtentsAllMinX ||           //appena a sinistra non vale
                                fMinX > fExtentsAllMaxX)             //appena a destra non vale
                            {
                                cDBObject.Dispose();
                                continue;
                            }
                        }

                        // Polyface meshes and surfaces are not added as themselves; each is split
                        // into smaller entities instead.
                        if (oEntity.EntityType != AnpEntityType.POLYFACE && oEntity.EntityType != AnpEntityType.SURFACE)
                        {
                            oEntity.Points = cEntityPoints;
                            cEntitiesListPre.Add(oEntity);
                        }
                        else
                        {
                            if (oEntity.EntityType == AnpEntityType.POLYFACE)
                            {
                                // Every triangle of the mesh becomes its own FACE entity holding
                                // only its points, with no ObjectId and no bounds.
                                List<Face> cPolyFaces;
                                AnpFacesMng.GetTrianglesFromPolyFaceMesh(cDBObject as PolyFaceMesh, out cPolyFaces);
                                foreach (Face cPolyFace in cPolyFaces)
                                {
                                    List<Point3d> cPointsFace;
                                    AnpFacesMng.GetPointsFromFace(cPolyFace, out cPointsFace, true);

                                    oEntity = new AnpEntity();
                                    oEntity.EntityType = AnpEntityType.FACE;
                                    oEntity.Points = cPointsFace;
                                    cEntitiesListPre.Add(oEntity);
                                }
                            }
                            else if (oEntity.EntityType == AnpEntityType.SURFACE)
                            {
                                //estraggo le linee dalla superficie
                                Surface cSurface = cDBObject as Surface;
                                List<Line> cAllEdgeList = new List<Line>();
                                // Every surface edge becomes a LINE entity with bounds from its
                                // two ends, so it takes the edge tests in the second pass.
                                AnpPromptMng.ExtractLinesFromSurface(cSurface, out cAllEdgeList);

                                foreach (Line cEdge in cAllEdgeList)
                                {
                                    List<Point3d> cPointsFace = new List<Point3d>();
                                    cPointsFace.Add(cEdge.StartPoint);
                                    cPointsFace.Add(cEdge.EndPoint);

                                    oEntity = new AnpEntity();
                                    oEntity.EntityType = AnpEntityType.LINE;
                                    oEntity.MinX = Math.Min(cEdge.StartPoint.X,cEdge.EndPoint.X);
                                    oEntity.MaxX = Math.Max(cEdge.StartPoint.X,cEdge.EndPoint.X);
                                    oEntity.MinY = Math.Min(cEdge.StartPoint.Y,cEdge.EndPoint.Y);
                                    oEntity.MaxY = Math.Max(cEdge.StartPoint.Y,cEdge.EndPoint.Y);
                                    oEntity.Points = cPointsFace;
                                    cEntitiesListPre.Add(oEntity);
                                }
                            }
                        }
                        // The object is disposed once its points have been copied into the entity.
                        cDBObject.Dispose();
                    }
                    tr.Commit();
                }
            }

            Program.ProgressBarChanged(Properties.AnpCustomResource.msgPBInit, true, cEntitiesListPre.Count);

            List<AnpEntity> cEntitiesListFiltered = new List<AnpEntity>();

            // k is incremented before it is reported, so the first value sent is 2.
            int k = 1;
            foreach (AnpEntity cEntityPre in cEntitiesListPre)
            {
                k++;
                Program.ProgressBarChanged("", false, k);
                // Faces and 3D polylines are copied without any section test. The loop adds point
                // n-1 for each n and also the final point at the last n, so [A,B,C] gives A at
                // n=1, then B and C at n=2, which is the same list again.
                if (cEntityPre.EntityType == AnpEntityType.FACE || cEntityPre.EntityType == AnpEntityType.POLYLINE3D)
                {
                    List<Point3d> cPointsList = cEntityPre.Points;
                    List<Point3d> cPointsListTemp = new List<Point3d>();

                    for (int n = 1; n < cPointsList.Count; n++)
                    {
                        Point3d cPoint1 = cPointsList[n-1];
                        Point3d cPoint2 = cPointsList[n];

                        cPointsListTemp.Add(cPoint1); 
                        if (n == cPointsList.Count - 1)
                        {
                            cPointsListTemp.Add(cPoint2); 
                        }
                    }


                    // A list of one point or none never enters the loop, so it yields nothing and
                    // the entity is dropped.
                    if (cPointsListTemp.Count > 0)
                    {
                        AnpEntity oEntity = new AnpEntity();
                        oEntity.EntityType = cEntityPre.EntityType;
                        oEntity.Points = cPointsListTemp;
                        cEntitiesListFiltered.Add(oEntity);
                        cPointsListTemp = new List<Point3d>();
                    }
                }
                else if (cEntityPre.EntityType == AnpEntityType.POINT)
                {
                    // A point is kept if it lies on any section segment; the break stops it being
                    // added twice.
                    foreach (AnpSection cSection in cSections)
                    {
                        if (AnpUtil.PointInSegment(cEntityPre.Points[0], ((Curve)cSection.SectionLine).StartPoint, ((Curve)cSection.SectionLine).EndPoint))
                        {
                            cEntitiesListFiltered.Add(cEntityPre);
                            break;
                        }
                    }
                }
                else
                {
                    // Lines, polylines and surface edges reach here. Each segment is tested, then
                    // the closing edge from the last point to the first and the section ends inside
                    // the points, so a triangle is tested on its three edges and its inside.
                    List<Point3d> cPoints = cEntityPre.Points;
                    foreach (AnpSection cSection in cSections)
                    {

                        // For four points, the first test covers edge 0-1. Range(2, 2) yields n =
                        // 2 and 3, covering edges 1-2 and 2-3, and the next test covers the
                        // closing edge 3-0. For a two-point line, the range is empty and the
                        // closing edge repeats edge 0-1.
                        if (AnpUtil.LineSegmentIntersects(cPoints[0], cPoints[1], ((Curve)cSection.SectionLine).StartPoint, ((Curve)cSection.SectionLine).EndPoint))
                        {
                            cEntitiesListFiltered.Add(cEntityPre);
                            break;
                        }
                        else if (Enumerable.Range(2, cPoints.Count - 2).Any(n => AnpUtil.LineSegmentIntersects(cPoints[n - 1], cPoints[n], ((Curve)cSection.SectionLine).StartPoint, ((Curve)cSection.SectionLine).EndPoint)))
                        {
                            cEntitiesListFiltered.Add(cEntityPre);
                            break;
                        }
                        else if (AnpUtil.LineSegmentIntersects(cPoints[cPoints.Count - 1], cPoints[0], ((Curve)cSection.SectionLine).StartPoint, ((Curve)cSection.SectionLine).EndPoint))
                        {
                            cEntitiesListFiltered.Add(cEntityPre);
                            break;
                        }
                        else if (AnpUtil.PointInPolygon(((Curve)cSection.SectionLine).StartPoint, cPoints)
                              || AnpUtil.PointInPolygon(((Curve)cSection.SectionLine).EndPoint, cPoints))
                        {
                            cEntitiesListFiltered.Add(cEntityPre);
                            break;
                        }
                    }
                }
            }

            // The same argument positions set to false at the start now receive the layer's stored
            // flags.
            foreach (AnpLayer cLayer in cModelSel.Layers)
            {
                AnpLayerMng.Modify(cLayer.Name, cLayer.IsFrozen, cLayer.IsLocked, null, cLayer.IsOff);
            }

            // Only entities that passed the second-pass tests are returned; the unfiltered list is
            // discarded.
            cEntitiesList = cEntitiesListFiltered;

            // The main progress bar, when one exists, is set to 1 to end this step.
            if(Program.AnpProgressBar!=null)
                Program.AnpProgressBar.SetProgressBarPrincValue(1);
        }
    }
}
