/*
 * Builds terrain surfaces and contour lines from drawing entities. The two `CreaSurfaceTriangle`
 * methods collect POINT, LWPOLYLINE and POLYLINE entities from a set of layers and pass the points
 * and polyline segments to `Triangulate`. `CreaSurfaceTriangleBorder` does the same, then keeps or
 * deletes the resulting 3D faces according to a closed border polyline. The two
 * `CreateSurfaceCurveLivello` methods read 3D faces from triangle layers and step a horizontal
 * plane from below the lowest Z to above the highest. For each level, `IntersectW` cuts every face
 * into segments and `OrderLines` chains them into polylines for `DrawSplit`. Output is drawn on
 * the `_FOND`, `_INT` and `_FOND_TEXT` layers, with progress shown through the global
 * `Program.AnpProgressBar`.
 */
using System;
using System.Collections.Generic;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using acadApp = Autodesk.AutoCAD.ApplicationServices.Application;
using Interop = Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Colors;
using System.IO;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /// <summary>
        /// Triangulates every layer of the model, then clips the faces to the border. With bHide
        /// false it keeps the faces inside the border; with bHide true it keeps the faces outside
        /// it. Faces that are not kept are deleted from the drawing. Surviving faces end up in
        /// cEntitiesList, and the result is whatever `Triangulate` reported.
        /// </summary>
        public bool CreaSurfaceTriangleBorder(string csLayerName, short nColorIndex, AnpModel cModel, ObjectId cBorderId, bool bHide,
                                              ref List<Interop.Common.AcadEntity> cEntitiesList)
        {
            // The border entity is read as a Polyline3d, and its vertex list is used both as the
            // point-in-polygon polygon and as a set of breaklines.
            DBObject cEntity;
            AnpPromptMng.GetEntityById(cBorderId, out cEntity);
            List<Point3d> cBorderPoints;
            AnpPolylineMng.GetPoints3DFromPolyline3D(cEntity as Polyline3d, out cBorderPoints);

            // Entity ids are gathered per type: POINT ids become mass points, LWPOLYLINE ids are
            // read through their ObjectId, and POLYLINE ids are cast to Polyline3d.
            List<ObjectId> cLayerPointIdsList = new List<ObjectId>();
            List<ObjectId> cLayerPolyIdsList = new List<ObjectId>();
            List<ObjectId> cLayerPoli2dIdsList = new List<ObjectId>();

            foreach (AnpLayer cLay in cModel.Layers)
            {
                ObjectId[] cPointsIds;
                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "POINT", out cPointsIds);
                cLayerPointIdsList.AddRange(cPointsIds);

                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "LWPOLYLINE", out cPointsIds);
                cLayerPolyIdsList.AddRange(cPointsIds);

                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "POLYLINE", out cPointsIds);
                cLayerPoli2dIdsList.AddRange(cPointsIds);
            }

            // Points are deduplicated with List.Contains on Point3d, so a position shared by
            // several DBPoints is triangulated once.
            List<Point3d> cPointsList = new List<Point3d>();
            foreach (ObjectId cPointId in cLayerPointIdsList)
            {
                DBObject cEnt;
                AnpPromptMng.GetEntityById(cPointId, out cEnt);
                DBPoint cPoint = cEnt as DBPoint;
                if (!cPointsList.Contains(cPoint.Position))
                {
                    // The two branches form an exclusive-or: an inside point is taken only when
                    // bHide is false, and an outside point only when bHide is true. Polyline
                    // vertices are not filtered this way, so breaklines cross the border
                    // unchanged.
                    if ((AnpUtil.PointInPolygon(cPoint.Position, cBorderPoints) == true) && (bHide == false))
                        cPointsList.Add(cPoint.Position);
                    else if ((AnpUtil.PointInPolygon(cPoint.Position, cBorderPoints) == false) && (bHide == true))
                        cPointsList.Add(cPoint.Position);
                }
            }

            // Each polyline is split into consecutive segments with the flag set to true, and
            // these segments act as constraint lines for the triangulation.
            List<AnpLine> cLinesList = new List<AnpLine>();
            foreach (ObjectId cPolyLineId in cLayerPolyIdsList)
            {
                List<Point3d> cPolylinePoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyLineId);
                List<AnpLine> cPolylineLines;
                AnpPolylineMng.GetLinesFromPolyline(cPolylinePoints, true, out cPolylineLines);
                cLinesList.AddRange(cPolylineLines);
            }

            foreach (ObjectId cPolyLine2dId in cLayerPoli2dIdsList)
            {
                DBObject cEnt;
                AnpPromptMng.GetEntityById(cPolyLine2dId, out cEnt);
                List<Point3d> cPolylinePoints;
                AnpPolylineMng.GetPoints3DFromPolyline3D(cEnt as Polyline3d, out cPolylinePoints);
                List<AnpLine> cPolylineLines;
                AnpPolylineMng.GetLinesFromPolyline(cPolylinePoints, true, out cPolylineLines);
                cLinesList.AddRange(cPolylineLines);
            }

            // bordo perimetrale
            List<AnpLine> cBorderLineList;
            // Adding the border's own edges as breaklines makes triangle edges follow the border,
            // so the later face clipping can separate inside from outside along it.
            AnpPolylineMng.GetLinesFromPolyline(cBorderPoints, true, out cBorderLineList);
            cLinesList.AddRange(cBorderLineList);

            // se non ci sono punti o linee ritorna false
            if (cPointsList.Count <= 1 && cLinesList.Count <= 1)
                return false;

            // trianguliamo 
            bool bOkTri = Triangulate(csLayerName, nColorIndex, cPointsList, cLinesList, null, null, 500, true,
                                  ref cEntitiesList);

            // The faces are read from cEntitiesList after triangulation, and every Acad3DFace is
            // then removed from the list. Only the faces that survive the checks below are added
            // back, so the list never holds a face that was deleted from the drawing.
            List<AnpEntity> cFacesList;
            AnpFacesMng.GetFaces3D(cEntitiesList, out cFacesList);
            // le facce vengono riaggiunte sotto solo se mantenute
            cEntitiesList.RemoveAll(e => e is Interop.Common.Acad3DFace);

            // ora verifica se i triangoli da eliminare o mantenere
            if (bHide == true)
            {
                // elimino quelli nel poligono
                foreach (AnpEntity cFaceEnt in cFacesList)
                {
                    // bOut starts true, meaning "delete this face". It turns false as soon as one
                    // vertex is found clearly outside the border.
                    bool bOut = true;
                    foreach (Point3d cPoint in cFaceEnt.Points)
                    {
                        // A vertex that is not a border vertex is probed at two nudged positions:
                        // (X+0.01, Y+0.01), and then (X−0.02, Y) measured from the original point.
                        // The vertex counts as outside only if both probes fall outside. This
                        // stops a vertex lying exactly on a border edge from being classed by the
                        // ambiguous on-edge test.
                        if (cBorderPoints.Contains(cPoint) == false &&
                            AnpUtil.PointInPolygon(new Point3d(cPoint.X + 0.01, cPoint.Y + 0.01, cPoint.Z), cBorderPoints) == false)
                        {
                            if (AnpUtil.PointInPolygon(new Point3d(cPoint.X - 0.02, cPoint.Y, cPoint.Z), cBorderPoints) == false)
                            {
                                bOut = false;
                                break;
                            }
                        }
                    }
                    // In this branch a face is deleted when all three vertices are border vertices
                    // or lie inside by a probe. A face with any clearly outside vertex is kept.
                    if (bOut == true)
                        AnpPromptMng.DeleteEntity(cFaceEnt.ObjectId);
                    else
                    {
                        // faccia da mantenere
                        DBObject cFace;
                        AnpPromptMng.GetEntityById(cFaceEnt.ObjectId, out cFace);
                        cEntitiesList.Add(cFace.AcadObject as Interop.Common.AcadEntity);
                    }
                }
            }
            else
            {
                // mantengo quelli nel poligono
                foreach (AnpEntity cFaceEnt in cFacesList)
                {
                    // In the keep-inside branch a face is a candidate as soon as any one vertex
                    // tests inside the polygon.
                    bool bIn = false;
                    foreach (Point3d cPoint in cFaceEnt.Points) // qualunque vertice
                        if (AnpUtil.PointInPolygon(cPoint, cBorderPoints) == true)
                        {
                            bIn = true;
                            break;
                        }
                    if (bIn == true)
                    {
                        // Candidate faces with no strictly interior vertex, for example those
                        // joining only border vertices across a concave part of the border, are
                        // still deleted.
                        if (IsBorderTriangle(cBorderPoints, cFaceEnt.Points) == true)
                            AnpPromptMng.DeleteEntity(cFaceEnt.ObjectId);
                        else
                        {
                            // faccia da mantenere
                            DBObject cFace;
                            AnpPromptMng.GetEntityById(cFaceEnt.ObjectId, out cFace);
                            cEntitiesList.Add(cFace.AcadObject as Interop.Common.AcadEntity);
                        }
                    }
                    else
                        AnpPromptMng.DeleteEntity(cFaceEnt.ObjectId);
                }
            }
            // The face filtering does not change the return value, which is only the triangulation
            // outcome.
            return bOkTri;
        }

        /// <summary>
        /// Returns false as soon as one vertex is not a border vertex and lies inside the polygon.
        /// Otherwise it returns true, which means every vertex is either a border vertex or
        /// outside. Example: a triangle built on three border vertices returns true.
        /// </summary>
        private bool IsBorderTriangle(List<Point3d> cPointsBorderPoly, List<Point3d> cPointsTriangle)
        {
            foreach (Point3d cWorkPoint in cPointsTriangle)
            {
                if ((cPointsBorderPoly.Contains(cWorkPoint) == false) &&
                    (AnpUtil.PointInPolygon(cWorkPoint, cPointsBorderPoly) == true))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Delegates to the layer-list overload using the model's layers.
        /// </summary>
        public bool CreaSurfaceTriangle(string csLayerName, short nColorIndex, AnpModel cModel, ObjectId cGroupId, double dMaxLato,
                                        ref List<Interop.Common.AcadEntity> cEntitiesList)
        {
            List<AnpLayer> cLayers = cModel.Layers;
            return CreaSurfaceTriangle(csLayerName, nColorIndex, cLayers, cGroupId, dMaxLato, ref cEntitiesList);
        }

        /// <summary>
        /// Triangulates every POINT, LWPOLYLINE and POLYLINE on the given layers, with no border
        /// filtering and no deduplication of points. dMaxLato is passed to `Triangulate`. cGroupId
        /// is used only to empty that group first, and ObjectId.Null skips this step.
        /// </summary>
        public bool CreaSurfaceTriangle(string csLayerName, short nColorIndex, List<AnpLayer> cLayers, ObjectId cGroupId, double dMaxLato,
                                        ref List<Interop.Common.AcadEntity> cEntitiesList)
        {
            // pulisce il gruppo
            if (cGroupId != ObjectId.Null)
                AnpGroupMng.ClearGroup(cGroupId);

            List<ObjectId> cLayerPointIdsList = new List<ObjectId>();
            List<ObjectId> cLayerPolyIdsList = new List<ObjectId>();
            List<ObjectId> cLayerPoli2dIdsList = new List<ObjectId>();

            foreach (AnpLayer cLay in cLayers)
            {
                ObjectId[] cPointsIds;
                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "POINT", out cPointsIds);
                cLayerPointIdsList.AddRange(cPointsIds);

                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "LWPOLYLINE", out cPointsIds);
                cLayerPolyIdsList.AddRange(cPointsIds);

                AnpLayerMng.GetEntIdArrayFromLayer(cLay.Name, "POLYLINE", out cPointsIds);
                cLayerPoli2dIdsList.AddRange(cPointsIds);
            }

            // estraiamo i punti del layer
            List<Point3d> cPointsList = new List<Point3d>();
            // Every DBPoint position is added as found, so coincident points reach `Triangulate`
            // more than once.
            foreach (ObjectId cPointId in cLayerPointIdsList)
            {
                DBObject cEntity;
                AnpPromptMng.GetEntityById(cPointId, out cEntity);
                DBPoint cPoint = cEntity as DBPoint;
                cPointsList.Add(cPoint.Position);
            }

            // LWPOLYLINE entities are read by id and POLYLINE entities are cast to Polyline3d,
            // matching the handling in `CreaSurfaceTriangleBorder`.
            List<AnpLine> cLinesList = new List<AnpLine>();
            foreach (ObjectId cPolyLineId in cLayerPolyIdsList)
            {
                List<Point3d> cPolypoints =  AnpPolylineMng.GetPoints3DFromPolyline(cPolyLineId);
                List<AnpLine> cPolylineLines;
                AnpPolylineMng.GetLinesFromPolyline(cPolypoints, true, out cPolylineLines);
                cLinesList.AddRange(cPolylineLines);
            }

            foreach (ObjectId cPolyLine2dId in cLayerPoli2dIdsList)
            {
                DBObject cEntity;
                AnpPromptMng.GetEntityById(cPolyLine2dId, out cEntity);
                List<Point3d> cPoints;
                AnpPolylineMng.GetPoints3DFromPolyline3D(cEntity as Polyline3d, out cPoints);
                List<AnpLine> cPolylineLines;
                AnpPolylineMng.GetLinesFromPolyline(cPoints, true, out cPolylineLines);
                cLinesList.AddRange(cPolylineLines);
            }

            // se non ci sono punti o linee ritorna false
            if (cPointsList.Count <= 1 && cLinesList.Count <= 1)
                return false;

            // trianguliamo 
            return Triangulate(csLayerName, nColorIndex, cPointsList, cLinesList, null, null, dMaxLato, true,
                               ref cEntitiesList);
        }

        /// <summary>
        /// Generates contours from the 3D faces on one triangle layer. interfond is the spacing of
        /// the labelled main contours and intercurv is the step between all contours. Levels that
        /// are multiples of interfond go to `IntersectW` with bLabel true. dArrot is stored in
        /// ANGOLOMASSIMO before any drawing happens.
        /// </summary>
        public bool CreateSurfaceCurveLivello(string csLayerTriangoli, string csLayer, ObjectId cGroupId,
                                              double interfond, double intercurv,
                                              short nColorFOND, short nColorINT, double dSmooth, double dArrot,
                                              double dIntTesti, bool bIsExtremeText, double dHeight, Int32 nCifre, bool bCurve2D, double dQuota2D,
                                              ref List<Interop.Common.AcadEntity> cEntitiesList)
        {
            // inizializzazione
            ANGOLOMASSIMO = dArrot;

            // preparo il layer di base
            ObjectId cLayerId;
            // Each of the three output layers is created and then given its colour index. `_FOND`
            // and `_FOND_TEXT` share nColorFOND, and `_INT` uses nColorINT.
            AnpLayerMng.Create(csLayer + "_FOND", true, null, false, out cLayerId);
            AnpLayerMng.Modify(csLayer + "_FOND", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            // preparo layer per le linee intermedie
            AnpLayerMng.Create(csLayer + "_INT", true, null, false, out cLayerId);
            AnpLayerMng.Modify(csLayer + "_INT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);

            // preparo layer dei testi
            AnpLayerMng.Create(csLayer + "_FOND_TEXT", true, null, false, out cLayerId);
            AnpLayerMng.Modify(csLayer + "_FOND_TEXT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            // pulizia
            AnpLayerMng.Clear(csLayer + "_FOND", true);
            // The three output layers are emptied so that a rerun replaces the earlier contours
            // instead of adding to them.
            AnpLayerMng.Clear(csLayer + "_INT", true);
            AnpLayerMng.Clear(csLayer + "_FOND_TEXT", true);

            // visualizza dialogo elaborazione
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreazContours, Properties.AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
            // The progress bar is stored in a global, so `ProgressBarChanged` and
            // `ProgressBarChanged2` act on this instance.
            Program.AnpProgressBar.Show(Program.MainPalette);

            // faces
            List<AnpEntity> cFacesList;
            // The method stops with false both when the faces cannot be read and when the layer
            // holds no face, and it closes the progress bar first.
            if (AnpFacesMng.GetFaces3DFromLayer(csLayerTriangoli, out cFacesList, true) == false || cFacesList.Count == 0)
            {
                Program.AnpProgressBar.Close();
                return false;
            }

            // ricavo quote massime e minime iscritti nelle faccie
            double dQuotaMin, dQuotaMax, dZMin, dZMax;
            // The levels are bounded by the lowest and highest Z found on any face vertex.
            GetMinMaxFromEntity(cFacesList, out dZMin, out dZMax);

            // The top bound is raised by 1.0 above the highest vertex. The start level is one
            // interfond step below the truncated quotient. Example: dZMin 103.7 and interfond 5
            // give (int)20.74 = 20, so the start is (20−1)·5 = 95. For dZMin −3.2, −0.64 truncates
            // to 0 and the start is −5.
            dQuotaMax = dZMax + 1.0;

            // calcolo quota iniziale
            dQuotaMin = ((int)(dZMin / interfond) - 1) * interfond;

            // calcolo intersezioni
            double dQw = dQuotaMin;
            bool bLabel = false;

            // The number of levels sets the range of the secondary progress bar. Example: from 95
            // to 121.4 with intercurv 1 this gives (int)26.4 = 26.
            int nCount = (int)((dQuotaMax - dQuotaMin) / intercurv);
            Program.AnpProgressBar.SetProgressBarPrincValue(1);
            Program.ProgressBarChanged("", true, nCount);

            List<Interop.Common.AcadText> cTextsList = new List<Interop.Common.AcadText>();

            // dQw advances by intercurv until it reaches dQuotaMax, and nCount is reused as the
            // counter for the progress bar.
            for (nCount = 0 ; dQw < dQuotaMax ; dQw += intercurv)
            {
                // Cancelling from the dialog ends the loop and the method returns false.
                if (Program.AnpProgressBar.CancelExecute == true)
                    return false;
                nCount++;
                Program.ProgressBarChanged2("", false, nCount);

                // Adding 1e-6 before Floor absorbs drift from repeated += intercurv. Example: with
                // interfond 5, a dQw of 99.99999999 divides to 19.999999998 and floors to 20. The
                // gap of 2e-9 is under 1e-5, so the level is labelled. At dQw 101 the quotient is
                // 20.2, the gap is 0.2, and there is no label.
                double dDiv = Math.Floor(dQw / interfond + 0.000001);
                if (Math.Abs((dQw / interfond) - dDiv) < 0.00001)
                    bLabel = true;
                else
                    bLabel = false;

                // faccio il preseguimento normale intersezione di pl con piani
                if (bLabel == true)
                    IntersectW(cFacesList, dQw, csLayer, true, dSmooth,
                                  dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTextsList);
                else
                    IntersectW(cFacesList, dQw, csLayer, false, dSmooth,
                               dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTextsList);


            }
            Program.AnpProgressBar.Close();
            return true;
        }

        /// <summary>
        /// Works like the single-layer overload, but it merges the faces of several triangle
        /// layers. It adds 1.0 more to the top bound and uses looser label tolerances. At the end
        /// it registers the three output layers as the model named by AnpCommon.CurveTotModelName.
        /// </summary>
        public bool CreateSurfaceCurveLivello(List<string> csLayersTriangoli, string csLayer, 
                                              double interfond, double intercurv,
                                              short nColorFOND, short nColorINT, double dSmooth, double dArrot,
                                              double dIntTesti, bool bIsExtremeText, double dHeight, Int32 nCifre, bool bCurve2D, double dQuota2D,
                                              ref List<Interop.Common.AcadEntity> cEntitiesList)
        {
            // inizializzazione
            ANGOLOMASSIMO = dArrot;

            // preparo il layer di base
            ObjectId cLayerId;
            AnpLayerMng.Create(csLayer + "_FOND", true, null, false, out cLayerId);
            AnpLayerMng.Modify(csLayer + "_FOND", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            // preparo layer per le linee intermedie
            ObjectId cLayerIdInt;
            AnpLayerMng.Create(csLayer + "_INT", true, null, false, out cLayerIdInt);
            AnpLayerMng.Modify(csLayer + "_INT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);

            // preparo layer dei testi
            ObjectId cLayerIdText;
            AnpLayerMng.Create(csLayer + "_FOND_TEXT", true, null, false, out cLayerIdText);
            AnpLayerMng.Modify(csLayer + "_FOND_TEXT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            // pulizia
            AnpLayerMng.Clear(csLayer + "_FOND", true);
            AnpLayerMng.Clear(csLayer + "_INT", true);
            AnpLayerMng.Clear(csLayer + "_FOND_TEXT", true);

            // visualizza dialogo elaborazione
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreazContours, Properties.AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
            Program.AnpProgressBar.Show(Program.MainPalette);

            // Faces from every layer are pooled into one list, so a single plane cut spans all the
            // surfaces together. The return value of `GetFaces3DFromLayer` is not checked here,
            // and only the pooled count decides the empty case.
            List<AnpEntity> cFacesList = new List<AnpEntity>();

            foreach (var LayerTri in csLayersTriangoli)
            {
                AnpFacesMng.GetFaces3DFromLayer(LayerTri, out List<AnpEntity> TRIlist, true);
                cFacesList.AddRange(TRIlist);
            }
            // faces
            if (cFacesList.Count == 0)
            {
                Program.AnpProgressBar.Close();
                System.Windows.Forms.MessageBox.Show(Properties.AnpCustomResource.msgNoTriangleFind);
                return false;
            }

            // ricavo quote massime e minime iscritti nelle faccie
            double dQuotaMin, dQuotaMax, dZMin, dZMax;
            GetMinMaxFromEntity(cFacesList, out dZMin, out dZMax);

            // dQuotaMax ends at dZMax + 2.0 because it is raised by a second 1.0 below.
            dQuotaMax = dZMax + 1.0;

            // calcolo quota iniziale
            dQuotaMin = ((int)(dZMin / interfond) - 1) * interfond;
            dQuotaMax += 1.0;

            // calcolo intersezioni
            double dQw = dQuotaMin;
            bool bLabel = false;

            // The progress range here is the difference of the truncated bounds. Example: 95 and
            // 122.4 give 122 − 95 = 27 steps.
            int nCount = (int)dQuotaMax - (int)dQuotaMin;
            Program.AnpProgressBar.SetProgressBarPrincValue(1);
            Program.ProgressBarChanged("", true, nCount);

            List<Interop.Common.AcadText> cTextsList = new List<Interop.Common.AcadText>();

            for (nCount = 0; dQw < dQuotaMax; dQw += intercurv)
            {
                if (Program.AnpProgressBar.CancelExecute == true)
                    return false;
                nCount++;
                Program.ProgressBarChanged("", false, nCount );

                // The tolerances are looser than in the single-layer overload, 1e-4 and 1e-3.
                // Example: with interfond 5, a dQw of 100.004 gives 20.0008, and the gap of 8e-4
                // is under 1e-3, so the level is labelled.
                double dDiv = Math.Floor(dQw / interfond + 0.0001);
                if (Math.Abs(dQw / interfond - dDiv) < 0.001)
                    bLabel = true;
                else
                    bLabel = false;

                // faccio il preseguimento normale intersezione di pl con piani
                if (bLabel == true)
                    IntersectW(cFacesList, dQw, csLayer, true, dSmooth,
                                  dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTextsList);
                else
                    IntersectW(cFacesList, dQw, csLayer, false, dSmooth,
                               dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTextsList);


            }
            Program.AnpProgressBar.Close();

            //crea model 
            String modelName = AnpCommon.CurveTotModelName;
            // The layer ids come from the out values of the Create calls above.
            List<AnpLayer> cLayers = new List<AnpLayer>();

            cLayers.Add(new AnpLayer(csLayer + "_FOND", cLayerId));
            cLayers.Add(new AnpLayer(csLayer + "_INT", cLayerIdInt));
            cLayers.Add(new AnpLayer(csLayer + "_FOND_TEXT", cLayerIdText));

            // An existing model with this name is saved again with the new layer list and
            // bClearLayers set. Otherwise a new model is created.
            if ( AnpModelMng.GetModelByName(modelName, out var cModel)  ) 
                AnpModelMng.SaveModel(modelName, cLayers, cModel.ObjectId, bClearLayers: true);
            else
                AnpModelMng.CreateModel(modelName, cLayers);

            return true;
        }

        /// <summary>
        /// Finds the first point within 0.001 of cPoint in X and in Y, ignoring Z, and returns its
        /// position counted from 1. It returns -1 when no point matches. Example: a match at list
        /// slot 0 returns 1.
        /// </summary>
        private int FindIndex(List<Point3d> cPointsList, Point3d cPoint)
        {
            int nCount = cPointsList.Count;
            int nIndex = -1;
            for (int count = 0; count < nCount; count++)
            {
                Point3d cTempPoint = cPointsList[count];
                if (Math.Abs(cTempPoint.X - cPoint.X) <= 0.001 && Math.Abs(cTempPoint.Y - cPoint.Y) <= 0.001)
                {
                    nIndex = count;
                    break;
                }
            }
            if (nIndex != -1)
                return nIndex + 1;
            return -1;
        }

        /// <summary>
        /// Returns the position, counted from 1, of the nearest point whose 3D distance is under
        /// 0.001. dDistanceSup shrinks to each closer match, so a later, closer point wins. It
        /// returns -1 when none is that close.
        /// </summary>
        private int AN_FindIndex(List<Point3d> cPointsList, Point3d cPoint)
        {
            int nCount = cPointsList.Count;
            double dDistance = 0;
            double dDistanceSup = 0.001;
            int nIndex = -1;
            for (int count = 0; count < nCount; count++)
            {
                dDistance = cPointsList[count].DistanceTo(cPoint);
                if (dDistance < dDistanceSup)
                {
                    nIndex = count;
                    dDistanceSup = dDistance;
                }
            }
            if (nIndex != -1)
                return nIndex + 1;
            return -1;
        }

        /// <summary>
        /// Scans every vertex of every face. For an empty list the sentinels remain, with dMin at
        /// 1e9 and dMax at −1e9.
        /// </summary>
        public void GetMinMaxFromEntity(List<AnpEntity> cFacesList, out double dMin, out double dMax)
        {
            dMin = 1000000000;
            dMax = -1000000000;
            foreach (AnpEntity cEnt in cFacesList)
            {
                foreach (Point3d cPoint in cEnt.Points)
                {
                    if (dMin > cPoint.Z)
                        dMin = cPoint.Z;
                    if (dMax < cPoint.Z)
                        dMax = cPoint.Z;
                }
            }
        }

        /// <summary>
        /// Cuts every face with the horizontal plane at level quota. It turns each crossing into
        /// one segment, then draws all the segments as chained polylines through `OrderLines`.
        /// </summary>
        private void IntersectW(List<AnpEntity> cFaces3D, double quota, string csLayer, bool bLabel, double dSmooth,
                                double dIntTesti, bool bIsExtremeText, double dHeighText, Int32 nCifre, bool bCurve2D, double dQuota2D,
                                ref List<Interop.Common.AcadEntity> cEntitiesList,
                                ref List<Interop.Common.AcadText> cTesxtsList)
        {
            // creo la lista dei segmenti delel isolinee
            List<AnpLine> cLinesList = new List<AnpLine>();

            // creo il piano orizzontale con la quota attuale
            Plane cPlane = new Plane(new Point3d(0, 0, quota + (m_dCurveToll)), m_cNormal);

            // The three reusable segments are set again for each face and disposed of once at the
            // end.
            LineSegment3d cLine1 = new LineSegment3d();
            LineSegment3d cLine2 = new LineSegment3d();
            LineSegment3d cLine3 = new LineSegment3d();

            // ciclo su tutte le facce per verificare d quali intersecarle
            foreach (AnpEntity cEntity in cFaces3D)
            {
                // Faces whose Z range does not contain quota are skipped before any intersection
                // is computed.
                double MaxZ = cEntity.MaxZ;
                double MinZ = cEntity.MinZ;

                // The plane sits m_dCurveToll above quota. The subtraction below brings the output
                // Z back to the level.
                if (quota <= MaxZ && quota >= MinZ)
                {
                    Point3d[] IntersezioniTr = new Point3d[3];

                    int pointIntersected = 0;
                    // The edges are taken as 0-1, 1-2 and 0-2. When two entries coincide in the
                    // three-hit case, their order decides which pair is compared.
                    cLine1.Set(cEntity.Points[0], cEntity.Points[1]);
                    cLine2.Set(cEntity.Points[1], cEntity.Points[2]);
                    cLine3.Set(cEntity.Points[0], cEntity.Points[2]);
                    // Only the first intersection point of each edge is recorded. The count tells
                    // the plane crossing two edges apart from the plane passing through a vertex.
                    Point3d[] IntPnt = cLine1.IntersectWith(cPlane, m_cTollerance);
                    if (null != IntPnt && IntPnt.Length > 0)
                    {
                        IntersezioniTr[pointIntersected] = IntPnt[0];
                        pointIntersected++;
                    }

                    IntPnt = cLine2.IntersectWith(cPlane, m_cTollerance);
                    if (null != IntPnt && IntPnt.Length > 0)
                    {
                        IntersezioniTr[pointIntersected] = IntPnt[0];
                        pointIntersected++;
                    }

                    IntPnt = cLine3.IntersectWith(cPlane, m_cTollerance);
                    if (null != IntPnt && IntPnt.Length > 0)
                    {
                        IntersezioniTr[pointIntersected] = IntPnt[0];
                        pointIntersected++;
                    }

                    // se ci sono 2 punti di intersezione posso aggiungere il segmento alla lista
                    if (pointIntersected == 2)
                    {
                        // The m_dCurveToll offset is removed from each end. When bCurve2D is set,
                        // both ends are flattened to dQuota2D instead.
                        double Z1 = IntersezioniTr[0].Z - m_dCurveToll;
                        double Z2 = IntersezioniTr[1].Z - m_dCurveToll;
                        if (bCurve2D)
                        {
                            Z1 = Z2 = dQuota2D;
                        }

                        AnpLine cLine = new AnpLine(new Point3d(IntersezioniTr[0].X, IntersezioniTr[0].Y, Z1),
                                                    new Point3d(IntersezioniTr[1].X, IntersezioniTr[1].Y, Z2));
                        cLinesList.Add(cLine);
                    }
                    else if (pointIntersected == 3)
                    {
                        // significa che ha intersecato tutti i lati del triangolo e quindi un vertice di esso l'ha intersecato

                        if (IntersezioniTr[0].DistanceTo(IntersezioniTr[1]) <= m_dSamePoint) // e quindi sta in un vertice..
                        {
                            // Three hits mean the plane passes through a vertex shared by two
                            // edges. The two hits within m_dSamePoint are that vertex. Here
                            // entries 0 and 1 coincide, so the segment joins entry 0 to entry 2.
                            Point3d Ip1 = IntersezioniTr[0];
                            Point3d Ip2 = IntersezioniTr[2];
                            double Z1 = Ip1.Z - m_dCurveToll;
                            double Z2 = Ip2.Z - m_dCurveToll;
                            if (bCurve2D)
                            {
                                Z1 = Z2 = dQuota2D;
                            }

                            AnpLine cLine = new AnpLine(new Point3d(Ip1.X, Ip1.Y, Z1),
                                                        new Point3d(Ip2.X, Ip2.Y, Z2));
                            cLinesList.Add(cLine);
                        }
                        else if (IntersezioniTr[1].DistanceTo(IntersezioniTr[2]) <= m_dSamePoint) // e quindi sta in un vertice..
                        {
                            // Entries 1 and 2 coincide at the vertex, and the segment is built
                            // from entries 0 and 2.
                            Point3d Ip1 = IntersezioniTr[0];
                            Point3d Ip2 = IntersezioniTr[2];
                            double Z1 = Ip1.Z - m_dCurveToll;
                            double Z2 = Ip2.Z - m_dCurveToll;
                            if (bCurve2D)
                            {
                                Z1 = Z2 = dQuota2D;
                            }

                            AnpLine cLine = new AnpLine(new Point3d(Ip1.X, Ip1.Y, Z1),
                                                        new Point3d(Ip2.X, Ip2.Y, Z2));
                            cLinesList.Add(cLine);
                        }

                        // Edges 0-1 and 0-2 share vertex 0, which is where entries 0 and 2 can
                        // coincide. In that case entries 1 and 2 form the segment. This check is
                        // not chained to the two above with else.
                        if (IntersezioniTr[0].DistanceTo(IntersezioniTr[2]) <= m_dSamePoint) // e quindi sta in un vertice..
                        {
                            Point3d Ip1 = IntersezioniTr[1];
                            Point3d Ip2 = IntersezioniTr[2];
                            double Z1 = Ip1.Z - m_dCurveToll;
                            double Z2 = Ip2.Z - m_dCurveToll;
                            if (bCurve2D)
                            {
                                Z1 = Z2 = dQuota2D;
                            }
                            AnpLine cLine = new AnpLine(new Point3d(Ip1.X, Ip1.Y, Z1),
                                                        new Point3d(Ip2.X, Ip2.Y, Z2));
                            cLinesList.Add(cLine);
                        }
                    }
                }
            }

            // adesso ordino punti
            do
            {
                // Each call removes at least the first remaining segment, plus every segment it
                // chains on, so the loop ends when the level's segments are used up.
                OrderLines(ref cLinesList, csLayer, bLabel, dSmooth,
                                  dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTesxtsList);
            } while (cLinesList.Count != 0);
            // The LineSegment3d objects are disposable geometry and are released here once all
            // faces have been cut.
            cLine1.Dispose();
            cLine2.Dispose();
            cLine3.Dispose();
        }

        /// <summary>
        /// Builds one chain from the first segment in cLines and removes every segment it consumes.
        /// It extends the chain at either end through matching endpoints, then passes the chain to
        /// `DrawSplit` as consecutive segments. It returns false only when cLines is empty.
        /// </summary>
        public bool OrderLines(ref List<AnpLine> cLines, string csLayer, bool bLabel, double dSmooth, double dIntTesti,
                               bool bIsExtremeText, double dHeighText, Int32 nCifre, bool bCurve2D, double dCurve2D,
                               ref List<Interop.Common.AcadEntity> cEntitiesList,
                               ref List<Interop.Common.AcadText> cTextsList)
        {
            List<Point3d> cOrdPoints = new List<Point3d>();
            if (cLines.Count < 1)
                return false;
            // The seed segment gives the chain its first start and end points. Example: the seed
            // (A,B) gives start A and end B.
            AnpLine cTempLine = cLines[0];
            cLines.RemoveAt(0);
            Point3d cPntStart = cTempLine.PointStart;
            Point3d cPntEnd = cTempLine.PointEnd;
            cOrdPoints.Add(cPntStart);
            cOrdPoints.Add(cPntEnd);

            int nPos = 0, f = 0;
            Point3d cPnt2, cPnt3;
            // Endpoints match within 1e-6 in X and Y and within 1e-5 in Z.
            double dTollezxa = 0.000001;
            double dTollezza2 = 0.00001;
            // After every match, nPos and the pass counter f reset, so the scan restarts from the
            // first remaining segment.
            while (true)
            {
                long nCountPtList = cLines.Count;
                if (nCountPtList == 0 || nCountPtList <= nPos)
                    break;
                AnpLine cPippo = cLines[nPos];
                cPnt2 = cPippo.PointStart;
                cPnt3 = cPippo.PointEnd;

                // se il punto iniziale della lista e' pari alla fine della polilinea allora accodo il secondo punto
                if ((Math.Abs(cPntStart.X - cPnt2.X) < dTollezxa) && (Math.Abs(cPntStart.Y - cPnt2.Y) < dTollezxa) &&
                    (Math.Abs(cPntStart.Z - cPnt2.Z) < dTollezza2))
                {
                    // A segment whose PointStart equals the chain start adds its PointEnd at the
                    // front. Example: with start A, the segment (A,D) makes D the new start.
                    cPntStart = cPnt3;
                    cOrdPoints.Insert(0, cPnt3);
                    cLines.RemoveAt(nPos);
                    nPos = 0;
                    f = 0;
                }
                else if ((Math.Abs(cPntStart.X - cPnt3.X) < dTollezxa) && (Math.Abs(cPntStart.Y - cPnt3.Y) < dTollezxa) &&
                     (Math.Abs(cPntStart.Z - cPnt3.Z) < dTollezza2))
                {
                    // A segment whose PointEnd equals the chain start adds its PointStart at the
                    // front.
                    cPntStart = cPnt2;
                    cOrdPoints.Insert(0, cPnt2);
                    cLines.RemoveAt(nPos);
                    nPos = 0;
                    f = 0;
                }
                else if ((Math.Abs(cPntEnd.X - cPnt2.X) < dTollezxa) && (Math.Abs(cPntEnd.Y - cPnt2.Y) < dTollezxa) &&
                    (Math.Abs(cPntEnd.Z - cPnt2.Z) < dTollezza2))
                {
                    // A segment whose PointStart equals the chain end adds its PointEnd at the
                    // back. Example: with end B, the segment (B,C) makes C the new end.
                    cPntEnd = cPnt3;
                    cOrdPoints.Add(cPntEnd);
                    cLines.RemoveAt(nPos);
                    f = 0;
                    nPos = 0;
                }
                else if ((Math.Abs(cPntEnd.X - cPnt3.X) < dTollezxa) && (Math.Abs(cPntEnd.Y - cPnt3.Y) < dTollezxa) &&
                    (Math.Abs(cPntEnd.Z - cPnt3.Z) < dTollezza2))
                {
                    // A segment whose PointEnd equals the chain end adds its PointStart at the
                    // back.
                    cPntEnd = cPnt2;
                    cOrdPoints.Add(cPnt2);
                    cLines.RemoveAt(nPos);
                    f = 0;
                    nPos = 0;
                }
                else
                {
                    // When nPos wraps to 0 a full pass without a match has finished, and f counts
                    // these passes.
                    nPos = nPos + 1;
                    if (nPos == cLines.Count)
                    {
                        nPos = 0;
                        f = f + 1;
                    }

                    // The chain stops after two passes with no match, or when its start and end
                    // coincide within 1e-6, which closes the loop. The closure test runs only
                    // after a segment fails to match.
                    if (f == 2 || cPntStart.DistanceTo(cPntEnd) < dTollezxa)
                        break;
                }
            }
            if (cOrdPoints.Count < 2)
                return false;
            // The ordered points become consecutive segments. Example: the points D, A, B, C
            // become the segments D-A, A-B and B-C.
            List<AnpLine> cLinesList = new List<AnpLine>();
            int nCount = cOrdPoints.Count - 1;
            for (int count = 0; count < nCount; count++)
            {
                AnpLine cLine = new AnpLine(cOrdPoints[count], cOrdPoints[count + 1]);
                cLinesList.Add(cLine);
            }
            List<Point3d> cSplinePoints;
            // `DrawSplit` gets the label flag and the text and smoothing settings, and it appends
            // what it draws to cEntitiesList and cTextsList.
            DrawSplit(cLinesList, bLabel, csLayer, out cSplinePoints, dSmooth,
                      dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D, dCurve2D, ref cEntitiesList, ref cTextsList);
            return true;
        }
    }
}
