/*
 * Fits arcs into the corners of an AutoCAD polyline and, from that polyline and its arcs, draws a
 * route: chainage ticks with km+m labels, cross-section lines and a flat 2D profile polyline. The
 * route's settings and the handles of its drawing objects are stored as XData on a block created
 * for the route. GetEntitiesFromTracciato is the core step. It turns the polyline vertices and the
 * stored arcs into an ordered chain of lines and arcs, and the length, sampling, tick and section
 * methods all walk that chain. The AnpTracciato object is the shared state: PolyId, Curve and
 * Profilo are read and rewritten by nearly every method, and the chain step also writes LineStart,
 * LineEnd and EntArc into the Curve entries. After any change to the polyline or its arcs,
 * CreatePolyTracciato rebuilds the profile polyline and the chainage labels.
 */
namespace ZenriTra
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Interop.Common;

    /// <summary>
    /// Class of MelbeLix Plugin Traccia Manager functions
    /// </summary>
    public class AnpTracciatoMng
    {
        /// <summary>
        /// Aggiornamento di una traccia esistente
        /// </summary>
        /// <param name="cTracciato">Oggetto traccia</param>
        public static void ModifyTracciato(AnpTracciato cTracciato)
        {
            // The document stays locked for the whole update, so the layer changes and XData
            // writes below all happen under one lock. The using block releases the lock even if a
            // call throws.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Layer names are LayerTracciati + "_" + the upper-cased route name, and the arc
                // layer adds "_CURVE". For a route named "Fiume1" that gives <prefix>_FIUME1 and
                // <prefix>_FIUME1_CURVE. CreateCurveAutomatic, DrawTracciatoInfo, ReDrawTracciato
                // and DeleteTracciato build the same names, so all of them must change together.
                string csLayerFiumi = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper();
                Color cColor = Color.FromColorIndex(ColorMethod.ByAci, cTracciato.ColorIndex);
                ObjectId nIdLayerTracce;
                // Create and Modify receive the same ACI colour, so the route layer ends up with
                // the index held in cTracciato.ColorIndex.
                AnpLayerMng.Create(csLayerFiumi, true, cColor, false, out nIdLayerTracce);
                AnpLayerMng.Modify(csLayerFiumi, false, false, cColor, false);

                string csLayerFiumiCurve = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper() + "_CURVE";
                // The arc layer takes its own colour from ColorCurveIndex, separate from the route
                // line colour.
                cColor = Color.FromColorIndex(ColorMethod.ByAci, cTracciato.ColorCurveIndex);
                AnpLayerMng.Create(csLayerFiumiCurve, true, cColor, false, out nIdLayerTracce);
                AnpLayerMng.Modify(csLayerFiumiCurve, false, false, cColor, false);
                // Redraws the chainage labels and replaces the profile polyline from the current
                // polyline and arcs. It also writes the ANP_PROFILE_* XData onto
                // cTracciato.ObjectId before the route settings are refreshed below.
                List<Point3d> cPointsPoly = AnpTracciatoMng.CreatePolyTracciato(ref cTracciato);

                ObjectId nPolyId = cTracciato.ObjectId;
                long nHandle;

                // Every value is stored as a string under the application's XData name on the
                // route block. References to other objects are stored as handles and not
                // ObjectIds, because handles persist in the drawing while ObjectIds are valid only
                // for the session.
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_NAME", cTracciato.Name);
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_MODEL", cTracciato.ModelHandle.ToString());

                // Converts the defining polyline's ObjectId into its handle, so that
                // ANP_TRACCIATO_POLYID holds a persistent reference.
                AnpPromptMng.GetHandleByObjectId(cTracciato.PolyId, out nHandle);
                Program.AnpDocument.Database.SetXData(
                    nPolyId,
                    AnpCommon.AppXDataName,
                    "ANP_TRACCIATO_POLYID",
                    nHandle.ToString());

                // Only the name, model, polyline, colours, sampling and chainage spacing are
                // rewritten here. ANP_TRACCIATO_TEXTNAMEID, ANP_TRACCIATO_GROUPID and
                // ANP_PROFILE_PROFSECT are written only by CreateTracciato.
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORINDEX", cTracciato.ColorIndex.ToString());
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORCURVEINDEX", cTracciato.ColorCurveIndex.ToString());
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_CAMPIONAMENTO", cTracciato.Campionamento.ToString());
                Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_DISTPROGR", cTracciato.DistProgressive.ToString());
            }
        }

        /// <summary>
        /// Creazione di una traccia
        /// </summary>
        /// <param name="csTraceName">Nome della traccia</param>
        /// <param name="cPolyId">Polilinea di definizione della traccia</param>
        /// <param name="nCamp">Campionamento per le sezioni</param>
        /// <param name="nModelHandle">Handle del model</param>
        /// <param name="nColoTraccIndex">Colore della traccia</param>
        /// <param name="nColorCurveIndex">Colore della curva</param>
        /// <param name="nProgr">Progressiva</param>
        /// <param name="cTracciato">Ritorno traccia</param>
        /// <returns>Corretta esecuzione</returns>
        public static bool CreateTracciato(string csTraceName, ObjectId cPolyId, int nCamp, long nModelHandle, short nColoTraccIndex, short nColorCurveIndex, int nProgr, ref AnpTracciato cTracciato)
        {
            // The lock covers the whole creation, including the early returns, which leave through
            // the using block.
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                ObjectId nTextNameId;
                string csLayerTracce = AnpCommon.LayerTracciati + "_" + csTraceName.ToUpper();
                Color cColor = Color.FromColorIndex(ColorMethod.ByAci, nColoTraccIndex);
                ObjectId nIdLayerTracce;
                AnpLayerMng.Create(csLayerTracce, true, cColor, false, out nIdLayerTracce);
                // Moves the user's polyline onto the route layer before its vertices are read.
                AnpPromptMng.SetLayerEntity(cPolyId, csLayerTracce);
                List<Point3d> cPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                // A polyline with no vertices stops creation and returns false. By this point the
                // layer has already been created and the polyline moved onto it.
                if (cPointsPoly.Count == 0)
                {
                    return false;
                }

                // Elevation is dropped, so the name label sits on the first vertex in the XY
                // plane.
                cPointsPoly = AnpPolylineMng.GetPoints3DNoElevation(cPointsPoly);
                AcadText cTxt = AnpPromptMng.DrawText(csTraceName.ToString(), cPointsPoly[0], 1.0, csLayerTracce);
                // The COM text object exposes its ObjectID as an integer. Wrapping it in an IntPtr
                // turns it into a managed ObjectId, so the handle can be looked up below. The same
                // conversion is used for the arc, group and polyline objects in this class.
                nTextNameId = new ObjectId(new System.IntPtr(cTxt.ObjectID));

                // Random().Next(10000000) returns a number from 0 to 9,999,999. Appending it gives
                // names such as ANP_TRACCIATO_FIUME1_4821937, so two routes with the same name
                // usually get different block names. If CreateBlock fails, the method returns
                // false and no XData is written.
                int nRnd = new System.Random().Next(10000000);
                if (AnpBlockMng.CreateBlock("ANP_TRACCIATO_" + csTraceName.ToUpper() + "_" + nRnd.ToString(), out ObjectId nPolyId))
                {
                    long nHandle;
                    AnpPromptMng.GetHandleByObjectId(nPolyId, out nHandle);
                    // When the caller passes null, a new route object is created. Otherwise the
                    // caller's object is reused and only the identity fields below are
                    // overwritten. Curve, Profilo, Campionamento and the colours keep whatever
                    // they already held.
                    if (cTracciato == null)
                    {
                        cTracciato = new AnpTracciato(nPolyId, nHandle, csTraceName);
                    }
                    cTracciato.ObjectId = nPolyId;
                    cTracciato.Handle = nHandle;
                    cTracciato.Name = csTraceName;
                    // PolyId and DistProgressive must be set before CreatePolyTracciato, because
                    // the chain building and tick drawing read them from this object.
                    cTracciato.PolyId = cPolyId;
                    cTracciato.DistProgressive = nProgr;
                    // CreatePolyTracciato samples with cTracciato.Campionamento. The nCamp
                    // argument reaches only the ANP_TRACCIATO_CAMPIONAMENTO XData written below.
                    CreatePolyTracciato(ref cTracciato);

                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_NAME", csTraceName);
                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_MODEL", nModelHandle.ToString());
                    // nHandle is reused for each handle in turn: first the route block, then the
                    // source polyline, then the name text, and finally the group.
                    AnpPromptMng.GetHandleByObjectId(cPolyId, out nHandle);
                    Program.AnpDocument.Database.SetXData(
                        nPolyId,
                        AnpCommon.AppXDataName,
                        "ANP_TRACCIATO_POLYID",
                        nHandle.ToString());
                    AnpPromptMng.GetHandleByObjectId(nTextNameId, out nHandle);
                    Program.AnpDocument.Database.SetXData(
                        nPolyId,
                        AnpCommon.AppXDataName,
                        "ANP_TRACCIATO_TEXTNAMEID",
                        nHandle.ToString());

                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORINDEX", nColoTraccIndex.ToString());
                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORCURVEINDEX", nColorCurveIndex.ToString());
                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_CAMPIONAMENTO", nCamp.ToString());
                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_DISTPROGR", nProgr.ToString());
                    // The flag DrawProfileSections is stored as the string "1" or "0".
                    if (cTracciato.Profilo.DrawProfileSections)
                    {
                        Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", "1");
                    }
                    else
                    {
                        Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", "0");
                    }

                    // The group starts empty. Its name uses the route name as typed, without
                    // ToUpper, and DrawTracciatoInfo and DeleteTracciato clear groups by this same
                    // name.
                    AcadGroup cGroup = AnpGroupMng.CreateGroup("TRACCIATO_" + cTracciato.Name, new List<AcadEntity>());
                    ObjectId nGroupId = new ObjectId(new System.IntPtr(cGroup.ObjectID));
                    cTracciato.GroupId = nGroupId;
                    AnpPromptMng.GetHandleByObjectId(nGroupId, out nHandle);
                    Program.AnpDocument.Database.SetXData(nPolyId, AnpCommon.AppXDataName, "ANP_TRACCIATO_GROUPID", nHandle.ToString());
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Creazione automatica delle curve
        /// </summary>
        /// <param name="cTracciato">Tracciato</param>
        /// <returns>Corretta esecuzione</returns>
        public static bool CreateCurveAutomatic(AnpTracciato cTracciato)
        {
            double dRaggio = 50.0;

            AnpTracciatoRadiusDlg cDlg = new AnpTracciatoRadiusDlg();
            // Cancelling the radius dialog returns false before anything in the drawing is
            // touched.
            if (cDlg.ShowDialog() == DialogResult.Cancel)
            {
                return false;
            }

            // The radius is read from the shared static Program.Raggio after the dialog closes
            // with a result other than Cancel.
            dRaggio = Program.Raggio;
            string csLayer = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper() + "_CURVE";
            Color cColor = Color.FromColorIndex(ColorMethod.ByAci, cTracciato.ColorCurveIndex);
            AnpLayerMng.Create(csLayer, true, cColor, false, out ObjectId nIdLayer);

            // Every existing arc of the route is erased first, so each corner is rebuilt with the
            // new radius.
            foreach (AnpCurve cCurva in cTracciato.Curve)
            {
                AnpPromptMng.DeleteEntity(cCurva.ArcId);
            }

            // If the polyline cannot be found, the method returns false. By this point the
            // previous arcs are already erased.
            if (!AnpPromptMng.GetEntityById(cTracciato.PolyId, out DBObject cPolyEnt))
            {
                return false;
            }

            List<Point3d> cPointsPoly = AnpPolylineMng.GetPoints3DFromPolyline(cTracciato.PolyId);
            // Starting from an empty list means DrawArc finds no earlier entry for any vertex, so
            // it appends a new AnpCurve for each corner.
            List<AnpCurve> cCurvePrec = new List<AnpCurve>();
            // Only interior vertices get an arc, because an end vertex has only one adjoining
            // segment. With 5 vertices, nI takes the values 1, 2 and 3.
            for (int nI = 1; nI < cPointsPoly.Count - 1; nI++)
            {
                // Each call reads the vertex list from the polyline again and fillets the vertex
                // whose Index equals nI.
                AddArcToTracciato(cPolyEnt as Entity, cTracciato.Handle, nI, csLayer, dRaggio, ref cCurvePrec);
            }

            // The rebuilt list replaces the route's curves before the profile and labels are
            // regenerated from it.
            cTracciato.Curve = cCurvePrec;
            CreatePolyTracciato(ref cTracciato);

            AnpPromptMng.Regen();

            return true;
        }

        /// <summary>
        /// Creazione di un arco
        /// </summary>
        /// <param name="nHandleTracciato">Handle della traccia</param>
        /// <param name="csLayer">Layer per l'arco</param>
        /// <param name="dRadius">Raggio</param>
        /// <param name="cVertex">Oggetto vertex della polilinea</param>
        /// <param name="cCurvePrec">Elenco delle curvi precedenti (per prendere il loro id)</param>
        /// <returns>Corretta esecuzione</returns>
        private static bool DrawArc(
            long nHandleTracciato, 
            string csLayer,
            double dRadius,
            AnpCurve cVertex,
            ref List<AnpCurve> cCurvePrec)
        {
            // Holds the entry that will describe this vertex's arc. It is either a fresh
            // AnpCurve(null) or the existing entry with the same Index.
            AnpCurve cCurvaPrec = new AnpCurve(null);
            bool bIsFound = false;
            // Entries are matched by vertex Index, and only the first match is used. A matching
            // entry's old arc is erased so it can be redrawn.
            foreach (AnpCurve cCurva in cCurvePrec)
            {
                if (cVertex.Index == cCurva.Index)
                {
                    bIsFound = true;
                    cCurvaPrec = cCurva;
                    AnpPromptMng.DeleteEntity(cCurva.ArcId);
                    break;
                }
            }

            // A new entry is appended before the geometry is checked, so the list gains it even if
            // no arc is drawn below.
            if (!bIsFound)
            {
                cCurvePrec.Add(cCurvaPrec);
            }

            // A fillet needs both adjoining segments. An end vertex has a null LineStart or
            // LineEnd and produces no arc.
            if (cVertex.LineEnd == null || cVertex.LineStart == null)
            {
                if (bIsFound)
                {
                    // If the arc cannot be drawn, an existing entry for this vertex is dropped
                    // from the list, because its old arc has already been erased.
                    cCurvePrec.Remove(cCurvaPrec);
                }

                return false;
            }

            // Only the returned arc is used here. The tangent points and centre passed back
            // through the out parameters are ignored.
            AcadArc cArc = AnpTracciatoMng.DrawArcFromTwoLines(cVertex.LineStart, cVertex.LineEnd, dRadius, csLayer, out Point3d cPInt1, out Point3d cPInt2, out Point3d cPCenter);
            if (cArc == null)
            {
                if (bIsFound)
                {
                    cCurvePrec.Remove(cCurvaPrec);
                }

                return false;
            }

            ObjectId nObjId = new ObjectId(new System.IntPtr(cArc.ObjectID));
            // The arc carries the route block's handle, its radius and its vertex index. This
            // XData links the arc back to its route and corner.
            Program.AnpDocument.Database.SetXData(nObjId, AnpCommon.AppXDataName, "ANP_TRACCIATO_ID", nHandleTracciato.ToString());
            Program.AnpDocument.Database.SetXData(nObjId, AnpCommon.AppXDataName, "ANP_TRACCIATO_RADIUS", dRadius.ToString());
            Program.AnpDocument.Database.SetXData(nObjId, AnpCommon.AppXDataName, "ANP_TRACCIATO_INDEX", cVertex.Index.ToString());

            // The entry is updated in place. Because the list holds the same reference, cCurvePrec
            // reflects the new arc without being re-added.
            cCurvaPrec.ArcId = nObjId;
            cCurvaPrec.Radius = dRadius;
            cCurvaPrec.Index = cVertex.Index;

            return true;
        }

        /// <summary>
        /// Creazione di un arco (da index)
        /// </summary>
        /// <param name="cPolyEnt">Polilinea di riferimento</param>
        /// <param name="nHandleTracciato">Handle della traccia</param>
        /// <param name="nIndex">Index del vertex della polilinea</param>
        /// <param name="csLayer">Layer per l'arco</param>
        /// <param name="dRadius">Raggio</param>
        /// <param name="cCurvePrec">Elenco delle curvi precedenti (per prendere il loro id)</param>
        /// <returns>Corretta esecuzione</returns>
        public static bool AddArcToTracciato(
            Entity cPolyEnt,
            long nHandleTracciato,
            int nIndex,
            string csLayer,
            double dRadius,
            ref List<AnpCurve> cCurvePrec)
        {
            // The vertex list is read from the polyline on every call, so it reflects the
            // polyline's current geometry.
            List<AnpCurve> cVertex = AnpPolylineMng.GetVertexFromPolyline(cPolyEnt);
            int nIndexF = -1;
            foreach (AnpCurve cVert in cVertex)
            {
                nIndexF++;
                // Matching is by the vertex's own Index and not by its position in the list. If no
                // vertex has that index, the method returns false and cCurvePrec is unchanged.
                if (cVert.Index == nIndex)
                {
                    return AnpTracciatoMng.DrawArc(nHandleTracciato, csLayer, dRadius, cVert, ref cCurvePrec);
                }
            }

            return false;
        }

        /// <summary>
        /// Creazione di un arco (da punto 3d)
        /// </summary>
        /// <param name="cPolyEnt">Polilinea di riferimento</param>
        /// <param name="nHandleTracciato">Handle della traccia</param>
        /// <param name="cP">Punto</param>
        /// <param name="csLayer">Layer per l'arco</param>
        /// <param name="dRadius">Raggio</param>
        /// <param name="cCurvePrec">Elenco delle curvi precedenti (per prendere il loro id)</param>
        /// <returns>Corretta esecuzione</returns>
        public static bool AddArcToTracciato(
            Entity cPolyEnt,
            long nHandleTracciato,
            Point3d cP,
            string csLayer,
            double dRadius,
            ref List<AnpCurve> cCurvePrec)
        {
            List<AnpCurve> cVertex = AnpPolylineMng.GetVertexFromPolyline(cPolyEnt);
            int nIndex = -1;
            foreach (AnpCurve cVert in cVertex)
            {
                nIndex++;
                // Only X and Y are compared, and with exact equality, so Z is ignored. A picked
                // point must carry the vertex's exact coordinates: a point off by 1e-9 finds no
                // vertex, and the method returns false.
                if (cVert.Vertex.X != cP.X || cVert.Vertex.Y != cP.Y)
                {
                    continue;
                }

                return AnpTracciatoMng.DrawArc(nHandleTracciato, csLayer, dRadius, cVert, ref cCurvePrec);
            }

            return false;
        }

        /// <summary>
        /// Disegna le progressive della traccia
        /// </summary>
        /// <param name="cTracciato">Oggetto Tracciato</param>
        public static void DrawTracciatoInfo(AnpTracciato cTracciato)
        {
            // DistProgressive is the spacing between ticks. Labels go on every second tick, since
            // nMeterMul is twice the spacing.
            double nDistProgr = cTracciato.DistProgressive;
            double nMeterMul = nDistProgr * 2;
            List<AcadEntity> cEntitiesList = new List<AcadEntity>();
            // The old group is cleared first. The new ticks and labels are collected in
            // cEntitiesList and grouped again under the same name at the end.
            AnpGroupMng.ClearGroup("TRACCIATO_" + cTracciato.Name);
            string csLayerTracciato = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper();

            // Drawning Tracciato Progressives
            GetEntitiesFromTracciato(cTracciato, out List<AnpCurve> cEntities);

            Point3d cPStartLine, cPEndLine;
            // nRemainSpace is the distance along the current entity at which the next tick falls,
            // carried over from the previous entity. nProgDist is the running chainage of that
            // tick.
            double nRemainSpace = 0.0;
            double nProgDist = 0.0;
            Line cLine = null;
            // The route is walked in chain order, so ticks stay evenly spaced across the line–arc
            // joins.
            for (int nEnt = 0; nEnt < cEntities.Count; nEnt++)
            {
                AnpCurve cCurveCurr = cEntities[nEnt];
                if (cCurveCurr.EntArc is Line)
                {
                    Line cLineCurv = cCurveCurr.EntArc as Line;
                    // These lines are the chain's in-memory Line objects, so forcing Z to 0 does
                    // not touch database entities.
                    cLineCurv.StartPoint = new Point3d(cLineCurv.StartPoint.X, cLineCurv.StartPoint.Y, 0.0);
                    cLineCurv.EndPoint = new Point3d(cLineCurv.EndPoint.X, cLineCurv.EndPoint.Y, 0.0);
                    int nNumLtr = (int)(cLineCurv.Length / nDistProgr);
                    for (int nCNum = 0; nCNum <= (nNumLtr + 1); nCNum++)
                    {
                        if (cLineCurv.Length <= nRemainSpace)
                        {
                            nRemainSpace -= cLineCurv.Length;
                            break;
                        }
                        Point3d cPInt = cLineCurv.GetPointAtDist(nRemainSpace);
                        // The two 0.75 values go in the same slots that DrawSectionsTrace fills
                        // with the left and right lengths. The tick endpoints come back in
                        // cPStartLine and cPEndLine.
                        AnpUtil.GetPerpendicolare(
                            cLineCurv.StartPoint,
                            cPInt,
                            cLineCurv.EndPoint,
                            0.75,
                            0.75,
                            out cPStartLine,
                            out cPEndLine);

                        AcadLine cLineDrawn = (AcadLine)AnpPromptMng.DrawLine(cPStartLine, cPEndLine, csLayerTracciato);
                        cEntitiesList.Add(cLineDrawn as AcadEntity);
                        // A plain Line copy of the tick is kept so that DrawProgressiva can
                        // position the label from it.
                        cLine = new Line(cPStartLine, cPEndLine);

                        // On lines, chainage 0 is never labelled. With spacing 25, labels appear
                        // at 50, 100, 150 and so on.
                        if ((nProgDist % nMeterMul) == 0 && nProgDist != 0)
                        {
                            AnpTracciatoMng.DrawProgressiva(nProgDist, cLine, csLayerTracciato, ref cEntitiesList);
                        }

                        nRemainSpace += nDistProgr;
                        nProgDist += nDistProgr;
                    }

                    // The last entity also gets a tick at its end point, labelled with the total
                    // route length rounded to whole units. A length of 1234.6 gives 1235, shown as
                    // "1+235", whatever the spacing.
                    if (nEnt == cEntities.Count - 1)
                    {
                        AnpUtil.GetPerpendicolare(
                            cLineCurv.StartPoint,
                            cLineCurv.EndPoint,
                            cLineCurv.EndPoint,
                            0.75,
                            0.75,
                            out cPStartLine,
                            out cPEndLine);

                        AcadLine cLineDrawn = (AcadLine)AnpPromptMng.DrawLine(cPStartLine, cPEndLine, csLayerTracciato);
                        cEntitiesList.Add(cLineDrawn as AcadEntity);
                        cLine = new Line(cPStartLine, cPEndLine);

                        AnpTracciatoMng.DrawProgressiva(Math.Round(AnpTracciatoMng.GetTracciatoLength(cTracciato), 0), cLine, csLayerTracciato, ref cEntitiesList);
                    }
                }
                else if (cCurveCurr.EntArc is Arc)
                {
                    Arc cArcCurv = cCurveCurr.EntArc as Arc;
                    double nRemainAmple = 0.0;
                    bool bIsIllLeft = true;
                    // The corner is tested against the line from the incoming segment's start to
                    // the outgoing segment's end. When the test is true, the arc is walked from
                    // its far end: nRemainAmple holds the arc length and distances are measured
                    // backwards. CreateSplitPolylineFromTracciato uses the same test to reverse
                    // its arc points.
                    if (AnpUtil.IsPointLeft(cCurveCurr.LineStart.StartPoint, cCurveCurr.LineEnd.EndPoint, cCurveCurr.LineStart.EndPoint))
                    {
                        nRemainAmple = cArcCurv.Length;
                        bIsIllLeft = false;
                    }

                    int nNumLtr = (int)(cArcCurv.Length / nDistProgr);
                    for (int nCNum = 0; nCNum <= (nNumLtr + 1); nCNum++)
                    {
                        double nDist = nRemainSpace;
                        if (nRemainAmple != 0.0)
                        {
                            // Walking backwards, the tick sits at arc length minus the carried
                            // offset. For an arc 40 long with 15 carried in, the ticks fall at 25
                            // and then 0.
                            nDist = nRemainAmple - nRemainSpace;
                        }

                        // The loop stops when a forward tick would land exactly on the arc end,
                        // when a backward distance goes negative, or when the distance passes the
                        // arc length. In each case the arc's length is subtracted, so the leftover
                        // offset carries into the next line. In the example above, 65 − 40 leaves
                        // 25.
                        if ((nRemainAmple == 0.0 && cArcCurv.Length == nDist)
                            || (nRemainAmple != 0.0 && cArcCurv.Length == 0.0)
                            || (cArcCurv.Length < nDist)
                            || (nDist < 0.0))
                        {
                            nRemainSpace -= cArcCurv.Length;
                            break;
                        }

                        Point3d cPInt = cArcCurv.GetPointAtDist(nDist);
                        // The tick runs along the radius from cPInt towards the arc centre, which
                        // is perpendicular to the arc at that point.
                        AnpLine cLineDest = AnpUtil.LineExtend(cPInt, cArcCurv.Center, 0.75, 0.00);
                        cLineDest = AnpUtil.LineExtend(cLineDest.PointStart, cPInt, 0.00, 0.75);
                        cPStartLine = cLineDest.PointStart;
                        cPEndLine = cLineDest.PointEnd;

                        // Swapping the endpoints keeps the tick's start on the same side relative
                        // to the direction of travel. DrawProgressiva places the label off the
                        // start point.
                        if (bIsIllLeft)
                        {
                            cPStartLine = cLineDest.PointEnd;
                            cPEndLine = cLineDest.PointStart;
                        }

                        cLine = new Line(cPStartLine, cPEndLine);

                        AcadLine cLineDrawn = (AcadLine)AnpPromptMng.DrawLine(cPStartLine, cPEndLine, csLayerTracciato);
                        cEntitiesList.Add(cLineDrawn as AcadEntity);

                        // Unlike the line branch, this label test does not exclude chainage 0.
                        if (nProgDist % nMeterMul == 0)
                        {
                            AnpTracciatoMng.DrawProgressiva(nProgDist, cLine, csLayerTracciato, ref cEntitiesList);
                        }
                        nRemainSpace += nDistProgr;
                        nProgDist += nDistProgr;
                    }
                }
            }

            // Every tick and label drawn in this call becomes one group under the route's name.
            AnpGroupMng.CreateGroup("TRACCIATO_" + cTracciato.Name, cEntitiesList);
        }

        /// <summary>
        /// Disegna le tracce delle sezioni
        /// </summary>
        /// <param name="cTracciato">Oggetto Tracciato</param>
        /// <param name="nCamp">Campionamento</param>
        /// <param name="nCampCurve">Campionamento Curve</param>
        /// <param name="dLengDex">Lunghezza linea destr</param>
        /// <param name="dLengSin">Lunghezza linea sinistr</param>
        /// <param name="csPrefix">Prefissp</param>
        /// <param name="nIndex">Index numerico della sezione</param>
        /// <param name="dScalePlanimetria">scala di stampa</param>
        /// <param name="dFontHeightTracce">Height del font</param>
        /// <param name="nColorIndex">Colore della sezione: -1 By Layer</param>
        /// <param name="cTxtExport">Testo di esportazione</param>
        public static void DrawSectionsTrace(AnpTracciato cTracciato, double nCamp, double nCampCurve, double dLengDex, double dLengSin, string csPrefix, int nIndex, double dScalePlanimetria, double dFontHeightTracce, short nColorIndex, ref List<string> cTxtExport)
        {
            GetEntitiesFromTracciato(cTracciato, out List<AnpCurve> cEntities);

            List<AnpSection> cSectionsList = new List<AnpSection>();
            Point3d cPStartInt, cPEndInt;
            for (int nEnt = 0; nEnt < cEntities.Count; nEnt++)
            {
                AnpCurve cCurveCurr = cEntities[nEnt];
                if (cCurveCurr.EntArc is Line)
                {
                    Line cLineCurv = cCurveCurr.EntArc as Line;
                    int nNumLtr = (int)(cLineCurv.Length / nCamp);
                    for (int nCNum = 0; nCNum <= nNumLtr; nCNum++)
                    {
                        double nDist = nCNum * nCamp;
                        if (cLineCurv.Length <= nDist)
                        {
                            break;
                        }

                        Point3d cPInt = cLineCurv.GetPointAtDist(nDist);
                        AnpUtil.GetPerpendicolare(
                            cLineCurv.StartPoint,
                            cPInt,
                            cLineCurv.EndPoint,
                            dLengSin,
                            dLengDex,
                            out cPStartInt,
                            out cPEndInt);
                        // Names are the prefix plus a running number, for example "S1", "S2" and
                        // so on. nIndex is a by-value parameter, so the caller's counter does not
                        // advance.
                        AnpSection cSectRif = new AnpSection(csPrefix + (nIndex++).ToString(), cPInt, cPStartInt, cPEndInt);
                        cSectionsList.Add(cSectRif);
                    }

                    // The last line also gets a section exactly at its end point, so the route's
                    // end always has one.
                    if (nEnt == cEntities.Count - 1)
                    {
                        AnpUtil.GetPerpendicolare(
                            cLineCurv.StartPoint,
                            cLineCurv.EndPoint,
                            cLineCurv.EndPoint,
                            dLengSin,
                            dLengDex,
                            out cPStartInt,
                            out cPEndInt);
                        AnpSection cSectRif = new AnpSection(csPrefix + (nIndex++).ToString(), cLineCurv.EndPoint, cPStartInt, cPEndInt);
                        cSectionsList.Add(cSectRif);
                    }
                }
                else if (cCurveCurr.EntArc is Arc)
                {
                    Arc cArcCurv = cCurveCurr.EntArc as Arc;
                    bool bIsIllLeft = true;
                    double nRemainAmple = 0.0;
                    // Same left-of-chord test as in DrawTracciatoInfo. When it is true, the arc is
                    // sampled from its far end so sections follow the direction of travel.
                    if (AnpUtil.IsPointLeft(cCurveCurr.LineStart.StartPoint, cCurveCurr.LineEnd.EndPoint, cCurveCurr.LineStart.EndPoint))
                    {
                        bIsIllLeft = false;
                        nRemainAmple = cArcCurv.Length;
                    }

                    int nNumLtr = (int)(cArcCurv.Length / nCampCurve);
                    bool bIsDrawn = false;
                    for (int nCNum = 0; nCNum <= nNumLtr; nCNum++)
                    {
                        double nDist = nCNum * nCampCurve;
                        // A section at the arc's midpoint is added once, as soon as the forward
                        // sample distance passes half the length. The midpoint test uses nCNum *
                        // nCampCurve before the backward adjustment below.
                        if (nDist > cArcCurv.Length / 2 && !bIsDrawn)
                        {
                            AddSectionCurve(cArcCurv.GetPointAtDist(cArcCurv.Length / 2),
                                cArcCurv.Center,
                                dLengDex,
                                dLengSin,
                                ref cSectionsList,
                                csPrefix,
                                ref nIndex,
                                bIsIllLeft);
                            bIsDrawn = true;
                        }

                        if (nRemainAmple != 0.0)
                        {
                            nDist = nRemainAmple - (nCNum * nCampCurve);
                        }

                        // Skipped samples use continue, not break, so the later samples of a
                        // backward walk are still reached. Example: backward arc of length 30 with
                        // nCampCurve 10. Sections fall at 30, 20, the midpoint 15, then 10 and 0,
                        // in travel order.
                        if ((nRemainAmple == 0.0 && cArcCurv.Length == nDist) || (nRemainAmple != 0.0 && cArcCurv.Length == 0.0) || (cArcCurv.Length < nDist))
                        {
                            continue;
                        }

                        Point3d cPInt = cArcCurv.GetPointAtDist(nDist);
                        AddSectionCurve(cPInt,
                            cArcCurv.Center,
                            dLengDex,
                            dLengSin,
                            ref cSectionsList,
                            csPrefix,
                            ref nIndex,
                            bIsIllLeft);
                    }

                    // An arc shorter than twice the sampling never passes half its length in the
                    // loop. It still gets its midpoint section here: length 30 with nCampCurve 40
                    // samples only 0 and then adds 15.
                    if (!bIsDrawn)
                    {
                        AddSectionCurve(cArcCurv.GetPointAtDist(cArcCurv.Length / 2),
                            cArcCurv.Center,
                            dLengDex,
                            dLengSin,
                            ref cSectionsList,
                            csPrefix,
                            ref nIndex,
                            bIsIllLeft);
                        bIsDrawn = true;
                    }

                    // If the route ends on an arc, a section is added at the arc's end point.
                    if (nEnt == cEntities.Count - 1)
                    {
                        AddSectionCurve(cArcCurv.GetPointAtDist(cArcCurv.Length),
                            cArcCurv.Center,
                            dLengDex,
                            dLengSin,
                            ref cSectionsList,
                            csPrefix,
                            ref nIndex,
                            bIsIllLeft);
                    }
                }
            }

            string csLayer = AnpCommon.LayerSezioniTracce;
            // The sections layer is created with a null colour. Each section line's colour comes
            // from nColorIndex in DrawSection.
            AnpLayerMng.Create(csLayer, true, null, false, out ObjectId nObjId);
            foreach (AnpSection cSection in cSectionsList)
            {
                // Sections are drawn in the order collected, which is their order along the route.
                AnpTracciatoMng.DrawSection(cSection, cTracciato, csLayer, dScalePlanimetria, dFontHeightTracce, nColorIndex, ref cTxtExport);
            }
        }

        /// <summary>
        /// Disegna le tracce delle sezioni
        /// </summary>
        /// <param name="cSection">Sezione</param>
        /// <param name="cTracciato">Traccia</param>
        /// <param name="csLayerTracce">Layer in cui disegnare le traccie</param>
        /// <param name="dScalePlanimetria">scala di stampa</param>
        /// <param name="dFontHeightTracce">Height del font</param>
        /// <param name="nColorIndex">Colore della sezione: -1 By Layer</param>
        /// <param name="cTxtExport">Testo di esportazione</param>
        private static void DrawSection(
            AnpSection cSection,
            AnpTracciato cTracciato,
            string csLayerTracce,
            double dScalePlanimetria,
            double dFontHeightTracce,
            short nColorIndex,
            ref List<string> cTxtExport)
        {
            Point3d cP1 = cSection.SectionLine.StartPoint;
            Point3d cP2 = cSection.SectionLine.EndPoint;
            // The line is drawn first, because its handle goes into the block name and the line is
            // linked to the block through XData.
            AcadLine cLine = (AcadLine)AnpPromptMng.DrawLine(cP1, cP2, csLayerTracce, nColorIndex);
            ObjectId nObjIdD = new ObjectId(new System.IntPtr(cLine.ObjectID));
            AnpPromptMng.GetHandleByObjectId(nObjIdD, out long nLineHandle);
            // Each section line has its own handle, so the block name is distinct for each section
            // of a route.
            AnpBlockMng.CreateBlock("ANP_SECTION_" + cTracciato.Name + "_" + nLineHandle.ToString(), out ObjectId nBlockId, out long nSectId);
            // Three-way link: the block points to the route block and to its section line, and the
            // line points back to the route block through ANP_SECTION_SECT.
            Program.AnpDocument.Database.SetXData(nBlockId, AnpCommon.AppXDataName, "ANP_SECTION_BLKID", cTracciato.Handle.ToString());
            AnpPromptMng.GetHandleByObjectId(cLine.ObjectID, out long nHandle);
            Program.AnpDocument.Database.SetXData(nBlockId, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", nHandle.ToString());
            // A plain Line copy of the section is handed to the label drawer, so no database
            // entity is passed.
            Line cLineD = new Line(cP1, cP2);

            AnpSectionsMng cSectionMng = new AnpSectionsMng();
            cSectionMng.DrawSecionLineName(nBlockId, cSection.Name, cLineD, dScalePlanimetria, dFontHeightTracce, cSection.InvertName, ref cTxtExport);

            Program.AnpDocument.Database.SetXData(nObjIdD, AnpCommon.AppXDataName, "ANP_SECTION_SECT", cTracciato.Handle.ToString());
        }

        /// <summary>
        /// Disegna una progressiva
        /// </summary>
        /// <param name="dDist">Distanza</param>
        /// <param name="cLine">Linea della progressiva</param>
        /// <param name="csLayerTracciato">Layer</param>
        /// <param name="cEntitiesList">Entit a cui collegare le progressive</param>
        private static void DrawProgressiva(double dDist, Line cLine, string csLayerTracciato, ref List<AcadEntity> cEntitiesList)
        {
            // The tick is lengthened by 2 at each end, and the label is placed relative to the
            // lengthened line.
            AnpLine cLineN = AnpUtil.LineExtend(cLine.StartPoint, cLine.EndPoint, 2, 2);
            cLine = new Line(cLineN.PointStart, cLineN.PointEnd);
            double nDiff = cLine.StartPoint.X - cLine.EndPoint.X;
            double nDiff2 = cLine.StartPoint.Y - cLine.EndPoint.Y;
            double nDist = Math.Sqrt((nDiff * nDiff) + (nDiff2 * (double)nDiff2));
            // Acos(|dx| / length) gives the line's angle to the X axis, folded into 0–90 degrees.
            // The signs are restored separately below.
            double nAngle = Math.Acos(Math.Abs(nDiff) / nDist);
            // The offset length equals the number of characters in the printed distance. For
            // example, 100 gives "100", so the label sits 3 units off the tick's start.
            double nDistText = dDist.ToString().Length;
            double nDiffXText = Math.Abs(nDistText * Math.Cos(nAngle));
            double nDiffYText = Math.Abs(nDistText * Math.Sin(nAngle));
            // The offset's signs are set so it points from the start away from the end. The label
            // therefore sits beyond the tick's start point.
            if (cLine.StartPoint.Y < cLine.EndPoint.Y)
            {
                nDiffYText = -nDiffYText;
            }

            if (cLine.StartPoint.X < cLine.EndPoint.X)
            {
                nDiffXText = -nDiffXText;
            }

            Point3d cPText = new Point3d(cLine.StartPoint.X + nDiffXText, cLine.StartPoint.Y + nDiffYText, 0.00);
            // The label is rotated by the azimuth from its insertion point to the tick's end, so
            // it reads along the tick.
            double nAzi = AnpUtil.GetAzimut(cPText, cLine.EndPoint);
            // The label reads kilometres plus metres; the metre part is padded to three digits,
            // e.g. 2000 gives "2+000" and 2050 gives "2+050".
            int nKm = (int)dDist / 1000;
            // The (int) cast applies to dDist before the division, so 1999.7 becomes 1999, giving
            // 1 km and 999 m.
            int nM = (int)dDist - (nKm * 1000);
            string csM = nM.ToString("000");

            AcadText cTitleText = (AcadText)AnpPromptMng.DrawText(nKm.ToString() + "+" + csM, cPText, 1, nAzi, csLayerTracciato);
            cEntitiesList.Add(cTitleText as AcadEntity);
        }

        /// <summary>
        /// Aggiunta puntuali della curva delle sezioni
        /// </summary>
        /// <param name="cP">Punto vertice</param>
        /// <param name="cPCenter">Punto del centro dell'arco</param>
        /// <param name="dLengDex">Lunghezza linea destra</param>
        /// <param name="dLengSin">Lunghezza linea sinistra</param>
        /// <param name="cSectionsList">Elenco delle sezioni da aggiornare</param>
        /// <param name="csPrefix">Nome prefisso</param>
        /// <param name="nIndex">Indice_di_partenza</param>
        /// <param name="bIsIllLeft">Traccia a sinistra?</param>
        private static void AddSectionCurve(Point3d cP, Point3d cPCenter, double dLengDex, double dLengSin, ref List<AnpSection> cSectionsList, string csPrefix, ref int nIndex, bool bIsIllLeft)
        {
            AnpLine cLine = AnpUtil.LineExtend(cP, cPCenter, dLengSin, 0.00);
            cLine = AnpUtil.LineExtend(cLine.PointStart, cP, 0.00, dLengDex);
            Point3d cPStartInt = cLine.PointStart;
            Point3d cPEndInt = cLine.PointEnd;
            if (bIsIllLeft)
            {
                cPStartInt = cLine.PointEnd;
                cPEndInt = cLine.PointStart;
            }

            AnpSection cSectRif = new AnpSection(csPrefix + (nIndex++).ToString(), cP, cPStartInt, cPEndInt);
            cSectionsList.Add(cSectRif);
        }

        /// <summary>
        /// Ottieni le entit dalla traccia
        /// </summary>
        /// <param name="cTracciato">Traccia</param>
        /// <param name="cEntitiesNew">Restituisce le entit</param>
        public static void GetEntitiesFromTracciato(AnpTracciato cTracciato, out List<AnpCurve> cEntitiesNew)
        {
            // The output list is never null. It stays empty when the polyline cannot be found or
            // has no points.
            cEntitiesNew = new List<AnpCurve>();
            AnpPromptMng.GetEntityById(cTracciato.PolyId, out DBObject cPolyEnt);
            if (cPolyEnt == null)
            {
                return;
            }

            // The code expects cCollectionSegment[nPoint - 1] to be the segment ending at vertex
            // nPoint and cCollectionSegment[nPoint] to be the segment leaving it.
            DBObjectCollection cCollectionSegment = AnpPolylineMng.GetEntitiesFromPolyline(cPolyEnt as Entity);
            List<AnpCurve> cCurve = cTracciato.Curve;

            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyEnt.ObjectId);
            if (cPoints.Count < 1)
            {
                return;
            }

            cPoints = AnpPolylineMng.GetPoints3DNoElevation(cPoints);
            // cPStart is where the next straight piece begins: a vertex, or the far end of the
            // previous arc.
            Point3d cPStart = cPoints[0];
            for (int nPoint = 1; nPoint < cPoints.Count; nPoint++)
            {
                AnpCurve cCurveFound = null;
                // Looks up the arc for this vertex by Index. This is a linear scan, and the first
                // match wins.
                foreach (AnpCurve cCurv in cCurve)
                {
                    if (cCurv.Index == nPoint)
                    {
                        cCurveFound = cCurv;
                        break;
                    }
                }

                // Example: vertices A, B, C with an arc at B from P to Q. Vertex 1 emits the line
                // A–P and the arc, and cPStart moves to Q. Vertex 2 emits the line Q–C. The chain
                // is [A–P, arc, Q–C].
                if (cCurveFound != null)
                {
                    Line cLineStart = (cCollectionSegment[nPoint - 1] as Line);
                    Line cLineEnd = (cCollectionSegment[nPoint] as Line);

                    // These are the segment objects held in the collection. They are flattened so
                    // the later side tests run in the XY plane.
                    cLineStart.StartPoint = new Point3d(cLineStart.StartPoint.X, cLineStart.StartPoint.Y, 0.0);
                    cLineStart.EndPoint = new Point3d(cLineStart.EndPoint.X, cLineStart.EndPoint.Y, 0.0);
                    cLineEnd.StartPoint = new Point3d(cLineEnd.StartPoint.X, cLineEnd.StartPoint.Y, 0.0);
                    cLineEnd.EndPoint = new Point3d(cLineEnd.EndPoint.X, cLineEnd.EndPoint.Y, 0.0);

                    // If the arc id no longer resolves to an Arc, this vertex adds nothing and
                    // cPStart stays put. The next straight piece then runs from cPStart to the
                    // following vertex, across the corner.
                    if (AnpPromptMng.GetEntityById(cCurveFound.ArcId, out DBObject cArc))
                    {
                        Arc cArcFind = cArc as Arc;
                        if (cArcFind == null)
                        {
                            continue;
                        }

                        Point3d cPStartArc = cArcFind.StartPoint;
                        Point3d cPEndArc = cArcFind.EndPoint;
                        // The arc end nearer to cPStart is taken as its start, whichever way the
                        // arc is stored.
                        if (cPStart.DistanceTo(cPStartArc) > cPStart.DistanceTo(cPEndArc))
                        {
                            Point3d cPT = cPStartArc;
                            cPStartArc = cPEndArc;
                            cPEndArc = cPT;
                        }

                        Line cLine = new Line(cPStart, cPStartArc);
                        AnpCurve cLineA = new AnpCurve(cLine);
                        cEntitiesNew.Add(cLineA);
                        // These writes change the route's own Curve entries. LineStart is the
                        // shortened incoming line and LineEnd is the full outgoing segment. The
                        // side tests in the drawing methods read both.
                        cCurveFound.LineStart = cLine;
                        cCurveFound.LineEnd = cLineEnd;
                        cCurveFound.EntArc = cArc;
                        cEntitiesNew.Add(cCurveFound);
                        cPStart = cPEndArc;
                    }
                }
                else
                {
                    Line cLineStart = (Line)(cCollectionSegment[nPoint - 1]);
                    Line cLine = new Line(cPStart, cLineStart.EndPoint);
                    cLine.StartPoint = new Point3d(cLine.StartPoint.X, cLine.StartPoint.Y, 0.0);
                    cLine.EndPoint = new Point3d(cLine.EndPoint.X, cLine.EndPoint.Y, 0.0);

                    cEntitiesNew.Add(new AnpCurve(cLine));
                    // The next piece starts at this vertex, flattened to Z = 0.
                    cPStart = new Point3d(cLineStart.EndPoint.X, cLineStart.EndPoint.Y, 0.0);
                }
            }
        }

        /// <summary>
        /// Ottieni le entit dalla traccia (one transaction)
        /// </summary>
        /// <param name="ta">Transaction</param>
        /// <param name="cTracciato">Traccia</param>
        /// <param name="cEntitiesNew">Restituisce le entit</param>
        public static void GetEntitiesFromTracciatoOneTr(Transaction ta, AnpTracciato cTracciato, out List<AnpCurve> cEntitiesNew)
        {
            // This method repeats GetEntitiesFromTracciato line for line, but looks objects up
            // through the caller's transaction, so it can run inside one that is already open. Any
            // change to the chain logic must be made in both.
            cEntitiesNew = new List<AnpCurve>();
            AnpPromptMng.GetEntityByIdOneTr(ta, cTracciato.PolyId, out DBObject cPolyEnt);
            if (cPolyEnt == null)
            {
                return;
            }

            DBObjectCollection cCollectionSegment = AnpPolylineMng.GetEntitiesFromPolyline(cPolyEnt as Entity);
            List<AnpCurve> cCurve = cTracciato.Curve;

            // The vertices are read inside the same transaction as the polyline.
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(ta, cPolyEnt.ObjectId);
            if (cPoints.Count < 1)
            {
                return;
            }

            cPoints = AnpPolylineMng.GetPoints3DNoElevation(cPoints);
            Point3d cPStart = cPoints[0];
            for (int nPoint = 1; nPoint < cPoints.Count; nPoint++)
            {
                AnpCurve cCurveFound = null;
                foreach (AnpCurve cCurv in cCurve)
                {
                    if (cCurv.Index == nPoint)
                    {
                        cCurveFound = cCurv;
                        break;
                    }
                }

                if (cCurveFound != null)
                {
                    Line cLineStart = (cCollectionSegment[nPoint - 1] as Line);
                    Line cLineEnd = (cCollectionSegment[nPoint] as Line);

                    cLineStart.StartPoint = new Point3d(cLineStart.StartPoint.X, cLineStart.StartPoint.Y, 0.0);
                    cLineStart.EndPoint = new Point3d(cLineStart.EndPoint.X, cLineStart.EndPoint.Y, 0.0);
                    cLineEnd.StartPoint = new Point3d(cLineEnd.StartPoint.X, cLineEnd.StartPoint.Y, 0.0);
                    cLineEnd.EndPoint = new Point3d(cLineEnd.EndPoint.X, cLineEnd.EndPoint.Y, 0.0);

                    if (AnpPromptMng.GetEntityByIdOneTr(ta, cCurveFound.ArcId, out DBObject cArc))
                    {
                        Arc cArcFind = cArc as Arc;
                        if (cArcFind == null)
                        {
                            continue;
                        }

                        Point3d cPStartArc = cArcFind.StartPoint;
                        Point3d cPEndArc = cArcFind.EndPoint;
                        if (cPStart.DistanceTo(cPStartArc) > cPStart.DistanceTo(cPEndArc))
                        {
                            Point3d cPT = cPStartArc;
                            cPStartArc = cPEndArc;
                            cPEndArc = cPT;
                        }

                        Line cLine = new Line(cPStart, cPStartArc);
                        AnpCurve cLineA = new AnpCurve(cLine);
                        cEntitiesNew.Add(cLineA);
                        // As in the other variant, this writes into the route's Curve entries.
                        cCurveFound.LineStart = cLine;
                        cCurveFound.LineEnd = cLineEnd;
                        cCurveFound.EntArc = cArc;
                        cEntitiesNew.Add(cCurveFound);
                        cPStart = cPEndArc;
                    }
                }
                else
                {
                    Line cLineStart = (Line)(cCollectionSegment[nPoint - 1]);
                    Line cLine = new Line(cPStart, cLineStart.EndPoint);
                    cLine.StartPoint = new Point3d(cLine.StartPoint.X, cLine.StartPoint.Y, 0.0);
                    cLine.EndPoint = new Point3d(cLine.EndPoint.X, cLine.EndPoint.Y, 0.0);

                    cEntitiesNew.Add(new AnpCurve(cLine));
                    cPStart = new Point3d(cLineStart.EndPoint.X, cLineStart.EndPoint.Y, 0.0);
                }
            }
        }

        /// <summary>
        /// Creazione della polilinea da tracciato
        /// </summary>
        /// <param name="cTracciato">Tracciato</param>
        /// <returns>Punti della polilinea</returns>
        public static List<Point3d> CreatePolyTracciato(ref AnpTracciato cTracciato)
        {
            List<Point3d> cPointsPoly = new List<Point3d>();
            // The same sampling value is used for lines and for arcs. With bSplitLine false, lines
            // contribute only their endpoints.
            int nCamp = cTracciato.Campionamento;
            CreateSplitPolylineFromTracciato(cTracciato, nCamp, nCamp, false, out cPointsPoly);
            // An empty point list returns at once, leaving the labels and the existing profile
            // polyline untouched.
            if (cPointsPoly.Count == 0)
            {
                return cPointsPoly;
            }

            // Chainage ticks and labels are redrawn from the same chain before the profile is
            // replaced.
            AnpTracciatoMng.DrawTracciatoInfo(cTracciato);

            // The previous profile polyline is erased before the new one is drawn, so only one
            // profile exists per route.
            AnpPromptMng.DeleteEntity(cTracciato.Profilo.PolylineId);
            string csLayerProfile = AnpCommon.LayerProfiliTracc2D;
            AnpLayerMng.Create(csLayerProfile, true, null, true, out ObjectId nObjId);
            AcadPolyline cPolyline = (AcadPolyline)AnpPromptMng.DrawPolyline(cPointsPoly, csLayerProfile, false, 0.0);
            // PolylineId and Polyline2DId both refer to the new 2D polyline. ANP_PROFILE_PLID and
            // ANP_PROFILE_PL2DID therefore receive the same handle.
            cTracciato.Profilo.Polyline2DId = new ObjectId(new System.IntPtr(cPolyline.ObjectID));
            cTracciato.Profilo.PolylineId = cTracciato.Profilo.Polyline2DId;

            Program.AnpDocument.Database.SetXData(cTracciato.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_NAME", cTracciato.Name);
            AnpPromptMng.GetHandleByObjectId(cTracciato.Profilo.PolylineId, out long nHandle);
            Program.AnpDocument.Database.SetXData(
                cTracciato.ObjectId,
                AnpCommon.AppXDataName,
                "ANP_PROFILE_PLID",
                nHandle.ToString());

            AnpPromptMng.GetHandleByObjectId(cTracciato.Profilo.Polyline2DId, out nHandle);
            Program.AnpDocument.Database.SetXData(
                cTracciato.ObjectId,
                AnpCommon.AppXDataName,
                "ANP_PROFILE_PL2DID",
                nHandle.ToString());

            return cPointsPoly;
        }

        /// <summary>
        /// Ottieni la lunghezza della traccia
        /// </summary>
        /// <param name="cTracciato">traccia</param>
        /// <returns>Lunghezza complessiva</returns>
        public static double GetTracciatoLength(AnpTracciato cTracciato)
        {
            double nLength = 0.00;

            // The length follows the chain, so fillets replace corners. For a 90° corner with
            // radius 50, the legs' 100 are replaced by an arc of about 78.54, making the route
            // about 21.46 shorter than the raw polyline.
            GetEntitiesFromTracciato(cTracciato, out List<AnpCurve> cEntities);

            for (int nEnt = 0; nEnt < cEntities.Count; nEnt++)
            {
                AnpCurve cCurveCurr = cEntities[nEnt];
                if (cCurveCurr.EntArc is Line)
                {
                    Line cLineCurv = cCurveCurr.EntArc as Line;
                    nLength += cLineCurv.Length;
                }
                else if (cCurveCurr.EntArc is Arc)
                {
                    Arc cArcCurv = cCurveCurr.EntArc as Arc;
                    nLength += cArcCurv.Length;
                }
            }

            return nLength;
        }

        /// <summary>
        /// Creazione di una polilinea da tracciato
        /// </summary>
        /// <param name="cTracciato">Traccia della quale legegre le geometri</param>
        /// <param name="nCamp">Campionamento lineare</param>
        /// <param name="nCampCurve">Campionamento curve</param>
        /// <param name="bSplitLine">Linee spezzate</param>
        /// <param name="cPointsPoly">ritorno punti polilinea</param>
        /// <returns>Corretta esecuzione</returns>
        public static bool CreateSplitPolylineFromTracciato(
            AnpTracciato cTracciato,
            int nCamp,
            int nCampCurve,
            bool bSplitLine,
            out List<Point3d> cPointsPoly)
        {
            List<AnpCurve> cEntities = new List<AnpCurve>();
            // The chain is rebuilt from the drawing on each call.
            GetEntitiesFromTracciato(cTracciato, out cEntities);

            cPointsPoly = new List<Point3d>();
            for (int nEnt = 0; nEnt < cEntities.Count; nEnt++)
            {
                AnpCurve cCurveCurr = cEntities[nEnt];
                if (cCurveCurr.EntArc is Line)
                {
                    Line cLineCurv = cCurveCurr.EntArc as Line;
                    // Each line adds only its start point. The previous arc's last point, or the
                    // following arc's first point, supplies the join.
                    cPointsPoly.Add(new Point3d(cLineCurv.StartPoint.X, cLineCurv.StartPoint.Y, 0.0));
                    if (bSplitLine)
                    {
                        int nNumLtr = (int)cLineCurv.Length / nCamp;
                        for (int nCNum = 1; nCNum <= nNumLtr; nCNum++)
                        {
                            int nDist = nCNum * nCamp;
                            if (cLineCurv.Length <= nDist)
                            {
                                break;
                            }

                            Point3d cPInt = cLineCurv.GetPointAtDist(nDist);
                            cPointsPoly.Add(cPInt);
                        }
                    }

                    // Only the final line adds its end point, which closes the list at the route's
                    // end.
                    if (nEnt == cEntities.Count - 1)
                    {
                        cPointsPoly.Add(cLineCurv.EndPoint);
                    }
                }
                else if (cCurveCurr.EntArc is Arc)
                {
                    List<Point3d> cPointsTemp = new List<Point3d>();
                    Arc cArcCurv = cCurveCurr.EntArc as Arc;
                    bool bDrawnMid = false;
                    // nCampCurve of 0 throws DivideByZeroException here, because this is integer
                    // division. CreatePolyTracciato passes Campionamento, so a sampling of 0 makes
                    // it throw whenever the route has an arc.
                    int nNumLtr = (int)cArcCurv.Length / nCampCurve;
                    for (int nCNum = 0; nCNum <= nNumLtr; nCNum++)
                    {
                        int nDist = nCNum * nCampCurve;
                        // Example: arc length 30 with nCampCurve 10. Points fall at 0 and 10. At
                        // 20 the midpoint 15 is inserted first, followed by 20. At 30 the loop
                        // breaks. The end point at 30 is added after the loop, giving 0, 10, 15,
                        // 20, 30.
                        if (nDist >= cArcCurv.Length / 2 && !bDrawnMid)
                        {
                            bDrawnMid = true;
                            cPointsTemp.Add(cArcCurv.GetPointAtDist(cArcCurv.Length / 2));
                        }

                        if (cArcCurv.Length <= nDist)
                        {
                            break;
                        }

                        Point3d cPInt = cArcCurv.GetPointAtDist(nDist);
                        cPointsTemp.Add(cPInt);
                    }

                    if (!bDrawnMid)
                    {
                        cPointsTemp.Add(cArcCurv.GetPointAtDist(cArcCurv.Length / 2));
                    }

                    cPointsTemp.Add(cArcCurv.GetPointAtDist(cArcCurv.Length));

                    // Same left-of-chord test as the tick and section code. The arc's points are
                    // reversed so they run in the direction of travel.
                    if (AnpUtil.IsPointLeft(cCurveCurr.LineStart.StartPoint, cCurveCurr.LineEnd.EndPoint, cCurveCurr.LineStart.EndPoint))
                    {
                        cPointsTemp = AnpUtil.InvertList(cPointsTemp);
                    }

                    cPointsPoly.AddRange(cPointsTemp);
                }
            }

            return true;
        }

        /// <summary>
        /// Disegno di una curva (arco) tra due segmenti di polilinea
        /// </summary>
        /// <param name="cLine1">Linea1</param>
        /// <param name="cLine2">Linea2</param>
        /// <param name="dRadius">Raggio</param>
        /// <param name="csLayer">Layer</param>
        /// <param name="cPointInt1">Punto di intersezione sulla linea1</param>
        /// <param name="cPointInt2">Punto di intersezione sulla linea2</param>
        /// <param name="cPointCenter">Punto centro dell'arco</param>
        /// <returns>Corretta riuscita</returns>
        public static AcadArc DrawArcFromTwoLines(
            Line cLine1,
            Line cLine2,
            double dRadius,
            string csLayer,
            out Point3d cPointInt1,
            out Point3d cPointInt2,
            out Point3d cPointCenter)
        {
            cPointInt1 = Point3d.Origin;
            cPointInt2 = Point3d.Origin;
            cPointCenter = Point3d.Origin;

            Point3d cPointIntX;
            // The arc is placed at the vertex shared by the two lines. Lines with no common
            // endpoint return null, and nothing is drawn.
            if (cLine1.StartPoint == cLine2.StartPoint)
            {
                cPointIntX = cLine1.StartPoint;
            }
            else if (cLine1.StartPoint == cLine2.EndPoint)
            {
                cPointIntX = cLine1.StartPoint;
            }
            else if (cLine1.EndPoint == cLine2.StartPoint)
            {
                cPointIntX = cLine1.EndPoint;
            }
            else if (cLine1.EndPoint == cLine2.EndPoint)
            {
                cPointIntX = cLine1.EndPoint;
            }
            else
            {
                return null;
            }

            // Each line is offset by the radius towards the other line. The far intersection of
            // the two offsets is the centre, which lies at distance dRadius from both lines.
            Line cLO1 = AnpTracciatoMng.GetOffsetLine(cLine1, cLine2, dRadius);
            Line cLO2 = AnpTracciatoMng.GetOffsetLine(cLine2, cLine1, dRadius);
            // The offsets are extended by 10000 at each end so the intersection is found even when
            // the segments are short.
            AnpLine cL1E = AnpUtil.LineExtend(cLO1.StartPoint, cLO1.EndPoint, 10000, 10000);
            AnpLine cL2E = AnpUtil.LineExtend(cLO2.StartPoint, cLO2.EndPoint, 10000, 10000);
            Point3d cPInt = Point3d.Origin;
            bool bIsInt = AnpUtil.LineIntersection(cL1E.PointStart, cL1E.PointEnd, cL2E.PointStart, cL2E.PointEnd, true, out cPInt);
            cPointCenter = cPInt;

            Circle cCirc = new Circle();
            // With the centre at distance dRadius from each line, a radius of dRadius + 0.0001
            // makes the circle cross each line at two points close to the tangent point. cInt[0]
            // takes the first of them.
            cCirc.Radius = dRadius + 0.0001;
            cCirc.Center = cPInt;
            Point3dCollection cInt;
            Point3d cInt1 = Point3d.Origin;
            Point3d cInt2 = Point3d.Origin;
            Point3d cInt3 = Point3d.Origin;
            cInt = new Point3dCollection();
            // OnBothOperands limits the crossing to the segment itself. If the radius pushes the
            // tangent point past the segment's end, there is no crossing and the method returns
            // null. For example, a right-angle corner with segments 30 long and radius 50 has its
            // tangent points 50 from the corner.
            cCirc.IntersectWith(cLine1, Intersect.OnBothOperands, cInt, System.IntPtr.Zero, System.IntPtr.Zero);
            if (cInt.Count > 0)
            {
                cInt1 = cInt[0];
            }
            else
            {
                return null;
            }

            cInt = new Point3dCollection();
            cCirc.IntersectWith(cLine2, Intersect.OnBothOperands, cInt, System.IntPtr.Zero, System.IntPtr.Zero);
            if (cInt.Count > 0)
            {
                cInt2 = cInt[0];
            }
            else
            {
                return null;
            }

            // The circle's crossing with the segment from centre to corner gives the arc's middle
            // point. Together with the two tangent points it defines the arc through three points.
            Line cLineX = new Line(cPInt, cPointIntX);
            cInt = new Point3dCollection();
            cCirc.IntersectWith(cLineX, Intersect.OnBothOperands, cInt, System.IntPtr.Zero, System.IntPtr.Zero);
            if (cInt.Count > 0)
            {
                cInt3 = cInt[0];
            }
            else
            {
                return null;
            }

            AcadArc cArc = AnpPromptMng.DrawArc(new CircularArc3d(cInt1, cInt3, cInt2), csLayer);
            bool bIsLeft = false;
            AnpPromptMng.GetEntityById(cArc.ObjectID, out DBObject cArcEnt);
            // When the corner lies left of the chord from cInt1 to cInt2, the arc is erased and
            // redrawn with its ends swapped.
            if (AnpUtil.IsPointLeft(cInt1, cInt2, cPointIntX))
            {
                bIsLeft = true;
            }

            if (bIsLeft)
            {
                // Re-drawing reversed
                AnpPromptMng.DeleteEntity(cArcEnt);
                Point3d cT = new Point3d(cInt1.X, cInt1.Y, 0.0);
                cInt1 = cInt2;
                cInt2 = cT;
                cArc = AnpPromptMng.DrawArc(new CircularArc3d(cInt1, cInt3, cInt2), csLayer);

                AnpPromptMng.GetEntityById(cArc.ObjectID, out cArcEnt);
                cInt = new Point3dCollection();
                (cArcEnt as Arc).IntersectWith(cLine1, Intersect.OnBothOperands, cInt, System.IntPtr.Zero, System.IntPtr.Zero);
                // cPointInt1 and cPointInt2 are set only on this reversed path. Otherwise they
                // stay at Point3d.Origin.
                if (cInt.Count > 0)
                {
                    cPointInt1 = cInt[0];
                    cInt = new Point3dCollection();
                    (cArcEnt as Arc).IntersectWith(cLine2, Intersect.OnBothOperands, cInt, System.IntPtr.Zero, System.IntPtr.Zero);
                    if (cInt.Count > 0)
                    {
                        cPointInt2 = cInt[0];
                    }
                }
            }

            return cArc;
        }

        /// <summary>
        /// Linea di offset della prima linea dal lato della seconda linea
        /// </summary>
        /// <param name="cLine1">Linea 1</param>
        /// <param name="cLine2">Linea 2</param>
        /// <param name="dR">Raggio</param>
        /// <returns>Linea di offset</returns>
        private static Line GetOffsetLine(Line cLine1, Line cLine2, double dR)
        {
            // GetOffsetCurves offsets to a side that depends on the line's direction, so a
            // unit-distance probe is used to find which side faces cLine2.
            Line cLO1 = (Line)(cLine1.GetOffsetCurves(dR)[0]);
            Line cLO2 = (Line)(cLine1.GetOffsetCurves(1)[0]);
            AnpLine cL2E = AnpUtil.LineExtend(cLO2.StartPoint, cLO2.EndPoint, 10000, 10000);
            // On the side facing cLine2, the probe crosses that segment. At a 90° corner it
            // crosses 1 unit from the shared vertex. If the probe misses, the offset is taken on
            // the other side with −dR.
            if (!AnpUtil.LineSegmentIntersects(cL2E.PointStart, cL2E.PointEnd, cLine2.StartPoint, cLine2.EndPoint))
            {
                cLO1 = (Line)(cLine1.GetOffsetCurves(-dR)[0]);
            }

            return cLO1;
        }

        /// <summary>
        /// Ridisegno la traccia
        /// </summary>
        /// <param name="cTracciato">Tracciato</param>
        public static void ReDrawTracciato(AnpTracciato cTracciato)
        {
            // A polyline with no vertices leaves the route completely unchanged.
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cTracciato.PolyId);
            if (cPoints.Count == 0)
            {
                return;
            }

            AnpPromptMng.GetEntityById(cTracciato.PolyId, out DBObject cPolyEnt);
            string csLayerTracciatoCurve = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper() + "_CURVE";
            Color cColor = Color.FromColorIndex(ColorMethod.ByAci, cTracciato.ColorCurveIndex);
            AnpLayerMng.Create(csLayerTracciatoCurve, true, cColor, false, out ObjectId nIdLayer);

            // Re-Drawing the text
            AnpPromptMng.SetTextPosition(cTracciato.TextNameId, cPoints[0]);

            // Re-Drawing Arc
            List<AnpCurve> cCurvePrec = cTracciato.Curve;
            // cCurvePrec is the same list as cTracciato.Curve, so DrawArc updates entries in
            // place. It may also remove an entry whose arc can no longer be drawn. Walking the
            // indices from the end keeps the entries not yet visited at valid positions.
            for (int nCurv = cTracciato.Curve.Count - 1; nCurv >= 0; nCurv--)
            {
                AnpCurve cCurv = cTracciato.Curve[nCurv];
                // Each corner is redrawn with its stored radius and vertex index, so the fillets
                // fit the moved vertices.
                AnpTracciatoMng.AddArcToTracciato(cPolyEnt as Entity, cTracciato.Handle, cCurv.Index, csLayerTracciatoCurve, cCurv.Radius, ref cCurvePrec);
            }

            // Ridrawing Profile
            CreatePolyTracciato(ref cTracciato);
        }

        /// <summary>
        /// Cancella una traccia standard con sezioni
        /// </summary>
        /// <param name="cTracciato">Traccia</param>
        public static void DeleteTracciato(AnpTracciato cTracciato)
        {
            AnpSectionsMng cSectionMng = new AnpSectionsMng();

            // Cancellazione delle sezioni
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cTracciato.Profilo, out List<AnpSection> cSections);
            cSectionMng.DeleteSections(cTracciato.Profilo, cSections, true);

            // Cancellazione delle sezioni doppie
            Program.AnpDocument.Database.LoadSectionsProfileAnonymousFromDb(cTracciato.Profilo, out cSections);
            cSectionMng.DeleteSections(cTracciato.Profilo, cSections, true);

            // Rimuovi Profilo
            cTracciato.Profilo.Delete(true, true, true, true);

            // Rimozione informazioni
            AnpPromptMng.DeleteEntity(cTracciato.TextNameId);
            foreach (AnpCurve cCurva in cTracciato.Curve)
            {
                AnpPromptMng.DeleteEntity(cCurva.ArcId);
            }

            // The route block, which carries all the route's XData, is deleted once the objects it
            // references are gone.
            AnpBlockMng.Delete(cTracciato.ObjectId);
            // The group is cleared under the route name as typed, while the layers below use the
            // upper-cased name.
            AnpGroupMng.ClearGroup("TRACCIATO_" + cTracciato.Name);
            string csLayerTracciato = AnpCommon.LayerTracciati + "_" + cTracciato.Name.ToUpper();
            // The layers are removed last, after the entities drawn on them.
            AnpLayerMng.DeleteLayer(csLayerTracciato);
            AnpLayerMng.DeleteLayer(csLayerTracciato + "_CURVE");
        }
    }
}
