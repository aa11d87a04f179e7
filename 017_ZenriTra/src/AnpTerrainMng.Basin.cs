/*
 * Builds triangulated 3D terrain geometry in AutoCAD: basins with an embankment ring, a surface
 * from a leveling area, slopes offset from a polyline, and strips along polylines. Each builder
 * turns a base polyline or point ring into offset rings at chosen heights, collects their edges as
 * breaklines, and hands them to Triangulate, which adds the created entities to a shared csEnts
 * list. The basin and slope builders then group those entities and write their inputs as XData on
 * an owner object. They share the active document through Program.AnpDocument and the progress bar
 * through Program.AnpProgressBar, and TriangulatePolylines also changes and restores a saved
 * setting.
 */
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using static ZenriTra.AnpCommon;
using static ZenriTra.AnpModelMng;
namespace ZenriTra;

internal partial class AnpTerrainMng
{
    /// <summary>
    /// Adds a flat segment at height dQuota between the XY positions of two points; the Z values of
    /// the inputs are ignored.
    /// </summary>
    private void Addvincles(Point3d cPointsOffset1, Point3d cPointsOffset2, double dQuota, ref List<AnpLine> cVincles)
    {
        Point3d cPointStart = new Point3d(cPointsOffset1.X, cPointsOffset1.Y, dQuota);
        Point3d cPointEnd = new Point3d(cPointsOffset2.X, cPointsOffset2.Y, dQuota);
        cVincles.Add(new AnpLine(cPointStart, cPointEnd));
    }

    /// <summary>
    /// Offsets a closed 2D polyline outward by dOffsetXY and sets every resulting vertex to height
    /// dQiotaZ; if AutoCAD returns no offset curve, the out list stays empty.
    /// </summary>
    private void GetOffsetPolyline(Polyline pl, double dOffsetXY, double dQiotaZ, out List<Point3d> cPointsOffset)
    {
        cPointsOffset = new List<Point3d>();


        DBObjectCollection offsetCurves = pl.GetOffsetCurves(dOffsetXY);
        if (offsetCurves.Count > 0)
        {
            Polyline offsetPl = offsetCurves[0] as Polyline;
            // The sign of the offset that grows a polyline depends on its winding, so a first
            // result with less area is replaced by the offset with the negated distance; for
            // example, if a 10x10 square offset by 2 gives a 6x6 square (area 36 < 100), the retry
            // gives the 14x14 one.
            if (offsetPl.Area < pl.Area)
            {
                offsetCurves = pl.GetOffsetCurves(0.0 - dOffsetXY);
                offsetPl = offsetCurves[0] as Polyline;
            }
            cPointsOffset = AnpPolylineMng.GetPoints3DFromPolyline(offsetPl);
            for (int i = 0; i < cPointsOffset.Count; i++)
            {
                Point3d cPoint = cPointsOffset[i];
                cPointsOffset[i] = new Point3d(cPoint.X, cPoint.Y, dQiotaZ);
            }
        }


    }

