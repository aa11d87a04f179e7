/*
 * Builds plan-view border polygons from cross-section drawings and samples elevations of a terrain
 * surface and a design surface at given points. The two border methods read each section's
 * projection polylines, map their ends (or all vertices of the end sections) onto the plan with
 * TransferSectPointOnPlan, and chain them into a closed ring. GetQuotePoints splits the area into
 * 20-unit cells and caches, per cell, the candidate faces and the points that fall there.
 * Elevations are then looked up only among the cell's faces and collected in two hashtables.
 * Points with no elevation are written to the report stream and the results are drawn on two
 * layers. FindElevation, GetQuotaMin and ExistSurface are standalone lookups over faces and stored
 * surfaces that use the sentinels -9999 and 99999.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.IO;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra
{
    internal partial class AnpSurfacesMng
    {

        /// <summary>
        /// Individua il contorno del rilievo (indietro e destra) in processione territoriale
        /// </summary>
        /// <param name="cProfile"></param>
        /// <param name="cSectionsList"></param>
        /// <param name="cPointsBordProg"></param>
        public void GetPointsBorderCorridor(AnpProfile cProfile, List<AnpSection> cSectionsList, out List<Point3d> cPointsBordProg)
        {
            // determina le estensioni del rilievo dove cerca le quote
            // prende dal punto pił a sinistra e si sposta in avanti fino a che hanno una quota altrimenti sull'altro lato

            cPointsBordProg = new List<Point3d>();

            // servono almeno 2 sezioni
            if (cSectionsList.Count < 2)
                return;

            // Reused as the output of every GetXData call below; each call overwrites it.
            string strOut;
            AnpDatabase db = Program.AnpDocument.Database;

            // Maps each section to the polylines linked to it; the ContainsKey check lets a
            // section listed twice get a single entry instead of making Add throw.
            Hashtable ht = new Hashtable();
            foreach (AnpSection s in cSectionsList)
            {
                if (!ht.ContainsKey(s))
                {
                    ht.Add(s, new List<ObjectId>());
                }
            }

            //ciclo per le polilinee del modello
            ObjectId[] linesProjArr;
            // Collects every lightweight and old-style polyline of the drawing; only those whose
            // XData points back to one of the given sections are kept.
            AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out linesProjArr);

            foreach (ObjectId oId in linesProjArr)
            {

                // The XData value is compared with the section's handle as text; a polyline is
                // attached to the first matching section only, thanks to the break.
                if (db.GetXData(oId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out strOut))
                {
                    foreach (AnpSection s in cSectionsList)
                    {
                        if (s.Handle.ToString() == strOut)
                        {
                            ((List<ObjectId>)ht[s]).Add(oId);
                            break;
                        }
                    }
                }
            }

            List<Point3d> cPntsDXmin = new List<Point3d>();
            List<Point3d> cPntsDXmax = new List<Point3d>();

            for (int i = 0; i < cSectionsList.Count; i++)
            {
                // sezione corrente
                AnpSection cCurSect = cSectionsList[i];
                // Never null, because the loop at the top created a list for every section in
                // cSectionsList.
                List<ObjectId> cPLinesOfSect = (List<ObjectId>)ht[cCurSect];

                // Point3d.Origin means "not yet found" here, so a real extreme lying exactly at
                // the origin is treated as missing and the section contributes no point on that
                // side.
                Point3d cPointDXmin = Point3d.Origin;
                Point3d cPointDXmax = Point3d.Origin;

                foreach (ObjectId id in cPLinesOfSect)
                {

                    // The return value is ignored; polylines without the POLYPROJ entry leave
                    // strOut empty and are skipped by the else branch.
                    db.GetXData(id, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out strOut);
                    if (!string.IsNullOrEmpty(strOut))
                    {
                        List<Point3d> cPointsProgr = new List<Point3d>();
                        cPointsProgr = AnpPolylineMng.GetPoints3DFromPolyline(id);
                        // A polyline with no vertices gives no extremes and is skipped.
                        if (cPointsProgr.Count == 0)
                            continue;

                        // se ho case sulla stessa riga non prendo gli estremi delle polilinee
                        // a sinistra
                        Point3d cPntDXmin = AnpUtil.GetMaxPointX(cPointsProgr);
                        // a destra
                        Point3d cPntDXmax = AnpUtil.GetMinPointX(cPointsProgr);

                        // Across all polylines of the section, cPointDXmin keeps the candidate
                        // with the lowest X and cPointDXmax the one with the highest X. Example:
                        // with candidates at X=3 and X=-5, the -5 point wins for cPointDXmin.
                        if (cPointDXmin == Point3d.Origin)
                            cPointDXmin = cPntDXmax;
                        else if (cPointDXmin.X > cPntDXmax.X)
                            cPointDXmin = cPntDXmax;
                        if (cPointDXmax == Point3d.Origin)
                            cPointDXmax = cPntDXmin;
                        else if (cPointDXmax.X < cPntDXmin.X)
                            cPointDXmax = cPntDXmin;
                    }
                    else
                        continue;

                }

                // The section-drawing coordinates are mapped to a plan point using the profile's
                // horizontal and vertical drawing scales, giving one left border vertex for this
                // section.
                if (cPointDXmin != Point3d.Origin)
                {
                    Point3d cPoint = TransferSectPointOnPlan(new Point2d(cPointDXmin.X, cPointDXmin.Y), cCurSect, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPntsDXmin.Add(cPoint);
                }

                if (cPointDXmax != Point3d.Origin)
                {
                    Point3d cPoint = TransferSectPointOnPlan(new Point2d(cPointDXmax.X, cPointDXmax.Y), cCurSect, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPntsDXmax.Add(cPoint);
                }
            }// fine for cSectionsList

            // ordino correttamente i vertici in senso orario
            cPointsBordProg.AddRange(cPntsDXmin);
            // The right-side points are walked from the last section back to the first, so the
            // ring runs forward along one side and back along the other. Contains drops points
            // already on the left side, e.g. where a section's two extremes map to the same plan
            // point.
            for (int i = cPntsDXmax.Count - 1; i >= 0; i--)
            {
                if (!cPointsBordProg.Contains(cPntsDXmax[i]))
                    cPointsBordProg.Add(cPntsDXmax[i]);
            }

            // chiudo la polyline
            if (cPointsBordProg.Count > 2)
                cPointsBordProg.Add(cPointsBordProg[0]);

        }// end GetPointsBorderCorridor

        /// <summary>
        ///  Individua il contorno del rilievo (indietro e destra) in processione topografica
        /// </summary>
        /// <param name="cSectionsList"></param>
        /// <param name="cPointsBordProg"></param>
        public void GetPointsBorderSectionsProj(AnpProfile cProfile, List<AnpSection> cSectionsList, out List<Point3d> cPointsBordProg)
        {
            // determina le estensioni del rilievo dove cercare le quote
            // per prima lo prende dal punto pi¨ a sinistra su ogni polilinea della prima sezione poi in avanti fino a che hanno una quota..
            // poi determino per l'ultima sezione il punto pi¨ a destra su ogni polilinea 
            // infine ordino i vertici in senso orario prendendo con i punti a dx dall'ultima sezione verso la prima
            // infine chiudo il contorno riconducendolo al primo vertice

            cPointsBordProg = new List<Point3d>();

            // servono almeno 2 sezioni
            if (cSectionsList.Count < 2)
                return;

            // Left ends (first vertex) and right ends (last vertex) of every valid section
            // projection polyline, in section order.
            List<Point3d> cPntsDXmin = new List<Point3d>();
            List<Point3d> cPntsDXmax = new List<Point3d>();

            for (int i = 0; i < cSectionsList.Count; i++)
            {
                // sezione corrente
                AnpSection cCurSect = cSectionsList[i];

                ObjectId cLineProjId = cCurSect.PolylineProjId;
                // Sections whose projection polyline is missing or erased are skipped in all three
                // loops, so they add no vertex to the border.
                if (!cLineProjId.IsValid || cLineProjId.IsErased)
                    continue;

                // The code takes the first and last vertex as the two side ends, so it relies on
                // this polyline having at least one vertex.
                List<Point3d> cPointsProgr = AnpPolylineMng.GetPoints3DFromPolyline(cCurSect.PolylineProjId);


                // a sinistra
                Point3d cPntDXmin = cPointsProgr[0];
                Point3d cPoint = TransferSectPointOnPlan(new Point2d(cPntDXmin.X, cPntDXmin.Y), cCurSect, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                cPntsDXmin.Add(cPoint);

                // a destra
                Point3d cPntDXmax = cPointsProgr[cPointsProgr.Count - 1];

                cPoint = TransferSectPointOnPlan(new Point2d(cPntDXmax.X, cPntDXmax.Y), cCurSect, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                cPntsDXmax.Add(cPoint);

            }// fine for cSectionsList

            // Only the first valid section is used here: all of its vertices become the back edge
            // of the ring, and the break ends the loop after it.
            List<Point3d> cPntIndietro = new List<Point3d>();
            for (int i = 0; i < cSectionsList.Count; i++)
            {
                AnpSection cCurSect = cSectionsList[i];

                ObjectId cLineProjId = cCurSect.PolylineProjId;
                if (!cLineProjId.IsValid || cLineProjId.IsErased)
                    continue;

                List<Point3d> cPointsProgr = AnpPolylineMng.GetPoints3DFromPolyline(cCurSect.PolylineProjId);

                foreach (Point3d p in cPointsProgr)
                {
                    Point3d cPoint = TransferSectPointOnPlan(new Point2d(p.X, p.Y), cCurSect, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPntIndietro.Add(cPoint);

                }

                // Leaves after the first section that passed the validity test, even when it comes
                // later than index 0.
                break;
            }

            List<Point3d> cPntDestra = new List<Point3d>();
            // Scanning backward selects the last valid section, whose full vertex list forms the
            // opposite edge.
            for (int i = cSectionsList.Count - 1; i >= 0; i--)
            {
                AnpSection cSectInd = cSectionsList[i];
                ObjectId cLineProjId = cSectInd.PolylineProjId;
                if (!cLineProjId.IsValid || cLineProjId.IsErased)
                    continue;
                List<Point3d> cPointsProgr = AnpPolylineMng.GetPoints3DFromPolyline(cSectInd.PolylineProjId);
                foreach (Point3d p in cPointsProgr)
                {
                    // trasferisco il punto sul piano
                    Point3d cPoint = TransferSectPointOnPlan(new Point2d(p.X, p.Y), cSectInd, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    cPntDestra.Add(cPoint);
                }

                break;
            }

            // ordino correttamente i vertici in senso antioraria
            cPointsBordProg.AddRange(cPntIndietro);
            // AddRange does no duplicate check, so the first section's right end is added again
            // here after the same point at the end of cPntIndietro.
            cPointsBordProg.AddRange(cPntsDXmax);
            // prendo i punti a dx dall'ultima sezione verso la prima
            for (int i = cPntDestra.Count - 1; i >= 0; i--)
            {
                // The last section's vertices are added in reverse. Its first reversed vertex
                // equals the last entry of cPntsDXmax and is skipped. Example with sections A, B,
                // C of three vertices each: A0 A1 A2 A2 B2 C2 C1 C0 B0 A0.
                if (!cPointsBordProg.Contains(cPntDestra[i]))
                    cPointsBordProg.Add(cPntDestra[i]);
            }

            // Left ends go in reverse; C0 is already present and A0 is left out here, then added
            // back by the closing step.
            for (int i = cPntsDXmin.Count - 1; i >= 0; i--)
            {
                if (!cPointsBordProg.Contains(cPntsDXmin[i]))
                    cPointsBordProg.Add(cPntsDXmin[i]);
            }
            // chiudo il contorno
            if (cPntIndietro.Count > 0)
                cPointsBordProg.Add(cPntIndietro[0]);

        }// end GetPointsBorderSectionsProj

        #region GetTerrainQuota

        /// <summary>
        /// Se la superficie e' corretta la carica nell'oggetto AnpSurface
        /// </summary>
        /// <param name="csName">                   Nome della superficie
        /// </param>
        /// <param name="cSurfaceOut">              Superficie .
        /// </param>
        /// <returns>
        /// a true se esiste la superficie
        /// </returns>
        public bool ExistSurface(string csName, out AnpSurface cSurfaceOut)
        {
            // Stays null when false is returned.
            cSurfaceOut = null;
            AnpDatabase db = Program.AnpDocument.Database;
            // vedo se c'ė una surf con lo stesso nome
            List<AnpSurface> surfaceList;
            // Every stored surface is loaded on each call; the first one whose name is exactly
            // equal (case-sensitive) is returned.
            db.LoadSurfacesFromDb(out surfaceList);
            // controllo esistenza tra layer
            foreach (AnpSurface s in surfaceList)
            {
                if (s.Name == csName)
                {
                    cSurfaceOut = s;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Verifica l'esistenza della quota per il punto passato all'interno delle entities del layer chiamante
        /// </summary>
        public bool FindElevation(List<AnpEntity> cFacesList, Point3d cPoint, out double dZ)
        {
            // -9999 is the "not found" value. It stays in dZ when the list is empty or no face
            // yields an elevation.
            dZ = -9999;

            foreach (AnpEntity e in cFacesList)
            {
                // Faces are tried in list order, and the first one that gives an elevation other
                // than -9999 decides the result.
                dZ = AnpFacesMng.FindElevation(e.Points, cPoint);
                if (dZ != -9999)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Dato il layer chiamante che contiene le facce 3d restituisce la quota minima della superficie.
        /// </summary>
        /// <param name="cSurface">Layer chiamante, ovvero il terreno o la superficie di progetto.</param>
        /// <param name="dZ">Quota minima della superficie in uscita.</param>
        /// <returns>Se la funzione č andata a buon fine</returns>
        public bool GetQuotaMin(AnpSurface cSurface, out double dZ)
        {
            // 99999 is the starting value, so a layer without face vertices still returns true
            // with dZ = 99999.
            dZ = 99999;

            List<AnpEntity> cFacesList;
            // False only when the faces cannot be read from the surface's layer.
            if (!AnpLayerMng.GetFaces3DFromLayer(cSurface.LayerName, out cFacesList))
                return false;

            foreach (AnpEntity f in cFacesList)
            {
                foreach (Point3d p in f.Points)
                    dZ = Math.Min(dZ, p.Z);
            }

            return true;
        }

        /// <summary>
        /// Same minimum over an already loaded face list. It always returns true, and an empty list
        /// leaves dZ at 99999.
        /// </summary>
        public bool GetQuotaMin(List<AnpEntity> cFacesList, out double dZ)
        {
            dZ = 99999;

            foreach (AnpEntity f in cFacesList)
            {
                foreach (Point3d p in f.Points)
                    dZ = Math.Min(dZ, p.Z);
            }

            return true;
        }


        /// <summary>
        /// Selezionare tutte le facce contenute in cFacesModelList "visibili" nell'area di competenza cBorderPoints
        /// Così da spendere meno tempo nel trovare le quote
        /// Primo controllo sui vertici della faccia
        /// Secondo controllo sulle intersezioni dei lati facce con il contorno
        /// Infine controllo del contorno contenuto nella faccia
        /// </summary>
        /// <param name="cFacesModelList"></param>
        /// <param name="cBorderPoints"></param>
        /// <param name="cEntititesGroup"></param>
        private void GetGroupEntities(List<AnpEntity> cFacesModelList, List<Point3d> cBorderPoints, out List<AnpEntity> cEntititesGroup)
        {
            // A face is kept as soon as one test succeeds, so it is added at most once. The tests
            // read Points[0] to Points[2], so each face needs at least three vertices.
            cEntititesGroup = new List<AnpEntity>();

            foreach (AnpEntity e in cFacesModelList)
            {
                // The cheapest checks come first: is any of the first three vertices inside the
                // cell polygon?
                if (AnpUtil.PointInPolygon(e.Points[0], cBorderPoints))
                {
                    cEntititesGroup.Add(e);
                }
                else if (AnpUtil.PointInPolygon(e.Points[1], cBorderPoints))
                {
                    cEntititesGroup.Add(e);
                }
                else if (AnpUtil.PointInPolygon(e.Points[2], cBorderPoints))
                {
                    cEntititesGroup.Add(e);
                }
                else if (AnpPolylineMng.Polyline2dIntersectWith(e.Points, cBorderPoints))
                {
                    cEntititesGroup.Add(e);
                }
                else if (AnpUtil.PolyLineInPolygon(cBorderPoints, e.Points))
                {
                    cEntititesGroup.Add(e);
                }
            }
        }


        /// <summary>
        /// Calcolo delle quote dei punti e scrittura su csv
        /// </summary>
        private void GetQuotePoints(Point3d cPXMax, Point3d cPXMin, Point3d cPYMax, Point3d cPYMin,
                                       List<AnpEntity> cFacesModelList, List<AnpEntity> cFacesProjList,
                                       List<Point3d> cPointsList, List<Point3d> cPointsBorder, bool bIsHorizontal, double dQuotaHoriz,
                                       ref StreamWriter writer,
                                       out Hashtable cPointsModelHt, out Hashtable cPointsProjHt)
        {
            // Filled with point → elevation for the terrain (model) and the design (project)
            // surface. A value of -9999 marks a point with no elevation.
            cPointsModelHt = new Hashtable();
            cPointsProjHt = new Hashtable();

            List<Point3d> cModelPointsZ = new List<Point3d>();
            List<Point3d> cDesingPointsZ = new List<Point3d>();

            // Grid cell size in drawing units, used for both X and Y.
            double dOffsetX = 20;

            // Only the Y of cPYMax/cPYMin and the X of cPXMax/cPXMin are used; together they give
            // the extent that the grid must cover.
            double dPY = cPYMax.Y - cPYMin.Y;

            double dPX = cPXMax.X - cPXMin.X;

            // Truncation plus one makes the cells cover the whole range. Example: an X span of 45
            // gives 45/20 = 2.25 → 2 + 1 = 3 columns, covering 0 to 60 from the minimum X.
            int iStepsX = (int)(dPX / dOffsetX) + 1;
            int iStepsY = (int)(dPY / dOffsetX) + 1;

            // Calcolo dei 4 punti per ogni cella della griglia e aggiunta a una hashtable con dei punti
            Hashtable htGroupsEntitiesModel = new Hashtable();
            Hashtable htGroupsEntitiesProj = new Hashtable();
            Hashtable htPointsContourSteps = new Hashtable();
            // The progress bar maximum is (steps+1)² style, slightly above the number of cells
            // actually visited.
            Program.AnpProgressBar.InizializeProgressBar(ZenriTra.Properties.AnpCustomResource.msgReadQuoteProgr, (iStepsX + 1) * (iStepsY + 1));
            // Cell keys run from 1 to iStepsX*iStepsY and index all three hashtables in step.
            int iKeyMap = 0;
            // Calcolo delle varie aree di selezione
            for (int x = 0; x < iStepsX; x++)
            {
            for (int y = 0; y < iStepsY; y++)
            {
                iKeyMap++;
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadQuoteProgr, false, iKeyMap);
                // Punti di riferimento dell'offset
                double dPX1 = cPXMin.X + (x * dOffsetX);
                double dPX2 = cPXMin.X + ((x + 1) * dOffsetX);
                double dPY1 = cPYMin.Y + (y * dOffsetX);
                double dPY2 = cPYMin.Y + ((y + 1) * dOffsetX);

                // Closed square of the cell (first vertex repeated), at Z=0, used as the selection
                // polygon for faces and points.
                List<Point3d> point3dsFaceContour = new List<Point3d>();
                point3dsFaceContour.Add(new Point3d(dPX1, dPY1, 0));
                point3dsFaceContour.Add(new Point3d(dPX2, dPY1, 0));
                point3dsFaceContour.Add(new Point3d(dPX2, dPY2, 0));
                point3dsFaceContour.Add(new Point3d(dPX1, dPY2, 0));
                point3dsFaceContour.Add(new Point3d(dPX1, dPY1, 0));

                List<AnpEntity> faceEntityList_Model = new List<AnpEntity>();

                GetGroupEntities(cFacesModelList, point3dsFaceContour, out faceEntityList_Model);

                htGroupsEntitiesModel.Add(iKeyMap, faceEntityList_Model);


                List<AnpEntity> faceEntityList_Proj = new List<AnpEntity>();

                GetGroupEntities(cFacesProjList, point3dsFaceContour, out faceEntityList_Proj);

                htGroupsEntitiesProj.Add(iKeyMap, faceEntityList_Proj);


                // Points on a cell edge are kept by PointOnPolygon, so a point on a shared edge
                // belongs to several cells; the caches below stop it being computed twice.
                List<Point3d> pointsInEntityList = new List<Point3d>();
                foreach (Point3d pointIter in cPointsList)
                {
                    if (AnpUtil.PointInPolygon(pointIter, point3dsFaceContour))
                        pointsInEntityList.Add(pointIter);
                    else if (AnpUtil.PointOnPolygon(pointIter, point3dsFaceContour))
                        pointsInEntityList.Add(pointIter);
                }

                htPointsContourSteps.Add(iKeyMap, pointsInEntityList);
            }
            }

            Program.AnpProgressBar.SetProgressBarPrincValue(1);

            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr, true, htPointsContourSteps.Keys.Count);

            // Points that the current cell's faces could not resolve. They are retried only
            // indirectly: a neighbouring cell may still find them.
            List<Point3d> pointsBadFinded = new List<Point3d>();
            List<Point3d> pointsBadFindedDesign = new List<Point3d>();
            int iFirst = 0;
            double dQuota = 0;
            // Hashtable key order is not defined, but results do not depend on it, because a point
            // is only added to a result table once an elevation is found.
            foreach (int iKeys in htPointsContourSteps.Keys)
            {
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr, false, iFirst++);

                List<Point3d> faceEntity = (List<Point3d>)htPointsContourSteps[iKeys];
                List<AnpEntity> faceEntityList_Model = (List<AnpEntity>)htGroupsEntitiesModel[iKeys];
                List<AnpEntity> faceEntityList_Proj = (List<AnpEntity>)htGroupsEntitiesProj[iKeys];
                foreach (Point3d pointCurr in faceEntity)
                {
                    // Only the faces pre-selected for this cell are searched, which keeps the
                    // lookup cheap.
                    if (!cPointsModelHt.Contains(pointCurr))
                    {
                        dQuota = AnpFacesMng.FindElevation(faceEntityList_Model, pointCurr);
                        if (dQuota == -9999)
                        {
                            if (!pointsBadFinded.Contains(pointCurr))
                                pointsBadFinded.Add(pointCurr);
                        }
                        else
                        {
                            cPointsModelHt.Add(pointCurr, dQuota);
                            cModelPointsZ.Add(new Point3d(pointCurr.X, pointCurr.Y, dQuota));
                        }
                    }
                    if (!cPointsProjHt.Contains(pointCurr))
                    {
                        // For a horizontal design the project elevation is the constant
                        // dQuotaHoriz and the design faces are not read.
                        if (bIsHorizontal)
                            dQuota = dQuotaHoriz;
                        else
                            dQuota = AnpFacesMng.FindElevation(faceEntityList_Proj, pointCurr);

                        if (dQuota == -9999)
                        {
                            if (!pointsBadFindedDesign.Contains(pointCurr))
                                pointsBadFindedDesign.Add(pointCurr);
                        }
                        else
                        {
                            cPointsProjHt.Add(pointCurr, dQuota);
                            cDesingPointsZ.Add(new Point3d(pointCurr.X, pointCurr.Y, dQuota));
                        }
                    }
                }
            }

            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...terreno", true, pointsBadFinded.Count);
            int iTry = 0;
            string cTxtCurrPoint = String.Empty;
            foreach (Point3d badPoint in pointsBadFinded)
            {
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...terreno", false, iTry);

                // Skips points that another cell resolved later. Only points never resolved get
                // the -9999 entry and a report line.
                if (!cPointsModelHt.Contains(badPoint))
                {
                    cTxtCurrPoint = Math.Round(badPoint.X, 2).ToString() + ", " + Math.Round(badPoint.Y, 2).ToString() + ", " + Math.Round(badPoint.Z, 2).ToString();
                    cPointsModelHt.Add(badPoint, -9999);
                    // Report line with @@-separated fields: a tag, the rounded X,Y with Z forced
                    // to 0.0, a message for the terrain surface, and the full point.
                    writer.WriteLine("PUNTO@@(" + Math.Round(badPoint.X, 2).ToString() + "," + Math.Round(badPoint.Y, 2).ToString() + ",0.0)@@Punto a Quota non definita sulla superficie del terreno@@" + badPoint.ToString());
                }
            }

            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...progetto", true, pointsBadFindedDesign.Count);
            iTry = 0;
            foreach (Point3d badPoint in pointsBadFindedDesign)
            {
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...progetto", false, iTry);

                // Same handling for the design surface, with its own message.
                if (!cPointsProjHt.Contains(badPoint))
                {
                    cTxtCurrPoint = Math.Round(badPoint.X, 2).ToString() + ", " + Math.Round(badPoint.Y, 2).ToString() + ", " + Math.Round(badPoint.Z, 2).ToString();
                    cPointsProjHt.Add(badPoint, -9999);
                    writer.WriteLine("PUNTO@@(" + Math.Round(badPoint.X, 2).ToString() + "," + Math.Round(badPoint.Y, 2).ToString() + ",0.0)@@Punto a Quota non definita sulla superficie di progetto@@" + badPoint.ToString());
                }
            }



            // bordi
            Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...contorno", true, cPointsBorder.Count);
            iTry = 0;
            dQuota = 0;
            // Border points are searched over the whole face lists, not a cell group. Unlike grid
            // points, a -9999 result is stored and also added to the point lists for drawing.
            foreach (Point3d p in cPointsBorder)
            {
                Program.ProgressBarChanged(ZenriTra.Properties.AnpCustomResource.msgReadPointsInProgr + "...contorno " + iTry.ToString() + "/" + cPointsBorder.Count.ToString(), false, iTry);

                if (!cPointsModelHt.Contains(p))
                {
                    dQuota = AnpFacesMng.FindElevation(cFacesModelList, p);
                    cPointsModelHt.Add(p, dQuota);
                    cModelPointsZ.Add(new Point3d(p.X, p.Y, dQuota));
                }
                if (!cPointsProjHt.Contains(p))
                {
                    if (bIsHorizontal)
                        dQuota = dQuotaHoriz;
                    else
                        dQuota = AnpFacesMng.FindElevation(cFacesProjList, p);
                    cPointsProjHt.Add(p, dQuota);
                    cDesingPointsZ.Add(new Point3d(p.X, p.Y, dQuota));
                }
            }


            Matrix3d currWCS2DCS;
            Matrix3d currDCS2WCS;

            ObjectId idLayerCurr;
            // The WCS-to-display matrix of the current viewport is passed to the point drawing
            // below.
            AnpUtil.GetViewPortMatrix(out currWCS2DCS, out currDCS2WCS);

            // The same out variable receives both layer ids and neither is read afterwards; the
            // layers are only needed as targets by name.
            AnpLayerMng.Create("AN_POINTS_HASH_MODEL", out idLayerCurr);
            AnpLayerMng.Create("AN_POINTS_HASH_PROJECT", out idLayerCurr);

            // Draws the model and project points that received an elevation on their own layers,
            // so the two sets can be told apart in the drawing.
            AnpPointsMng.DrawPoints(cModelPointsZ, "AN_POINTS_HASH_MODEL", currWCS2DCS);
            AnpPointsMng.DrawPoints(cDesingPointsZ, "AN_POINTS_HASH_PROJECT", currWCS2DCS);

        }

        #endregion // end GetTerrainQuota


    }// end class
}// end namespace
