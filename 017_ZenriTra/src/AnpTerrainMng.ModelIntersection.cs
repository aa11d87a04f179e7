/*
 * Finds where two triangulated terrain models cross by testing every 3D face of the first model
 * against every face of the second. Each plane-plane intersection is clipped to the part lying on
 * both faces. The pieces are chained into closed outlines, which are then either drawn or, through
 * the outline with the largest plan area, used to triangulate a surface joining the two models.
 * The whole run sits inside an undo mark and shows a cancellable progress bar. The remaining
 * members fill the instance's border, constraint lines and points, then mesh them on a layer or
 * save a surface.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        double ANGOLOMASSIMO = 0.07, PPIG = 3.141592654;

        /// <summary>
        /// Constraint lines that AddPolyline adds to and Mesh passes to Triangulate; they build up
        /// across calls and are never cleared here.
        /// </summary>
        private List<AnpLine> Vincles = new List<AnpLine>();
        /// <summary>
        /// Input points that Mesh hands to Triangulate together with Vincles and Border.
        /// </summary>
        public List<Point3d> Points = new List<Point3d>();    
        private bool m_bGetEntitiesTriangle = true;
        #region Intersection Models
        /// <summary>
        /// With bDrawPoly true each outline is drawn as a 3D polyline on the intersection layer.
        /// With it false no outline is drawn, and the outline with the largest 2D area is used to
        /// triangulate the union surface. A cancel leaves before the layer is created.
        /// </summary>
        internal void IntersectModels(AnpModel cModel1, AnpModel cModel2, bool bDrawPoly)
        {
            //apro transazioni
            AcadDocument acadDoc = Program.AnpDocument.ActiveAcadDocument;
            // Opening the undo mark lets the whole operation be undone as one step. Both exits,
            // the cancel branch and the normal end, close it.
            acadDoc.StartUndoMark();
            //progressBar
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCercaIntModels, Properties.AnpCustomResource.msgCercaIntModels + " " + Properties.AnpCustomResource.msgInCorso, true, 3, 1);
            Program.AnpProgressBar.Show();
            //estraggo le facce 3D dai due modelli
            List<AnpEntity> aFaces_1, aFaces_2;
            AnpModelMng.GetFaces3DFromModel(cModel1, out aFaces_1);
            AnpModelMng.GetFaces3DFromModel(cModel2, out aFaces_2);
            // One test per face pair, so 300 faces against 400 faces gives 120000 tests, which is
            // also the progress bar's maximum.
            int nTestMax = aFaces_1.Count * aFaces_2.Count;
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgReadPointsInProgr, true, nTestMax);
            // faces/100, se faces = 10^6 ne metto solo 1000 nella progbar  
            int nPbStepDivider = 10;
            // The divider sets how often the bar moves: 120000 tests gives a divider of 1000 and
            // 120 updates, 50000 gives 100 and 500 updates, and 10000 or fewer gives an update
            // every 10th test.
            if (nTestMax > 100000)
                nPbStepDivider = 1000;
            else if (nTestMax > 10000)
                nPbStepDivider = 100;            
            List<AnpLine> aLinesFinal = new List<AnpLine>();            
            //itero controllando le singole facce e trovando le linee di intersezione
            int nCountEsimaTest = 0;
            // Both the point and the vector tolerance used by the plane intersection are 0.0001.
            Tolerance tolerance = new Tolerance(0.0001, 0.0001);
            // plane1 is built once per outer face from that face's first three points, so every
            // face is treated as a triangle.
            foreach (AnpEntity ent1 in aFaces_1)
            {
                //creo il BoundedPlane
                BoundedPlane plane1 = new BoundedPlane(ent1.Points[0], ent1.Points[1], ent1.Points[2]);
                foreach (AnpEntity ent2 in aFaces_2)
                {
                    #region progressBar
                    // Cancel is polled on every pair. Returning here drops all lines found so far
                    // and creates no layer, outline or surface.
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        acadDoc.EndUndoMark();
                        Program.AnpProgressBar.Close();
                        return;
                    }
                    // The post-increment makes the first pair (count 0) trigger an update, then
                    // one every nPbStepDivider pairs. The bar shows the count after the increment.
                    if ((nCountEsimaTest++ % nPbStepDivider) == 0)
                        Program.ProgressBarChanged2(Properties.AnpCustomResource.msgCercaIntModels + " " + Properties.AnpCustomResource.msgInCorso, false, nCountEsimaTest);
                    #endregion
                    BoundedPlane plane2 = new BoundedPlane(ent2.Points[0], ent2.Points[1], ent2.Points[2]);
                    // A null result means the two faces give no common segment, and the pair is
                    // skipped.
                    LineSegment3d lineIntersection = plane1.IntersectWith(plane2, tolerance);
                    if (lineIntersection != null)
                    {
                        Point3d pStart = lineIntersection.StartPoint;
                        Point3d pEnd = lineIntersection.EndPoint;
                        //verifico se le due facce sono secanti
                        bool bStartIntersec = PointInTriangles(pStart, ent1, ent2);
                        bool bEndIntersec = PointInTriangles(pEnd, ent1, ent2);
                        // When both ends lie on or inside both triangles, the whole segment is
                        // kept as it is.
                        if (bStartIntersec && bEndIntersec)
                        {
                            aLinesFinal.Add(new AnpLine(pStart, pEnd));
                        }
                        else
                        {
                            //cerco sulle 3 linee di ogni faccia il punto di intersezione, l'unico che verifica è quello
                            //da scartare
                            Point3d P1, P2;
                            // Otherwise each triangle's three edges are searched for a single
                            // crossing with the segment that lies away from its ends. That
                            // crossing becomes the replacement end point.
                            bool bFound1 = GetFaceLineIntersect(ent1.Points, pStart, pEnd, out P1);
                            bool bFound2 = GetFaceLineIntersect(ent2.Points, pStart, pEnd, out P2);
                            // Exactly one end is valid and a crossing was found. The segment is
                            // clipped from the valid end to a crossing that lies in the other
                            // face, with P1 tried first. Example: pStart lies in both faces, pEnd
                            // lies outside ent1, and P1 on an ent1 edge lies inside ent2; the line
                            // pStart–P1 is stored.
                            if ((bStartIntersec || bEndIntersec) && (bFound1 || bFound2))
                            {
                                // Origin is only a placeholder here: one of the branches below
                                // either overwrites it or skips the pair with continue.
                                Point3d pNew = Point3d.Origin;
                                if (bFound1 && AnpUtil.PointInTriangle(ent2.Points[0], ent2.Points[1], ent2.Points[2], P1) != 0)
                                    pNew = P1;
                                else if (bFound2 && AnpUtil.PointInTriangle(ent1.Points[0], ent1.Points[1], ent1.Points[2], P2) != 0)
                                    pNew = P2;
                                else
                                    continue;
                                if (bStartIntersec)
                                        aLinesFinal.Add(new AnpLine(pStart, pNew));
                                else
                                        aLinesFinal.Add(new AnpLine(pNew, pEnd));
                            }
                            else if (bFound1 && bFound2 &&
                                AnpUtil.PointInTriangle(ent2.Points[0], ent2.Points[1], ent2.Points[2], P1) != 0 &&
                                AnpUtil.PointInTriangle(ent1.Points[0], ent1.Points[1], ent1.Points[2], P2) != 0)
                            {
                                // When neither end is valid, the segment between the two edge
                                // crossings is kept, but only if each crossing lies inside the
                                // other face.
                                aLinesFinal.Add(new AnpLine(P1, P2));
                            }
                        }
                    }
                }
            }
            //creo un layer per poterci mettere le linee intersezione
            string sLayer = "ANP_SUPERFICI_INTERSEZIONE";
            ObjectId oLayer;
            // Layer that receives both the drawn outlines and the union surface triangles.
            AnpLayerMng.Create(sLayer, true, Color.FromColorIndex(ColorMethod.ByLayer, 1), false, out oLayer);
            //costruisco le polilinee eventualmente tracciando le linee di intersezione
            List<AnpLine> aLinesIntersection = new List<AnpLine>(aLinesFinal);
            List<List<Point3d>> aVertices = new List<List<Point3d>>();
            // The outline with the largest 2D area found so far; dLenghtPLongest holds that area,
            // not a length.
            List < Point3d > pLongest = null;
            double dLenghtPLongest = 0;
            //poi ordino i vertici in ordine antioriario
            do
            {
                List<Point3d> aPoints;
                // OrderLines takes aLinesFinal by ref, and the loop stops only when that list is
                // empty, so the loop depends on each call using up lines. The copy made above
                // keeps the full set for triangulation. The body runs once even when no
                // intersection line was found.
                OrderLines(ref aLinesFinal, out aPoints);
                aVertices.Add(aPoints);
                if (bDrawPoly)
                    AnpPromptMng.DrawPolyline3D(aPoints, sLayer, false, 6);
                double dArea = AnpPolylineMng.GetArea2d(aPoints);
                // A strict comparison keeps the first of two equal areas. With areas 12.5 then 40,
                // the second outline is chosen. If no area is above zero, pLongest stays null and
                // no surface is built.
                if(dLenghtPLongest < dArea)
                {
                    dLenghtPLongest = dArea;
                    pLongest = aPoints;
                }
            } while (aLinesFinal.Count != 0);

            // Drawing the outlines and building the union surface are alternatives: the union
            // surface is triangulated only when outlines are not being drawn and a contour was found.
            if(!bDrawPoly && pLongest != null)
                TriangulateUnionSurface(cModel1, cModel2, pLongest, aLinesIntersection, sLayer);
            #region FINE
            //finisco transazioni
            acadDoc.EndUndoMark();
            // Closing the bar comes after EndUndoMark, as in the cancel branch.
            Program.AnpProgressBar.Close();
            #endregion
        }
        #region Triangulate Union Surface     
        /// <summary>
        /// Merges constraint data from both models around the contour. Points and lines of the
        /// first model are kept outside it, those of the second model inside it, and the
        /// intersection lines are added as extra constraints. The result goes to Triangulate on the
        /// given layer with colour index 1.
        /// </summary>
        private void TriangulateUnionSurface(AnpModel cModel1, AnpModel cModel2, 
            List<Point3d> cPointsContourn, 
            List<AnpLine> cVinclesIntersect, string csLayerName)
        {
            List<Point3d> cPoints = new List<Point3d>();
            List<AnpLine> cVincles = new List<AnpLine>(cVinclesIntersect);
            // bIsExtern is true for the first model and false for the second, which picks the side
            // of the contour kept from each.
            GetEntitiesForTriangulation(cModel1, cPointsContourn, true, out List<Point3d> cP, out List<AnpLine> cV);
            cPoints.AddRange(cP);
            cVincles.AddRange(cV);
            GetEntitiesForTriangulation(cModel2, cPointsContourn, false, out cP, out cV);
            cPoints.AddRange(cP);
            cVincles.AddRange(cV);
            List<AcadEntity> aNewSurfaceEntities = new List<AcadEntity>();
            Triangulate(csLayerName, 1, cPoints, cVincles, null, null, 500, false, ref aNewSurfaceEntities);
        }
        /// <summary>
        /// Collects the ids of POINT, POLYLINE/LWPOLYLINE and LINE entities from every layer of the
        /// model, then filters them by the contour. Points are kept when their inside test differs
        /// from bIsExtern. Segments are kept only when both ends fall on the wanted side, so a
        /// segment crossing the contour is dropped for both models.
        /// </summary>
        private void GetEntitiesForTriangulation(AnpModel cModel, List<Point3d> cPointsContourn, bool bIsExtern,
             out List<Point3d> cPoints, out List<AnpLine> cVincles)
        {
            cPoints = new List<Point3d>();
            cVincles = new List<AnpLine>();       
            List<ObjectId> aEntIdPoints = new List<ObjectId>();
            List<ObjectId> aEntIdPolylines = new List<ObjectId>();
            List<ObjectId> aEntIdLine = new List<ObjectId>();
            List<AnpLayer> aLayers = cModel.Layers;
            #region ProgressBar
            // The bar's maximum is the layer count, and it moves once per layer read.
            Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadEntitiesProgr, true, aLayers.Count);
            int nCountEsimo = 0;
            #endregion
            foreach (AnpLayer cLayer in aLayers)
            {
                //estraggo i punti del layer cLayer
                ObjectId[] aEntityIds;
                // The type filters also cover lightweight polylines, and each filter result is
                // appended to the list for its own type.
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POINT", out aEntityIds);
                aEntIdPoints.AddRange(aEntityIds);
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "POLYLINE,LWPOLYLINE", out aEntityIds);
                aEntIdPolylines.AddRange(aEntityIds);
                AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "LINE", out aEntityIds);
                aEntIdLine.AddRange(aEntityIds);
                #region progressBar
                Program.ProgressBarChanged2(Properties.AnpCustomResource.m_msgReadEntitiesProgr, false, ++nCountEsimo);
                #endregion
            }
            //aggiungo ai punti solo quelli contenuti all'interno del poligono
            foreach (ObjectId oEnt in aEntIdPoints)
            {
                DBObject tmpObj;
                AnpPromptMng.GetEntityById(oEnt, out tmpObj);
                DBPoint dBPoint = tmpObj as DBPoint;
                bool bIsIn = AnpUtil.PointInPolygon(dBPoint.Position, cPointsContourn);
                // With bIsExtern true a point at (5,5) inside the contour is skipped and one
                // outside it is kept; with bIsExtern false the reverse holds.
                if ((bIsIn) && (!bIsExtern))
                    cPoints.Add(dBPoint.Position);
                else if ((!bIsIn) && (bIsExtern))
                    cPoints.Add(dBPoint.Position);
            }
            //aggiungo ai vincoli solo le linee contenute all'interno del poligono
            foreach (ObjectId oEnt in aEntIdPolylines)
            {
                List<AnpLine> aLines;
                // Each polyline is split into consecutive segments, and each segment is then
                // tested on its own.
                AnpPolylineMng.GetLinesFromPolyline(AnpPolylineMng.GetPoints3DFromPolyline(oEnt), false, out aLines);
                foreach (AnpLine cLine in aLines)
                {
                    bool bStartIn = AnpUtil.PointInPolygon(cLine.PointStart, cPointsContourn);
                    bool bEndIn = AnpUtil.PointInPolygon(cLine.PointEnd, cPointsContourn);
                    // A segment with one end inside and one outside matches neither branch and is
                    // discarded.
                    if ((bStartIn) && (bEndIn) && (!bIsExtern))
                        cVincles.Add(cLine);
                    else if ((!bStartIn) && (!bEndIn) && (bIsExtern))
                        cVincles.Add(cLine);
                }
            }
            //aggiungo ai vincoli solo linee contenute all'interno del poligono
            foreach (ObjectId oEnt in aEntIdLine)
            {
                DBObject tmpObj;
                AnpPromptMng.GetEntityById(oEnt, out tmpObj);
                Line dBPoint = tmpObj as Line;
                bool bIsInStart = AnpUtil.PointInPolygon(dBPoint.StartPoint, cPointsContourn);
                bool bIsInEnd = AnpUtil.PointInPolygon(dBPoint.EndPoint, cPointsContourn);
                // Plain lines follow the same both-ends rule as polyline segments.
                if ((bIsInStart) && (bIsInEnd) && (!bIsExtern))
                    cVincles.Add(new AnpLine(dBPoint.StartPoint, dBPoint.EndPoint));
                else if ((!bIsInStart) && (!bIsInEnd) && (bIsExtern))
                    cVincles.Add(new AnpLine(dBPoint.StartPoint, dBPoint.EndPoint));
            }
        }
        #endregion
        //cerco il punto di intersezione sulle 3 linee del triangolo scelto
        private bool PointInTriangles(Point3d cPStart, AnpEntity cEnt1, AnpEntity cEnt2)
        {
            // Returns true only when the point lies on an edge of, or inside, the first triangle
            // and also on an edge of, or inside, the second. A nonzero PointInTriangle result
            // counts as inside.
            bool bIntersection = false;
            if (AnpUtil.PointInSegment2(cPStart, cEnt1.Points[0], cEnt1.Points[1]) ||
                AnpUtil.PointInSegment2(cPStart, cEnt1.Points[1], cEnt1.Points[2]) ||
                AnpUtil.PointInSegment2(cPStart, cEnt1.Points[2], cEnt1.Points[0]) ||
                AnpUtil.PointInTriangle(cEnt1.Points[0], cEnt1.Points[1], cEnt1.Points[2], cPStart) != 0)
                bIntersection = true;
            // This second test can only clear the flag, so a point that fails the first triangle
            // is never checked against the second.
            if (bIntersection) //se non è su nessun segmento e non è all'interno possiamo scartare
                if (!AnpUtil.PointInSegment2(cPStart, cEnt2.Points[0], cEnt2.Points[1]) &&
                    !AnpUtil.PointInSegment2(cPStart, cEnt2.Points[1], cEnt2.Points[2]) &&
                    !AnpUtil.PointInSegment2(cPStart, cEnt2.Points[2], cEnt2.Points[0]) &&
                    AnpUtil.PointInTriangle(cEnt2.Points[0], cEnt2.Points[1], cEnt2.Points[2], cPStart) == 0)
                    bIntersection = false;
            return bIntersection;
        }
        //guarda se il segmento (cPStart, cPEnd) interseca i lati del triangolo   
        private bool GetFaceLineIntersect(List<Point3d> cPoints, Point3d cPStart, Point3d cPEnd, out Point3d cPFind)
        {
            // The segment is wrapped in a temporary Line entity so it can use the entity
            // IntersectWith with each triangle edge.
            Autodesk.AutoCAD.DatabaseServices.Line line1 = new Line(cPStart, cPEnd);
            cPFind = Point3d.Origin;
            // The threshold starts at 0.01 and rises to each accepted crossing's smaller distance
            // to the segment ends. A later edge replaces the result only if its crossing is
            // farther from both ends. Example: edge 0-1 crosses 0.5 from pStart and 2 from pEnd,
            // so the threshold becomes 0.5; a crossing on edge 0-2 lying 0.3 from pStart is then
            // rejected.
            double dMinLenght = 0.01;
            Point3dCollection cIntPoints = new Point3dCollection();

            Autodesk.AutoCAD.DatabaseServices.Line cLine1 = new Line(cPoints[0], cPoints[1]);
            // OnBothOperands keeps only points lying on both finite segments, and a result is used
            // only when exactly one point comes back.
            cLine1.IntersectWith((Entity)line1, Intersect.OnBothOperands, cIntPoints, new IntPtr(0), new IntPtr(0));
            if (cIntPoints.Count == 1 &&
                cIntPoints[0].DistanceTo(cPStart) > dMinLenght &&
                cIntPoints[0].DistanceTo(cPEnd) > dMinLenght
                )
            {
                dMinLenght = Math.Min(cIntPoints[0].DistanceTo(cPStart), cIntPoints[0].DistanceTo(cPEnd));
                cPFind = cIntPoints[0];
            }

            cIntPoints = new Point3dCollection();
            // Edges are tested in the order 0-1, 0-2, 1-2, and each test starts with a fresh point
            // collection.
            Autodesk.AutoCAD.DatabaseServices.Line cLine2 = new Line(cPoints[0], cPoints[2]);

            cLine2.IntersectWith((Entity)line1, Intersect.OnBothOperands, cIntPoints, new IntPtr(0), new IntPtr(0));
            if (cIntPoints.Count == 1 &&
                cIntPoints[0].DistanceTo(cPStart) > dMinLenght &&
                cIntPoints[0].DistanceTo(cPEnd) > dMinLenght
                )
            {
                dMinLenght = Math.Min(cIntPoints[0].DistanceTo(cPStart), cIntPoints[0].DistanceTo(cPEnd));
                cPFind = cIntPoints[0];
            }

            cIntPoints = new Point3dCollection();
            Autodesk.AutoCAD.DatabaseServices.Line cLine3 = new Line(cPoints[1], cPoints[2]);
            cLine3.IntersectWith((Entity)line1, Intersect.OnBothOperands, cIntPoints, new IntPtr(0), new IntPtr(0));
            if (cIntPoints.Count == 1 &&
                cIntPoints[0].DistanceTo(cPStart) > dMinLenght &&
                cIntPoints[0].DistanceTo(cPEnd) > dMinLenght
                )
            {
                dMinLenght = Math.Min(cIntPoints[0].DistanceTo(cPStart), cIntPoints[0].DistanceTo(cPEnd));
                cPFind = cIntPoints[0];
            }

            // A crossing counts as found when cPFind differs from its Origin default.
            if (cPFind != Point3d.Origin)
                return true;
            return false;
        }
        #endregion
        #region	SAVE TRIANGULATE SURFACE
        /// <summary>
        /// Static wrapper that builds a fresh AnpTerrainMng and calls the instance SaveSurface with
        /// the surface's ObjectId by ref, colour index 80 and no triangle drawing. Any exception is
        /// written to the prompt and turned into a false return.
        /// </summary>
        public static bool SaveSurface(AnpSurface anpSurface, string csLayer, AnpModel cModel)
        {
            try
            {                
                List<AcadEntity> aNewSurfaceEntities = new List<AcadEntity>();
                short colorIdx = 80;
                double dSaveTr = 100000;
                bool clear= false, bDrawTriangle = false;          
                AnpTerrainMng m_cAnpTerMng = new AnpTerrainMng();
                ObjectId nGroupIc = anpSurface.ObjectId;
                m_cAnpTerMng.SaveSurface(ref nGroupIc, anpSurface.Name, -1,
                    csLayer, aNewSurfaceEntities, cModel.Handle, colorIdx, "", dSaveTr,
                    clear, bDrawTriangle, null, null, false, false, true);                    
                return true;
            }
            catch (System.Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message); return false;
            }  
        }
        #endregion
        #region OTHER METHODS
        /// <summary>
        /// Reads the model's 3D faces into a local list. Any exception is thrown again to the
        /// caller.
        /// </summary>
        internal static void Reshape(AnpModel cModel, List<Point3d> m_cVincles)
        {
            try
            {
                //acquisisco tutte le forme di cModel
                List<AnpEntity> aEnt;
                AnpModelMng.GetFaces3DFromModel(cModel, out aEnt);
            }
            catch(System.Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Replaces the current Border with an outer border tied to the polyline's ObjectId. Mesh
        /// passes this border to Triangulate.
        /// </summary>
        internal void AddBorder(Polyline3d cPoly3d)
        {
            this.Border  = new AnpBorder(Properties.AnpCustomResource.msgContEsterno, 
                cPoly3d.ObjectId, AnpBorderType.OUT, false,"");
        }
        /// <summary>
        /// Splits the polyline into segments and appends them to Vincles, so repeated calls add
        /// more constraints rather than replacing them.
        /// </summary>
        internal void AddPolyline(Entity cEnt)
        {
            List<AnpLine> aLines;
            AnpPolylineMng.GetLinesFromPolyline(AnpPolylineMng.GetPoints3DFromPolylineEx(cEnt), true, out aLines);
            this.Vincles.AddRange(aLines);            
        }
        /// <summary>
        /// Creates the layer, calls Clear on it, and then triangulates Points with Vincles and
        /// Border using the given colour index. The return value is true whenever the method ends
        /// normally.
        /// </summary>
        internal bool Mesh(string csLayer, int nColorIndex)
        {
           ObjectId nNewLayerId;
           AnpLayerMng.Create(csLayer, true, Color.FromColorIndex(ColorMethod.ByLayer, (short)nColorIndex), false, out nNewLayerId);
           AnpLayerMng.Clear(csLayer, true);
           List<AcadEntity> aNewEntites = new List<AcadEntity>();
           Triangulate(csLayer, (short)nColorIndex, Points, this.Vincles, this.Border, null, 250, true, ref aNewEntites);
           return true;
        }
        /// <summary>
        /// Builds an inner offset of the polyline at height z and places it on a
        /// "&lt;layer&gt;_BASE" layer. It then sets the border, adds the offset's segments as
        /// constraints and meshes them on "&lt;layer&gt;_MDL". Border and constraints must be set
        /// before Mesh, which reads them. A null offset or a failed database add returns an empty
        /// string, and any later step stops there.
        /// </summary>
        internal string CreateCutFromPolyline(Polyline3d cPoly3d, double z)
        {
            Polyline cPoly = AnpPromptMng.Polyline3dCreateInnerOffset(cPoly3d, z, 0.1);
            if(cPoly==null)
                return String.Empty;
            //creo un layer bordo
            string sNewLayer = cPoly3d.Layer + "_BASE";            
            ObjectId nNewLayerId;
            // The base layer takes its colour from the source polyline.
            AnpLayerMng.Create(cPoly3d.Layer+ "_BASE", true, cPoly3d.Color, false, out nNewLayerId);
            AnpLayerMng.Clear(sNewLayer, true);
            cPoly.Layer = sNewLayer;
            if (!AnpPromptMng.AddEntityToDatabase(cPoly))
                return String.Empty;
            // The border refers to the original polyline, while the constraints come from the
            // offset copy.
            AddBorder(cPoly3d);
            //aggiungo i vincoli
            AddPolyline(cPoly);
            //itero sui punti ed estraggo il delawanely
            Mesh(cPoly3d.Layer + "_MDL", 3);
            // The model name uses hours and minutes, so a call at 14:05 gives "TRM_1405", and two
            // calls in the same minute produce the same name.
            string sModelName = "TRM_"+ DateTime.Now.ToString("HHmm");
            AnpModelMng.CreateModel(sModelName, cPoly3d.Layer + "_MDL");
            return sModelName;
        }
        /// <summary>
        /// Stores the model, then builds its surface with borders on the given layer in colour
        /// index 1. A new AnpSurface supplies the group id, the border list and the report file
        /// name.
        /// </summary>
        internal void MeshFromModel(AnpModel cModel, string csLayerName)
        {
            Model = cModel;
            short nColorIndex = 1;
            var aNewEntity = new List<AcadEntity>();
            AnpSurface anpSurface = new AnpSurface();
            CreateSurfaceWithBordersTr(csLayerName, nColorIndex, cModel, anpSurface.GroupId, this.Border, anpSurface.Borders, 1000000,
                true, ref aNewEntity, anpSurface.FileReportName, 0);
        }
        #region OTHER METHODSFORLINES  
        bool m_bClearBeforeTriangulate = true;
        double m_dSamePoint = 0.000001;
        /// <summary>
        /// The point tolerance is zero and the vector tolerance is 0.000001.
        /// </summary>
        Tolerance m_cTollerance = new Tolerance(0, 0.000001);
        /// <summary>
        /// Unit normal along the Z axis.
        /// </summary>
        Vector3d m_cNormal = new Vector3d(0, 0, 1); // asse Z
        /// <summary>
        /// Asks FindElevationTr for an elevation point starting at cStart. The point is accepted
        /// when it lies outside the polygon (inverse false), inside it (inverse true), or is equal
        /// to one of the polygon's vertices. An accepted point adds the line cStart–pt to lines,
        /// and also to vertexLines for model points unless inverse is set with isLeft false.
        /// Returns true only when a line was added.
        /// </summary>
        private static bool AddElevationLine(List<Point3d> facePoints, Point3d cStart, Point3d cEnd,
            double angle, bool isLeft, List<Point3d> polygon, bool inverse, ref List<AnpLine> lines, 
            ref List<AnpLine> vertexLines, ref ElevationPointState cState)
        {
            Point3d pt;
            if (AnpFacesMng.FindElevationTr(facePoints, cStart, cStart, cEnd, angle, isLeft, 100, out pt))
            {
                bool bIn = AnpUtil.PointInPolygon(pt, polygon);
                if ((!bIn && !inverse) || (bIn && inverse) || polygon.Contains(pt))
                {
                    AnpLine cLine = new AnpLine(cStart, pt);
                    lines.Add(cLine);
                    if (cState.cAnpPoint.PointType == AnpPointType.MODELPOINT && (!inverse || isLeft))
                        vertexLines.Add(cLine);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Holds the AnpPoint whose type decides whether an elevation line is also recorded in
        /// vertexLines. It is passed by ref.
        /// </summary>
        private struct ElevationPointState
        {
            public AnpPoint cAnpPoint;
        }
        #endregion
        #endregion
    }
}