    /// <summary>
    /// Rebuilds a basin: a flat floor ring at dQuotaBase, an inner bank rising dArgineH at
    /// dAngleInt, a crest dArgineW wide, and an outer slope from the crest down to the model faces
    /// at dAngleEst. The triangles, crest centerline and exterior surface are grouped, and every
    /// parameter is stored as XData on cObjectId.
    /// </summary>
    public void CreateVasca(ObjectId cObjectId, ObjectId cGroupId, ObjectId cPolyId, string csVascaName, string csLayer, List<Point3d> cPoints, AnpModel cModelSel, double dQuotaBase, double dAngleInt, double dAngleEst, double dCampionamento, short nColorIndex, double dArgineH, double dArgineW, long nModelProjHandle)
    {
        // Empties the previous group first, so a rebuild replaces the old triangles instead of
        // adding to them.
        AnpGroupMng.ClearGroup(cGroupId);
        List<AcadEntity> csEnts = new List<AcadEntity>();
        // This rewrites the caller's list in place: every vertex is moved to the floor height.
        for (int n = 0; n < cPoints.Count; n++)
        {
            Point3d cPoint = cPoints[n];
            cPoints[n] = new Point3d(cPoint.X, cPoint.Y, dQuotaBase);
        }
        // Closes the ring by repeating the first point, so the contour polyline and the breaklines
        // built from it include the closing edge.
        if (cPoints[0] != cPoints[cPoints.Count - 1])
        {
            cPoints.Add(cPoints[0]);
        }
        AnpLayerMng.Create(csLayer, true, Color.FromColorIndex(ColorMethod.ByAci, nColorIndex), false, out var layerId);

        AnpLayerMng.Create(csLayer + "EXT", true, Color.FromColor(System.Drawing.Color.Green), false, out var layerExtId);
        AnpLayerMng.Create(csLayer + "ARGINE1", true, Color.FromColor(System.Drawing.Color.Green), false, out var layerArgineId);
        AnpModelMng.GetFaces3DFromModel(cModelSel, out List<AnpEntity> cFaces);

        // This is the same list object as cPoints, not a copy, so it already holds the flattened
        // and closed ring.
        List<Point3d> cContourSection = cPoints;

        Polyline contourPl = new Polyline(cPoints.Count + 1);
        for (int n = 0; n < cPoints.Count; n++)
        {
            Point3d cPoint = cPoints[n];
            double x = cPoint.X;
            double y = cPoint.Y;
            contourPl.AddVertexAt(n, new Point2d(x, y), 0.0, 0.0, 0.0);
        }


        double dHeight = dArgineH;
        // Horizontal run of the inner bank, height over the tangent of the inner angle: with
        // dArgineH = 2 and dAngleInt = 45 the run is 2; with 30 degrees it is about 3.46.
        double dSlopeRun = ((dHeight * 1.0) / Math.Tan(AnpConvertAngle.GetRadianti(dAngleInt)));
        // Three rings at crest height: the inner crest edge at the run, the outer crest edge at
        // run plus width, and the crest centerline halfway across the width.
        GetOffsetPolyline(contourPl, dSlopeRun, dQuotaBase + dHeight, out List<Point3d> cPointsOffset);
        GetOffsetPolyline(contourPl, dSlopeRun + dArgineW, dQuotaBase + dHeight, out List<Point3d> cLimitSection);

        ObjectId cPolylineArgineId = ObjectId.Null;
        GetOffsetPolyline(contourPl, dSlopeRun + dArgineW / 2, dQuotaBase + dHeight, out List<Point3d> cPointsOffset2);
        // Only the centerline is drawn as a visible 3D polyline; its ObjectId is kept so its
        // handle can be saved as ANP_VASCA_POLYIDBASEARGINE.
        Acad3DPolyline acad3DPolyline = AnpPromptMng.DrawPolyline3D(cPointsOffset2, csLayer, false, true);
        cPolylineArgineId = new ObjectId(new IntPtr(acad3DPolyline.ObjectID));
        csEnts.Add((AcadEntity)acad3DPolyline);



        // Starts from the outer crest edge and uses dAngleEst for both angle arguments with
        // dCampionamento as the sampling value; the returned cBufferBordo ring serves below both
        // as the triangulation boundary and as the hole in the exterior surface.
        CreateSpianamentoPoly3D(csLayer, cLimitSection, cFaces, dAngleEst, dAngleEst, dCampionamento, false, false, ref csEnts, out List<Point3d> cBufferBordo, out List<Point3d> _, ZenriTra.Properties.AnpCustomResource.msgCreazioneVasca, false, out List<AnpLine> _, null, out ObjectId _);
        // Breaklines come from the edges of the four rings: floor, inner crest edge, outer crest
        // edge and outer boundary.
        List<Point3d> cPoints2 = new List<Point3d>();
        List<AnpLine> cLines = new List<AnpLine>();
        AnpPolylineMng.GetLinesFromPolyline(cContourSection, true, out List<AnpLine> cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(cPointsOffset, true, out cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(cLimitSection, true, out cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(cBufferBordo, true, out cLines2);
        cLines.AddRange(cLines2);
        // Links each floor vertex to the crest vertex with the same index to give the inner bank
        // its slope lines; the loop stops at the shorter of the two lists.
        for (int n = 0; n < cContourSection.Count; n++)
        {
            if (cPointsOffset.Count <= n)
            {
                break;
            }
            cLines.Add(new AnpLine(cContourSection[n], cPointsOffset[n]));
        }
        List<AnpBorder> cBordi = new List<AnpBorder>();
        // No loose points are passed (cPoints2 stays empty); the surface is defined only by the
        // breaklines, inside the cBufferBordo boundary.
        Triangulate(csLayer, 1, cPoints2, cLines, cBufferBordo, false, cBordi, 500.0, true, ref csEnts, true, false);
        CreateSurfaceWithHole(csLayer + "EXT", cFaces, cBufferBordo, ref csEnts);
        // When there is no usable owner object, an empty block named from the basin name and a
        // random number below 10,000,000 is created so the XData has a place to live.
        if (cObjectId == ObjectId.Null || cObjectId.IsErased || !cObjectId.IsValid)
        {
            int nRandom = new Random().Next(10000000);
            ObjectId objectId = ObjectId.Null;
            AnpBlockMng.CreateBlock("ANP_VASCA_" + csVascaName.ToUpper() + "_" + nRandom, out objectId, out _);
            cObjectId = objectId;
        }

        AcadGroup oGroup = AnpGroupMng.CreateGroup(csVascaName, csEnts);
        ObjectId newGroupId = new ObjectId(new IntPtr(oGroup.ObjectID));
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_NAME", csVascaName);
        // The group and polylines are stored by handle value, which stays the same when the
        // drawing is saved and reopened, unlike an ObjectId.
        string oXValue = newGroupId.Handle.Value.ToString();
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_GPID", oXValue);
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ANGLES", dAngleInt.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ANGLEE", dAngleEst.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_CAMP", dCampionamento.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_MODEL", cModelSel.Handle.ToString());
        AnpPromptMng.GetHandleByObjectId(cPolyId, out long cHandle);
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_POLYID", cHandle.ToString());
        AnpPromptMng.GetHandleByObjectId(cPolylineArgineId, out cHandle);
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_POLYIDBASEARGINE", cHandle.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_COLORMODELPRJ", nColorIndex.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_LAYERNAME", csLayer);
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_QUOTABASE", dQuotaBase.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEH", dArgineH.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_ARGINEW", dArgineW.ToString());
        // A project model is created from the three basin layers only when nModelProjHandle does
        // not resolve to a model and no model named MOD_ plus the basin name exists; otherwise the
        // handle passed in is the one saved.
        if (!Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel cModelProj) && !ExistModel("MOD_" + csVascaName))
        {
            List<ObjectId> objectIds = new List<ObjectId>
            {
                layerId,
                layerExtId,
                layerArgineId
            };
            CreateModel("MOD_" + csVascaName, objectIds, out nModelProjHandle);
        }


        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJ", nModelProjHandle.ToString());


        // The null-conditional call closes the progress bar only if one is open.
        Program.AnpProgressBar?.Close();
    }

    /// <summary>
    /// Builds a second embankment from the base polyline: up dArgineH across the slope run, across
    /// dArgineW at the same height, then down dArgineH across the run again, a trapezoid whose
    /// footprint is two runs plus the width (for H = 1 at 45 degrees and W = 3, that is 5). Returns
    /// false when the polyline has fewer than two points.
    /// </summary>
    public bool CreaArgineVasca(ObjectId cVascaId, string csVascaName, ObjectId cPolyBaseId, double dArgineH, double dArgineW, double dAngle, string csLayer, long nModelProjHandle)
    {
        List<Point3d> points3DFromPolyline = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBaseId);
        if (points3DFromPolyline.Count < 2)
        {
            return false;
        }
        double dHeight = dArgineH;
        double dOffsetXY = dHeight * 1.0 / Math.Tan(AnpConvertAngle.GetRadianti(dAngle));
        // Each offset starts from the previous ring, so the heights add up: +dArgineH, then 0,
        // then -dArgineH brings the outer foot back to the base height.
        List<Point3d> offsetPoly3D = AnpPromptMng.GetOffsetPoly3D(points3DFromPolyline, 0.0 - dOffsetXY, dHeight);
        List<Point3d> offsetPoly3D2 = AnpPromptMng.GetOffsetPoly3D(offsetPoly3D, 0.0 - dArgineW, 0.0);
        List<Point3d> offsetPoly3D3 = AnpPromptMng.GetOffsetPoly3D(offsetPoly3D2, 0.0 - dOffsetXY, 0.0 - dArgineH);
        List<Point3d> cPoints = new List<Point3d>();
        List<AnpLine> cLines = new List<AnpLine>();
        AnpPolylineMng.GetLinesFromPolyline(points3DFromPolyline, true, out List<AnpLine> cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(offsetPoly3D, true, out cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(offsetPoly3D2, true, out cLines2);
        cLines.AddRange(cLines2);
        AnpPolylineMng.GetLinesFromPolyline(offsetPoly3D3, true, out cLines2);
        cLines.AddRange(cLines2);
        AnpLayerMng.Create(csLayer + "ARGINE2", true, Color.FromColor(System.Drawing.Color.White), false, out ObjectId layerId);
        // The outer foot ring is drawn only so it can be passed as a HIDE border to the
        // triangulation; it is deleted right after.
        Acad3DPolyline acad3DPolyline = AnpPromptMng.DrawPolyline3D(offsetPoly3D3, "", false, true);
        ObjectId objectId = new ObjectId(new IntPtr(acad3DPolyline.ObjectID));
        List<AnpBorder> cBordi = new List<AnpBorder>
            {
                new AnpBorder("", objectId, AnpBorderType.HIDE, false, "")
            };
        List<AcadEntity> csEnts = new List<AcadEntity>();
        Triangulate(csLayer + "ARGINE2", 2, cPoints, cLines, points3DFromPolyline, false, cBordi, 500.0, true, ref csEnts, true, false);
        AnpPromptMng.DeleteEntity(objectId);
        // Centerline of the new crest, half the width in from its inner edge; its handle
        // overwrites ANP_VASCA_POLYIDBASEARGINE on the basin.
        List<Point3d> offsetPoly3D4 = AnpPromptMng.GetOffsetPoly3D(offsetPoly3D, 0.0 - dArgineW / 2.0, 0.0);
        Acad3DPolyline acad3DPolyline2 = AnpPromptMng.DrawPolyline3D(offsetPoly3D4, "", false, true);
        ObjectId ogId = new ObjectId(new IntPtr(acad3DPolyline2.ObjectID));
        AcadGroup oGroup = AnpGroupMng.CreateGroup(csVascaName, csEnts);
        new ObjectId(new IntPtr(oGroup.ObjectID));
        AnpPromptMng.GetHandleByObjectId(ogId, out long cHandle);
        Program.AnpDocument.Database.SetXData(cVascaId, AnpCommon.AppXDataName, "ANP_VASCA_POLYIDBASEARGINE", cHandle.ToString());
        // Same rule as for the basin model, but with the _ARGINI name and only the ARGINE2 layer.
        if (!Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel _) && !ExistModel("MOD_" + csVascaName + "_ARGINI"))
        {
            List<ObjectId> objectIds = new List<ObjectId>
                {
                    layerId
                };
            CreateModel("MOD_" + csVascaName + "_ARGINI", objectIds, out nModelProjHandle);
        }
        Program.AnpDocument.Database.SetXData(cVascaId, AnpCommon.AppXDataName, "ANP_VASCA_MODELPRJARGINI", nModelProjHandle.ToString());
        return true;
    }

    /// <summary>
    /// Builds a triangulated surface bounded by a leveling area's border polyline and saves it
    /// under the leveling's name.
    /// </summary>
    internal void CreaSurfaceFromSpianamento(AnpSpianamento cSbanc)
    {
        // The shared leveling layer and a per-name surface layer are both put into the model named
        // by lblSpianamenti, which is created on first use and saved again with these layers
        // later.
        AnpLayerMng.Create(AnpCommon.LayerSpianamenti, true, null, false, out var layerId);
        List<AnpLayer> cLayers = new List<AnpLayer>();
        cLayers.Add(new AnpLayer(layerId));
        string csLayer = AnpCommon.LayerSuperfici + "_" + cSbanc.Name.ToUpper();
        AnpLayerMng.Create(csLayer, true, null, false, out var surfaceLayerId);
        cLayers.Add(new AnpLayer(surfaceLayerId));
        AnpModel model;
        if (!ExistModel(ZenriTra.Properties.AnpCustomResource.lblSpianamenti))
        {
            CreateModel(ZenriTra.Properties.AnpCustomResource.lblSpianamenti, cLayers, out var newHandle);
            Program.AnpDocument.Database.GetModel(newHandle, out model);
        }
        else
        {
            GetModelByName(ZenriTra.Properties.AnpCustomResource.lblSpianamenti, out model);
            SaveModel(ZenriTra.Properties.AnpCustomResource.lblSpianamenti, cLayers, model.ObjectId, true);
        }

        // The progress bar is opened with two steps here and closed once the surface is built.
        Program.AnpProgressBar = new AnpProgressBar(ZenriTra.Properties.AnpCustomResource.msgCreaTriangles, ZenriTra.Properties.AnpCustomResource.msgCreaTrianglesProgr, true, 2);
        Program.AnpProgressBar.Show(Program.MainPalette);
        List<AcadEntity> csEnts = new List<AcadEntity>();
        // The leveling's border polyline is the single OUT border; no inner borders are passed.
        AnpBorder ocontext = new AnpBorder(ZenriTra.Properties.AnpCustomResource.msgContEsterno, cSbanc.PolyBorderId, AnpBorderType.OUT, false, "");
        CreateSurfaceWithBorders(csLayer, 1, model, ObjectId.Null, ocontext, new List<AnpBorder>(), 500.0, false, ref csEnts, csLayer + ".txt");

        Program.AnpProgressBar.Close();
        ObjectId cModelId1 = ObjectId.Null;
        // A null model id is passed by reference; the text file name matches the one given to
        // CreateSurfaceWithBorders.
        SaveSurface(ref cModelId1, cSbanc.Name, -1, csLayer, csEnts, model.Handle, 1, csLayer + ".txt", 500.0, false, true, ocontext, null, true, false, true);
    }

    /// <summary>
    /// Builds a slope surface between a polyline and a copy offset by dDist and lowered or raised
    /// by the drop at dAngle, then groups it and stores its parameters as XData on cScarpataId.
    /// </summary>
    internal void CreaScarpata3D(ObjectId cScarpataId, ObjectId cGroupId, string csName, ObjectId cPolyId, double dDist, double dAngle, bool bIsSideSin, bool bIsBaseSup)
    {
        using (Program.AnpDocument.ActiveDocument.LockDocument())
        {

            // The sign of the distance picks the side of the polyline: it stays positive when
            // bIsSideSin is true and is negated otherwise.
            if (!bIsSideSin)
            {
                dDist = 0.0 - dDist;
            }
            // Vertical drop from the horizontal distance and the slope angle: dDist = 5 at 30
            // degrees gives about 2.89; bIsBaseSup makes it negative.
            double dDrop = Math.Abs(dDist * Math.Tan(AnpConvertAngle.GetRadianti(dAngle)));
            if (bIsBaseSup)
            {
                dDrop = 0.0 - dDrop;
            }
            if (AnpPromptMng.GetEntityById(cGroupId, out DBObject cGroupEnt))
            {
                // Clears the existing group without the extra option used elsewhere, so the
                // rebuild starts from an empty group.
                AnpGroupMng.ClearGroup(cGroupEnt as Group, false);
            }
            AnpPromptMng.GetEntityById(cPolyId, out DBObject cPolyEnt);
            List<Point3d> points3DFromPolyline = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
            List<Point3d> offsetPoly3D = AnpPromptMng.GetOffsetPoly3D(points3DFromPolyline, dDist, dDrop);
            Acad3DPolyline acad3DPolyline = AnpPromptMng.DrawPolyline3D(offsetPoly3D);
            // The offset polyline takes its layer and open or closed state from the source
            // polyline.
            acad3DPolyline.Layer = (cPolyEnt as Autodesk.AutoCAD.DatabaseServices.Entity).Layer;
            acad3DPolyline.Closed = (cPolyEnt as Curve).Closed;
            ObjectId offsetPolyId = new ObjectId(new IntPtr(acad3DPolyline.ObjectID));
            string csLayer = AnpCommon.LayerScarpate + "_" + csName.ToUpper();
            AnpLayerMng.Create(csLayer, 1, out ObjectId _);
            // A lofted surface between the two polylines is built on the slope layer and exploded
            // into lines that become the breaklines.
            ObjectId surfaceId = AnpPromptMng.CreateLoftedSurface(cPolyId, offsetPolyId, csLayer);
            AnpPromptMng.ExplodeLoftedSurface(new List<ObjectId> { surfaceId }, csLayer, out List<AnpLine> cLines);
            List<List<Point3d>> cPolyPoints = new List<List<Point3d>>();
            // This is the same list as the source points, so appending changes it: the source runs
            // forward, the offset runs backward, and the first point closes the ring, e.g. A, B,
            // C, C', B', A', A.
            List<Point3d> cBordi = points3DFromPolyline;
            for (int nIndex = offsetPoly3D.Count - 1; nIndex >= 0; nIndex--)
            {
                cBordi.Add(offsetPoly3D[nIndex]);
            }
            cBordi.Add(cBordi[0]);

            List<AcadEntity> csEnts = new List<AcadEntity>();
            csEnts.Add(acad3DPolyline as AcadEntity);
            Triangulate(csLayer, 1, new List<Point3d>(), cLines, cBordi, false, cPolyPoints, 5000.0, true, ref csEnts);
            AcadGroup oGroup = AnpGroupMng.CreateGroup(csName, csEnts);
            ObjectId newGroupId = new ObjectId(new IntPtr(oGroup.ObjectID));
            Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_NAME", csName);
            string oXValue = cPolyId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_POLYID", oXValue);
            string oXValue2 = newGroupId.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_GPID", oXValue2);
            Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ANGLE", dAngle.ToString());
            // Only the absolute distance is stored; the side is kept separately in
            // ANP_SCARPATA_ISSIN.
            Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_DIST", Math.Abs(dDist).ToString());
            if (bIsBaseSup)
            {
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSUP", "0");
            }

            if (bIsSideSin)
            {
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", "1");
            }
            else
            {
                Program.AnpDocument.Database.SetXData(cScarpataId, AnpCommon.AppXDataName, "ANP_SCARPATA_ISSIN", "0");
            }
        }
    }


    /// <summary>
    /// Triangulates a strip along each polyline, between the polyline (raised by dOffsetZ) and a
    /// copy offset horizontally by dOffsetXY at the same heights, on the polyline's own layer and
    /// color.
    /// </summary>
    internal void TriangulatePolylines(List<ObjectId> cPolylinesId, double dOffsetXY, double dOffsetZ, bool bCreateMesh)
    {
        foreach (ObjectId cPolyId in cPolylinesId)
        {
            AnpLayerMng.GetLayerByEntity(cPolyId, out string csName);
            AnpLayerMng.GetLayerFromName(csName, out AnpLayer cLayer);
            short colorIndex = cLayer.ColorIndex;
            List<Point3d> points3DFromPolyline = AnpPolylineMng.GetPoints3DFromPolyline(cPolyId);
            if (dOffsetZ != 0.0)
            {
                for (int i = 0; i < points3DFromPolyline.Count; i++)
                {
                    Point3d cPoint = points3DFromPolyline[i];
                    points3DFromPolyline[i] = new Point3d(cPoint.X, cPoint.Y, cPoint.Z + dOffsetZ);
                }
            }
            // A Z offset of 0 is passed, so the offset edge keeps the raised heights of the
            // polyline.
            List<Point3d> offsetPoly3D = AnpPromptMng.GetOffsetPoly3D(points3DFromPolyline, dOffsetXY, 0.0);
            List<Point3d> cStripPoints = new List<Point3d>(points3DFromPolyline);
            // The offset side is reversed before being appended, so the strip's outline runs out
            // along one edge and back along the other before closing.
            cStripPoints.AddRange(AnpUtil.InvertList(offsetPoly3D));
            cStripPoints.Add(cStripPoints[0]);
            AnpPolylineMng.GetLinesFromPolyline(cStripPoints, true, out List<AnpLine> cLines);
            // The polyface setting is switched to bCreateMesh and saved only for this
            // triangulation, then the previous value is put back and saved.
            bool g_bCreatePolyFace = Settings.Default.g_bCreatePolyFace;
            Settings.Default.g_bCreatePolyFace = bCreateMesh;
            Settings.Default.Save();
            List<AcadEntity> csEnts = new List<AcadEntity>();
            Triangulate(csName, colorIndex, new List<Point3d>(), cLines, cStripPoints, false, new List<List<Point3d>>(), 1000.0, false, ref csEnts);
            Settings.Default.g_bCreatePolyFace = g_bCreatePolyFace;
            Settings.Default.Save();
        }
    }
}
