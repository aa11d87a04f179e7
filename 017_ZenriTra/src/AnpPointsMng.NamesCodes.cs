/*
 * Matches drawing entities to survey points by horizontal distance, reads point lists from drawing
 * object ids, and fills in each point's comment from a code table. Each matcher walks the points
 * in an outer loop and the candidate entities of one layer in an inner loop. It keeps the nearest
 * candidate, and writes to the point only when that distance is within a limit. Points with no
 * position or elevation match get a small circle on a dedicated layer. The reading methods turn
 * exploded lidar blocks and ordinary point ids into AnpPoint objects, then call ReplaceCodes and
 * sort by Name. The "Transaction" variants repeat the same steps through the transaction-based
 * helpers.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Cerca il nome nel punto
        /// </summary>
        /// <param name="csLayerNames"></param>
        /// <param name="csLayerCodes"></param>
        /// <param name="cPoints"></param>
        private void SetNameAndCommAtPoints(string csLayerNames, string csLayerCodes, ref List<AnpPoint> cPoints)
        {
            // The plane through the origin with a Z normal is used with Convert2d, so every
            // distance in this method is measured in plan, in the XY plane, and elevations are
            // ignored.
            Vector3d planeNormal = new Vector3d(0.0, 0.0, 1.0);
            Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), planeNormal);
            List<DBObject> objPoints;

            if (!string.IsNullOrEmpty(csLayerNames))
            {
                // Names come from both single-line and multiline texts on the names layer. The
                // same objPoints list is scanned again for every point below.
                AnpLayerMng.GetEntitiesArrayFromLayer(csLayerNames, "TEXT,MTEXT", out objPoints);

                List<AnpPoint> textsList = new List<AnpPoint>();
                foreach (DBObject obj in objPoints)
                {
                    string txt = "";
                    Point3d pos;
                    if (obj is DBText)
                    {
                        DBText dbText = obj as DBText;
                        txt = dbText.TextString;
                        pos = dbText.Position;
                        AnpPoint cPoint = new AnpPoint(txt, pos, AnpPointType.MODELPOINT);
                        textsList.Add(cPoint);
                    }

                    else if (obj is MText)
                    {
                        MText mText = obj as MText;
                        // For MText the plain Text property is read rather than the formatted
                        // contents, so the name assigned is the displayed string.
                        txt = mText.Text;
                        pos = mText.Location;
                        AnpPoint cPoint = new AnpPoint(txt, pos, AnpPointType.MODELPOINT);
                        textsList.Add(cPoint);
                    }
                }

                for (int i = 0; i < cPoints.Count; i++)
                {
                    // 9999 marks "no candidate yet". Because the acceptance limit below is 20, a
                    // point with no usable text keeps minDist at 9999 and its Name is left
                    // untouched.
                    double minDist = 9999;
                    Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                    string csPtAppo = "";

                    foreach (DBObject obj in objPoints)
                    {
                        string txt = "";
                        Point3d pos;
                        Extents3d textExtents;
                        if (obj is DBText)
                        {
                            DBText dbText = obj as DBText;
                            txt = dbText.TextString;
                            pos = dbText.Position;
                            try { textExtents = dbText.GeometricExtents; } catch { continue; }
                        }

                        else if (obj is MText)
                        {
                            MText mText = obj as MText;
                            txt = mText.Text;
                            pos = mText.Location;
                            try { textExtents = mText.GeometricExtents; } catch { continue; }
                        }
                        else continue;

                        // GeometricExtents can throw on some texts; such a text is skipped above,
                        // and the empty catch skips any other failure and goes on to the next one.
                        try
                        {
                            if (string.IsNullOrEmpty(txt)) continue;

                            // Min plus the absolute difference gives the larger coordinate, so
                            // pApp2 is the maximum corner of the text extents. Example: extents X
                            // from 10 to 14 give 10 + 4 = 14.
                            double metaLarghezza = Math.Min(textExtents.MinPoint.X, textExtents.MaxPoint.X) + Math.Abs(textExtents.MinPoint.X - textExtents.MaxPoint.X);
                            double metaAltezza = Math.Min(textExtents.MinPoint.Y, textExtents.MaxPoint.Y) + Math.Abs(textExtents.MinPoint.Y - textExtents.MaxPoint.Y);
                            Point2d pApp2 = new Point2d(metaLarghezza, metaAltezza);
                            double distMinima = pApp2.GetDistanceTo(pAppo);
                            double dist = pos.Convert2d(plane).GetDistanceTo(pAppo);
                            // A text qualifies if either its insertion point or its extents corner
                            // is closer than the best so far, and its score is the smaller of the
                            // two. Example: a point at (0,0), an insertion at (3,4) and a corner
                            // at (6,8) give distances 5 and 10, so the score is 5. Ties keep the
                            // earlier text because the test is strict.
                            if (distMinima < minDist || dist < minDist)
                            {
                                minDist = Math.Min(distMinima, dist);
                                csPtAppo = txt;
                            }
                        }
                        catch
                        {

                        }
                    }

                    // The nearest text is accepted only within 20 drawing units. With the example
                    // score of 5, the name is set; with a score of 25, the point keeps its
                    // previous Name.
                    if (minDist <= 20) cPoints[i].Name = csPtAppo;
                }
            }

            if (!string.IsNullOrEmpty(csLayerCodes))
            {
                // Codes are read only from single-line TEXT entities. The loop below treats every
                // returned object as DBText.
                AnpLayerMng.GetEntitiesArrayFromLayer(csLayerCodes, "TEXT", out objPoints);
                for (int i = 0; i < cPoints.Count; i++)
                {
                    double minDist = 9999;
                    Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                    string csPtAppo = "";
                    foreach (DBText obj in objPoints)
                    {
                        double dist = obj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            csPtAppo = obj.TextString;
                        }
                    }

                    // Codes must lie within 2 units of the point, which is a much tighter limit
                    // than the 20 used for names. The same string goes into both Codice and
                    // Commento, and ReplaceCodes can later overwrite Commento with a description
                    // from the code table.
                    if (minDist <= 2)
                    {
                        cPoints[i].Codice = csPtAppo;
                        cPoints[i].Commento = csPtAppo;
                    }
                }
            }
        }

        /// <summary>
        /// Cerca il nome nel punto
        /// </summary>
        /// <param name="csLayerNames"></param>
        /// <param name="csLayerCodes"></param>
        /// <param name="cPoints"></param>
        private void SetNameAndCommAtPointsTransaction(string csLayerNames, string csLayerCodes, ref List<AnpPoint> cPoints)
        {
            // Same matching as SetNameAndCommAtPoints, with the same 20 and 2 unit limits. The
            // only difference is that the entities are collected through the transaction-based
            // layer query.
            Vector3d planeNormal = new Vector3d(0.0, 0.0, 1.0);
            Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), planeNormal);
            List<DBObject> objPoints;

            //testi da layer
            if (!string.IsNullOrEmpty(csLayerNames))
            {
                // The entities come from the transaction-based query, so they are read within
                // whatever transaction that helper uses, rather than the one in the
                // non-transaction version.
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerNames, "TEXT,MTEXT", out objPoints);

                List<AnpPoint> textsList = new List<AnpPoint>();
                foreach (DBObject obj in objPoints)
                {
                    string txt = "";
                    Point3d pos;
                    if (obj is DBText)
                    {
                        DBText dbText = obj as DBText;
                        txt = dbText.TextString;
                        pos = dbText.Position;
                        AnpPoint cPoint = new AnpPoint(txt, pos, AnpPointType.MODELPOINT);
                        textsList.Add(cPoint);
                    }

                    else if (obj is MText)
                    {
                        MText mText = obj as MText;
                        txt = mText.Text;
                        pos = mText.Location;
                        AnpPoint cPoint = new AnpPoint(txt, pos, AnpPointType.MODELPOINT);
                        textsList.Add(cPoint);
                    }
                }

                //ciclo sui punti
                for (int i = 0; i < cPoints.Count; i++)
                {
                    double minDist = 9999;
                    Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                    string csPtAppo = "";

                    //ciclo su tutti i testi nel layer
                    foreach (DBObject obj in objPoints)
                    {
                        string txt = "";
                        Point3d pos;
                        Extents3d textExtents;
                        if (obj is DBText)
                        {
                            DBText dbText = obj as DBText;
                            txt = dbText.TextString;
                            pos = dbText.Position;
                            try { textExtents = dbText.GeometricExtents; } catch { continue; }
                        }

                        else if (obj is MText)
                        {
                            MText mText = obj as MText;
                            txt = mText.Text;
                            pos = mText.Location;
                            try { textExtents = mText.GeometricExtents; } catch { continue; }
                        }
                        else continue;

                        try
                        {
                            if (string.IsNullOrEmpty(txt)) continue;

                            double metaLarghezza = Math.Min(textExtents.MinPoint.X, textExtents.MaxPoint.X) + Math.Abs(textExtents.MinPoint.X - textExtents.MaxPoint.X);
                            double metaAltezza = Math.Min(textExtents.MinPoint.Y, textExtents.MaxPoint.Y) + Math.Abs(textExtents.MinPoint.Y - textExtents.MaxPoint.Y);
                            Point2d pApp2 = new Point2d(metaLarghezza, metaAltezza);
                            double distMinima = pApp2.GetDistanceTo(pAppo);
                            double dist = pos.Convert2d(plane).GetDistanceTo(pAppo);
                            if (distMinima < minDist || dist < minDist)
                            {
                                minDist = Math.Min(distMinima, dist);
                                csPtAppo = txt;
                            }
                        }
                        catch
                        {

                        }
                    }

                    // Accepted only within 20 units, as in the non-transaction version; otherwise
                    // the Name stays unchanged.
                    if (minDist <= 20) cPoints[i].Name = csPtAppo;
                }
            }

            //testi dei codici
            if (!string.IsNullOrEmpty(csLayerCodes))
            {
                // Code texts, like names, are gathered through the transaction-based query; only
                // TEXT entities are requested.
                AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerCodes, "TEXT", out objPoints);
                for (int i = 0; i < cPoints.Count; i++)
                {
                    double minDist = 9999;
                    Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                    string csPtAppo = "";
                    foreach (DBText obj in objPoints)
                    {
                        double dist = obj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                        if (dist < minDist)
                        {
                            minDist = dist;
                            csPtAppo = obj.TextString;
                        }
                    }

                    if (minDist <= 2)
                    {
                        cPoints[i].Codice = csPtAppo;
                        cPoints[i].Commento = csPtAppo;
                    }
                }
            }
        }

        /// <summary>
        /// Cerca la posizione nel punto
        /// </summary>
        /// <param name="csLayerPoints"></param>
        /// <param name="dDistPointsMax"></param>
        /// <param name="cPoints"></param>
        public void GetPointsPosition(string csLayerPoints, double dDistPointsMax, ref List<AnpPoint> cPoints)
        {
            // Points that find no marker are flagged on this layer, which is created with colour
            // index 1 so that they stand out in the drawing.
            string csLayerOut = "ANP_GRUPPO_PUNTI_NOPOINT";
            Color cColor = Color.FromColorIndex(ColorMethod.ByLayer, 1);
            ObjectId idLayout;
            AnpLayerMng.Create(csLayerOut, true, cColor, false, out idLayout);
            Vector3d planeNormal = new Vector3d(0.0, 0.0, 1.0);
            Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), planeNormal);
            List<DBObject> objPoints;

            // Markers may be point entities or block inserts. Anything that is not a DBPoint is
            // handled as a BlockReference, and its insertion position is used.
            AnpLayerMng.GetEntitiesArrayFromLayer(csLayerPoints, "POINT,INSERT", out objPoints);

            for (int i = 0; i < cPoints.Count; i++)
            {
                double minDist = 9999;
                Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                double xPt = 0;
                double yPt = 0;
                foreach (DBObject cObj in objPoints)
                {
                    double dist = 0;
                    Point3d point = Point3d.Origin;
                    if (cObj is DBPoint)
                    {
                        DBPoint obj = cObj as DBPoint;
                        dist = obj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                        point = obj.Position;
                    }
                    else
                    {
                        BlockReference obj = cObj as BlockReference;
                        dist = obj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                        point = obj.Position;
                    }

                    // Only markers within dDistPointsMax are considered, and the nearest of them
                    // gets the smallest score. Example: with a radius of 5, markers at 1
                    // and 4 score 1 and 4, and the marker at 1 wins.
                    if (dist <= dDistPointsMax)
                    {
                        if (dist < minDist)
                        {
                            minDist = dist;
                            xPt = point.X;
                            yPt = point.Y;
                        }
                    }
                }

                // A point with a marker inside the radius takes the marker's X and Y. Otherwise a
                // circle of radius 0.7 is drawn at its current position on the flag layer, and the
                // point is left as it was.
                if (minDist <= dDistPointsMax)
                {
                    // Only the plan position is snapped; the point's own Z is kept so that a
                    // previously assigned elevation survives.
                    cPoints[i].Point = new Point3d(xPt, yPt, cPoints[i].Point.Z);
                }
                else AnpPromptMng.DrawCircle(cPoints[i].Point, 0.7, csLayerOut);
            }
        }
        /// <summary>
        /// Cerca la posizione quota del punto
        /// </summary>
        /// <param name="csLayerQuote"></param>
        /// <param name="dDistPointsMax"></param>
        /// <param name="cPoints"></param>
        public void GetPointsQuote(string csLayerQuote, double dDistPointsMax, ref List<AnpPoint> cPoints)
        {
            // Points without an elevation text are flagged on a separate layer from the one used
            // for missing position markers.
            string csLayerOut = "ANP_GRUPPO_PUNTI_NOQUOTA";
            Color cColor = Color.FromColorIndex(ColorMethod.ByLayer, 1);
            ObjectId idLayout;
            AnpLayerMng.Create(csLayerOut, true, cColor, false, out idLayout);
            Vector3d planeNormal = new Vector3d(0.0, 0.0, 1.0);
            Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), planeNormal);
            List<DBObject> objPoints;

            // Elevation values are read from single-line TEXT entities only, and each text string
            // is converted to a number.
            AnpLayerMng.GetEntitiesArrayFromLayer(csLayerQuote, "TEXT", out objPoints);

            for (int i = 0; i < cPoints.Count; i++)
            {
                double minDist = 9999;
                Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                double dblQuota = 0;
                foreach (DBText cObj in objPoints)
                {
                    double dist = cObj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                    // Elevation texts use the same scoring as GetPointsPosition, so the
                    // nearest text within the radius supplies the elevation.
                    if (dist <= dDistPointsMax)
                    {
                        if (dist < minDist)
                        {
                            minDist = dist;
                            // The conversion runs only when a text becomes the new nearest
                            // candidate, so only the winning text's value is used.
                            dblQuota = AnpCommon.ConvertToDouble(cObj.TextString);
                        }
                    }
                }

                if (minDist <= dDistPointsMax)
                {
                    // X and Y stay as they are and only Z is replaced. Example: point (100,200,0)
                    // with the nearest text "12.5" becomes (100,200,12.5).
                    cPoints[i].Point = new Point3d(cPoints[i].Point.X, cPoints[i].Point.Y, dblQuota);
                }
                else AnpPromptMng.DrawCircle(cPoints[i].Point, 0.7, csLayerOut);
            }
        }

        /// <summary>
        /// Cerca la posizione quota del punto
        /// </summary>
        /// <param name="csLayerQuote"></param>
        /// <param name="dDistPointsMax"></param>
        /// <param name="cPoints"></param>
        public void GetPointsQuoteTransaction(string csLayerQuote, double dDistPointsMax, ref List<AnpPoint> cPoints)
        {
            // Same elevation lookup as GetPointsQuote, but the layer creation, the entity query
            // and the circle drawing all go through the transaction-based helpers.
            string csLayerOut = "ANP_GRUPPO_PUNTI_NOQUOTA";
            Color cColor = Color.FromColorIndex(ColorMethod.ByLayer, 1);
            ObjectId idLayout;
            // The flag layer is created through the transaction-based call so that it can be used
            // by the circle drawn below in the same way.
            AnpLayerMng.CreateTransaction(csLayerOut, true, cColor, false, out idLayout);
            Vector3d planeNormal = new Vector3d(0.0, 0.0, 1.0);
            Plane plane = new Plane(new Point3d(0.0, 0.0, 0.0), planeNormal);
            List<DBObject> objPoints;
            
            AnpLayerMng.GetEntitiesArrayFromLayerTransaction(csLayerQuote, "TEXT", out objPoints);
            
            for (int i = 0; i < cPoints.Count; i++)
            {
                double minDist = 9999;
                Point2d pAppo = cPoints[i].Point.Convert2d(plane);
                double dblQuota = 0;
                foreach (DBText cObj in objPoints)
                {
                    double dist = cObj.Position.Convert2d(plane).GetDistanceTo(pAppo);
                    if (dist <= dDistPointsMax)
                    {
                        if (dist < minDist)
                        {
                            minDist = dist;
                            dblQuota = AnpCommon.ConvertToDouble(cObj.TextString);
                        }
                    }
                }

                if (minDist <= dDistPointsMax)
                {
                    cPoints[i].Point = new Point3d(cPoints[i].Point.X, cPoints[i].Point.Y, dblQuota);
                }
                else
                {
                    ObjectId idAppo;
                    // The transaction-based circle call also returns the new circle's id. That id
                    // is not needed here.
                    AnpPromptMng.DrawCircleTransaction(cPoints[i].Point, 0.7, csLayerOut, out idAppo);
                }
            }
        }

        /// <summary>
        /// Reorders the list so that points with numeric names come first, followed by the rest
        /// sorted by Name. The caller's reference is replaced by a new list. An empty list is
        /// returned unchanged.
        /// </summary>
        public void OrderPoints(ref List<AnpPoint> cPointsList)
        {
            if (cPointsList.Count == 0) return;

            List<AnpPoint> cPointsNotNumber = new List<AnpPoint>();
            List<AnpPoint> cPointsNumber = new List<AnpPoint>();

            for (int i = 0; i < cPointsList.Count; i++)
            {
                AnpPoint cPt = cPointsList[i];
                double dNameValue;
                // A name that converts to a number sets NumPoint to the value truncated toward
                // zero. Example: "12.7" gives 12, and "A12" goes to the non-numeric group.
                if (AnpCommon.ConvertToDouble(cPt.Name, out dNameValue))
                {
                    cPt.NumPoint = (int)dNameValue;
                    cPointsNumber.Add(cPt);
                }
                else
                {
                    cPointsNotNumber.Add(cPt);
                }
            }

            // The numeric points are sorted by this sorter, and its Output list then replaces
            // cPointsNumber.
            RensavikQuickSortAnpPoints ord1 = new RensavikQuickSortAnpPoints(cPointsNumber);

            ord1.Sort();
            cPointsNumber = ord1.Output;
            // Non-numeric names use string.CompareTo, a culture-aware comparison, so their order
            // follows the current culture's collation.
            cPointsNotNumber.Sort((cNum1, cNum2) => cNum1.Name.CompareTo(cNum2.Name));

            // The result is rebuilt as numeric points followed by non-numeric ones, and assigned
            // back through the ref parameter.
            cPointsList = new List<AnpPoint>();
            cPointsList.AddRange(cPointsNumber);
            cPointsList.AddRange(cPointsNotNumber);

            // AddRange has already copied the elements into the new list, so clearing the two work
            // lists does not empty the result.
            cPointsNumber.Clear();
            cPointsNotNumber.Clear();
        }

        /// <summary>
        /// Unisce due gruppi per allineamento
        /// </summary>
        /// <param name="cGrPoints1"></param>
        /// <param name="cGrPoints2"></param>
        public void UnionGroupPoints(AnpGroupPoints cGrPoints1, AnpGroupPoints cGrPoints2)
        {
        }

        /// <summary>
        /// Disegna i codici per ogni punto
        /// </summary>
        /// <param name="cGrPoints"></param>
        /// <param name="cPointsList"></param>
        public void DrawCodesBlocks(AnpGroupPoints cGrPoints, List<AnpPoint> cPointsList)
        {
            double dTextScale = 1;
            int iRes = AnpPromptMng.GetValue(1.0, out dTextScale, AnpCustomResource.msgInsertScale);
            // A positive result from the prompt ends the method before any layer is created or
            // cleared. Otherwise dTextScale holds the entered value, with 1.0 passed as the
            // default.
            if (iRes > 0) return;

            // Each group gets its own codes layer, named from the points layer, the group name in
            // upper case and "_CODES". Example: group "nord" gives LayerPunti + "_NORD_CODES".
            string csLayerOut = AnpCommon.LayerPunti + "_" + cGrPoints.Name.ToUpper() + "_CODES";
            ObjectId idLayout;
            AnpLayerMng.Create(csLayerOut, true, null, false, out idLayout);
            // The layer is cleared before drawing, so running the command again replaces the
            // previous blocks instead of adding to them.
            AnpLayerMng.Clear(csLayerOut, true);
            ObjectId idOut;
            List<ObjectId> outIdsList;
            foreach (AnpPoint cP in cPointsList)
            {
                // Only points whose code has a block name are drawn. Points with no code object,
                // as after a split-code match in FindAndSetComment, are skipped.
                if (cP.Code != null && !string.IsNullOrEmpty(cP.Code.DwgBlockName))
                {
                    string csPath = cP.Code.GetFileDwgPath();

                    if (File.Exists(csPath))
                    {
                        // The block goes at the point's X and Y with Z set to 0, and only when its
                        // DWG file exists on disk. The entered value is passed as the scale
                        // argument.
                        AnpBlockMng.InsertBlk(new Point3d(cP.Point.X, cP.Point.Y, 0),
                            cP.Code.DwgBlockName, csPath, csLayerOut, 0, dTextScale, false, out idOut, out outIdsList);
                    } 
                }
            }
        }

        /// <summary>
        /// Aggiorna i codici i punti leggendo la tabella associata al gruppo
        /// </summary>
        /// <param name="cPointsList"></param>
        public void ReplaceCodes(ref List<AnpPoint> cPointsList)
        {
            // Lists of 100000 points or more are returned untouched, so their comments are not
            // reset or looked up.
            if (cPointsList.Count >= 100000) return;

            string csGroup = Settings.Default.g_csGruppoCodici;
            Hashtable filesInGroup = new Hashtable();
            List<AnpCode> cCodesList = new List<AnpCode>();

            // Both collections are passed by ref, so the fallback read with an empty group name
            // below adds to the same hashtable and code list.
            AnpCodesMng.ReadCodesFromXML(csGroup, ref filesInGroup, ref cCodesList);
            if (!filesInGroup.ContainsKey(csGroup))
            {
                //Se non l'ho trovata, cerco con il gruppo vuoto.
                AnpCodesMng.ReadCodesFromXML("", ref filesInGroup, ref cCodesList);
            }


            // With no codes loaded, the method returns before the loop, so Commento is not reset
            // to Codice in that case.
            if (cCodesList.Count == 0) return;

            for (int i = 0; i < cPointsList.Count; i++)
            {
                AnpPoint cP = cPointsList[i];
                string csCode = cP.Codice;
                // Commento starts as the raw code. It keeps that value when the lookup below finds
                // nothing, or when the code is empty.
                cP.Commento = csCode;
                if (!string.IsNullOrEmpty(csCode))
                {
                    FindAndSetComment(csCode, cCodesList, ref cP);
                }
            }
        }

        //Cerca il codice e ne assegna i parametri al punto
        private void FindAndSetComment(string csCode, List<AnpCode> cCodesList, ref AnpPoint cP)
        {
            // An exact match sets both Commento and Code. Codes of length 4, 6 or 8 that have no
            // exact match are split into two-character tokens, and the descriptions of the tokens
            // are joined with spaces. Any other length, or any token that is not found, leaves
            // Commento as it was.
            AnpCode cCodeOut;
            //provo con il completo
            if (FindCode(csCode, cCodesList, out cCodeOut))
            {
                cP.Commento = cCodeOut.Description;
                cP.Code = cCodeOut;
            }
            else
            {
                string csDesc;
                //provo coppie T1+T2
                if (csCode.Length == 4)
                {
                    // The first token takes the first matching table entry. The later tokens pass
                    // false and so take the last matching entry. Example: "AB12" with "AB" =
                    // "Wall" and "12" = "Corner" gives "Wall Corner".
                    if (FindCode(csCode.Substring(0,2), cCodesList, out cCodeOut))
                    {
                        csDesc = cCodeOut.Description;
                        // Only Commento is set for split codes. cP.Code is not assigned, so
                        // DrawCodesBlocks draws no block for these points.
                        if (FindCode(csCode.Substring(2,2), cCodesList, out cCodeOut, false))
                        {
                            cP.Commento = csDesc + " " + cCodeOut.Description;
                        }
                    }
                }
                //provo terne T1+T2+T3
                else if (csCode.Length == 6)
                {
                    // Three tokens, each two characters long. All three must be found before
                    // Commento changes.
                    if (FindCode(csCode.Substring(0,2), cCodesList, out cCodeOut))
                    {
                        csDesc = cCodeOut.Description;
                        if (FindCode(csCode.Substring(2,2), cCodesList, out cCodeOut, false))
                        {
                            string csDesc2 = cCodeOut.Description;
                            if (FindCode(csCode.Substring(4,2), cCodesList, out cCodeOut, false))
                            {
                                cP.Commento = csDesc + " " + csDesc2 + " " + cCodeOut.Description;
                            }
                        }
                    }
                }
                //provo quaterne T1+T2+T3+T4
                else if (csCode.Length == 8)
                {
                    // Four tokens, each two characters long, follow the same rule: one missing
                    // token leaves Commento unchanged.
                    if (FindCode(csCode.Substring(0, 2), cCodesList, out cCodeOut))
                    {
                        csDesc = cCodeOut.Description;
                        if (FindCode(csCode.Substring(2, 2), cCodesList, out cCodeOut, false))
                        {
                            string csDesc2 = cCodeOut.Description;
                            if (FindCode(csCode.Substring(4, 2), cCodesList, out cCodeOut, false))
                            {
                                string csDesc3 = cCodeOut.Description;
                                if (FindCode(csCode.Substring(6, 2), cCodesList, out cCodeOut, false))
                                {
                                    cP.Commento = csDesc + " " + csDesc2 + " " + csDesc3 + " " + cCodeOut.Description;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Compares names with ==, an ordinal and case-sensitive comparison. With bIsFirst true it
        /// returns the first match at once; with false it scans the whole list and cCodeOut ends as
        /// the last match. cCodeOut is null when nothing matches.
        /// </summary>
        private bool FindCode(string csCode, List<AnpCode> cCodesList, out AnpCode cCodeOut, bool bIsFirst = true)
        {
            cCodeOut = null;
            bool bRes = false;

            foreach (AnpCode code in cCodesList)
            {
                if (code.Name == csCode)
                {
                    cCodeOut = code;
                    if (bIsFirst)
                    {
                        return true;
                    }
                    bRes = true;
                }
            }
            return bRes;
        }
        /// <summary>
        /// Aggiorna il codice del punto leggendo la tabella associata al gruppo
        /// </summary>
        /// <param name="cPoint"></param>
        public void ReplaceCode(ref AnpPoint cPoint)
        {
            // Loads the code table in the same way as ReplaceCodes, with the same fallback to the
            // empty group. Unlike ReplaceCodes, it has no size limit and does not reset Commento
            // first.
            string csGroup = Settings.Default.g_csGruppoCodici;
            Hashtable filesInGroup = new Hashtable();
            List<AnpCode> cCodesList = new List<AnpCode>();

            AnpCodesMng.ReadCodesFromXML(csGroup, ref filesInGroup, ref cCodesList);
            if (!filesInGroup.ContainsKey(csGroup))
            {
                //Se non l'ho trovata, cerco con il gruppo vuoto.
                AnpCodesMng.ReadCodesFromXML("", ref filesInGroup, ref cCodesList);
            }

            // With no codes loaded the point is left unchanged.
            if (cCodesList.Count == 0) return;

            // An exact match or a split match updates the point, in the same way as
            // FindAndSetComment does in ReplaceCodes.
            FindAndSetComment(cPoint.Codice, cCodesList, ref cPoint);
        }

        /// <summary>
        /// Raccoglie i punti dal gruppo
        /// </summary>
        /// <param name="cGrPoints"></param>
        /// <returns></returns>
        public List<AnpPoint> GetPointsFromLayer(ref AnpGroupPoints cGrPoints)
        {
            List <AnpPoint > cPointsList;
            // Points are loaded from the layer named after the group only when the group has none
            // yet. The loaded group is then registered in the document database's group list.
            if (cGrPoints.Points == null || cGrPoints.Points.Count == 0)
            {
                GetPointsFromLayer(cGrPoints.Name, out cPointsList);
                cGrPoints.Points = cPointsList;
                AnpDocDatabase cAnpDocDatabase = Program.AnpDocument.Database;
                cAnpDocDatabase.GroupPointsList.Add(cGrPoints);
            }
            // The returned list is the group's own Points instance, so changes made by the caller
            // also change the group.
            cPointsList = cGrPoints.Points;
            return cPointsList;
        }

        /// <summary>
        /// Estrae i punti dagli Id Specificati
        /// per ogni punto estrae le coordinate i colori + eventuali XData se presenti 
        /// (numero, codice, commento) letti da XRecord
        /// </summary>
        /// <param name="csGroupName"></param>
        /// <param name="cObjIdsList"></param>
        /// <param name="cPointsList"></param>
        /// <returns></returns>
        public bool GetPointsTr(string csGroupName, List<ObjectId> cObjIdsList, out List<AnpPoint> cPointsList, bool bShowProgresbar = true)
        {
            cPointsList = new List<AnpPoint>();
            if (bShowProgresbar)
            {
                // The progress bar is created and sized to the id count only when requested. The
                // cancel check below reads Program.AnpProgressBar in either case.
                Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgLetturaPunti, AnpCustomResource.msgLetturaPunti, true, 1, 1);
                Program.AnpProgressBar.Show(Program.MainPalette);
                Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, true, cObjIdsList.Count);
            }

            bool bEraseComplete = true;
            // For 100000 ids or more, false is passed on to GetPointTr as its last argument. The
            // same limit makes ReplaceCodes skip its work.
            if (cObjIdsList.Count >= 100000)
            {
                bEraseComplete = false;
            }

            AnpDocDatabase cDatabase = Program.AnpDocument.Database;
            int i = 0;
            int iCount = cObjIdsList.Count;
            foreach (ObjectId objId in cObjIdsList)
            {
                try
                {
                    if (bShowProgresbar)
                    {
                        // The counter advances only while the progress bar is shown.
                        Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, false, i++);
                    }
                    // Cancelling closes the bar and returns false. The points read up to that
                    // moment remain in cPointsList.
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        Program.AnpProgressBar.Close();
                        return false;
                    }

                    string appoRes;
                    // Blocks marked with the ISLIDAR XData value "1" are exploded, and each point
                    // inside becomes an AnpPoint. All other ids are read by GetPointTr.
                    if (cDatabase.GetXDataTransaction(objId, AnpCommon.AppXDataName, "ANP_BLOCK_ISLIDAR", out appoRes) && appoRes == "1")
                    {
                        DBObject cAppo;
                        AnpPromptMng.GetEntityByIdTr(objId, out cAppo);
                        DBObjectCollection cBlobjectsNew = new DBObjectCollection();
                        ((cAppo as BlockReference) as Entity).Explode(cBlobjectsNew);
                        foreach (DBObject obj in cBlobjectsNew)
                        {
                            if (obj is DBPoint)
                            {
                                DBPoint cDbPt = obj as DBPoint;
                                if (cDbPt != null)
                                {
                                    AnpPoint cPoint = new AnpPoint();
                                    // Points taken from an exploded block carry ObjectId.Null,
                                    // because the objects that Explode returns are not in the
                                    // database. Point and PointLocal both get the raw position.
                                    cPoint.ObjectId = ObjectId.Null;
                                    cPoint.ColorIndex = (short)cDbPt.ColorIndex;
                                    cPoint.Point = cDbPt.Position;
                                    cPoint.PointLocal = cDbPt.Position;
                                    cPoint.GroupName = csGroupName;
                                    cPointsList.Add(cPoint);
                                }
                            }
                        }
                        // The exploded objects are only needed here, so the collection is disposed
                        // before moving on to the next id.
                        cBlobjectsNew.Dispose();
                        continue;
                    }


                    // Any exception for one id is swallowed by the empty catch, so a single
                    // unreadable entity does not stop reading the rest.
                    GetPointTr(objId, csGroupName, ref cPointsList, bEraseComplete);
                }
                catch
                {
                }
            }

            // Every comment is reset to the point's code before the lookup, so the reset also
            // happens when ReplaceCodes returns early.
            for (i = 0; i < cPointsList.Count; i++)
            {
                AnpPoint cP = cPointsList[i];
                string csCode = cP.Codice;
                cP.Commento = csCode;
            }

            // The code descriptions are applied before sorting, and the points are then ordered by
            // Name with a culture-aware string comparison.
            ReplaceCodes(ref cPointsList);
            cPointsList.Sort((cP1, cP2) => cP1.Name.CompareTo(cP2.Name));
            Program.AnpProgressBar.Close();
            // true means that every id was visited without cancellation. It does not mean that
            // every id produced a point.
            return true;
        }


        /// <summary>
        /// Estrae i punti dagli Id Specificati
        /// per ogni punto estrae le coordinate i colori + eventuali XData se presenti 
        /// (numero, codice, commento) letti da XData
        /// </summary>
        /// <param name="csGroupName"></param>
        /// <param name="cObjIdsList"></param>
        /// <param name="cPointsList"></param>
        /// <returns></returns>
        public bool GetPoints(string csGroupName, List<ObjectId> cObjIdsList, out List<AnpPoint> cPointsList, bool bShowProgresbar = true)
        {
            // Same flow as GetPointsTr, but it uses the non-transaction XData, entity and point
            // readers, and it has no comment reset before ReplaceCodes.
            cPointsList = new List<AnpPoint>();
            if (bShowProgresbar)
            {
                Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgLetturaPunti, AnpCustomResource.msgLetturaPunti, true, 1, 1);
                Program.AnpProgressBar.Show(Program.MainPalette);
                Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, true, cObjIdsList.Count);
            }

            bool bEraseComplete = true;
            if (cObjIdsList.Count >= 100000)
            {
                bEraseComplete = false;
            }

            AnpDocDatabase cDatabase = Program.AnpDocument.Database;
            int i = 0;
            int iCount = cObjIdsList.Count;
            foreach (ObjectId objId in cObjIdsList)
            {
                try
                {
                    if (bShowProgresbar)
                    {
                        Program.ProgressBarChanged(AnpCustomResource.msgLetturaPunti, false, i++);
                    }
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        Program.AnpProgressBar.Close();
                        return false;
                    }

                    string appoRes;
                    // The lidar marker is read with the non-transaction XData call. Matching
                    // blocks are exploded into points in the same way as in GetPointsTr.
                    if (cDatabase.GetXData(objId, AnpCommon.AppXDataName, "ANP_BLOCK_ISLIDAR", out appoRes) && appoRes == "1")
                    {
                        DBObject cAppo;
                        AnpPromptMng.GetEntityById(objId, out cAppo);
                        DBObjectCollection cBlobjectsNew = new DBObjectCollection();
                        ((cAppo as BlockReference) as Entity).Explode(cBlobjectsNew);
                        foreach (DBObject obj in cBlobjectsNew)
                        {
                            if (obj is DBPoint)
                            {
                                DBPoint cDbPt = obj as DBPoint;
                                if (cDbPt != null)
                                {
                                    AnpPoint cPoint = new AnpPoint();
                                    cPoint.ObjectId = ObjectId.Null;
                                    cPoint.ColorIndex = (short)cDbPt.ColorIndex;
                                    cPoint.Point = cDbPt.Position;
                                    cPoint.PointLocal = cDbPt.Position;
                                    cPoint.GroupName = csGroupName;
                                    cPointsList.Add(cPoint);
                                }
                            }
                        }
                        cBlobjectsNew.Dispose();
                        continue;
                    }


                    // Ordinary ids go to GetPoint, with the same size-based flag. Failures are
                    // swallowed one id at a time.
                    GetPoint(objId, csGroupName, ref cPointsList, bEraseComplete);
                }
                catch
                {
                }
            }

            // Here comments are reset only inside ReplaceCodes, so lists of 100000 or more points,
            // or a missing code table, leave Commento as GetPoint set it.
            ReplaceCodes(ref cPointsList);
            cPointsList.Sort((cP1, cP2) => cP1.Name.CompareTo(cP2.Name));
            Program.AnpProgressBar.Close();
            return true;
        }
    }
}
