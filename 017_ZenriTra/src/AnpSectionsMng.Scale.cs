/*
 * Redraws road cross-sections in the open AutoCAD drawing, and rescales the vertical geometry of
 * already drawn entities when the profile's vertical drawing scale (cProfile.Sections.ScaleYDraw)
 * changes. ReDrawSectionTr clears the previous section drawing, its stake group and its reference
 * polylines, loads the model, and then hands the drawing to DrawSectionTr or DrawSectionAndProjTr.
 * The rescaling methods read the scale an entity was last drawn with from its
 * "ANP_SECTION_PLPROJSCALE" XData and recompute its Y coordinates. They then draw a replacement
 * entity, copy the XData keys onto it and erase the old entity. Methods whose names end in Tr call
 * the transaction-based versions of the same helpers. The stake methods write a numbered label, a
 * point and an elevation text for each model point into the plan.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

using ACETEXT = Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
    public partial class AnpSectionsMng : IDisposable
    {
        #region METODI PUBBLICI ...
        /// <summary>
        /// Returns false without drawing when the section entity is not a Line, when no reference
        /// point can be obtained, or when the model cannot be loaded. Otherwise it returns the
        /// result of whichever draw method is chosen. The border extents and the export text lines
        /// come back from that draw call.
        /// </summary>
        public bool ReDrawSectionTr(AnpProfile cProfile, AnpSection cSection,
                                    List<Point3d> cPointsIntersect,
                                    List<Point3d> cPointsProj,
                                    DBObject cSectionEnt,
                                    List<AnpPoint> cPointsSectionsProfile,
                                    bool bDeletePolyProj,
                                    out double nBordoXMax,
                                    out double nBordoYMax,
                                    ref List<string> cTxtExport)
        {
            // Out parameters must be assigned on every path, so any early false return leaves both
            // borders at 0.
            nBordoXMax = 0;
            nBordoYMax = 0;
            // The "as" cast yields null for any non-Line entity and for a null argument, so both
            // stop here before anything is deleted.
            if ((cSectionEnt as Line) == null) return false;

            // Verifica se il punto di riferimento è stato impostato
            bool bOk;
            Point3d cPointRef = cSection.PointRef;
            // A stored reference point at exactly (0,0,0) counts as unset, so GetSectionPointPlot
            // is asked for one. If that fails, the method returns before anything is deleted.
            if (cPointRef == Point3d.Origin)
            {
                bOk = GetSectionPointPlot(cSection, out cPointRef);
                if (!bOk) return false;
            }

            // Cancella eventuali entita' di riferimento precedenti
            if (bDeletePolyProj == true) AnpPromptMng.DeleteEntityTr(cSection.PolylineProjId);
            // The projection polyline above is deleted only when bDeletePolyProj is true, but this
            // 3D alignment polyline is deleted on every redraw.
            AnpPromptMng.DeleteEntityTr(cSection.Polylinen3dTracciatoId);
            // Rimuove il gruppo preesistente e cancella quindi il disegno
            Group cSectionGroup;
            // The group is cleared only when GetSectionGroupTr finds it. The profile's reference
            // point id is passed along to ClearGroupTr.
            bOk = GetSectionGroupTr(cSection, out cSectionGroup);
            if (bOk) AnpGroupMng.ClearGroupTr(cSectionGroup, cProfile.Sections.PointRefId);
            // Cancella picchetti
            Group cPicchettiSezGroup;
            // Stake labels of the section are kept in their own group, identified by
            // PicchettiGroupId, and are cleared separately from the section drawing.
            AnpGroupMng.GetGroupTr(cSection.PicchettiGroupId, out cPicchettiSezGroup);
            AnpGroupMng.ClearGroupTransaction(cPicchettiSezGroup, false);

            // Recupera modello
            AnpModel cModel;
            // By this point the previous drawing has already been removed, so a false return here
            // leaves the section undrawn.
            bOk = Program.AnpDocument.Database.GetModelTr(cProfile.ModelHandle, out cModel);
            if (!bOk) return false;

            // Ridisegna la sezione
            bool bDrawAreeSterroRiporto = cProfile.Sections.DrawAreeSterroRiporto;
            //
            // Se per qualsiasi motivo mi ritrovo con cPointsProj a Null, non sono in grado di disegnare la proiezione, 
            // e quindi chiamo la funzione che disegna il solo modello
            if (cPointsProj == null)
            {
                // Without projection points only the model section can be drawn. This is also the
                // only branch that receives the loaded model.
                bOk = DrawSectionTr(cSection, cPointsIntersect, cProfile, cModel, cPointRef,
                                    false, cPointsSectionsProfile, bDrawAreeSterroRiporto,
                                    out nBordoXMax, out nBordoYMax, ref cTxtExport);
            }
            else
            {
                bOk = DrawSectionAndProjTr(cSection, cPointsIntersect, cPointsProj, cProfile, cPointRef,
                                    false, cPointsSectionsProfile, bDrawAreeSterroRiporto,
                                    out nBordoXMax, out nBordoYMax, ref cTxtExport);
            }
            return bOk;
        }
        /// <summary>
        /// Redraws the section's projection polyline so that its vertical exaggeration matches the
        /// current ScaleYDraw. It returns silently when the section polyline has fewer than 2
        /// points, when the projection id is invalid or erased, or when the scale or offset XData
        /// is missing. cSection is passed by ref because its PolylineProjId is replaced with the id
        /// of the new polyline.
        /// </summary>
        public void DrawPolyProjScale(ref AnpSection cSection, AnpProfile cProfile)
        {
            ObjectId cPolyPlotId = cSection.PolylineSectionId;
            List<Point3d> cPointsSec = AnpPolylineMng.GetPoints3DFromPolyline(cPolyPlotId);
            if (cPointsSec.Count < 2) return;
            if (cSection.PolylineProjId.IsValid == false || cSection.PolylineProjId.IsErased == true) return;
            String strVal;
            double nScaleYPrec = 1;
            // The stored value is the scale the polyline was drawn with. It becomes the "previous"
            // scale in the ratio used below.
            bool bOk = Program.AnpDocument.Database.GetXData(cSection.PolylineProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", out strVal);
            if (bOk) nScaleYPrec = AnpCommon.ConvertToDouble(strVal);
            else
            {
                // Alle vecchie progettazioni mancava questo Xdata. Lo aggiungo adesso
                Program.AnpDocument.Database.SetXData(cSection.PolylineProjId, AnpCommon.AppXDataName,
                                                        "ANP_SECTION_PLPROJSCALE", cProfile.Sections.ScaleYDraw.ToString());
                // An entity without the scale key is only tagged with the current scale, and it is
                // not redrawn. A later call finds the key and can rescale from it.
                return;     // Non posso fare altro
            }
            double nPrecSectionProjY = 0;
            bOk = Program.AnpDocument.Database.GetXData(cSection.PolylineProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", out strVal);
            if (bOk)
            {
                nPrecSectionProjY = AnpCommon.ConvertToDouble(strVal);
                // Offsets within 1e-6 of zero are snapped to exactly 0, so the first vertex lands
                // on the axis Y.
                if (Math.Abs(nPrecSectionProjY) <= 0.000001) nPrecSectionProjY = 0;
            }
            else    /// Se manca la polilinea precedente non posso ridisegnare
                return;
            // If the entity carries start-grade XData, its first and last vertices are the grading
            // end points. They are removed here and recomputed from the rescaled grades after the
            // loop.
            List<Point3d> cPointsProj = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
            // Se la polilinea di proiezione ha le pendenze di testa, vanno tolte. Me le ricalco a fine 
            // procedura
            if (Program.AnpDocument.Database.GetXData(cSection.PolylineProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strVal))
            {
                cPointsProj.RemoveAt(cPointsProj.Count - 1);
                cPointsProj.RemoveAt(0);
            }

            double nStart = 0;
            // Captured before the loop, because index 0 is overwritten on the first pass while
            // later points still need the original first Y as their reference.
            double nCurVal = cPointsProj[0].Y;
            // The first vertex is re-anchored at the axis Y minus the stored offset divided by the
            // new scale. Every other vertex keeps its height above the original first vertex,
            // multiplied by previous/new scale. Example: axis Y 100, offset 10, previous scale 2,
            // new scale 4 gives a first Y of 100 - 10/4 = 97.5. A vertex originally 6 above the
            // first then lands at 97.5 + 6*(2/4) = 100.5. X and Z are kept unchanged.
            for (int i = 0; i < cPointsProj.Count; i++)
            {
                Point3d cPoint = cPointsProj[i];
                double nValueY = 0;
                if (i == 0)
                {
                    double W = nPrecSectionProjY / cProfile.Sections.ScaleYDraw;
                    nValueY = cSection.AssePointSectionProj.Y - W;
                    nStart = nValueY;
                }
                else
                {
                    double nDiffY = (cPoint.Y - nCurVal);
                    nValueY = nStart + (nDiffY * (nScaleYPrec / cProfile.Sections.ScaleYDraw));
                }
                cPointsProj[i] = new Point3d(cPoint.X, nValueY, cPoint.Z);
            }

            // Verifica se la polilinea aveva le pendenze di estremo
            String strGradStart;
            if (Program.AnpDocument.Database.GetXData(cSection.PolylineProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strGradStart))
            {
                // The grades are treated as angles in radians. A missing end grade defaults to 0.
                double nGradStart = AnpCommon.ConvertToDouble(strGradStart);
                double nGradEnd = 0;
                if (Program.AnpDocument.Database.GetXData(cSection.PolylineProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out strVal))
                    nGradEnd = AnpCommon.ConvertToDouble(strVal);
                // Each angle is replaced by the angle whose tangent is the original tangent
                // divided by ScaleYDraw. Example: at scale 2, a 45° grade (tangent 1) becomes
                // atan(0.5), about 26.57°. At scale 1 the angles are used as stored.
                if (cProfile.Sections.ScaleYDraw != 1)
                {
                    double nDiff = Math.Tan(nGradStart);
                    nGradStart = Math.Atan((1 / cProfile.Sections.ScaleYDraw) * nDiff);
                    nDiff = Math.Tan(nGradEnd);
                    nGradEnd = Math.Atan((1 / cProfile.Sections.ScaleYDraw) * nDiff);
                }
                Point3d cPointMod;
                // The grading points are computed against the section polyline points. Each one is
                // added only when GetGradingtPoint succeeds: the start point goes in front of the
                // first vertex and the end point after the last.
                bool bOkStart = AnpPolylineMng.GetGradingtPoint(cPointsSec, cPointsProj[0], true, nGradStart, nGradEnd, out cPointMod);
                if (bOkStart) cPointsProj.Insert(0, cPointMod);
                Point3d cPointMod2;
                bool bOkEnd = AnpPolylineMng.GetGradingtPoint(cPointsSec, cPointsProj[cPointsProj.Count - 1], false, nGradStart, nGradEnd, out cPointMod2);
                if (bOkEnd) cPointsProj.Add(cPointMod2);
            }
            // The replacement is drawn with the profile's projection colour and an empty layer
            // string.
            AcadPolyline cPoly = AnpPromptMng.DrawPolyline(cPointsProj, "", cProfile.ColorProjIndex, false);

            // Ri-aggiunge gli Xdata
            ObjectId cProjId = new ObjectId(new IntPtr(cPoly.ObjectID));

            // XData is read from the old polyline, so all of this copying must happen before the
            // old entity is erased at the end.
            ObjectId cOrigProjId = cSection.PolylineProjId;
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", strVal);

            // The current scale is written as the new "previous" scale, so a later rescale starts
            // from the geometry as drawn now. POINTPROJPREC records the axis Y used for this
            // drawing.
            Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", cProfile.Sections.ScaleYDraw.ToString());
            Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POINTPROJPREC", cSection.AssePointSectionProj.Y.ToString());
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJXDIFF", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJXDIFF", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", strVal);

            // Cancellazione della vecchia
            AnpPromptMng.DeleteEntity(cSection.PolylineProjId);
            // The caller's section now points at the new polyline. The old id has just been
            // erased.
            cSection.PolylineProjId = cProjId;
        }
        /// <summary>
        /// Rescales a subassembly polyline or hatch vertically about the lowest Y of the section
        /// polyline, then replaces the entity. It returns without changes when the section polyline
        /// is empty, when the entity id is invalid or erased, when the scale XData is missing, or
        /// when the stored scale already equals ScaleYDraw. Unlike DrawPolyProjScale, it does not
        /// hand the new entity id back to the caller or to cSection.
        /// </summary>
        public void DrawSubAssemblyScale(AnpSection cSection, AnpProfile cProfile, ObjectId cSubAssId) // Polilinea o hatch
        {
            double nBasY = 999999999;      // Valore casuale che assumo essere più grande di qualsiasi coordinata
            ObjectId cPolyPlotId = cSection.PolylineSectionId;
            List<Point3d> cPointsSec = AnpPolylineMng.GetPoints3DFromPolyline(cPolyPlotId);
            if (cPointsSec.Count == 0) return;
            foreach (Point3d cPoint in cPointsSec)
                if (cPoint.Y < nBasY) nBasY = cPoint.Y;
            // The sentinel survives only if every section Y is at least 999999999. In that case no
            // base is taken and the method stops.
            if (nBasY == 999999999 || cSubAssId.IsValid == false || cSubAssId.IsErased == true) return;
            String strVal;
            double nScaleYPrec = 1;
            bool bOk = Program.AnpDocument.Database.GetXData(cSubAssId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", out strVal);
            if (bOk) nScaleYPrec = AnpCommon.ConvertToDouble(strVal);
            else return;     // Non posso fare altro
            if (nScaleYPrec == cProfile.Sections.ScaleYDraw) return;
            DBObject cObj; AnpPromptMng.GetEntityById(cSubAssId, out cObj);
            List<Point2d> cPointsSubProj = null;
            // A hatch is rescaled through its boundary points, and any other entity through its
            // polyline vertices.
            if (cObj as Hatch != null) cPointsSubProj = AnpHatch.GetBoundary(cObj as Hatch);
            else cPointsSubProj = AnpPolylineMng.GetPointsFromPolyline(cSubAssId);
            if (cPointsSubProj.Count == 0) return;
            // Ridimensiona in scala
            for (int i = 0; i < cPointsSubProj.Count; i++)
            {
                Point2d cPoint = cPointsSubProj[i];
                double nLen = cPoint.Y - nBasY;
                nLen = (nLen * nScaleYPrec) / cProfile.Sections.ScaleYDraw;
                double nValueY = nBasY + nLen;
                cPointsSubProj[i] = new Point2d(cPoint.X, nValueY);
            }
            // Ridisegna polilinea di proiezione e l'hatch
            ObjectId cProjId = ObjectId.Null;

            if (cObj as Hatch != null)
            {
                // Attributes are captured from the old hatch first. The new hatch is built on a
                // temporary closed polyline made from the rescaled boundary, and that polyline is
                // deleted once the hatch exists.
                AnpHatch cHatchAttr = AnpHatch.CreateHatch(cObj as Hatch);
                AcadPolyline cPolyTmp = AnpPromptMng.DrawPolyline(cPointsSubProj, "", false);
                cPolyTmp.Closed = true;
                ObjectId cPolyTmpId = new ObjectId(new IntPtr(cPolyTmp.ObjectID));
                AcadHatch cAcadHatch = AnpPromptMng.DrawHatch(cPolyTmpId, cHatchAttr, AnpCommon.LayerSubAssembly);
                AnpPromptMng.DeleteEntity(cPolyTmpId);
                cProjId = new ObjectId(new IntPtr(cAcadHatch.ObjectID));
            }
            else    // Disegna polilinea
            {
                AcadPolyline cPoly = AnpPromptMng.DrawPolyline(cPointsSubProj, AnpCommon.LayerSubAssembly, false);
                // The redrawn polyline takes its colour from the entity it replaces.
                cPoly.color = (ACAD_COLOR)AnpPolylineMng.GetColorIndexFromPolyline(cSubAssId);
                cProjId = new ObjectId(new IntPtr(cPoly.ObjectID));
            }
            // Ri-aggiunge gli Xdata
            Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", cProfile.Sections.ScaleYDraw.ToString());
            Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POINTPROJPREC", cSection.AssePointSectionProj.Y.ToString());
            // The remaining keys are copied only when present on the old entity, which must still
            // exist here because it is erased last.
            ObjectId cOrigProjId = cSubAssId;
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", strVal);
            if (Program.AnpDocument.Database.GetXData(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", out strVal))
                Program.AnpDocument.Database.SetXData(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", strVal);
            // Cancellazione della vecchia
            AnpPromptMng.DeleteEntity(cSubAssId);
        }
        /// <summary>
        /// Follows the same steps as DrawSubAssemblyScale, but reads, draws, tags and deletes
        /// through the transaction-based helpers. The section polyline is read inside the shared
        /// AnpTransactionMng.m_ta transaction.
        /// </summary>
        public void DrawSubAssemblyScaleTr(AnpSection cSection, AnpProfile cProfile, ObjectId cSubAssId) // Polilinea o hatch
        {
            double nBasY = 999999999;      // Valore casuale che assumo essere più grande di qualsiasi coordinata
            ObjectId cPolyPlotId = cSection.PolylineSectionId;
            List<Point3d> cPointsSec = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cPolyPlotId);
            if (cPointsSec.Count == 0) return;
            foreach (Point3d cPoint in cPointsSec)
                if (cPoint.Y < nBasY) nBasY = cPoint.Y;
            if (nBasY == 999999999 || cSubAssId.IsValid == false || cSubAssId.IsErased == true) return;
            String strVal;
            double nScaleYPrec = 1;
            bool bOk = Program.AnpDocument.Database.GetXDataTransaction(cSubAssId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", out strVal);
            if (bOk) nScaleYPrec = AnpCommon.ConvertToDouble(strVal);
            else return;     // Non posso fare altro
            // An entity already drawn at the current scale is left untouched.
            if (nScaleYPrec == cProfile.Sections.ScaleYDraw) return;
            DBObject cObj; AnpPromptMng.GetEntityByIdTr(cSubAssId, out cObj);
            List<Point2d> cPointsSubProj = null;
            if (cObj as Hatch != null) cPointsSubProj = AnpHatch.GetBoundary(cObj as Hatch);
            else cPointsSubProj = AnpPolylineMng.GetPointsFromPolylineTr(cSubAssId);
            if (cPointsSubProj.Count == 0) return;
            // Ridimensiona in scala
            for (int i = 0; i < cPointsSubProj.Count; i++)
            {
                Point2d cPoint = cPointsSubProj[i];
                double nLen = cPoint.Y - nBasY;
                nLen = (nLen * nScaleYPrec) / cProfile.Sections.ScaleYDraw;
                double nValueY = nBasY + nLen;
                cPointsSubProj[i] = new Point2d(cPoint.X, nValueY);
            }
            // Ridisegna polilinea di proiezione e l'hatch
            ObjectId cProjId = ObjectId.Null;

            if (cObj as Hatch != null)
            {
                AnpHatch cHatchAttr = AnpHatch.CreateHatch(cObj as Hatch);
                // The temporary boundary polyline exists only to define the hatch, and it is
                // erased within the transaction right after the hatch is drawn.
                AcadPolyline cPolyTmp = AnpPromptMng.DrawPolylineOneTr(cPointsSubProj, "", false);
                cPolyTmp.Closed = true;
                ObjectId cPolyTmpId = new ObjectId(new IntPtr(cPolyTmp.ObjectID));
                AcadHatch cAcadHatch = AnpPromptMng.DrawHatchTr(cPolyTmpId, cHatchAttr, AnpCommon.LayerSubAssembly);
                AnpPromptMng.DeleteEntityTr(cPolyTmpId);
                cProjId = new ObjectId(new IntPtr(cAcadHatch.ObjectID));
            }
            else    // Disegna polilinea
            {
                AcadPolyline cPoly = AnpPromptMng.DrawPolylineOneTr(cPointsSubProj, AnpCommon.LayerSubAssembly, false);
                cPoly.color = (ACAD_COLOR)AnpPolylineMng.GetColorIndexFromPolylineTr(cSubAssId);
                cProjId = new ObjectId(new IntPtr(cPoly.ObjectID));
            }
            // Ri-aggiunge gli Xdata
            Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJSCALE", cProfile.Sections.ScaleYDraw.ToString());
            Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POINTPROJPREC", cSection.AssePointSectionProj.Y.ToString());
            ObjectId cOrigProjId = cSubAssId;
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADSTART", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLGRADEND", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_PLPROJDIFF", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJ", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCX", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJSCY", strVal);
            if (Program.AnpDocument.Database.GetXDataTransaction(cOrigProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", out strVal))
                Program.AnpDocument.Database.SetXDataTransaction(cProjId, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJPNTS", strVal);
            // Cancellazione della vecchia
            AnpPromptMng.DeleteEntityTr(cSubAssId);
        }
        #endregion
        /// <summary>
        /// Does nothing unless DrawPicchettiPlan is set. For each model point it adds three
        /// entities to cEntitiesList, in this order: the 1-based index text, a point, and the
        /// elevation text. An empty point list adds nothing.
        /// </summary>
        private void DrawPicchettiInPlan(AnpProfile cProfile, List<Point3d> cPointsModelList,
                                    ref List<AcadEntity> cEntitiesList)
        {
            if (cProfile.Sections.DrawPicchettiPlan)
            {
                // Disegna picchetti
                ObjectId cLayerId;
                string cLayerName = AnpCommon.LayerPicchettiPlanSez;
                // Both layers are created before any drawing. cLayerId is only an out target and
                // is overwritten by the second call.
                AnpLayerMng.Create(cLayerName, true, null, false, out cLayerId);
                string cLayerName2 = AnpCommon.LayerPicchettiPlanPuntiSez;
                AnpLayerMng.Create(cLayerName2, true, null, false, out cLayerId);
                // 
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    // i runs from 1, so stake labels start at 1 while the list is read at i - 1.
                    Point3d cPointText = cPointsModelList[i - 1];
                    AcadText cAcadText = AnpPromptMng.DrawText(i.ToString(), cPointText, cProfile.Sections.HeightPicchetti, cLayerName);
                    cEntitiesList.Add(cAcadText as AcadEntity);

                    AcadPoint cAcadPoint = AnpPromptMng.DrawPoint(cPointText, cLayerName2);
                    cEntitiesList.Add(cAcadPoint as AcadEntity);
                    // 
                    string cPrecQuota = cPointText.Z.ToString("f3");
                    // The elevation text sits 1.5 text heights below the label. With
                    // HeightPicchetti 0.5, that is 0.75 lower in Y.
                    Point3d cPoint = new Point3d(cPointText.X, cPointText.Y - (cProfile.Sections.HeightPicchetti * 1.5), cPointText.Z);
                    cAcadText = AnpPromptMng.DrawText(cPrecQuota, cPoint, cProfile.Sections.HeightPicchetti, cLayerName);
                    cEntitiesList.Add(cAcadText as AcadEntity);
                }
            }
        }
        /// <summary>
        /// Does the same as DrawPicchettiInPlan, but creates layers and draws text and points
        /// through the transaction helpers. Points use the document, database and transaction held
        /// by AnpTransactionMng.
        /// </summary>
        private void DrawPicchettiInPlanTr(AnpProfile cProfile, List<Point3d> cPointsModelList,
            ref List<AcadEntity> cEntitiesList)
        {
            if (cProfile.Sections.DrawPicchettiPlan)
            {
                // Disegna picchetti
                ObjectId cLayerId;
                string cLayerName = AnpCommon.LayerPicchettiPlanSez;
                AnpLayerMng.CreateTransaction(cLayerName, true, null, false, out cLayerId);
                string cLayerName2 = AnpCommon.LayerPicchettiPlanPuntiSez;
                AnpLayerMng.CreateTransaction(cLayerName2, true, null, false, out cLayerId);
                // 
                for (int i = 1; i <= cPointsModelList.Count; i++)
                {
                    Point3d cPointText = cPointsModelList[i - 1];
                    AcadText cAcadText = AnpPromptMng.DrawTextTr(i.ToString(), cPointText, cProfile.Sections.HeightPicchetti, cLayerName, 0);
                    cEntitiesList.Add(cAcadText as AcadEntity);

                    AcadPoint cAcadPoint = AnpPromptMng.DrawPointOneTr(AnpTransactionMng.m_cDoc, AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointText, cLayerName2);
                    cEntitiesList.Add(cAcadPoint as AcadEntity);
                    // 
                    string cPrecQuota = cPointText.Z.ToString("f3");
                    // Keeps the same 1.5-text-height downward offset as the non-transaction
                    // version, so both produce the same layout.
                    Point3d cPoint = new Point3d(cPointText.X, cPointText.Y - (cProfile.Sections.HeightPicchetti * 1.5), cPointText.Z);
                    cAcadText = AnpPromptMng.DrawTextTr(cPrecQuota, cPoint, cProfile.Sections.HeightPicchetti, cLayerName, 0);
                    cEntitiesList.Add(cAcadText as AcadEntity);
                }
            }
        }
    }
}
