/*
 * Builds terrain-related 3D geometry in the drawing: a basin with its embankment, a levelling
 * surface and a slope strip. Each builder turns a base outline into nested offset rings at set
 * heights and collects the ring edges, plus some joining segments, as constraint lines. It
 * triangulates these into faces on dedicated layers, groups the created entities and writes the
 * build parameters as XData under the application's XData name. CreaArgineVasca writes the same
 * ANP_VASCA_POLYIDBASEARGINE key that CreateVasca sets, so on the same carrier object the later
 * call wins. GetVinclesIntersect clips constraint lines against terrain elevations, and
 * DrawOffsetPolyline makes level constraint lines from an offset polyline.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Acad = Autodesk.AutoCAD.Interop;
using AcCm = Autodesk.AutoCAD.Colors;
using AcGe = Autodesk.AutoCAD.Geometry;
using Objc = System.Runtime.InteropServices.ComTypes;
using System.Linq;
using AcadObject = Autodesk.AutoCAD.Interop.Common.AcadObject;

namespace ZenriTra
{
    internal partial class AnpTerrainMngExt
    {
        /// <summary>
        /// Clips constraint lines against the terrain faces by comparing each line's end elevations
        /// with the terrain elevation under them. Lines wholly above the terrain are dropped, lines
        /// at or below it are kept, and lines crossing it are cut near the crossing point. Kept
        /// lines that continue one another with the same slope are merged into one. Returns a new
        /// list and leaves cVincles unchanged.
        /// </summary>
        private List<AnpLine> GetVinclesIntersect(List<AnpEntity> cFacesOut, List<AnpLine> cVincles, List<Point3d> cPointsBorder)
        {
            List<AcadEntity> lstEntitiesDel = new List<AcadEntity>();
            // The first call sets up the progress bar with the message and the total count; the
            // calls inside the loop only advance it.
            Program.ProgressBarChanged(Properties.AnpCustomResource.msgCutVinclesWithTerrain, true, cVincles.Count);

            List<AnpLine> cNewVincles = new List<AnpLine>();
            AnpSectionsMng cSectionMng = new AnpSectionsMng();
            // Last line added to the result, tested for a collinear continuation. It is not
            // updated when a line is kept from its start up to the cut point, so such a piece is
            // never merged with the next line.
            AnpLine cLastAddLine = null;
            // Lines replaced by a merged line; they are taken out of the result after the loop.
            List<AnpLine> recuprLine = new List<AnpLine>();
            int nProgressIndex = 1;
            foreach (AnpLine cVincolo in cVincles)
            {
                Program.ProgressBarChanged("", false, nProgressIndex++);

                // A face elevation below the point's Z means that endpoint lies above the terrain.
                double dS1z = cVincolo.PointStart.Z;
                double dS1FaceZ = AnpFacesMng.FindElevation(cFacesOut, cVincolo.PointStart);
                double dS2z = cVincolo.PointEnd.Z;
                double dS2FaceZ = AnpFacesMng.FindElevation(cFacesOut, cVincolo.PointEnd);

                if (dS1FaceZ < dS1z && dS2FaceZ < dS2z)     // Vincolo esterno alla superfice
                {
                    continue;
                }
                else if (dS1FaceZ - dS1z >= -0.01 && dS2FaceZ - dS2z >= -0.001)   // Estremi interni o sulla superfice, posso aggiungerlo
                {
                    // The end tolerances differ: the start may sit up to 0.01 above the terrain,
                    // the end only 0.001. A line is merged when it starts exactly where the
                    // previous one ended and the slopes from GetMRetta differ by at most 0.001.
                    // For example, A→B followed by B→C becomes A→C, and A→B is queued for removal.
                    if (cLastAddLine != null && cLastAddLine.PointEnd == cVincolo.PointStart &&
                        Math.Abs(AnpUtil.GetMRetta(cLastAddLine.PointEnd, cLastAddLine.PointStart) -
                                    AnpUtil.GetMRetta(cVincolo.PointEnd, cVincolo.PointStart)) <= 0.001)
                    {
                        AnpLine cNewLine = new AnpLine(cLastAddLine.PointStart, cVincolo.PointEnd);
                        cNewVincles.Add(cNewLine);
                        recuprLine.Add(cLastAddLine);
                        cLastAddLine = cNewLine;
                    }
                    else
                    {
                        cNewVincles.Add(cVincolo);
                        cLastAddLine = cVincolo;
                    }
                }
                else   // Vincolo che attraversa la superfice
                {
                    // The ends lie on opposite sides of the terrain, so the crossing is
                    // interpolated linearly along the line in proportion to these two vertical
                    // gaps.
                    double dDiffs1 = Math.Abs(dS1FaceZ - dS1z);
                    double dDiffs2 = Math.Abs(dS2FaceZ - dS2z);
                    double dDiffTot = dDiffs1 + dDiffs2;
                    // A database Line is built only to measure length and to pick points at a
                    // distance along it; it is not added to the database here.
                    Line cLine = new Line(cVincolo.PointStart, cVincolo.PointEnd);
                    double dLength = cLine.Length;

                    if (dS1FaceZ > dS1z)   // Estremo 1 al di sotto della superfice
                    {
                        // Distance from the start to the estimated crossing. Example: length 10, a
                        // gap of 2 at the start and 8 at the end give 10*2/10 = 2, so the cut
                        // point is taken at 1.9, which is 0.1 short. Under 0.1 the whole line is
                        // dropped.
                        double dTrattoEst = (dLength * dDiffs1) / dDiffTot;
                        if (dTrattoEst >= 0.1)  //Linea superente sezione
                        {
                            if (cLine.Length > (dTrattoEst - 0.1))   // Calcolo nuovo punto intersezione
                            {
                                Point3d cNewPoint3d = cLine.GetPointAtDist(dTrattoEst - 0.1);

                                // If the previous result line runs collinearly into this one, the
                                // kept part starts at that line's start, and the previous line is
                                // queued for removal, as in the merge above.
                                Point3d cNewPoint3dStart = cVincolo.PointStart;
                                if (cLastAddLine != null && cLastAddLine.PointEnd == cVincolo.PointStart &&
                                    Math.Abs(AnpUtil.GetMRetta(cLastAddLine.PointEnd, cLastAddLine.PointStart) -
                                        AnpUtil.GetMRetta(cVincolo.PointEnd, cVincolo.PointStart)) <= 0.001)
                                {
                                    cNewPoint3dStart = cLastAddLine.PointStart;
                                    recuprLine.Add(cLastAddLine);
                                }

                                // Keeps the part from the start, which is under the terrain, up to
                                // the cut point.
                                AnpLine cNewVincolo = new AnpLine(cNewPoint3dStart, cNewPoint3d);
                                cNewVincles.Add(cNewVincolo);
                            }
                            else
                            {
                                cNewVincles.Add(cVincolo);
                            }
                        }
                    }
                    else   // Estremo 1 al di sopra della superfice, devo ritagliare
                    {
                        // Same interpolation; here the kept part runs from the cut point, 0.1
                        // short of the crossing measured from the start, to the end.
                        double dTrattoEst = (dLength * dDiffs1) / dDiffTot;
                        if (dTrattoEst >= 0.1)                              // Linea superente sezione
                        {
                            if (cLine.Length > (dTrattoEst - 0.1))   // Calcolo nuovo punto intersezione
                            {
                                Point3d cNewPoint3d = cLine.GetPointAtDist(dTrattoEst - 0.1);

                                AnpLine cNewVincolo = new AnpLine(cNewPoint3d, cVincolo.PointEnd);
                                cNewVincles.Add(cNewVincolo);
                                // This piece becomes the candidate for merging with the next line.
                                cLastAddLine = cNewVincolo;
                            }
                            else
                            {
                                cNewVincles.Add(cVincolo);
                            }
                        }
                    }
                }
            }
            // List.Remove drops the first element equal to each queued line.
            foreach (var line in recuprLine)
            {
                cNewVincles.Remove(line);
            }
            foreach (AcadEntity tmp in lstEntitiesDel)
            {
                AnpPromptMng.DeleteEntity(tmp.ObjectID);
            }
            return cNewVincles;
        }
        /// <summary>
        /// Offsets a COM polyline in the drawing by dOffset and turns the offset's vertices into
        /// constraint lines at elevation dQuota. These lines are appended both to the returned list
        /// and to cVincles. bInternal asks for an offset shorter than the source, and false asks
        /// for a longer one; the direction is checked by length and flipped when wrong. The
        /// temporary offset entity is deleted afterwards. On a failure after the offset, the lines
        /// collected so far are returned.
        /// </summary>
        private List<AnpLine> DrawOffsetPolyline(AcadPolyline cPolyline, double dOffset, double dQuota,
            ref List<AnpLine> cVincles, bool bInternal, bool bIsClosed)
        {
            List<AnpLine> cNewVincles = new List<AnpLine>();

            Object[] aoEnts = null;
            try
            {
                // Offset returns an array of new entities; only the first is used below.
                aoEnts = (object[])cPolyline.Offset(dOffset);
            }
            catch
            {
                // If the offset throws, an external offset is retried with the opposite sign,
                // while an internal one returns the empty list. A failure of the retry is not
                // caught here.
                if (!bInternal)
                {
                    aoEnts = (object[])cPolyline.Offset(-dOffset);
                }
                else
                    return cNewVincles;
            }

            try
            {
                AcadObject oAcadObject = aoEnts[0] as AcadObject;
                // The COM ObjectID integer is wrapped into a managed ObjectId so that the entity
                // can be opened.
                ObjectId oPlId = new ObjectId(new IntPtr(oAcadObject.ObjectID));
                DBObject oObj;
                AnpPromptMng.GetEntityById(oPlId, out oObj);
                Polyline2d cNewPl = oObj as Polyline2d;

                // The length test checks the side. For example, an internal offset longer than the
                // source went outward, so it is deleted and redone with -dOffset. If the entity is
                // not a Polyline2d, cNewPl is null and the exception leads to the catch below.
                if (bInternal && cPolyline.Length < cNewPl.Length || !bInternal && cPolyline.Length > cNewPl.Length)
                {
                    AnpPromptMng.DeleteEntity(oPlId);
                    aoEnts = (object[])cPolyline.Offset(-dOffset);
                    oAcadObject = aoEnts[0] as AcadObject;
                    oPlId = new ObjectId(new IntPtr(oAcadObject.ObjectID));
                }

                List<Point3d> cPointsOffset = AnpPolylineMng.GetPoints3DFromPolyline(oPlId);
                // One line for each consecutive pair of offset vertices, flattened to dQuota.
                for (int i = 1; i < cPointsOffset.Count; i++)
                {
                    Addvincles(cPointsOffset[i - 1], cPointsOffset[i], dQuota, ref cNewVincles);
                }
                // For a closed outline with at least three vertices, the last vertex is joined
                // back to the first.
                if (cPointsOffset.Count > 2 & bIsClosed)
                    Addvincles(cPointsOffset[cPointsOffset.Count - 1], cPointsOffset[0], dQuota, ref cNewVincles);

                cVincles.AddRange(cNewVincles);

                // Only the generated lines remain; the offset entity is removed from the drawing.
                AnpPromptMng.DeleteEntity(oPlId);

                return cNewVincles;
            }
            catch
            {
                return cNewVincles;
            }
        }
        /// <summary>
        /// Appends a line between the two points, with their Z replaced by dQuota.
        /// </summary>
        private void Addvincles(Point3d cPointsOffset1, Point3d cPointsOffset2, double dQuota, ref List<AnpLine> cVincles)
        {
            Point3d cPoint1 = new Point3d(cPointsOffset1.X, cPointsOffset1.Y, dQuota);
            Point3d cPoint2 = new Point3d(cPointsOffset2.X, cPointsOffset2.Y, dQuota);

            AnpLine cLine = new AnpLine(cPoint1, cPoint2);
            cVincles.Add(cLine);
        }

        /// <summary>
        /// Computes an in-memory offset of a lightweight polyline and returns its vertices with Z
        /// set to dQiotaZ. If the first offset curve encloses less area than the source, the offset
        /// is redone with the negated distance. When GetOffsetCurves yields no curve, the output
        /// list stays empty.
        /// </summary>
        private void GetOffsetPolyline(Polyline pl, double dOffsetXY, double dQiotaZ, out List<Point3d> cPointsOffset)
        {
            cPointsOffset = new List<Autodesk.AutoCAD.Geometry.Point3d>();

            DBObjectCollection offsetCurves = pl.GetOffsetCurves(dOffsetXY);
            if (offsetCurves.Count > 0)
            {
                Polyline pl1 = offsetCurves[0] as Polyline;
                if (((Curve)pl1).Area < ((Curve)pl).Area)
                {
                    offsetCurves = pl.GetOffsetCurves(-dOffsetXY);
                    pl1 = offsetCurves[0] as Polyline;
                }
                cPointsOffset = AnpPolylineMng.GetPoints3DFromPolyline(pl1);
                for (int i = 0; i < cPointsOffset.Count; i++)
                {
                    Point3d p = new Point3d(cPointsOffset[i].X, cPointsOffset[i].Y, dQiotaZ);
                    cPointsOffset[i] = p;
                }
            }
        }
        /// <summary>
        /// Builds a basin from a closed outline. It has a floor at dQuotaBase, an inner slope up to
        /// dQuotaBase + dArgineH, a flat crest dArgineW wide, and an outer slope toward the terrain
        /// of cModelSel. The pieces are triangulated and grouped under csVascaName. The parameters
        /// are written as XData on cObjectId, or on a new block when that id is unusable. cPoints
        /// is changed in place: its Z values are overwritten and a closing point may be appended.
        /// </summary>
        public void CreateVasca(ObjectId cObjectId, ObjectId cGroupId, ObjectId cPolyId, string csVascaName, string csLayer, List<Point3d> cPoints, AnpModel cModelSel, double dQuotaBase, double dAngleInt, double dAngleEst, double dCampionamento, short nColorIndex, double dArgineH, double dArgineW, long nModelProjHandle)
        {
            AnpGroupMng.ClearGroup(cGroupId);

            List<AcadEntity> lstEntitiesForGroup = new List<AcadEntity>();

            ObjectId oLayerExtId;
            // Three layers: the main one in the chosen ACI colour, plus green EXT and ARGINE1
            // layers. All three are listed in the project model if that model is created below.
            AnpLayerMng.Create(csLayer, true, AcCm.Color.FromColorIndex(AcCm.ColorMethod.ByAci, nColorIndex), false, out oLayerExtId);

            ObjectId oLayerExt1Id;
            AnpLayerMng.Create(csLayer + "EXT", true, AcCm.Color.FromColor(Color.Green), false, out oLayerExt1Id);
            ObjectId oLayerExt2Id;
            AnpLayerMng.Create(csLayer + "ARGINE1", true, AcCm.Color.FromColor(Color.Green), false, out oLayerExt2Id);

            #region Creazione vasca
            // Moves every outline point to the basin floor elevation.
            for (int i = 0; i < cPoints.Count; i++)
            {
                Point3d p = cPoints[i];
                cPoints[i] = new Point3d(p.X, p.Y, dQuotaBase);
            }

            //Aggiungo punto iniziale in chiusura per calcolo offset
            if (cPoints[0] != cPoints[cPoints.Count - 1])
            {
                // The first point is appended only when the outline is not already closed, so
                // offsets and line extraction see a closed ring.
                cPoints.Add(cPoints[0]);
            }

            List<AnpEntity> facesOut;
            AnpModelMng.GetFaces3DFromModel(cModelSel, out facesOut);

            List<Point3d> linePointListAsta3D = cPoints;

            // A lightweight polyline of the outline, used only as the source for offsets; it is
            // not added to the database in this method.
            Polyline cPolyBase = new Polyline(cPoints.Count + 1);
            for (int i = 0; i < cPoints.Count; i++)
            {
                cPolyBase.AddVertexAt(i, new Point2d(cPoints[i].X, cPoints[i].Y), 0, 0, 0);
            }

            // Disegno spessore

            double dArgineHeigth = dArgineH;
            // Horizontal run of the inner slope: height divided by tan(dAngleInt). Example:
            // dArgineH 2 at 45 degrees gives 2 / 1 = 2, and at 60 degrees about 1.15.
            double dArgineTotWidth = (dArgineHeigth * 1) / Math.Tan(AnpConvertAngle.GetRadianti(dAngleInt));

            // Disegno basi spessore
            List<Point3d> cPointsOffset;
            // Inner crest edge: the outline offset by the slope run and lifted to the crest
            // elevation.
            GetOffsetPolyline(cPolyBase, dArgineTotWidth, dQuotaBase + dArgineHeigth, out cPointsOffset);

            List<Point3d> cPointsOffset2;
            // Outer crest edge, one crest width further out.
            GetOffsetPolyline(cPolyBase, dArgineTotWidth + dArgineW, dQuotaBase + dArgineHeigth, out cPointsOffset2);

            ObjectId cPolyExtId = ObjectId.Null;
            List<Point3d> points3DMedium;
            // The crest midline is drawn as a 3D polyline on the main layer and kept in the group;
            // its handle is stored as ANP_VASCA_POLYIDBASEARGINE.
            GetOffsetPolyline(cPolyBase, dArgineTotWidth + dArgineW / 2, dQuotaBase + dArgineHeigth, out points3DMedium);
            Acad3DPolyline pl3d = AnpPromptMng.DrawPolyline3D(points3DMedium, csLayer, false, true);
            cPolyExtId = new ObjectId(new System.IntPtr(pl3d.ObjectID));
            lstEntitiesForGroup.Add(pl3d);

            List<Point3d> cPointsOffsetSpian;
            List<Point3d> cPointsOffsetSpianTmp;
            List<AnpLine> vinclesIntersect;
            ObjectId cPolyIntId;
            // Builds the outer slope from the outer crest edge against the terrain faces, with
            // dAngleEst passed for both angle arguments. Its outer ring comes back in
            // cPointsOffsetSpian and is used both in the triangulation and as the hole of the
            // terrain surface.
            CreateSpianamentoPoly3D(csLayer, cPointsOffset2, facesOut, dAngleEst, dAngleEst, dCampionamento, false, false, ref lstEntitiesForGroup,
                out cPointsOffsetSpian, out cPointsOffsetSpianTmp, Properties.AnpCustomResource.msgCreazioneVasca, false, out vinclesIntersect,
                null, out cPolyIntId);
            #endregion

            List<Point3d> cPointsBorder = new List<Point3d>();
            List<AnpLine> cVincles = new List<AnpLine>();

            List<AnpLine> cLines;

            // Each ring becomes closed constraint lines: the floor, the inner and outer crest
            // edges, and the outer slope ring.
            AnpPolylineMng.GetLinesFromPolyline(cPoints, true, out cLines);
            cVincles.AddRange(cLines);

            AnpPolylineMng.GetLinesFromPolyline(cPointsOffset, true, out cLines);
            cVincles.AddRange(cLines);
            
            AnpPolylineMng.GetLinesFromPolyline(cPointsOffset2, true, out cLines);
            cVincles.AddRange(cLines);
            
            AnpPolylineMng.GetLinesFromPolyline(cPointsOffsetSpian, true, out cLines);
            cVincles.AddRange(cLines);

            // Radial constraints join each floor vertex to the inner crest vertex at the same
            // index, stopping when the offset has fewer vertices. The pairing is by index only.
            for (int i = 0; i < cPoints.Count; i++)
            {
                if (cPointsOffset.Count <= i)
                    break;
                AnpLine cLine = new AnpLine(cPoints[i], cPointsOffset[i]);
                cVincles.Add(cLine);
            }

            List<AnpBorder> cBorders = new List<AnpBorder>();
            // Triangulates on the main layer, with no extra border points and cPointsOffsetSpian
            // passed as the point list. The created entities are added to lstEntitiesForGroup.
            Triangulate(csLayer, 1, cPointsBorder, cVincles, cPointsOffsetSpian, false, cBorders, 500, true, ref lstEntitiesForGroup);

            // A surface is made from the terrain faces on the EXT layer, with cPointsOffsetSpian
            // passed as its hole.
            CreateSurfaceWithHole(csLayer + "EXT", facesOut, cPointsOffsetSpian, ref lstEntitiesForGroup);

            // Without a usable carrier object, a block is created to hold the XData; a random
            // number below 10,000,000 is appended to its name.
            if (cObjectId == ObjectId.Null || cObjectId.IsErased || !cObjectId.IsValid)
            {
                Random random = new Random();
                int nRandom = random.Next(10000000);
                ObjectId cBlkId = ObjectId.Null;
                long lHandle;
                AnpBlockMng.CreateBlock("ANP_VASCA_" + csVascaName.ToUpper() + "_" + nRandom.ToString(), out cBlkId, out lHandle);
                cObjectId = cBlkId;
            }

            AcadGroup cVascaGroup = AnpGroupMng.CreateGroup(csVascaName, lstEntitiesForGroup);
            // The group's handle, not its ObjectId, is stored, because handles persist with the
            // drawing.
            ObjectId cVascaId = new ObjectId(new System.IntPtr(((IAcadGroup)cVascaGroup).ObjectID));

            // Each build parameter is stored as a string under the application's XData name on the
            // carrier object.
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_NAME", csVascaName);
            string csGroupId = cVascaId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_GPID", csGroupId);
            
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ANGLES", dAngleInt.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ANGLEE", dAngleEst.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_CAMP", dCampionamento.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_MODEL", cModelSel.Handle.ToString());

            long lPlHandle;

            // Looks up and stores the handles of the source outline and of the crest midline.
            AnpPromptMng.GetHandleByObjectId(cPolyId, out lPlHandle);
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_POLYID", lPlHandle.ToString());

            AnpPromptMng.GetHandleByObjectId(cPolyExtId, out lPlHandle);
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_POLYIDBASEARGINE", lPlHandle.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_COLORMODELPRJ", nColorIndex.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_LAYERNAME", csLayer);

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_QUOTABASE", dQuotaBase.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEH", dArgineH.ToString());

            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEW", dArgineW.ToString());

            AnpModel cModelPrj;

            // A project model is created only when nModelProjHandle does not resolve to a model
            // and no model named MOD_<name> exists; the new handle then replaces the argument. If
            // the name exists but the handle does not resolve, the passed handle is stored
            // unchanged.
            if (!Program.AnpDocument.Database.GetModel(nModelProjHandle, out cModelPrj) &&
                !AnpModelMng.ExistModel("MOD_" + csVascaName))
            {
                List<ObjectId> lstLayerId = new List<ObjectId>();
                lstLayerId.Add(oLayerExtId);
                lstLayerId.Add(oLayerExt1Id);
                lstLayerId.Add(oLayerExt2Id);
                AnpModelMng.CreateModel("MOD_" + csVascaName, lstLayerId, out nModelProjHandle);
            }
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJ", nModelProjHandle.ToString());

            // Closes the progress bar if one is open; the cast to object makes the null test a
            // plain reference comparison.
            if ((object)Program.AnpProgressBar != null)
            {
                Program.AnpProgressBar.Close();
            }

        }

        /// <summary>
        /// Adds an embankment cross-section around an existing base polyline. Three offset rings go
        /// up by dArgineH over the slope run, run flat for dArgineW, then come down by dArgineH,
        /// and the ring edges are triangulated on the ARGINE2 layer. Returns false only when the
        /// polyline has fewer than two points. Otherwise it groups the faces, stores the midline
        /// and model handles as XData on cVascaId, and returns true.
        /// </summary>
        public bool CreaArgineVasca(ObjectId cVascaId, string csVascaName, ObjectId cPolyBaseId, double dArgineH,
            double dArgineW, double dAngle, string csLayer, long nModelProjHandle)
        {
            List<Point3d> cPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBaseId);
            if (cPoints.Count < 2)
            {
                return false;
            }

            double dArgineHeigth = dArgineH;
            // Same slope run as in CreateVasca: height / tan(angle). For example, 3 at 30 degrees
            // gives about 5.2.
            double dArgineTotWidth = (dArgineHeigth * 1) / Math.Tan(AnpConvertAngle.GetRadianti(dAngle));

            // Disegno palo
            List<Point3d> palFirstOffset = AnpPromptMng.GetOffsetPoly3D(cPoints, -dArgineTotWidth, dArgineHeigth);
            // Each ring is offset from the previous one, so the distances add up: first the run,
            // then the crest width, then the run again. The last arguments are dArgineH, 0 and
            // -dArgineH in turn.
            List<Point3d> palSecondOffset = AnpPromptMng.GetOffsetPoly3D(palFirstOffset, -dArgineW, 0);
            List<Point3d> palThirdOffset = AnpPromptMng.GetOffsetPoly3D(palSecondOffset, -dArgineTotWidth, -dArgineHeigth);

            // Definizione bordi e vincoli
            List<Point3d> cPointsBorder = new List<Point3d>();
            List<AnpLine> cVincles = new List<AnpLine>();

            List<AnpLine> listAnpLines;
            // The base and the three rings give closed constraint lines for the triangulation.
            AnpPolylineMng.GetLinesFromPolyline(cPoints, true, out listAnpLines);
            cVincles.AddRange(listAnpLines);
            AnpPolylineMng.GetLinesFromPolyline(palFirstOffset, true, out listAnpLines);
            cVincles.AddRange(listAnpLines);
            AnpPolylineMng.GetLinesFromPolyline(palSecondOffset, true, out listAnpLines);
            cVincles.AddRange(listAnpLines);
            AnpPolylineMng.GetLinesFromPolyline(palThirdOffset, true, out listAnpLines);
            cVincles.AddRange(listAnpLines);

            ObjectId baseArgineId;
            AnpLayerMng.Create(csLayer + "ARGINE2", true, AcCm.Color.FromColor(Color.White), false, out baseArgineId);

            // The outer ring is drawn only to serve as a HIDE border for the triangulation, and it
            // is deleted right after.
            Acad3DPolyline drawPolyline3d = AnpPromptMng.DrawPolyline3D(palThirdOffset, "", false, true);
            ObjectId baseArgineIdTop = new ObjectId(new System.IntPtr(drawPolyline3d.ObjectID));

            List<AnpBorder> cBorders = new List<AnpBorder>();
            cBorders.Add(new AnpBorder("", baseArgineIdTop, AnpBorderType.HIDE, false, ""));

            List<AcadEntity> argineCrossSection = new List<AcadEntity>();
            // Triangulation receives the base points and the hidden border; created entities go
            // into argineCrossSection.
            Triangulate(csLayer + "ARGINE2", 2, cPointsBorder, cVincles, cPoints, false, cBorders, 500, true, ref argineCrossSection);
            
            // Cancello contorno utilizzato per la triangolazione
            AnpPromptMng.DeleteEntity(baseArgineIdTop);

            // Polilinea di mezzeria dell'argine
            Acad3DPolyline drawPolyline3dMid = AnpPromptMng.DrawPolyline3D(AnpPromptMng.GetOffsetPoly3D(palFirstOffset, -dArgineW / 2, 0), "", false, true);
            // The crest midline, half a crest width beyond the first ring, stays in the drawing
            // but not in the group. Its handle replaces the ANP_VASCA_POLYIDBASEARGINE value.
            ObjectId baseArgineIdMid = new ObjectId(new System.IntPtr(drawPolyline3dMid.ObjectID));
            
            AcadGroup cArgineGroup = AnpGroupMng.CreateGroup(csVascaName, argineCrossSection);
            ObjectId cArgineGroupId = new ObjectId(new System.IntPtr(cArgineGroup.ObjectID));

            long lHandle;
            AnpPromptMng.GetHandleByObjectId(baseArgineIdMid, out lHandle);
            Program.AnpDocument.Database.SetXData(cVascaId, AnpCommon.AppXDataName, "ANP_VASCA_POLYIDBASEARGINE", lHandle.ToString());

            AnpModel cModelPrj;

            // Same rule as in CreateVasca, applied to a model named MOD_<name>_ARGINI that holds
            // only the ARGINE2 layer.
            if (!Program.AnpDocument.Database.GetModel(nModelProjHandle, out cModelPrj) &&
                !AnpModelMng.ExistModel("MOD_" + csVascaName + "_ARGINI"))
            {
                List<ObjectId> lstLayerId = new List<ObjectId>();
                lstLayerId.Add(baseArgineId);
                AnpModelMng.CreateModel("MOD_" + csVascaName + "_ARGINI", lstLayerId, out nModelProjHandle);
            }
            Program.AnpDocument.Database.SetXData(cVascaId, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJARGINI", nModelProjHandle.ToString());
            return true;
        }

        /// <summary>
        /// Makes a TIN surface for a levelling object. It creates the levelling layer and a surface
        /// layer for this name, and registers both in the shared levelling model. It then
        /// triangulates inside the object's border polyline and saves the result as a surface named
        /// after the object.
        /// </summary>
        internal void CreaSurfaceFromSpianamento(AnpSpianamento cSbanc)
        {
            ObjectId oLayerSpianId;
            AnpLayerMng.Create(AnpCommon.LayerSpianamenti, true, null, false, out oLayerSpianId);
            ObjectId oLayerSuperId;
            AnpLayer cAnpLayer = new AnpLayer(oLayerSpianId);
            List<AnpLayer> cLayers = new List<AnpLayer>();
            cLayers.Add(cAnpLayer);

            // The surface layer name is the common surfaces prefix plus the upper-cased name.
            string csLayerSuper = AnpCommon.LayerSuperfici + "_" + cSbanc.Name.ToUpper();
            AnpLayerMng.Create(csLayerSuper, true, null, false, out oLayerSuperId);
            cAnpLayer = new AnpLayer(oLayerSuperId);
            cLayers.Add(cAnpLayer);

            AnpModel cModel;
            // When the model exists, it is fetched by name and saved with the two layers;
            // otherwise it is created with them and then fetched by handle.
            if (!AnpModelMng.ExistModel(Properties.AnpCustomResource.lblSpianamenti))
            {
                long nModeHandle;
                AnpModelMng.CreateModel(Properties.AnpCustomResource.lblSpianamenti, cLayers, out nModeHandle);
                Program.AnpDocument.Database.GetModel(nModeHandle, out cModel);
            }
            else
            {
                AnpModelMng.GetModelByName(Properties.AnpCustomResource.lblSpianamenti, out cModel);
                AnpModelMng.SaveModel(Properties.AnpCustomResource.lblSpianamenti, cLayers, cModel.ObjectId, true);
            }

            // A two-step progress bar is shown on the main palette and closed after triangulation,
            // before the surface is saved.
            Program.AnpProgressBar = new AnpProgressBar(Properties.AnpCustomResource.msgCreaTriangles,
                Properties.AnpCustomResource.msgCreaTrianglesProgr, true, 2, 0);

            Program.AnpProgressBar.Show(Program.MainPalette);

            #region Creazione sagoma TIN
            List<AcadEntity> lstEntitiesForGroup = new List<AcadEntity>();

            // The object's border polyline is the single OUT border; no inner borders are passed.
            AnpBorder cBordOut = new AnpBorder(Properties.AnpCustomResource.msgContEsterno, cSbanc.PolyBorderId, AnpBorderType.OUT,
                false, "");

            // The same csLayerSuper + ".txt" name is passed here and to SaveSurface.
            CreateSurfaceWithBorders(csLayerSuper, 1, cModel, ObjectId.Null, cBordOut, new List<AnpBorder>(), 500, false,
                ref lstEntitiesForGroup, csLayerSuper + ".txt", null, 0);
            Program.AnpProgressBar.Close();
            #endregion

            ObjectId cSurfId = ObjectId.Null;
            SaveSurface(ref cSurfId, cSbanc.Name, -1, csLayerSuper, lstEntitiesForGroup, cModel.Handle, 1, csLayerSuper
                + ".txt", 500, false, true, cBordOut, null, true, false);

        }

        /// <summary>
        /// Builds a slope strip along a polyline. A copy is offset horizontally by dDist and
        /// vertically by the rise for dAngle, a lofted surface joins the two, and the loft's lines
        /// are triangulated inside a ring made of both edges. All of this runs under a document
        /// lock, and the group and the XData on cScarpataId are rewritten each time.
        /// </summary>
        internal void CreaScarpata3D(ObjectId cScarpataId, ObjectId cGroupId, string csName, ObjectId cPolyId, double dDist, double dAngle, bool bIsSideSin, bool bIsBaseSup)
        {
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // The side is encoded in the sign of the distance: bIsSideSin keeps it positive,
                // otherwise it is negated.
                if (!bIsSideSin) dDist = -dDist;

                // Vertical rise: |dDist| times tan(dAngle). Example: 5 at 30 degrees gives about
                // 2.89, and with bIsBaseSup it becomes a drop of 2.89.
                double dQuotaExt = Math.Abs(dDist * Math.Tan(AnpConvertAngle.GetRadianti(dAngle)));
                if (bIsBaseSup) dQuotaExt = -dQuotaExt;

                DBObject cGroupObj;
                // Entities of an earlier build are cleared from the group when the group can be
                // opened.
                if (AnpPromptMng.GetEntityById(cGroupId, out cGroupObj))
                {
                    AnpGroupMng.ClearGroup((Group)cGroupObj, false);
                }

                List<Point3d> points = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
                // Drops a closing duplicate so that neither the offset nor the border ring repeats
                // the point.
                if (points[0] == points[points.Count - 1]) points.RemoveAt(points.Count - 1);

                // Disegno equidistante superiore
                List<Point3d> cPointsOffset = AnpPromptMng.GetOffsetPoly3D(points, dDist, dQuotaExt);
                // The offset edge is drawn, added to the group, and used as the second curve of
                // the loft.
                Acad3DPolyline drawPolyline3d = AnpPromptMng.DrawPolyline3D(cPointsOffset, "", false);
                ObjectId cPolyOffsetId = new ObjectId(new System.IntPtr(drawPolyline3d.ObjectID));

                #region Creazione scarpata
                string csLayerSuperficies = AnpCommon.LayerScarpate + "_" + csName.ToUpper();

                // The loft is exploded into lines, which become the triangulation constraints.
                ObjectId cScarpataPolyId = AnpPromptMng.CreateLoftedSurface(cPolyId, cPolyOffsetId, csLayerSuperficies);

                List<AnpLine> cLinesLoft;
                AnpPromptMng.ExplodeLoftedSurface(new List<ObjectId> { cScarpataPolyId }, csLayerSuperficies, out cLinesLoft);

                List<List<Point3d>> list3D = new List<List<Point3d>>();
                // borderScarpata is the same list object as points, so points itself grows here.
                // The offset edge is appended in reverse order and the first point repeated,
                // giving a closed ring out along one edge and back along the other.
                List<Point3d> borderScarpata = points;
                for (int i = cPointsOffset.Count - 1; i >= 0; i--)
                {
                    borderScarpata.Add(cPointsOffset[i]);
                }
                borderScarpata.Add(borderScarpata[0]);

                List<AcadEntity> lstEntitiesForGroup = new List<AcadEntity>();
                lstEntitiesForGroup.Add(drawPolyline3d as AcadEntity);
                // Triangulate is called here with an empty list3D and the argument 5000.
                Triangulate(csLayerSuperficies, 1, new List<Point3d>(), cLinesLoft, borderScarpata, false, list3D, 5000, true,
                    ref lstEntitiesForGroup);
                #endregion

                AcadGroup cScarpataGroup = AnpGroupMng.CreateGroup(csName, lstEntitiesForGroup);
                ObjectId cScarpataGroupId = new ObjectId(new System.IntPtr(cScarpataGroup.ObjectID));

                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_NAME", csName);

                // Handles rather than ObjectIds are stored for the source polyline and the group.
                string csPolyId = cPolyId.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_POLYID", csPolyId);

                string csGroupId = cScarpataGroupId.Handle.Value.ToString();
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_GPID", csGroupId);

                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ANGLE", dAngle.ToString());

                // The distance is stored unsigned. Its side is kept in ANP_SCARPATA_ISSIN and the
                // vertical direction in ANP_SCARPATA_ISSUP, each written as 1 or 0.
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_DIST", Math.Abs(dDist).ToString());

                if (bIsBaseSup) Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", "1");
                else Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", "0");

                if (bIsSideSin) Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", "1");
                else Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", "0");
            }
        }
    }  
}
