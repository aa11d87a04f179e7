/*
 * Builds 3D surfaces from drawing geometry. TriangulatePolylines turns each polyline into a closed
 * ring made of its points plus an XY-offset copy, then feeds that ring to Triangulate with the
 * stored polyface setting briefly swapped. IntersectModels tests every face of one model against
 * every face of the other and clips each plane-plane intersection to both triangles with
 * PointInTriangles and GetFaceLineIntersect. It then chains the collected segments with OrderLines
 * and either draws the chains or passes the largest one to TriangulateUnionSurface. That method
 * gathers points and lines from each model on opposite sides of the chain and triangulates them
 * together with the intersection segments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /// <summary>
        /// Each polyline is handled on its own, with the layer name and colour index taken from the
        /// layer the entity sits on.
        /// </summary>
        internal void TriangulatePolylines(List<ObjectId> cPolylinesId, double dOffsetXY, double dOffsetZ, bool bCreateMesh)
        {
            foreach (ObjectId cId in cPolylinesId)
            {
                AnpLayer cLayer;
                string csLayerName;
                AnpLayerMng.GetLayerByEntity(cId, out csLayerName);
                AnpLayerMng.GetLayerFromName(csLayerName, out cLayer);
                short nCol = cLayer.ColorIndex;

                List<Point3d> cPoints;
                cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cId);

                // The Z shift is applied only when nonzero; with dOffsetZ 1.5 a vertex (10,5,2)
                // becomes (10,5,3.5).
                if (dOffsetZ != 0)
                {
                    for (int i = 0; i < cPoints.Count; i++)
                    {
                        Point3d cPtemp = cPoints[i];
                        Point3d cPNew = new Point3d(cPtemp.X, cPtemp.Y, cPtemp.Z + dOffsetZ);
                        cPoints[i] = cPNew;
                    }
                }

                // The offset copy is computed in XY only (Z offset 0), from the already Z-shifted
                // points.
                List<Point3d> cPVOffset = AnpPromptMng.GetOffsetPoly3D(cPoints, dOffsetXY, 0);
                // The contour is the original points followed by the offset points reversed, then
                // the first point again, so A,B,C with offsets A',B',C' becomes A,B,C,C',B',A',A:
                // out along one side, back along the other, closed.
                List<Point3d> cPVCont = new List<Point3d>(cPoints);
                cPVCont.AddRange(AnpUtil.InvertList(cPVOffset));
                cPVCont.Add(cPVCont[0]);

                List<AnpLine> cVincles;

                // The closed contour is split into AnpLine segments, which Triangulate receives
                // together with the contour points.
                AnpPolylineMng.GetLinesFromPolyline(cPVCont, true, out cVincles);

                // The persisted g_bCreatePolyFace value is replaced by bCreateMesh around the
                // Triangulate call and written back afterwards, so the stored user choice is the
                // same after each polyline; both changes are saved to settings.
                bool bLastCreatePoly = Properties.Settings.Default.g_bCreatePolyFace;
                Properties.Settings.Default.g_bCreatePolyFace = bCreateMesh;
                Properties.Settings.Default.Save();

                List<AcadEntity> cEntitys = new List<AcadEntity>();
                // Only the contour and its segments drive this triangulation; the extra point list
                // and list of point lists are passed empty.
                Triangulate(csLayerName, nCol, new List<Point3d>(), cVincles, cPVCont, false, new List<List<Point3d>>(), 1000, false, ref cEntitys);

                Properties.Settings.Default.g_bCreatePolyFace = bLastCreatePoly;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// The undo mark groups the whole search and any drawing into one undo step; the cancel
        /// path ends the mark too before returning.
        /// </summary>
        internal void IntersectModels(AnpModel cModel1, AnpModel cModel2, bool bDrawPoly)
        {
            ((AcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();

            //progress bar
            Program.AnpProgressBar = new(ZenriTra.Properties.AnpCustomResource.msgCercaIntModels, ZenriTra.Properties.AnpCustomResource.msgCercaIntModels + " " + ZenriTra.Properties.AnpCustomResource.msgInCorso, true, 3, 1);
            Program.AnpProgressBar.Show();
            List<AnpEntity> cEntityModel1;
            AnpModelMng.GetFaces3DFromModel(cModel1, out cEntityModel1);
            List<AnpEntity> cEntityModel2;
            AnpModelMng.GetFaces3DFromModel(cModel2, out cEntityModel2);

            // Every face of model 1 is paired with every face of model 2, so the pair count is the
            // product and is used as the progress maximum.
            int nCounter = cEntityModel1.Count * cEntityModel2.Count;
            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr, true, nCounter);
            // Progress refresh interval: every 10 pairs, every 100 above 10,000 pairs, every 1000
            // above 100,000; e.g. 300 × 500 faces = 150,000 pairs, so the bar updates every 1000
            // pairs.
            int nVerify = 10;
            
            //progress bar
            if (nCounter > 100000)
                nVerify = 1000;
            else if (nCounter > 10000)
                nVerify = 100;
            
            List<AnpLine> cVincles = new List<AnpLine>();

            //progress bar
            int nIndice = 0;

            // Tolerance for the plane-plane intersection below.
            Tolerance cTollerance = new Tolerance(0.0001, 0.0001);

            foreach (AnpEntity Ent1 in cEntityModel1)
            {                
                // Each face is treated as a triangle from its first three points, so faces must
                // have at least three; the plane of face 1 is built once per outer iteration.
                BoundedPlane oPlane1 = new BoundedPlane(Ent1.Points[0], Ent1.Points[1], Ent1.Points[2]);
                foreach (AnpEntity Ent2 in cEntityModel2)
                {
                    //progress bar
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        ((AcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
                        Program.AnpProgressBar.Close();
                        return;
                    }
                    // nIndice is post-incremented, so updates happen at pair 0, nVerify,
                    // 2·nVerify…, reporting the already incremented count.
                    if ((nIndice++) % nVerify == 0)
                    {
                        Program.ProgressBarChanged2(ZenriTra.Properties.AnpCustomResource.msgCercaIntModels  + " " + ZenriTra.Properties.AnpCustomResource.msgInCorso, false, nIndice);
                    }

                    //found plains intersection line                    
                    BoundedPlane oPlane2 = new BoundedPlane(Ent2.Points[0], Ent2.Points[1], Ent2.Points[2]);
                    // A null result means the two bounded planes yielded no intersection segment
                    // within the tolerance, and the pair is skipped.
                    LineSegment3d cLineSegment = oPlane1.IntersectWith(oPlane2, cTollerance);
                    if (cLineSegment != null)
                    {

                        //is Point inside 2 poly?
                        Point3d cPStart = cLineSegment.StartPoint;
                        Point3d cPEnd = cLineSegment.EndPoint;

                        // An endpoint counts as inside only when it lies inside or on an edge of
                        // both triangles.
                        bool bPStart_InPoly = PointInTriangles(cPStart, Ent1, Ent2);
                        bool bPEnd_InPoly = PointInTriangles(cPEnd, Ent1, Ent2);

                        //both point inside = both ok
                        if (bPStart_InPoly & bPEnd_InPoly)
                        {
                            // Both endpoints lie in both faces, so the whole segment is their
                            // common intersection.
                            cVincles.Add(new AnpLine(cPStart, cPEnd));

                        }
                        else //find end by the lines poly 
                        {
                            // Otherwise the segment's crossings with the edges of face 1 and of
                            // face 2 are looked up as candidate replacement endpoints.
                            bool bFind_StartPoint = GetFaceLineIntersect(Ent1.Points, cPStart, cPEnd, out Point3d cPFind);
                            bool bFindEnd_Point = GetFaceLineIntersect(Ent2.Points, cPStart, cPEnd, out Point3d cPFind2);
                            // One endpoint is good: the crossing on face 1's edges is used if it
                            // lies inside triangle 2, else the one on face 2's edges if it lies
                            // inside triangle 1; if neither qualifies, the pair adds nothing.
                            if ((bPStart_InPoly || bPEnd_InPoly) && (bFind_StartPoint || bFindEnd_Point))
                            {
                                Point3d cPoint = Point3d.Origin;
                                if (bFind_StartPoint && AnpUtil.PointInTriangle(Ent2.Points[0], Ent2.Points[1], Ent2.Points[2], cPFind) != 0)
                                    cPoint = cPFind;
                                else if (bFindEnd_Point && AnpUtil.PointInTriangle(Ent1.Points[0], Ent1.Points[1], Ent1.Points[2], cPFind2) != 0)
                                    cPoint = cPFind2;
                                else
                                    continue;

                                // The endpoint that passed PointInTriangles is kept and the other
                                // is replaced by the crossing found above.
                                if (bPStart_InPoly)
                                {
                                    cVincles.Add(new AnpLine(cPStart, cPoint));
                                }
                                else
                                {
                                    cVincles.Add(new AnpLine(cPoint, cPEnd));
                                }
                            }
                            //vincle triangles collisions
                            else if (bFind_StartPoint && bFindEnd_Point) //find end by the lines poly 
                            {
                                // Neither endpoint is good, but both faces have an edge crossing:
                                // the segment between them is kept only when each crossing lies
                                // inside the other face's triangle.
                                if (AnpUtil.PointInTriangle(Ent2.Points[0], Ent2.Points[1], Ent2.Points[2], cPFind) != 0 &&
                                        AnpUtil.PointInTriangle(Ent1.Points[0], Ent1.Points[1], Ent1.Points[2], cPFind2) != 0 )
                                    {
                                        cVincles.Add(new AnpLine(cPFind, cPFind2));
                                    }
                            }                            
                        }
                    }
                }
            }

            // All results (polylines and triangulation) go on this fixed layer, created with
            // colour index 1.
            string csLayerName = "ANP_SUPERFICI_INTERSEZIONE";

            AnpLayerMng.Create(csLayerName, true, Color.FromColorIndex(ColorMethod.ByLayer, 1), false, out ObjectId idLayer);

            // A copy is taken because OrderLines consumes cVincles by ref, while the triangulation
            // still needs every intersection segment.
            List<AnpLine> cVinclesIntersect = new List<AnpLine>(cVincles);
            List<List<Point3d>> cPolysIntersect = new List<List<Point3d>>();

            List<Point3d> cPointsMinor = null; 
            double dAreaMin = 0.0;
            // Each pass takes one chain of connected segments out of cVincles; the loop ends only
            // once OrderLines has emptied the list.
            do
            {
                OrderLines(ref cVincles, out List<Point3d> cPoints);
                cPolysIntersect.Add(cPoints);
                // Chains are drawn as 3D polylines with colour 6 only on request.
                if (bDrawPoly)
                {
                    AnpPromptMng.DrawPolyline3D(cPoints, csLayerName, false, 6);
                }
                // The chain with the largest 2D area is kept in cPointsMinor; with chains of area
                // 12 and 40 the 40 one wins, since dAreaMin starts at 0.
                double dArea2d = AnpPolylineMng.GetArea2d(cPoints);
                if (dAreaMin < dArea2d)
                {
                    dAreaMin = dArea2d;
                    cPointsMinor = cPoints;
                }
            }
            while (cVincles.Count != 0);

            //Triangulate
            if (!bDrawPoly && cPointsMinor != null)
            {
                // Triangulation is done only when polylines were not requested and at least one
                // chain has an area above 0.
                TriangulateUnionSurface(cModel1, cModel2, cPointsMinor, cVinclesIntersect, csLayerName);
            }
            ((AcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
            //progress bar
            Program.AnpProgressBar.Close();
        }
        /// <summary>
        /// m_cTollerance uses 0 for vector equality and 1e-6 for point equality.
        /// </summary>
        private double m_dCurveToll = -0.00001;
        private double m_dSamePoint = 0.000001;
        Tolerance m_cTollerance = new Tolerance(0.0, 0.000001);
        /// <summary>
        /// Unit normal along +Z.
        /// </summary>
        Vector3d m_cNormal = new Vector3d(0.0, 0.0, 1.0);
        private double ANGOLOMASSIMO = 0.07;
        /// <summary>
        /// Pi to nine decimals.
        /// </summary>
        private double PPIG = 3.141592654;
        private bool m_bGetEntitiesTriangle = true;

        //esegue la triangolazione tra edifici e punti che intersecano
        private void TriangulateUnionSurface(AnpModel cModel1, AnpModel cModel2, List<Point3d> cPointsContourn, List<AnpLine> cVinclesIntersect, string csLayerName)
        {
            // The intersection segments seed the constraint lines; model 1 adds what lies outside
            // the contour (bIsExtern true) and model 2 what lies inside, so the two surfaces meet
            // along the intersection.
            List<Point3d> cPoints = new List<Point3d>();
            List<AnpLine> cVincles = new List<AnpLine>(cVinclesIntersect);

            //get points model 1
            GetEntitiesForTriangulation(cModel1, cPointsContourn, true, out List<Point3d> cPointsTemp, out List<AnpLine> cVinclesTemp);
            cPoints.AddRange(cPointsTemp);
            cVincles.AddRange(cVinclesTemp);

            //get points model 2
            GetEntitiesForTriangulation(cModel2, cPointsContourn, false, out cPointsTemp, out cVinclesTemp);
            cPoints.AddRange(cPointsTemp);
            cVincles.AddRange(cVinclesTemp);

            //Triangulate
            List<AcadEntity> ent3d = new List<AcadEntity>();
            // No border or border list is passed; the surface is built only from the gathered
            // points and segments, on colour 1.
            Triangulate(csLayerName, 1, cPoints, cVincles, (AnpBorder)null, (List<AnpBorder>)null, 500, false, ref ent3d);
        }

        /// <summary>
        /// Gathers POINT, POLYLINE/LWPOLYLINE and LINE entities from every layer of the model and
        /// keeps those on one side of the contour: inside when bIsExtern is false, outside when
        /// true.
        /// </summary>
        private void GetEntitiesForTriangulation(AnpModel cModel, List<Point3d> cPointsContourn, bool bIsExtern, out List<Point3d> cPoints, out List<AnpLine> cVincles) 
        {
            cPoints = new List<Point3d>();
            cVincles = new List<AnpLine>();

            List<ObjectId> cPointsId = new List<ObjectId>();
            List<ObjectId> cPolylinesId = new List<ObjectId>();
            List<ObjectId> cLinesId = new List<ObjectId>();

            List<AnpLayer> cLayers = cModel.Layers;

            // Progress here is counted per layer, not per entity.
            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.m_msgReadEntitiesProgr, true, cLayers.Count );
            int nCounter = 0;
            foreach (AnpLayer cLayer in cLayers)
            {
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POINT", out ObjectId[] idArray);
                cPointsId.AddRange(idArray);
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POLYLINE,LWPOLYLINE", out idArray);
                cPolylinesId.AddRange(idArray);
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "LINE", out idArray);
                cLinesId.AddRange(idArray);
                Program.ProgressBarChanged2(ZenriTra.Properties.AnpCustomResource.m_msgReadEntitiesProgr, false, ++nCounter);
            }

            foreach (ObjectId idPoint in cPointsId)
            {
                AnpPromptMng.GetEntityById(idPoint, out DBObject cObject);
                // The POINT filter above means every id here refers to a DBPoint.
                DBPoint cPoint = cObject as DBPoint;
                bool bIsInside = AnpUtil.PointInPolygon(cPoint.Position, cPointsContourn);
                if (bIsInside && !bIsExtern)
                {
                    cPoints.Add(cPoint.Position);
                }
                else if (!bIsInside && bIsExtern) 
                { 
                    cPoints.Add(cPoint.Position);
                }
            }

            foreach (ObjectId idPoly in cPolylinesId)
            {
                // Each polyline is broken into single segments so that each one can be tested on
                // its own.
                AnpPolylineMng.GetLinesFromPolyline(AnpPolylineMng.GetPoints3DFromPolyline(idPoly), false, out List<AnpLine> cVinclesTemp);

                foreach (AnpLine cVincle in cVinclesTemp)
                {
                    // A segment is kept only when both ends are on the chosen side; one crossing
                    // the contour is dropped for either model.
                    bool bIsInside1 = AnpUtil.PointInPolygon(cVincle.PointStart, cPointsContourn);
                    bool bIsInside2 = AnpUtil.PointInPolygon(cVincle.PointEnd, cPointsContourn);
                    if (bIsInside1 && bIsInside2 && !bIsExtern)
                    {
                        cVincles.Add(cVincle);
                    } else if (!bIsInside1 && !bIsInside2 && bIsExtern) 
                    {
                        cVincles.Add(cVincle);
                    }
                }
            }
            foreach (ObjectId idLine in cLinesId)
            {
                AnpPromptMng.GetEntityById(idLine, out DBObject cObject);
                Line cLine = cObject as Line;

                // Same both-ends rule as for polyline segments.
                bool bIsInside1 = AnpUtil.PointInPolygon(cLine.StartPoint, cPointsContourn);
                bool bIsInside2 = AnpUtil.PointInPolygon(cLine.EndPoint, cPointsContourn);
                if (bIsInside1 && bIsInside2 && !bIsExtern)
                {
                    cVincles.Add(new AnpLine(cLine.StartPoint, cLine.EndPoint));
                } 
                else if (!bIsInside1 && !bIsInside2 && bIsExtern)
                {
                    cVincles.Add(new AnpLine(cLine.StartPoint, cLine.EndPoint));
                }
            }
        }
        /// <summary>
        /// True only when the point lies inside or on an edge of Ent1 and also inside or on an edge
        /// of Ent2; edges are tested with PointInSegment2 and interiors with PointInTriangle, where
        /// nonzero means inside.
        /// </summary>
        private bool PointInTriangles(Point3d cPStart, AnpEntity Ent1, AnpEntity Ent2)
        {
            //intersection point in triangle?
            bool bP_InPoly1 = false;
            if ( AnpUtil.PointInSegment2(cPStart, Ent1.Points[0], Ent1.Points[1]) ||
                 AnpUtil.PointInSegment2(cPStart, Ent1.Points[1], Ent1.Points[2]) ||
                 AnpUtil.PointInSegment2(cPStart, Ent1.Points[2], Ent1.Points[0]) || 
                 AnpUtil.PointInTriangle(Ent1.Points[0], Ent1.Points[1], Ent1.Points[2], cPStart) != 0)
            {
                bP_InPoly1 = true;
            }
            if (bP_InPoly1)
            {
                if (!AnpUtil.PointInSegment2(cPStart, Ent2.Points[0], Ent2.Points[1]) &&
                     !AnpUtil.PointInSegment2(cPStart, Ent2.Points[1], Ent2.Points[2]) &&
                     !AnpUtil.PointInSegment2(cPStart, Ent2.Points[2], Ent2.Points[0]) &&
                     AnpUtil.PointInTriangle(Ent2.Points[0], Ent2.Points[1], Ent2.Points[2], cPStart) == 0)
                {
                    bP_InPoly1 = false;
                }
            }
            return bP_InPoly1;
        }

        /// <summary>
        /// Intersects segment cPStart–cPEnd with the face edges 0–1, 0–2 and 1–2, counting only
        /// single crossings lying on both segments; Point3d.Origin serves as the not-found marker
        /// for the result.
        /// </summary>
        private bool GetFaceLineIntersect(List<Point3d> cPoints, Point3d cPStart, Point3d cPEnd, out Point3d cPFind)
        {
            //Punta 2 faccia punti 1 segmento
            Line oLine = new Line(cPStart, cPEnd);

            //Punto 2 faccia punto 2 segmento
            cPFind = Point3d.Origin;
            // Crossings within this distance of either endpoint are ignored; after a crossing is
            // accepted, the threshold becomes its smaller distance to the endpoints, so a later
            // edge wins only if its crossing is farther from both ends. E.g. a crossing 0.5 from
            // start and 2 from end sets it to 0.5; a later one 0.3 from start is rejected.
            double dTolerance = 0.01;

            Point3dCollection cIntersection = new Point3dCollection();
            // Zero pointers are passed for the two GS-marker arguments, and each edge gets a fresh
            // collection so counts do not mix.
            new Line(cPoints[0], cPoints[1]).IntersectWith(oLine, Intersect.OnBothOperands, cIntersection, new IntPtr(0), new IntPtr(0));
            if (cIntersection.Count == 1)
            {
                if (cIntersection[0].DistanceTo(cPStart) > dTolerance)
                {
                    if (cIntersection[0].DistanceTo(cPEnd) > dTolerance)
                    {
                        dTolerance = System.Math.Min(cIntersection[0].DistanceTo(cPStart), cIntersection[0].DistanceTo(cPEnd));
                        cPFind = cIntersection[0];
                    }
                }
            }
            cIntersection = new Point3dCollection();
            new Line(cPoints[0], cPoints[2]).IntersectWith(oLine, Intersect.OnBothOperands, cIntersection, new IntPtr(0), new IntPtr(0));
            if (cIntersection.Count == 1)
            {
                if (cIntersection[0].DistanceTo(cPStart) > dTolerance)
                {
                    if (cIntersection[0].DistanceTo(cPEnd) > dTolerance)
                    {
                        dTolerance = System.Math.Min(cIntersection[0].DistanceTo(cPStart), cIntersection[0].DistanceTo(cPEnd));
                        cPFind = cIntersection[0];
                    }
                }
            }
            cIntersection = new Point3dCollection();
            new Line(cPoints[1], cPoints[2]).IntersectWith(oLine, Intersect.OnBothOperands, cIntersection, new IntPtr(0), new IntPtr(0));
            if (cIntersection.Count == 1)
            {
                if (cIntersection[0].DistanceTo(cPStart) > dTolerance)
                {
                    if (cIntersection[0].DistanceTo(cPEnd) > dTolerance)
                    {
                        dTolerance = System.Math.Min(cIntersection[0].DistanceTo(cPStart), cIntersection[0].DistanceTo(cPEnd));
                        cPFind = cIntersection[0];
                    }
                }
            }
            if (cPFind != Point3d.Origin)
                return true;
            return false;

        }
    }
}
