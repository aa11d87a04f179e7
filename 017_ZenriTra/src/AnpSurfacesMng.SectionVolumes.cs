/*
 * Draws stakeout points for a road profile's sections and computes earthwork volumes between
 * consecutive sections. The two drawing methods turn section polyline points into plan points on
 * profile-specific layers. They collect the new entities into an AutoCAD group and store that
 * group's handle as XData on the profile entity. For volumes, sections are mapped to their tagged
 * polylines or project polylines and reordered with OrderSections. Each consecutive pair then goes
 * to CalcolaVolume, which merges the points of both sections, splits them into fill/cut groups
 * with GetGroupsFromPoints and adds one AnpVolume per group index to the pair's AnpVolumiGroup.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Interop;

using ZenriTra.Properties;

namespace ZenriTra
{
    internal partial class AnpSurfacesMng
    {
        #region Disegno dei punti di quota delle sezioni di progetto
        
        /// <summary>
        /// Returns false if the current layer cannot be drawn on or the dialog is cancelled, and
        /// true otherwise. The profile's sections are loaded from the database and the dialog
        /// narrows them down. The overload that takes the section list does the actual drawing and
        /// fills acadEntity, which then becomes the new group's membership.
        /// </summary>
        public bool DrawPointsSectionsProj(AnpProfile cProfile, bool bDrawPointsBorder)
        {
            List<AcadEntity> acadEntity = new List<AcadEntity>();
            bool _bResult = false;
            ObjectId _oIdAcadGroup;
            long _lHandle;

            // Checked before any dialog or layer work, so a refused layer leaves the drawing
            // untouched.
            if (!AnpPromptMng.IsCurrentLayerDrawable())
            {
                return _bResult;
            }
            List<AnpSection> listSezioni;
            // Loads every section of the profile; the dialog hands back only the chosen subset in
            // SectionOut, plus the ClearObjects flag.
            Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out listSezioni);
            AnpSectionsSelDlg dlgSezioni = new AnpSectionsSelDlg(cProfile, listSezioni, false);
            if (Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(dlgSezioni) == DialogResult.Cancel)
                return false;

            List<AnpSection> sectionsList = dlgSezioni.SectionOut;
            bool clearOldObjects = dlgSezioni.ClearObjects;

            // The layer is per profile: for a profile named "asse1" it is LayerCorridorPunti +
            // "_ASSE1".
            string strLayerCorridorPointsSection = AnpCommon.LayerCorridorPunti + "_" + cProfile.Name.ToUpper();
            ObjectId objLayerID;
            AnpLayerMng.Create(strLayerCorridorPointsSection, true, null, false, out objLayerID);

            // This elevation-point layer has no profile name in it, so every profile draws into
            // the same one.
            string csLayerXYPoints = AnpCommon.LayerCorridorPunti + "_QUOTE";
            AnpLayerMng.Create(csLayerXYPoints, true, null, false, out objLayerID);

            // Cancellazione gruppo precedente
            if(clearOldObjects)
                if (cProfile.PointsProjGroupId.IsValid)
                    if (!cProfile.PointsProjGroupId.IsErased)
                        AnpGroupMng.ClearGroup(cProfile.PointsProjGroupId);

            // The lock covers only the drawing step; group creation and the XData write below run
            // after it is released.
            using (DocumentLock dLock = ZenriTra.Program.AnpDocument.ActiveDocument.LockDocument())
            {
                DrawPointsSectionsProj(cProfile, sectionsList, strLayerCorridorPointsSection, csLayerXYPoints, bDrawPointsBorder, ref acadEntity);
            }

            // Creo il nuovo gruppo
            AcadGroup elementGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_POINTSPROJ", acadEntity);

            // Scrittura Xdata nell'oggetto (serve per eliminare il gruppo)
            AnpPromptMng.GetHandleByObjectId(elementGroup.ObjectID, out _lHandle);
            _oIdAcadGroup = new ObjectId(new IntPtr(elementGroup.ObjectID));
            // The handle is written as the decimal string of its long value under
            // ANP_PROFILE_POINTSPROJGPID, replacing the profile's reference to any earlier points
            // group.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSPROJGPID", _lHandle.ToString());
            
            _bResult = true;

            return _bResult;
        }
        
        #endregion

        /// <summary>
        /// Asks for a text height, then for every section of the profile draws plan points at the
        /// two ends of the project polyline, at the left and right footprint limits, and at the
        /// axis projection point, which also gets an elevation label. Unlike
        /// DrawPointsSectionsProj, there is no section dialog and no drawable-layer check, and the
        /// previous group is always cleared.
        /// </summary>
        public void DrawPointsSectionsTracc(AnpProfile cProfile)
        {
            double dTextH;
            // A positive return from the prompt means no value was obtained, so nothing is drawn
            // or cleared.
            if (AnpPromptMng.GetValue(1, out dTextH, AnpCustomResource.msgAltTesti) > 0)
                return;

            ObjectId objLayerID;

            // Gestione Layer
            string csLayerPuntiTracciamento = "ANP_" + cProfile.Name.ToUpper() + "_PUNTI_TRACCIAMENTO";
            AnpLayerMng.Create(csLayerPuntiTracciamento, true, null, false, out objLayerID);

            string csLayerTesti = "ANP_" + cProfile.Name.ToUpper() + "_PUNTI_TRACCIAMENTO_ASSE";
            AnpLayerMng.Create(csLayerTesti, true, null, false, out objLayerID);

            // Cancellazione gruppo precedente
            if(cProfile.PointsProjTraccGroupId.IsValid)
                if (!cProfile.PointsProjTraccGroupId.IsErased)
                    AnpGroupMng.ClearGroup(cProfile.PointsProjTraccGroupId);

            // Collects every point and text drawn below; it becomes the membership of the new
            // group.
            List<AcadEntity> acadEnttyLst = new List<AcadEntity>();

            using (DocumentLock dLock = ZenriTra.Program.AnpDocument.ActiveDocument.LockDocument())
            {
                List<AnpSection> cSezioni;
                // Sections are read inside the lock because the loop draws entities for each one.
                Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSezioni);

                for (int i = 0; i < cSezioni.Count; i++)
                {
                    AnpSection cSection = cSezioni[i];

                    // These are section-drawing coordinates: the first vertex is the left limit
                    // and the last is the right limit. A polyline with fewer than two vertices has
                    // no limits, so the section is skipped.
                    List<Point3d> pointsPoligon = AnpPolylineMng.GetPoints3DFromPolyline(cSection.PolylineProjId);
                    if (pointsPoligon.Count < 2)
                        continue;

                    // Trasferimento punto limite sinistro polilinea in PLAN
                    Point2d plan = new Point2d(pointsPoligon[0].X, pointsPoligon[0].Y);
                    // Converts a section-drawing point into a plan point using the profile's
                    // horizontal and vertical drawing scales.
                    Point3d pan = TransferSectPointOnPlan(plan, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    AcadPoint acadPoint = AnpPromptMng.DrawPoint(pan, csLayerPuntiTracciamento);
                    acadEnttyLst.Add(acadPoint);

                    // Trasferimento punto limite destro polilinea in PLAN
                    plan = new Point2d(pointsPoligon[pointsPoligon.Count - 1].X, pointsPoligon[pointsPoligon.Count - 1].Y);
                    pan = TransferSectPointOnPlan(plan, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                    acadPoint = AnpPromptMng.DrawPoint(pan, csLayerPuntiTracciamento);
                    acadEnttyLst.Add(acadPoint);

                    // The axis point anchors the footprint offsets measured below.
                    Point3d assePointSection = cSection.AssePointSection;

                    // Trasferimento punto limite scavo/riporto sinistro polilinea in PLAN
                    if (cSection.IngombroLeft != 0)
                    {
                        // Builds a vertical probe 1000 drawing units above and below the axis
                        // height at X = axis X minus IngombroLeft. For example, axis X 50 and
                        // IngombroLeft 6 give a line at X 44. Only the first intersection is
                        // drawn, and crossings beyond that span are missed. A zero offset skips
                        // the limit.
                        double dX = assePointSection.X - cSection.IngombroLeft;
                        List<Point3d> pResult;
                        Point3d pFirstLimit = new Point3d(dX, assePointSection.Y + 1000, 0);
                        Point3d pSecondLimit = new Point3d(dX, assePointSection.Y - 1000, 0);
                        AnpPolylineMng.GetIntersectPoints2D(pointsPoligon, pFirstLimit, pSecondLimit, out pResult);
                        if (pResult.Count > 0)
                        {
                            plan = new Point2d(pResult[0].X, pResult[0].Y);
                            pan = TransferSectPointOnPlan(plan, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                            acadPoint = AnpPromptMng.DrawPoint(pan, csLayerPuntiTracciamento);
                            acadEnttyLst.Add(acadPoint);
                        }
                    }
                    // Trasferimento punto limite scavo/riporto destro polilinea in PLAN
                    if (cSection.IngombroRigth != 0)
                    {
                        // Mirror of the left case: the offset is added to the axis X, so
                        // IngombroRigth 6 with axis X 50 probes at X 56.
                        double dX = assePointSection.X + cSection.IngombroRigth;
                        List<Point3d> pResult;
                        Point3d pFirstLimit = new Point3d(dX, assePointSection.Y + 1000, 0);
                        Point3d pSecondLimit = new Point3d(dX, assePointSection.Y - 1000, 0);
                        AnpPolylineMng.GetIntersectPoints2D(pointsPoligon, pFirstLimit, pSecondLimit, out pResult);
                        if (pResult.Count > 0)
                        {
                            plan = new Point2d(pResult[0].X, pResult[0].Y);
                            pan = TransferSectPointOnPlan(plan, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                            acadPoint = AnpPromptMng.DrawPoint(pan, csLayerPuntiTracciamento);
                            acadEnttyLst.Add(acadPoint);
                        }
                    }

                    // Se esiste il punto in asse differente da Origin (corrispondente al punto di intersezione profilo terreno prolungato e piano di progetto), lo disegno
                    if (cSection.AssePointSectionProj != Point3d.Origin)
                    {
                        plan = new Point2d(cSection.AssePointSectionProj.X, cSection.AssePointSectionProj.Y);
                        pan = TransferSectPointOnPlan(plan, cSection, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw);
                        acadPoint = AnpPromptMng.DrawPoint(pan, csLayerPuntiTracciamento);
                        acadEnttyLst.Add(acadPoint);
                        AcadText pntText = AnpPromptMng.DrawText(pan.Z.ToString("f2"), new Point3d(pan.X + dTextH, pan.Y - dTextH, pan.Z), dTextH, csLayerTesti);
                        acadEnttyLst.Add(pntText);
                    }
                }
            }

            // Creo il nuovo gruppo
            AcadGroup elementGroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_POINTSTRACC", acadEnttyLst);
            
            // Scrittura Xdata nell'oggetto (serve per eliminare il gruppo)
            long _lHandle;
            AnpPromptMng.GetHandleByObjectId(elementGroup.ObjectID, out _lHandle);
            ObjectId _oIdAcadGroup = new ObjectId(new IntPtr(elementGroup.ObjectID));
            // The handle goes under its own key, so the stakeout group and the projection-points
            // group are referenced separately on the profile.
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_POINTSTRACCGPID", _lHandle.ToString());
        }
        
        /// <summary>
        /// Maps each section to the ids of the drawing's polylines whose ANP_SECTION_SECTION XData
        /// equals that section's handle string. A section listed twice gets one entry, and a
        /// section with no tagged polylines keeps an empty list, so lookups by section never return
        /// null.
        /// </summary>
        private Hashtable GetAllElementsSections(List<AnpSection> cSectionsList)
        {
            Hashtable cSectionsHst = new Hashtable();

            foreach (AnpSection cSect in cSectionsList)
            {
                if (!cSectionsHst.ContainsKey(cSect))
                {
                    cSectionsHst.Add(cSect, new List<ObjectId>());
                }
            }

            ObjectId[] idEntities;

            // Both lightweight and old-style polylines are scanned across the whole drawing. The
            // cost grows with the number of polylines times the number of sections.
            AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out idEntities);
            foreach (ObjectId idEntity in idEntities)
            {
                string csSectionHandle;
                if (Program.AnpDocument.Database.GetXData(idEntity, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out csSectionHandle))
                {
                    foreach (AnpSection cSection in cSectionsList)
                    {
                        // Matching is by string, so the XData must hold the handle in the same
                        // text form that Handle.ToString() produces.
                        if (cSection.Handle.ToString() == csSectionHandle)
                        {
                            ((List<ObjectId>)cSectionsHst[cSection]).Add(idEntity);
                            // Each polyline is filed under at most one section, the first one
                            // whose handle matches.
                            break;
                        }
                    }
                }
            }

            return cSectionsHst;
        }
        /// <summary>
        /// Same mapping as GetAllElementsSections, but a polyline is kept only if its
        /// ANP_SECTION_POLYPROJNAME XData equals csNomeElemento exactly, with a case-sensitive
        /// comparison.
        /// </summary>
        private Hashtable GetElementSectionsByName(string csNomeElemento, List<AnpSection> cSectionsList)
        {
            Hashtable cSectionsHst = new Hashtable();

            foreach (AnpSection cSect in cSectionsList)
            {
                if (!cSectionsHst.ContainsKey(cSect))
                {
                    cSectionsHst.Add(cSect, new List<ObjectId>());
                }
            }

            ObjectId[] idEntities;

            AnpPromptMng.GetEntitiesIdByType("LWPOLYLINE,POLYLINE", out idEntities);
            foreach (ObjectId idEntity in idEntities)
            {
                string csSectionHandle;
                if (Program.AnpDocument.Database.GetXData(idEntity, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out csSectionHandle))
                {
                    string csTemp;
                    // The return value of this read is ignored; only the string it yields is
                    // compared.
                    Program.AnpDocument.Database.GetXData(idEntity, AnpCommon.AppXDataName, "ANP_SECTION_POLYPROJNAME", out csTemp);
                    if (csTemp != csNomeElemento)
                        continue;

                    foreach (AnpSection cSection in cSectionsList)
                    {
                        if (cSection.Handle.ToString() == csSectionHandle)
                        {
                            ((List<ObjectId>)cSectionsHst[cSection]).Add(idEntity);
                            break;
                        }
                    }
                }
            }

            return cSectionsHst;
        }
        
        public void CalcolaVolumeElementi(string csNomeElemento, AnpProfile cProfile, List<AnpSection> cSectionsList)
        {
            Hashtable cSectionsHstNomeElemento = GetElementSectionsByName(csNomeElemento, cSectionsList);
        }

        /// <summary>
        /// Always hands back a list, empty when fewer than two sections carry groups. Each
        /// consecutive pair gets an AnpVolumiGroup before any check. A pair whose element polyline
        /// is missing, invalid or erased therefore stays in the list without volumes. Only the
        /// first matching polyline of each section is used.
        /// </summary>
        public void CalcolaVolumeElemento(string csNomeElemento, AnpProfile cProfile, List<AnpSection> cSectionsList, out List<AnpVolumiGroup> cVolumiGroups)
        {
            cVolumiGroups = new List<AnpVolumiGroup>();
            Hashtable cSectionsHstNomeElemento = GetElementSectionsByName(csNomeElemento, cSectionsList);

            Hashtable cGroupsSectionsHst;
            // This overload builds each section's fill/cut point groups while taking the element's
            // polylines into account.
            GetSectionsGroups(cSectionsList, cSectionsHstNomeElemento, out cGroupsSectionsHst);

            //ORDINO LE SEZIONI PER PROGRESSIVA
            List<AnpSection> cSectionsListTot = new List<AnpSection>();
            // Hashtable keys come out in no defined order, so they are copied to a list and
            // ordered by progressive before pairing.
            foreach (AnpSection key in cGroupsSectionsHst.Keys)
            {
                cSectionsListTot.Add(key);
            }
            using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
            {
                cSectionsListTot = cSectionsMng.OrderSections(cProfile, cSectionsListTot);
            }

            List<AnpTriangle> cTriangles = new List<AnpTriangle>();
            // Pairs run over neighbours only. Ordered sections A, B, C give the pairs (A, B) and
            // (B, C), so n sections give n - 1 volume groups.
            for (int i = 1; i < cSectionsListTot.Count; i++)
            {
                AnpSection cSection1 = cSectionsListTot[i - 1];
                AnpSection cSection2 = cSectionsListTot[i];

                AnpVolumiGroup cVolGrp = new AnpVolumiGroup(cSection1, cSection2);
                cVolumiGroups.Add(cVolGrp);

                List<AnpGroupPoints> cGroups1 = (List<AnpGroupPoints>)cGroupsSectionsHst[cSection1];
                List<AnpGroupPoints> cGroups2 = (List<AnpGroupPoints>)cGroupsSectionsHst[cSection2];
                List<ObjectId> lstAcEntityId = (List<ObjectId>)cSectionsHstNomeElemento[cSection1];
                ObjectId polylineProjectId1;
                ObjectId polylineProjectId2;
                // Extra polylines tagged for the same section and element are ignored; index 0 is
                // taken.
                if (lstAcEntityId.Count == 0)
                    continue;
                if (lstAcEntityId[0].IsValid)
                {
                    if (!lstAcEntityId[0].IsErased)
                    {
                        polylineProjectId1 = lstAcEntityId[0];

                        lstAcEntityId = (List<ObjectId>)cSectionsHstNomeElemento[cSection2];
                        if (lstAcEntityId.Count == 0)
                            continue;
                        if (lstAcEntityId[0].IsValid)
                        {
                            if (!lstAcEntityId[0].IsErased)
                            {
                                polylineProjectId2 = lstAcEntityId[0];
                                // Areas are never drawn on this path.
                                CalcolaVolume(cSection1, cSection2, cGroups1, cGroups2, cProfile, polylineProjectId1, polylineProjectId2, ref cVolGrp, false);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Pairs consecutive sections the same way as CalcolaVolumeElemento, but uses each
        /// section's own project polyline instead of tagged element polylines. The whole
        /// computation runs under the document lock, because bDrawAree may add area polylines and
        /// labels.
        /// </summary>
        public void VolumiSezRagguagliate(AnpProfile cProfile, List<AnpSection> cSectionsList, out List<AnpVolumiGroup> cVolumiGroups, bool bDrawAree)
        {
            using (DocumentLock dLock = ZenriTra.Program.AnpDocument.ActiveDocument.LockDocument())
            {
                cVolumiGroups = new List<AnpVolumiGroup>();
                Hashtable cGroupsSectionsHst;
                GetSectionsGroups(cSectionsList, out cGroupsSectionsHst);
                //ORDINO LE SEZIONI PER PROGRESSIVA
                List<AnpSection> cSectionsListTot = new List<AnpSection>();
                foreach (AnpSection key in cGroupsSectionsHst.Keys)
                {
                    cSectionsListTot.Add(key);
                }
                using (AnpSectionsMng cSectionsMng = new AnpSectionsMng())
                {
                    cSectionsListTot = cSectionsMng.OrderSections(cProfile, cSectionsListTot);
                }
                List<AnpTriangle> cTriangles = new List<AnpTriangle>();
                for (int i = 1; i < cSectionsListTot.Count; i++)
                {
                    AnpSection cSection1 = cSectionsListTot[i - 1];
                    AnpSection cSection2 = cSectionsListTot[i];
                    AnpVolumiGroup cVolGrp = new AnpVolumiGroup(cSection1, cSection2);
                    cVolumiGroups.Add(cVolGrp);
                    List<AnpGroupPoints> cGroups1 = (List<AnpGroupPoints>)cGroupsSectionsHst[cSection1];
                    List<AnpGroupPoints> cGroups2 = (List<AnpGroupPoints>)cGroupsSectionsHst[cSection2];
                    ObjectId polylineProjectId1 = cSection1.PolylineProjId;
                    ObjectId polylineProjectId2 = cSection2.PolylineProjId;
                    // Both project polylines must be non-null, valid and not erased. Otherwise the
                    // pair's volume group is kept but stays empty.
                    if (polylineProjectId1 != ObjectId.Null && polylineProjectId1.IsValid && !polylineProjectId1.IsErased
                        &&
                        polylineProjectId2 != ObjectId.Null && polylineProjectId2.IsValid && !polylineProjectId2.IsErased)
                    {
                        CalcolaVolume(cSection1, cSection2, cGroups1, cGroups2, cProfile, polylineProjectId1, polylineProjectId2, ref cVolGrp, bDrawAree);
                    }
                }
            }
        }
        /// <summary>
        /// Builds the volumes between two sections. First it reads both section polylines and turns
        /// their point groups into point lists. Each section's points are then merged with the
        /// other section's onto that section's own project polyline, so breaks present in only one
        /// section also appear in the other. Next it regroups the points, and finally it pairs the
        /// groups by index over the plan distance between the two axes.
        /// </summary>
        private void CalcolaVolume(AnpSection cSection1, AnpSection cSection2, List<AnpGroupPoints> cGroups1, List<AnpGroupPoints> cGroups2, AnpProfile cProfile
            , ObjectId cPolyProjectId1, ObjectId cPolyProjectId2
            , ref AnpVolumiGroup cVolGroup, bool bDrawAree)
        {
            List<AnpPoint> cPoints1;
            List<AnpPoint> cPoints2;
            DBObject dbObject;

            // Punti della prima sezione
            AnpPromptMng.GetEntityById(cSection1.PolylineSectionId, out dbObject);
            Polyline2d oPolySection1 = dbObject as Polyline2d;
            List<Point3d> cPointsPolySect1;
            AnpPolylineMng.GetPoints3DFromPolyline2D(oPolySection1, out cPointsPolySect1);
            // The vertical drawing scale is passed so that point elevations can be derived from
            // drawing Y values.
            GetPointsFromGroups(cGroups1, oPolySection1, cProfile.Sections.ScaleYDraw, out cPoints1);

            // Punti della seconda sezione
            AnpPromptMng.GetEntityById(cSection2.PolylineSectionId, out dbObject);
            Polyline2d oPolySection2 = dbObject as Polyline2d;
            List<Point3d> cPointsPolySect2;
            AnpPolylineMng.GetPoints3DFromPolyline2D(oPolySection2, out cPointsPolySect2);
            GetPointsFromGroups(cGroups2, oPolySection2, cProfile.Sections.ScaleYDraw, out cPoints2);

            // Unione dei punti delle due sezioni sulla polilinea di progetto della seconda sezione
            List<AnpPoint> cPointsMix2;
            AnpPromptMng.GetEntityById(cPolyProjectId2, out dbObject);
            Polyline oPolyProject2 = dbObject as Polyline;
            // The project polyline may be a lightweight Polyline or a Polyline2d; the cast picks
            // the matching overload.
            if (oPolyProject2 != null)
            {
                // Argument order is other section first, own section second. The call for the
                // first section below swaps them accordingly.
                cPointsMix2 = GetPointsMixTwoSections(cPoints1, cPoints2, cSection1, cSection2, oPolySection2, oPolyProject2, cProfile.Sections.ScaleYDraw, false);
            }
            else
            {
                Polyline2d oPolyProject2d = dbObject as Polyline2d;
                cPointsMix2 = GetPointsMixTwoSections(cPoints1, cPoints2, cSection1, cSection2, oPolySection2, oPolyProject2d, cProfile.Sections.ScaleYDraw, false);
            }

            // Unione dei punti delle due sezioni sulla polilinea di progetto della prima sezione
            List<AnpPoint> cPointsMix1;
            AnpPromptMng.GetEntityById(cPolyProjectId1, out dbObject);
            Polyline oPolyProject1 = dbObject as Polyline;
            if (oPolyProject1 != null)
            {
                cPointsMix1 = GetPointsMixTwoSections(cPoints2, cPoints1, cSection2, cSection1, oPolySection1, oPolyProject1, cProfile.Sections.ScaleYDraw, false);
            }
            else
            {
                Polyline2d oPolyProject1d = dbObject as Polyline2d;
                cPointsMix1 = GetPointsMixTwoSections(cPoints2, cPoints1, cSection2, cSection1, oPolySection1, oPolyProject1d, cProfile.Sections.ScaleYDraw, false);
            }

            // From here the merged lists replace the originals, and the groups passed in by the
            // caller are rebuilt from them with model points added.
            cPoints1 = cPointsMix1;
            cPoints2 = cPointsMix2;
            GetGroupsFromPoints(cPoints1, cPointsPolySect1, true, out cGroups1);
            GetGroupsFromPoints(cPoints2, cPointsPolySect2, true, out cGroups2);

            // Distanza tra gli assi delle due sezioni
            Point2d pAsse1 = new Point2d(cSection1.AssePointLine.X, cSection1.AssePointLine.Y);
            Point2d pAsse2 = new Point2d(cSection2.AssePointLine.X, cSection2.AssePointLine.Y);
            // Plan distance between the two axis points is the length each volume spans. For
            // example, axes at (0, 0) and (20, 0) give 20.
            double dDist = pAsse1.GetDistanceTo(pAsse2);

            // Groups are paired by position in their lists. When one section has more groups, the
            // extras meet a null partner and taper to zero over the full distance.
            int nGroups = Math.Max(cGroups1.Count, cGroups2.Count);
            int nIndex1 = 1;
            int nIndex2 = 1;
            for (int i = 0; i < nGroups; i++)
            {
                AnpGroupPoints cGroup1 = null;
                AnpGroupPoints cGroup2 = null;
                if (i < cGroups1.Count)
                    cGroup1 = cGroups1[i];
                if (i < cGroups2.Count)
                    cGroup2 = cGroups2[i];

                // When the paired groups differ in fill/cut type, the span is split at the
                // crossing distance. The first volume runs from area1 to 0 over dDistCross, the
                // second from 0 to area2 over the rest. For example, dDist 20 with dDistCross 8
                // gives lengths 8 and 12. Areas are converted from drawing units by both scales,
                // so 4 × 1 × 0.5 = 2.
                if (cGroup1 != null && cGroup2 != null && cGroup1.SterroRiporto != cGroup2.SterroRiporto)
                {
                    // Sterro e riporto differenti: volume diviso nel punto di passaggio
                    double dArea1 = AnpPolylineMng.GetArea(cGroup1.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    double dArea2 = AnpPolylineMng.GetArea(cGroup2.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    double dDistCross = GetDistanceCrossingPoint(dArea1, dArea2, dDist);
                    AnpVolume cVolume1 = new AnpVolume(dArea1, 0, dDistCross, cGroup1.SterroRiporto);
                    cVolGroup.AddVolume(cVolume1);
                    AnpVolume cVolume2 = new AnpVolume(0, dArea2, dDist - dDistCross, cGroup2.SterroRiporto);
                    cVolGroup.AddVolume(cVolume2);
                    if (bDrawAree)
                    {
                        // The labels read "own(other)", and the two counters start at 1 on every
                        // call, so area numbering restarts for each section pair.
                        DrawArea(cGroup1.Points, cSection1.Name + "(" + cSection2.Name + ")", dArea1, AnpCommon.LayerSezioniAreeVol, ref nIndex1);
                        DrawArea(cGroup2.Points, cSection2.Name + "(" + cSection1.Name + ")", dArea2, AnpCommon.LayerSezioniAreeVol, ref nIndex2);
                    }
                }
                else if (cGroup1 == null)
                {
                    // Only the second section has a group at this index, so the volume grows from
                    // 0 to its area over the whole distance and takes the second group's type.
                    // Both groups cannot be null, because i stays below the larger count.
                    double dArea2 = AnpPolylineMng.GetArea(cGroup2.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    AnpVolume cVolume = new AnpVolume(0, dArea2, dDist, cGroup2.SterroRiporto);
                    cVolGroup.AddVolume(cVolume);
                    if (bDrawAree)
                    {
                        DrawArea(cGroup2.Points, cSection2.Name + "(" + cSection1.Name + ")", dArea2, AnpCommon.LayerSezioniAreeVol, ref nIndex2);
                    }
                }
                else if (cGroup2 == null)
                {
                    // Mirror case: only the first section has a group here, so the volume shrinks
                    // from its area to 0.
                    double dArea1 = AnpPolylineMng.GetArea(cGroup1.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    AnpVolume cVolume = new AnpVolume(dArea1, 0, dDist, cGroup1.SterroRiporto);
                    cVolGroup.AddVolume(cVolume);
                    if (bDrawAree)
                    {
                        DrawArea(cGroup1.Points, cSection1.Name + "(" + cSection2.Name + ")", dArea1, AnpCommon.LayerSezioniAreeVol, ref nIndex1);
                    }
                }
                else
                {
                    double dArea1 = AnpPolylineMng.GetArea(cGroup1.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    double dArea2 = AnpPolylineMng.GetArea(cGroup2.Points) * cProfile.Sections.ScaleXDraw * cProfile.Sections.ScaleYDraw;
                    // Same fill/cut type on both sides, so one volume spans the full distance and
                    // takes the first group's type.
                    AnpVolume cVolume = new AnpVolume(dArea1, dArea2, dDist, cGroup1.SterroRiporto);
                    cVolGroup.AddVolume(cVolume);
                    if (bDrawAree)
                    {
                        DrawArea(cGroup1.Points, cSection1.Name + "(" + cSection2.Name + ")", dArea1, AnpCommon.LayerSezioniAreeVol, ref nIndex1);
                        DrawArea(cGroup2.Points, cSection2.Name + "(" + cSection1.Name + ")", dArea2, AnpCommon.LayerSezioniAreeVol, ref nIndex2);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the area outline on the given layer, with two labels of height 0.1 at the
        /// barycentre: the name and index placed 0.2 higher at Z 0, and the area to two decimals.
        /// The counter is post-incremented. With nIndex 1 and name "S1(S2)", the label is "N:
        /// S1(S2)-1" and the caller's counter becomes 2.
        /// </summary>
        internal static void DrawArea(List<AnpPoint> cPointsArea, string cSctName, double dArea, string csLayer, ref int nIndex)
        {
            List<Point3d> points;
            AnpUtil.GetPoints(cPointsArea, out points);
            AnpPromptMng.DrawPolyline(points, csLayer);
            Point3d cBarycenter = AnpUtil.GetBaricentro(points);
            AnpPromptMng.DrawText("N: " + cSctName + "-" + (nIndex++).ToString(), new Point3d(cBarycenter.X, cBarycenter.Y + 0.2, 0.0), 0.1, csLayer);
            AnpPromptMng.DrawText("A: " + dArea.ToString("f2"), cBarycenter, 0.1, csLayer);
        }
        /// <summary>
        /// Walks the points in order and adds each one to the current group. Every SECTIONPOINT
        /// closes the group and also opens the next one, so neighbouring groups share that boundary
        /// point. Empty input gives an empty list. Points after the last SECTIONPOINT form no
        /// group.
        /// </summary>
        private void GetGroupsFromPoints(List<AnpPoint> cPointsSection, List<Point3d> cPointsPolySect, bool bModel, out List<AnpGroupPoints> cGroups)
        {
            cGroups = new List<AnpGroupPoints>();
            if (cPointsSection.Count == 0)
                return;
            
            // This settings value is the vertical tolerance for deciding whether a section vertex
            // lies on the group's segment.
            double eps = (double)Settings.Default.g_apprAree;
            //primo punto
            AnpPoint cStartPoint = cPointsSection[0];
            List<AnpPoint> cPointsGroup = new List<AnpPoint>();
            cPointsGroup.Add(cStartPoint); // punto limite sinistro polilinea
            int nSterroRiporto = 0;
            AnpPoint oMaxSnPoint = null; // punto di riferimento, in caso di stallo (blocco del gruppo) viene inserito all'interno della polilinea dello sterro-riporto.
            for (int i = 1; i < cPointsSection.Count; i++)
            {
                AnpPoint cCurPoint = cPointsSection[i];
                
                cPointsGroup.Add(cCurPoint); // aggiungo il punto al gruppo.
                
                // se il punto non è limite o appartiene alla polilinea di progetto allora sto bloccando questo gruppo e apro il subito dopo
                if (cCurPoint.PointType == AnpPointType.SECTIONPOINT)
                {
                    // The closing point's X is the right bound for the section-vertex searches
                    // below; the group's first point gives the left bound.
                    double dX = cPointsGroup[cPointsGroup.Count - 1].Point.X;
                    int nTotCountPolyPrj = cPointsPolySect.Count;
                    List<AnpPoint> cPointsGroupTemp = new List<AnpPoint>();
                    #region Cerco punti doppi e li elimino in questo gruppo
                    // Drops later points within 0.02 in both X and Y of a point already kept, and
                    // keeps the first occurrence. For example, (10.00, 5.00) and (10.01, 5.015)
                    // leave only the first.
                    for(int j = 0; j < cPointsGroup.Count; j++)
                    {
                        AnpPoint cAnpPnt = cPointsGroup[j];
                        Boolean bFind = false;
                        foreach (AnpPoint _cAnpPnt in cPointsGroupTemp)
                        {
                            if (Math.Abs(_cAnpPnt.Point.X - cAnpPnt.Point.X) < 0.02)
                            {
                                if (Math.Abs(_cAnpPnt.Point.Y - cAnpPnt.Point.Y) < 0.02)
                                {
                                    bFind = true;
                                    break;
                                }
                            }
                        }
                        if (!bFind)
                            cPointsGroupTemp.Add(cAnpPnt); 
                    }
                    cPointsGroup = cPointsGroupTemp;
                    #endregion
                    #region Verifico se esiste un punto della polilinea di progetto tra i punti trovati
                    // The type is worked out geometrically only when exactly two distinct points
                    // remain, meaning a bare segment. Otherwise it stays as set from the points'
                    // own SterroRiporto values while walking.
                    if (cPointsGroup.Count == 2)
                    {
                        // Section vertices are checked from last to first, strictly between the
                        // left X and dX. The loop does not stop at a match, so the last vertex
                        // that decides sets the final type.
                        for (int j = nTotCountPolyPrj - 1; j >= 0; j--)
                        {
                            Point3d cPntPolyPrj = cPointsPolySect[j];
                            if (cPntPolyPrj.X > cPointsGroup[0].Point.X && cPntPolyPrj.X < dX)
                            {
                                //verifico se è un punto della polilinea di progetto o solo un vertice
                                Line3d oLine = new Line3d(cPointsGroup[0].Point, cPointsGroup[1].Point);
                                Line3d oLine2 = new Line3d(new Point3d(cPntPolyPrj.X, cPntPolyPrj.Y + 1000, 0), new Point3d(cPntPolyPrj.X, cPntPolyPrj.Y - 1000, 0));
                                // Intersects the infinite line through the two group points with a
                                // vertical line through the vertex, giving the segment's height at
                                // the vertex X.
                                Point3d[] Points = oLine.IntersectWith(oLine2);
                                
                                if (Points != null)
                                    if (Points.Length > 0)
                                    {
                                        
                                        // A vertex within eps of the segment is treated as lying
                                        // on it and leaves the type unchanged.
                                        if (!(Math.Abs(Points[0].Y - cPntPolyPrj.Y) < eps))
                                        {
                                            Point3d pnt5 = new Point3d(cPointsGroup[0].Point.X, cPointsGroup[0].Point.Y - 1000, cPointsGroup[0].Point.Z);
                                            double dProd = -1;
                                            // The first test uses the triangle of the left point,
                                            // the right point and a point 1000 below the left one.
                                            // If it does not give 1 or more, a second triangle
                                            // with a point 1000 below the right one is tried.
                                            dProd = AnpUtil.PointInTriangle(cPointsGroup[0].Point, cPointsGroup[1].Point, pnt5, cPntPolyPrj);
                                            if (dProd >= 1)
                                            {   // punti appartengono allo stesso semipiano
                                                nSterroRiporto = 1;
                                            }
                                            else
                                            {
                                                Point3d pnt6 = new Point3d(cPointsGroup[1].Point.X, cPointsGroup[1].Point.Y - 1000, cPointsGroup[1].Point.Z);
                                                dProd = AnpUtil.PointInTriangle(pnt6, cPointsGroup[1].Point, pnt5, cPntPolyPrj);
                                                if (dProd >= 1)
                                                {   // punti appartengono allo stesso semipiano
                                                    nSterroRiporto = 1;
                                                }
                                                else
                                                {   // punti appartengono a semipiani distinti
                                                    nSterroRiporto = 2;
                                                }
                                            }
                                        }
                                    }
                            }
                        }
                    }
                    #endregion
                    #region Aggiungo nel caso i punti del modello
                    // Appends the section vertices strictly between the bounds as unnamed
                    // MODELPOINTs in reverse vertex order. The group thus runs along its merged
                    // points and back along the section polyline.
                    if (bModel)
                    {
                        for (int j = nTotCountPolyPrj - 1; j >= 0; j--)
                        {
                            Point3d cPntPolyPrj = cPointsPolySect[j];
                            if (cPntPolyPrj.X > cPointsGroup[0].Point.X && cPntPolyPrj.X < dX)
                            {
                                cPointsGroup.Add(new AnpPoint("", cPntPolyPrj, AnpPointType.MODELPOINT));
                            }
                        }
                    }
                    #endregion
                    AnpGroupPoints cGroup = new AnpGroupPoints(nSterroRiporto, cPointsGroup);
                    // PointRef is the extreme fill/cut point found in this group, or the closing
                    // point when none was found.
                    if (oMaxSnPoint == null)
                        oMaxSnPoint = cCurPoint;
                    cGroup.PointRef = oMaxSnPoint;

                    cGroups.Add(cGroup);
                    // The closing point starts the next group, and the type and reference point
                    // are reset for it.
                    cPointsGroup = new List<AnpPoint>();
                    cPointsGroup.Add(cCurPoint);
                    nSterroRiporto = 0;
                    oMaxSnPoint = null;
                }
                else
                {
                    // A non-zero type on an ordinary point becomes the group's type, with the last
                    // one winning. The reference keeps the lowest DiffQuota among type 2 points
                    // and the highest among type 1 points. For example, type 1 values 0.3 then 0.8
                    // keep the 0.8 point.
                    if (cCurPoint.SterroRiporto != 0)
                    {
                        nSterroRiporto = cCurPoint.SterroRiporto;
                        if (oMaxSnPoint == null)
                            oMaxSnPoint = cCurPoint;
                        else if (cCurPoint.SterroRiporto == 2 && cCurPoint.DiffQuota < oMaxSnPoint.DiffQuota)
                            oMaxSnPoint = cCurPoint;
                        else if (cCurPoint.SterroRiporto == 1 && cCurPoint.DiffQuota > oMaxSnPoint.DiffQuota)
                            oMaxSnPoint = cCurPoint;
                    }
                }
            }
        }

    }
}
