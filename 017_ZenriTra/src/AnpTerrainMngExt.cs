/*
 * Builds a terrain levelling (spianamento) from a 3D polyline and a terrain model. The polyline is
 * resampled, and each point gets a target direction: away from the polygon, or into it in inverse
 * mode. Slope lines are then cast from each point at the given angles until they meet a terrain
 * face. Spianamento drives the whole process. It prepares the faces and angles, calls
 * CreateSpianamentoPoly3D to draw the slope lines and the outer border, and optionally calls
 * CreateSpianamentoProj to triangulate the levelled area and a surrounding surface into a model.
 * It then groups the created entities and stores the parameters as XData on the levelling object.
 * The progress bar opened in CreateSpianamentoPoly3D is closed by Spianamento, not by the method
 * that opens it.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Colors;
using System.Drawing;
using System.Collections.Generic;
using System.IO;
using System;
using ZenriTra.Class.AnpBase;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /******************************************************************/
        /* Per la creazione dello spianamento
        /******************************************************************/
        StreamWriter writer;

        /******************************************************************/
        public void CreateSpianamentoPoly3D(string csLayer, 
                                            List<Point3d> cPolyPoints, 
                                            List<AnpEntity> cFacesList,
                                            double dAngleS,
                                            double dAngleE,
                                            double dCampionamento, 
                                            bool bDrawLine,
                                            bool bDrawPolyline,
                                            ref List<AcadEntity> cEntitiesList,
                                            out List<Point3d> cPointsSpOut,
                                            out List<Point3d> cPointsSplit,
                                            string csDescrProgressBar,
                                            bool bIsInverse,
                                            out List<AnpLine> cLinesSb,
                                            List<AnpProgrAngle> cAnglesList,
                                            out ObjectId cPolyBorderId)
        {
            // All out parameters except cPointsSplit are set here, and cPointsSplit is set before
            // any return can happen. This way the early returns on a failed perpendicular still
            // leave the caller with empty lists and a null border id.
            cPointsSpOut = new List<Point3d>();
            cLinesSb = new List<AnpLine>();
            cPolyBorderId = ObjectId.Null;
            //1 - Suddividiamo la polyline in porzioni tramite il campionamento
            List<AnpPoint> pPoints;
            // A positive sampling step splits the polyline into extra points through
            // SplitPoly3DArray. A step of zero or less keeps only the original vertices, all
            // marked MODELPOINT. Spianamento forces zero in inverse mode.
            if (dCampionamento > 0)
                AnpPolylineMng.SplitPoly3DArray(dCampionamento, cPolyPoints, true, out pPoints);
            else
                AnpUtil.GetAnpPoints(cPolyPoints, AnpPointType.MODELPOINT, out pPoints);

            AnpUtil.GetPoints(pPoints, out cPointsSplit);

            //2 - se sono stati presi più profili, cerchiamo il profilo corrispondente al punto e 
            //    settiamo gli angoli interno ed esterno
            bool bHasMultiAngleProfile = false;
            // Per-point angles are assigned only when two or more profiles are given. With a null
            // list or a single profile, the fixed dAngleS/dAngleE apply to every point.
            if (cAnglesList != null && cAnglesList.Count > 1)
            {
                bHasMultiAngleProfile = true;
                List<Point3d> pPointsTmpLine = new List<Point3d>();
                for (int i = 0; i < pPoints.Count; i++)
                {
                    AnpPoint pPoint = pPoints[i];
                    pPointsTmpLine.Add(pPoint.Point);
                    // The progressive distance is the length without elevation from the first
                    // point to point i. It is recomputed from a growing list at every step, so
                    // this loop costs quadratic time in the number of points.
                    double dTmpProg = AnpPolylineMng.GetPolylineLengthNoElevation(pPointsTmpLine);
                    foreach (AnpProgrAngle cAnpProgrAngle in cAnglesList)
                    {
                        // Ranges are half-open, [ProgStart, ProgEnd), so a point exactly at one
                        // profile's end belongs to the next profile. The first matching range
                        // wins, and a point in no range keeps the angles it already carried.
                        if (dTmpProg >= cAnpProgrAngle.ProgStart && dTmpProg < cAnpProgrAngle.ProgEnd)
                        {
                            pPoint.AngleInf = cAnpProgrAngle.AngleInf;
                            pPoint.AngleSup = cAnpProgrAngle.AngleSup;
                            break;
                        }
                    }

                    // Writes the point back so the assigned angles persist in the list even if
                    // AnpPoint is a value type.
                    pPoints[i] = pPoint;
                }
            }

            //Inseriamo le linee costruttive
            List<Point3d> cLinesC = new List<Point3d>();
            List<Point3d> cLinesD = new List<Point3d>();
            List<bool> cHits = new List<bool>();
            // pPoints[0] is read unconditionally, so an empty point list throws here.
            Point3d dPrecP = pPoints[0].Point;
            for (int i = 0; i < pPoints.Count; i++)
            {
                Point3d p1, p2;
                Point3d cPoint = pPoints[i].Point;
                // The neighbours are the nearest MODELPOINT entries before and after i, wrapping
                // around the list. Sampled intermediate points therefore take their direction from
                // the original segment they lie on.
                Point3d cPointP = GetPrecModelPoint(pPoints, i).Point;
                Point3d cPointS = GetSuccModelPoint(pPoints, i).Point;

                // At original vertices the direction comes from the corner rather than from a
                // perpendicular. The neighbour on the longer arm is passed to GetLineExtention
                // with the shorter arm's length. Then the barycentre of the triangle (vertex,
                // next, previous) and its specular point with respect to the vertex become the two
                // ends of the construction line.
                if(pPoints[i].PointType == AnpPointType.MODELPOINT)
                {
                    Line cLineNext = new Line(cPoint, cPointS);
                    Line cLinePrec = new Line(cPoint, cPointP);
                    if (cLineNext.Length < cLinePrec.Length)
                    {
                        cPointP = AnpUtil.GetLineExtention(cPoint, cPointP, cLineNext.Length);
                    }
                    else
                    {
                        cPointS = AnpUtil.GetLineExtention(cPoint, cPointS, cLinePrec.Length);
                    }
                    Point3d cBary = AnpUtil.GetBaricentro(cPoint, cPointS, cPointP);
                    Point3d cBarySpec = AnpUtil.GetSpecularPoint(cPoint, cBary);

                    // A distance of 0.02 or less between the barycentre and its specular point
                    // means the corner gives almost no direction, as on a nearly straight run.
                    // Such vertices fall through to the perpendicular construction below.
                    if (cBary.DistanceTo(cBarySpec) > 0.02)
                    {
                        cLinesC.Add(cBary);
                        cLinesD.Add(cBarySpec);

                        // The hit flag decides which end becomes the target later. In normal mode
                        // it is true when the barycentre lies outside the polygon, so the target
                        // is the barycentre. In inverse mode it is true when the barycentre lies
                        // inside.
                        if (!bIsInverse)
                        {
                            if (AnpUtil.PointInPolygon(cBary, cPolyPoints))
                                cHits.Add(false);
                            else
                                cHits.Add(true);
                        }
                        else
                        {
                            if (AnpUtil.PointInPolygon(cBary, cPolyPoints))
                                cHits.Add(true);
                            else
                                cHits.Add(false);
                        }
                        // Skips the perpendicular path. Each of the two paths adds exactly one
                        // entry to cLinesC, cLinesD and cHits per point, keeping those three lists
                        // aligned with pPoints by index.
                        continue;
                    }
                }

                // The perpendicular through the point to the chord between its neighbours, with
                // length 100, becomes the construction line. The second call, with length 0.001,
                // overwrites p1 and p2 and is used only for the inside test.
                if (AnpUtil.GetPerpendicolare(cPointP, cPointS, cPoint, 100, out p1, out p2) == false)
                {
                    // On failure an error message is shown and the method returns before opening
                    // the progress bar or drawing anything.
                    AnpCommon.AnpMessageError(AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }
                cLinesC.Add(p1);
                cLinesD.Add(p2);
                if(AnpUtil.GetPerpendicolare(cPointP, cPointS, cPoint, 0.001, out p1, out p2) == false)
                {
                    AnpCommon.AnpMessageError(AnpCustomResource.msgErrCreazioneSpianamento);
                    return;
                }
                //verifichiamo se il punto medio è contenuto all'interno del poligono
                if(bIsInverse == false)
                {
                    // Normal mode: if the short p1 is inside, false keeps the target on the
                    // cLinesD (p2) side. If p2 is inside, true moves the target to the p1 side. If
                    // neither is inside, false is used.
                    if (AnpUtil.PointInPolygon(p1, cPolyPoints))
                        cHits.Add(false);
                    else if (AnpUtil.PointInPolygon(p2, cPolyPoints))
                        cHits.Add(true);
                    else
                        cHits.Add(false);
                }
                else
                {
                    // Inverse mode tests only p1: true targets the p1 side when p1 is inside, and
                    // otherwise the target stays on the p2 side.
                    if (AnpUtil.PointInPolygon(p1, cPolyPoints))
                        cHits.Add(true);
                    else
                        cHits.Add(false);
                }
            }

            // cSbLines receives every accepted slope line in point order. cSbLinesVertex
            // additionally receives those that start from MODELPOINT entries.
            List<AnpLine> cSbLines = new List<AnpLine>();
            List<AnpLine> cSbLinesVertex = new List<AnpLine>();
            //
            dAngleS = AnpUtil.GetRadianti(dAngleS);
            // From here on, both dAngleS (converted just above) and dAngleE are radians, as
            // GetLineSbancamento expects.
            dAngleE = AnpUtil.GetRadianti(dAngleE);

            //Inizializzo la progressBar
            Program.AnpProgressBar = new AnpProgressBar(csDescrProgressBar, csDescrProgressBar + " " + AnpCustomResource.msgInCorso, true, 2, pPoints.Count);
            // The bar is shown with the main palette as owner. It stays open when this method
            // returns and is closed in Spianamento.
            Program.AnpProgressBar.Show((System.Windows.Forms.IWin32Window)Program.MainPalette);
            Program.ProgressBarChanged(csDescrProgressBar, true, pPoints.Count);
            for (int i = 0; i < pPoints.Count; i++)
            {
                // The second counter advances once per point, ending at pPoints.Count.
                Program.ProgressBarChanged2(csDescrProgressBar + " " + AnpCustomResource.msgInCorso, false, i + 1);

                Point3d cTarget = cLinesD[i];
                // cHits holds one entry per point; with a false entry the target stays on the
                // cLinesD side.
                if (cHits.Count > i && cHits[i] == true)
                    cTarget = cLinesC[i];
                AnpPoint cPoint = pPoints[i];
                // Only MODELPOINT targets are passed through GetLineExtention with length 100.
                // Sampled points keep the length-100 perpendicular end chosen above.
                if (cPoint.PointType == AnpPointType.MODELPOINT)  //moltiplico per maggior precisione
                    cTarget = AnpUtil.GetLineExtention(cPoint.Point, cTarget, 100);
                //Se ci sono più sbancamenti sulla stessa poly ricaviamo gli angoli fissi 
                if(bHasMultiAngleProfile)
                {
                    // In multi-profile mode the fixed angles are replaced for each point: dAngleS
                    // takes AngleSup and dAngleE takes AngleInf, both converted from degrees.
                    dAngleS = AnpUtil.GetRadianti(cPoint.AngleSup);
                    dAngleE = AnpUtil.GetRadianti(cPoint.AngleInf);
                }
                // Adds at most one slope line for this point, so cSbLines stays in point order
                // with gaps where no face gave an accepted hit.
                GetLineSbancamento(cFacesList, cPoint, dAngleS, dAngleE,
                                    cTarget, cPolyPoints, bIsInverse, ref cSbLines, ref cSbLinesVertex);
            }

            // Greedy filter: a slope line is kept only if it crosses none of the lines already
            // kept. When two lines cross, the one from the earlier point survives. The kept end
            // points, in order, form the outer border.
            List<AnpLine> cRealLinesSb = new List<AnpLine>();
            foreach (AnpLine line in cSbLines)
            {
                bool bNoIntersect = false;
                foreach (AnpLine tempLine in cRealLinesSb)
                {
                    if (AnpUtil.LineSegmentIntersects(line.PointStart, line.PointEnd, tempLine.PointStart, tempLine.PointEnd))
                    {
                        bNoIntersect = true;
                        break;
                    }
                }
                //Evito intersezioni
                if (!bNoIntersect)
                {
                    // cPointsSpOut collects every kept end point regardless of bDrawLine. cLinesSb
                    // is filled only when lines are drawn, so with bDrawLine false the caller
                    // receives no slope lines.
                    cPointsSpOut.Add(line.PointEnd);
                    cRealLinesSb.Add(line);
                    if (bDrawLine)
                    {
                        AcadLine final = AnpPromptMng.DrawLine(line.PointStart, line.PointEnd, csLayer);
                        cEntitiesList.Add((AcadEntity)final);
                        cLinesSb.Add(line);
                    }
                }
            }

            // With bDrawPolyline false nothing is drawn and cPolyBorderId stays null.
            if (bDrawPolyline)
            {
                // The input polyline is drawn first, then the border through the kept end points.
                // Only the border's id is returned, and only when at least one line was kept.
                Acad3DPolyline final = AnpPromptMng.DrawPolyline3D(cPolyPoints, csLayer, false, true);
                cEntitiesList.Add((AcadEntity)final);
                if(cPointsSpOut.Count > 0)
                { 
                    final = AnpPromptMng.DrawPolyline3D(cPointsSpOut, csLayer, false, true);
                    cEntitiesList.Add((AcadEntity)final);
                    // Wraps the COM ObjectID as an IntPtr to obtain the managed ObjectId.
                    cPolyBorderId = new ObjectId(new IntPtr(final.ObjectID));
                }
            }
        }

        /******************************************************************/
        private void GetLineSbancamento(List<AnpEntity> cFacesList, 
                                        AnpPoint cAnpPoint,
                                        double dAngleS, double dAngleE, 
                                        Point3d cPEnd,
                                        List<Point3d> cPolyPoints,
                                        bool bIsInverse,
                                        ref List<AnpLine> cLines,
                                        ref List<AnpLine> cLinesVertex)
        {
            Point3d cPlotPoint;
            // Faces are tried in list order, and the loop stops at the first accepted hit, so each
            // call adds at most one line. On each face the dAngleS search (flag true) is tried
            // before the dAngleE search (flag false).
            foreach (AnpEntity entity in cFacesList)
            {
                if (AnpFacesMng.FindElevation(entity.Points,
                                                cAnpPoint.Point,
                                                cAnpPoint.Point,
                                                cPEnd, dAngleS, true, 100, out cPlotPoint) == true)
                {
                    // A hit is accepted if it lies outside the polygon in normal mode, inside it
                    // in inverse mode, or if it matches a polygon vertex through List.Contains.
                    bool bIsInternal = AnpUtil.PointInPolygon(cPlotPoint, cPolyPoints);
                    if ((bIsInternal == false && bIsInverse == false) ||
                        (bIsInternal == true && bIsInverse == true) ||
                         cPolyPoints.Contains(cPlotPoint) == true)
                    {
                        AnpLine cLine = new AnpLine(cAnpPoint.Point, cPlotPoint);
                        cLines.Add(cLine);
                        // Only lines starting at a MODELPOINT also go into cLinesVertex.
                        if (cAnpPoint.PointType != AnpPointType.MODELPOINT)
                            break;
                        cLinesVertex.Add(cLine);
                        break;
                    }
                }
                if (AnpFacesMng.FindElevation(entity.Points,
                                                cAnpPoint.Point,
                                                cAnpPoint.Point,
                                                cPEnd, dAngleE, false, 100, out cPlotPoint) == true)
                {
                    bool bIsInternal = AnpUtil.PointInPolygon(cPlotPoint, cPolyPoints);
                    if ((bIsInternal == false && bIsInverse == false) ||
                        (bIsInternal == true && bIsInverse == true) ||
                         cPolyPoints.Contains(cPlotPoint) == true)
                    {
                        AnpLine cLine = new AnpLine(cAnpPoint.Point, cPlotPoint);
                        cLines.Add(cLine);
                        // Unlike the dAngleS case, a dAngleE hit is also kept out of cLinesVertex
                        // in inverse mode.
                        if (cAnpPoint.PointType != AnpPointType.MODELPOINT || bIsInverse == true)
                            break;
                        cLinesVertex.Add(cLine);
                        break;
                    }
                }
            }
        }

        /******************************************************************/
        public void Spianamento(AnpSpianamento cSpianamento,
                                List<Point3d> cPolyPoints,
                                AnpModel cModelSel,
                                List<AnpProgrAngle> cProgrAnglesList)
        {

            //Creiamo il layer per gli spianamenti
            string csLayerName = AnpCommon.LayerSpianamenti;
            ObjectId tempId;
            // Makes sure the shared levelling layer exists before anything is drawn on it.
            AnpLayerMng.Create(csLayerName, true, null, false, out tempId);

            double dAngleE = cSpianamento.AngleS;
            // A slope of exactly 90 degrees is replaced with 89.5, and other values pass
            // unchanged. dAngleE holds AngleS and dAngleF holds AngleE; they are passed on in that
            // order as dAngleS and dAngleE.
            if (dAngleE == 90)
                dAngleE = 89.5;
            double dAngleF = cSpianamento.AngleE;
            if (dAngleF == 90)
                dAngleF = 89.5;
            double dCampionamento = cSpianamento.Campionamento;
            // Inverse mode disables sampling, so only the original vertices are used and each goes
            // through the corner construction.
            if (cSpianamento.IsInverse == true) dCampionamento = 0;

            //Facce del modello
            List<AnpEntity> cFacesListTmp;
            AnpModelMng.GetFaces3DFromModel(cModelSel, out cFacesListTmp);

            //Se lo spianamento è descritto secondo una direzione orizzontale 
            //è necessario traslare il perimetro a quota = cSpianamento.QuotaBase
            if (cSpianamento.SpianamentoOrizz == true && cSpianamento.IsInverse == false)
            {
                // Changes the caller's list in place: every vertex gets Z = QuotaBase, and these
                // flattened points are used for every later step and for the projection.
                for (int i = 0; i < cPolyPoints.Count; i++)
                {
                    Point3d cPointTmp = cPolyPoints[i];
                    cPolyPoints[i] = new Point3d(cPointTmp.X, cPointTmp.Y, cSpianamento.QuotaBase);
                }
            }

            //Creo il perimetro per intercettare tutte le facce all'interno del modello
            Point3d cPolyMinPointX = AnpUtil.GetMinPointX(cPolyPoints);
            // The extreme points in Y and X, together with the minimum-X point taken just above,
            // define the bounding box used for the faces.
            Point3d cPolyMinPointY = AnpUtil.GetMinPointY(cPolyPoints);
            Point3d cPolyMaxPointX = AnpUtil.GetMaxPointX(cPolyPoints);
            Point3d cPolyMaxPointY = AnpUtil.GetMaxPointY(cPolyPoints);
            List<AnpEntity> cFacesList = new List<AnpEntity>();

            // Inverse mode ignores the terrain faces. Two flat faces at QuotaBase cover the
            // bounding box enlarged by 1000 on each side, each stored as a triangle with its first
            // point repeated. Example: a polygon spanning X 0..50 and Y 0..20 gives a plane over X
            // -1000..1050 and Y -1000..1020.
            if (cSpianamento.IsInverse)
            {
                //In caso di spianamento inverso devo occuparmi di tutti i triangoli del terreno
                cFacesListTmp = new List<AnpEntity>();
                AnpEntity cEnt = new AnpEntity();
                cEnt.EntityType = AnpEntityType.FACE;
                cEnt.Points = new List<Point3d>();
                cEnt.Points.Add(new Point3d(cPolyMinPointX.X - 1000, cPolyMaxPointY.Y + 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMinPointX.X - 1000, cPolyMinPointY.Y - 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMaxPointX.X + 1000, cPolyMinPointY.Y - 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMinPointX.X - 1000, cPolyMaxPointY.Y + 1000, cSpianamento.QuotaBase));
                cFacesListTmp.Add(cEnt);
                cEnt = new AnpEntity();
                cEnt.EntityType = AnpEntityType.FACE;
                cEnt.Points = new List<Point3d>();
                cEnt.Points.Add(new Point3d(cPolyMinPointX.X - 1000, cPolyMaxPointY.Y + 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMaxPointX.X + 1000, cPolyMaxPointY.Y + 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMaxPointX.X + 1000, cPolyMinPointY.Y - 1000, cSpianamento.QuotaBase));
                cEnt.Points.Add(new Point3d(cPolyMinPointX.X - 1000, cPolyMaxPointY.Y + 1000, cSpianamento.QuotaBase));
                cFacesListTmp.Add(cEnt);
                cFacesList = cFacesListTmp;
            }
            else
            {
                // Normal mode keeps only the model faces whose barycentre, taken from the first
                // three vertices, falls inside the bounding box enlarged by 100 on each side. That
                // rectangle is given at Z 0.
                List<Point3d> cPointsPolyTmp = new List<Point3d>();
                cPointsPolyTmp.Add(new Point3d(cPolyMinPointX.X - 100, cPolyMaxPointY.Y + 100, 0));
                cPointsPolyTmp.Add(new Point3d(cPolyMinPointX.X - 100, cPolyMinPointY.Y - 100, 0));
                cPointsPolyTmp.Add(new Point3d(cPolyMaxPointX.X + 100, cPolyMinPointY.Y - 100, 0));
                cPointsPolyTmp.Add(new Point3d(cPolyMaxPointX.X + 100, cPolyMaxPointY.Y + 100, 0));
                foreach (AnpEntity cEnt in cFacesListTmp)
                {
                    // Each face must have at least three points, otherwise the indexing here
                    // throws.
                    Point3d cBary = AnpUtil.GetBaricentro(cEnt.Points[0], cEnt.Points[1], cEnt.Points[2]);
                    if (AnpUtil.PointInPolygon(cBary, cPointsPolyTmp) == true)
                        cFacesList.Add(cEnt);
                }
            }

            //**********************************************************/
            //Creiamo la polilinea per sbancare il terreno
            List<AcadEntity> cEntitiesSp = new List<AcadEntity>();
            List<Point3d> cSpLinesOut, cSpPolyOut;
            ObjectId cOutPolyBorderId;
            // cSpLinesOut receives the border points, meaning the end points of the kept slope
            // lines, not lines. cSpLines receives the slope lines themselves, which are filled
            // because bDrawLine is passed as true.
            this.CreateSpianamentoPoly3D(csLayerName, cPolyPoints, cFacesList,
                                         dAngleE, dAngleF, dCampionamento, true, true, ref cEntitiesSp, out cSpLinesOut, out cSpPolyOut,
                                         AnpCustomResource.msgCreazioneSpianamento, cSpianamento.IsInverse, out List<AnpLine> cSpLines,
                                         cProgrAnglesList, out cOutPolyBorderId);

            //Cancellazione Gruppo
            DBObject cEntity;
            // The group from an earlier run, found through the stored GroupId, is cleared before a
            // new one is created.
            if (AnpPromptMng.GetEntityById(cSpianamento.GroupId, out cEntity))
            {
                AnpGroupMng.ClearGroup((Group)cEntity, false);
            }

            //Creazione perimetro
            long nHandle = cSpianamento.ModelProjHandle;
            string csLayerModelName = AnpCommon.LayerSpianamenti + "_" + cSpianamento.Name.ToUpper();
            // Without projection, leftover polylines and 3D faces on the per-name layer are
            // deleted. With projection, CreateSpianamentoProj rebuilds that layer and may set
            // nHandle.
            if (cSpianamento.CreateModelProj == false)
            {
                if (AnpLayerMng.GetLayerFromName(csLayerModelName, out AnpLayer layer))
                {
                    AnpLayerMng.DeleteEntities(csLayerModelName, "LWPOLYLINE,POLYLINE,3DFACE");
                }
            }
            else if(CreateSpianamentoProj(cModelSel, ref nHandle, cSpianamento.Name, cPolyPoints, cSpLinesOut, 
                                           cSpianamento.ColorProjIndex, ref cEntitiesSp, 
                                            cSpianamento.IsInverse, cSpianamento.CreateSurfExtern, cSpLines) == false)
                return;

            // Reached only when projection was skipped or returned true. The terrain model is
            // hidden and the progress bar opened during line creation is closed.
            AnpModelMng.HiddenModel(cModelSel);
            Program.AnpProgressBar.Close();

            //CreazioneGruppo
            AcadGroup cGroup = AnpGroupMng.CreateGroup(cSpianamento.Name, cEntitiesSp);
            // The group id is kept on the object so that the next run can clear this group first.
            ObjectId GpId = new ObjectId((IntPtr)cGroup.ObjectID);
            cSpianamento.GroupId = GpId;

            //Salviamo i dati sul progetto
            string csGroupId = GpId.Handle.Value.ToString();
            // Every parameter is stored as an XData string under AppXDataName on the levelling
            // object. Angles and sampling are saved as entered, not as the 89.5 substitutes or the
            // zero sampling used in inverse mode. Booleans are written as "1" or "0".
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_NAME", cSpianamento.Name);
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_GPID", csGroupId);
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_ANGLES", cSpianamento.AngleS.ToString());
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_ANGLEE", cSpianamento.AngleE.ToString());
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_CAMP", cSpianamento.Campionamento.ToString());
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_MODEL", cModelSel.Handle.ToString());

            long nTmpHandle;
            // Stores the handle of the source polyline, so the levelling can be linked back to it.
            AnpPromptMng.GetHandleByObjectId(cSpianamento.PolyId, out nTmpHandle);
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_POLYID", nTmpHandle.ToString());
                                                   
            // Stores the handle of the drawn border. cOutPolyBorderId is null when no slope line
            // was kept.
            AnpPromptMng.GetHandleByObjectId(cOutPolyBorderId, out nTmpHandle);
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_POLYBORDERID", nTmpHandle.ToString());

            if (cSpianamento.CreateModelProj == true)
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_CREATEMPJ", "1");
            else
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_CREATEMPJ", "0");
            // nHandle is the projection model handle as updated by CreateSpianamentoProj, or the
            // stored value when no projection was made.
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_MODELPRJ", nHandle.ToString());
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_COLORMODELPRJ", cSpianamento.ColorProjIndex.ToString());
            // The per-name layer is recorded even when no projection was created.
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_LAYERNAME", csLayerModelName);
            if (cSpianamento.SpianamentoOrizz == true)
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_SPORIZZONTALE", "1");
            else
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_SPORIZZONTALE", "0");
            Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                   "ANP_SBANCAMENTO_QUOTABASE", cSpianamento.QuotaBase.ToString());
            if (cSpianamento.IsInverse == true)
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_INVERSE", "1");
            else
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_INVERSE", "0");
            if (cSpianamento.CreateSurfExtern == true)
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_SURFEXT", "1");
            else
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_SURFEXT", "0");
            if (cSpianamento.CalcVolume == true)
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_CALCVOL", "1");
            else
                Program.AnpDocument.Database.SetXData(cSpianamento.ObjectId, AnpCommon.AppXDataName,
                                                       "ANP_SBANCAMENTO_CALCVOL", "0");
        }

        /******************************************************************/
        private AnpPoint GetPrecModelPoint(List<AnpPoint> cPoints, int index)
        {
            int i;
            int nCount = cPoints.Count;
            // Searches backward from index-1. If no MODELPOINT precedes, it wraps and searches
            // from the end down to index+1. Example: with MODELPOINT entries at 0 and 3 among five
            // points, index 0 finds nothing in the first loop and then returns 3.
            for (i = index - 1; i >= 0;i--)
            {
                AnpPoint cTemp = cPoints[i];
                if (cTemp.PointType == AnpPointType.MODELPOINT)
                    return cTemp;
            }
            //Se non ho trovato nulla, scorro in senso contrario
            for (i = nCount - 1; i > index; i--)
            {
                AnpPoint cTemp = cPoints[i];
                if (cTemp.PointType == AnpPointType.MODELPOINT)
                    return cTemp;
            }
            // Reached only when no other MODELPOINT exists. For index 0 this returns the point
            // itself, so both arms have zero length.
            return cPoints[0];
        }

        /******************************************************************/
        private AnpPoint GetSuccModelPoint(List<AnpPoint> cPoints, int index)
        {
            int nCount = cPoints.Count;
            // Searches forward from index+1, then wraps and searches from 0 up to index-1. The
            // point at index itself is never checked.
            for (int i = index + 1; i < nCount; i++)
            {
                AnpPoint cTemp = cPoints[i];
                if (cTemp.PointType == AnpPointType.MODELPOINT)
                    return cTemp;
            }
            //Se non ho trovato nulla, scorro in senso contrario
            for (int i = 0; i < index; i++)
            {
                AnpPoint cTemp = cPoints[i];
                if (cTemp.PointType == AnpPointType.MODELPOINT)
                    return cTemp;
            }
            // Fallback when no other MODELPOINT exists. For the last index this is the point
            // itself.
            return cPoints[cPoints.Count - 1];
        }

        //******************************************************************/
        public bool CreateSpianamentoProj(AnpModel cModelTerreno,
                                            ref long nModelProjHandle,
                                            string csSbName,
                                            List<Point3d> cPointsPoly,
                                            List<Point3d> cPointsPolySb,
                                            short nColorIndex,
                                            ref List<AcadEntity> cEntitiesList,
                                            bool bIsInverse,
                                            bool bCreateSurfExt,
                                            List<AnpLine> cLinesSb)
        {
            //Creiamo il layer su cui andiamo a scrivere il modello
            string csLayerName = AnpCommon.LayerSpianamenti + "_" + csSbName.ToUpper();
            // The per-levelling layer takes the given colour index; the _SC layer below holds the
            // triangulated levelling surface.
            AnpLayerMng.Create(csLayerName, true, null, false, out ObjectId tempId);
            AnpLayerMng.Modify(csLayerName, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex
                                                                        (ColorMethod.ByLayer, nColorIndex), false);
            //Salviamo il layer
            AnpLayerMng.Create(csLayerName + "_SC", true, null, false, out ObjectId tempIdSc);
            //40 = grigio
            AnpLayerMng.Modify(csLayerName + "_SC", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex
                                                                        (ColorMethod.ByLayer, (short)40), false);
            //Creiamo il layer extern
            AnpLayerMng.Create(csLayerName + "_EXT", true, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Green), true, out ObjectId tempIdExt);

            // These three layers make up the projection model if one has to be created at the end.
            List<AnpLayer> cLayersAll = new List<AnpLayer>();
            cLayersAll.Add(new AnpLayer(csLayerName, tempId));
            cLayersAll.Add(new AnpLayer(csLayerName + "_SC", tempIdSc));
            cLayersAll.Add(new AnpLayer(csLayerName + "_EXT", tempIdExt));


            //Iniziamo col cancellare tutti i 3DFace ubicati sul layer
            AnpLayerMng.DeleteEntities(csLayerName, "3DFACE");
            // Faces from a previous run are removed from the main and _SC layers. The _EXT layer
            // is not cleared here.
            AnpLayerMng.DeleteEntities(csLayerName + "_SC", "3DFACE");

            //Carichiamo le vecchie facce del modello
            List<AnpEntity> cOldFacesListTmp;
            // The original terrain faces are loaded here; they are used only for the surrounding
            // surface.
            AnpModelMng.GetFaces3DFromModel(cModelTerreno, out cOldFacesListTmp);

            //Inseriamo le linee titolo, i bordi (dello spianamento e del terreno) vanno considerati come vincoli
            List<Point3d> iOutPoint = new List<Point3d>();
            // The triangulation constraints are the slope lines, the closed input polygon and the
            // closed levelling border.
            List<AnpLine> cPolyLines = new List<AnpLine>();
            cPolyLines.AddRange(cLinesSb);
            List<AnpLine> temp;
            AnpPolylineMng.GetLinesFromPolyline(cPointsPoly, true, out temp);
            cPolyLines.AddRange(temp);
            AnpPolylineMng.GetLinesFromPolyline(cPointsPolySb, true, out temp);
            cPolyLines.AddRange(temp);
            
            List<List<Point3d>> cPointsHole = new List<List<Point3d>>();
            // The boundary is the levelling border in normal mode and the input polygon in inverse
            // mode. The mesh is built on _SC with colour 40, no extra points, no holes, 500 passed
            // in the maximum-side position and intersection checking on; its return value is not
            // checked.
            List<Point3d> cPointsPolyOut = cPointsPolySb;
            if (bIsInverse)
                cPointsPolyOut = cPointsPoly;

            //Creiamo la mesh
            Triangulate(csLayerName + "_SC", (short)40, iOutPoint, cPolyLines, cPointsPolyOut, false, cPointsHole, 500, true, ref cEntitiesList);
            
            // The surrounding surface uses the same boundary choice and is built from the original
            // terrain faces on the _EXT layer.
            if(bCreateSurfExt)
            {
                cPointsPolyOut = cPointsPolySb;
                if (bIsInverse)
                    cPointsPolyOut = cPointsPoly;
                //Creiamo la mesh esterna
                CreateSurfaceWithHole(csLayerName + "_EXT", cOldFacesListTmp, cPointsPolyOut, ref cEntitiesList);
            }

            // A model is created only if the stored handle resolves to no model and no model named
            // MOD_ plus the name exists. In that case nModelProjHandle receives the new handle;
            // otherwise it is left unchanged. Every path returns true.
            if (Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel cModel) == false
                && AnpModelMng.ExistModel("MOD_" + csSbName) == false)
                AnpModelMng.CreateModel("MOD_" + csSbName, cLayersAll, out nModelProjHandle);
            return true;
        }

        //******************************************************************/
        //******************************************************************/
        public bool Triangulate(string csLayerName,
                                short nColorIndex,
                                List<Point3d> cPoints,
                                List<AnpLine> cLines,
                                AnpBorder cBorder,
                                List<AnpBorder> cBordersHide,
                                double dMaxLato,
                                bool bVerifyIntersect,
                                ref List<AcadEntity> cEntitiesList)
        {
            // With a null border, the point list stays empty and b2d stays false. Otherwise the
            // border's 2D flag and the vertices of its polyline are used, and the call is
            // forwarded to the overload that takes the border as points.
            List<Point3d> cPointsPoly = new List<Point3d>();
            bool b2d = false;
            if (cBorder != null)
            {
                b2d = cBorder.IsPoly2D;
                cPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId);
            }
            return Triangulate(csLayerName, nColorIndex, cPoints, cLines, cPointsPoly, 
                               b2d, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList);
        }
    }
}
