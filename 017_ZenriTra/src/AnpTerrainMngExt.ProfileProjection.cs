/*
 * Turns polylines drawn in profile or plan into 3D geometry draped on a terrain model, then
 * triangulates that geometry into drawing surfaces. Profile-space points become plan points by
 * using their horizontal offset as a distance along the alignment, and their height above a
 * reference point, times the vertical draw scale, as an elevation. Border points get their Z from
 * the model through the profile manager. The surface builders chain these steps: drape the
 * boundary, collect constraint lines, triangulate into named layers, and optionally add an outer
 * surface with the boundary cut out. Each result is grouped, registered as a model, and its inputs
 * are stored as XData on an owner object.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using System.Linq;
using Autodesk.AutoCAD.Colors;

namespace ZenriTra;

internal partial class AnpTerrainMngExt
{
    /// <summary>
    /// Scans consecutive border segments and uses the first one that AnpUtil.PointInSegment
    /// accepts. It returns that segment's Z linearly interpolated by planar distance from the
    /// segment start. For example, with segment (0,0,10)-(10,0,20) and point (4,0), dDist=4,
    /// dDeltaZ=10 and length 10 give 10+4*10/10=14.
    /// </summary>
    private double FindElevation(Point3d cPoint, List<Point3d> cPointsBorder)
    {
        // -9999 is the not-found result, also returned when the border has fewer than two points
        // because the loop never runs.
        double dRet = -9999.0;

        try
        {
            int i, nPntCount = cPointsBorder.Count;

            for (i = 1; i < nPntCount; i++)
                if (AnpUtil.PointInSegment(cPoint, cPointsBorder[i - 1], cPointsBorder[i]))
                {
                    // Both ends and the query point are flattened to Z=0, so length and distance
                    // are planar and the segment's slope does not stretch the ratio.
                    var P1B = new Point3d(cPointsBorder[i - 1].X,
                        cPointsBorder[i - 1].Y, 0);
                    var P2B = new Point3d(cPointsBorder[i].X,
                        cPointsBorder[i].Y, 0);

                    // The Line entity is built only to read its Length.
                    var Side = new Autodesk.AutoCAD.DatabaseServices.Line(P1B, P2B);

                    var cPointB = new Point3d(cPoint.X,
                        cPoint.Y, 0);

                    double dDist = cPointB.DistanceTo(P1B);

                    // A zero-length segment (repeated vertex) would divide by zero, so the mean of
                    // the two end elevations is used instead.
                    if (Side.Length == 0)
                        return (cPointsBorder[i].Z + cPointsBorder[i - 1].Z) / 2;

                    double dDeltaZ = cPointsBorder[i].Z - cPointsBorder[i - 1].Z;

                    double dDeltaProg = dDist * dDeltaZ / Side.Length;


                    return cPointsBorder[i - 1].Z + dDeltaProg;
                }
        }
        catch
        {
            // Any exception yields the same sentinel as a point on no segment, so callers cannot
            // tell the two apart.
            return -9999;
        }

        return dRet;
    }


    /// <summary>
    /// For every vertex of the profile terrain polyline, casts a vertical segment through the
    /// projected polyline and keeps the first hit. The hit's height becomes an elevation and its
    /// horizontal offset becomes a distance along the flattened alignment. The resulting 3D points
    /// are drawn as a polyline with spaced elevation labels, then the view zooms to it. Returns
    /// false only when the terrain profile or alignment polyline yields no points.
    /// </summary>
    internal bool ProjectPolyProjOnProfileAlignament(AnpProfile cProfile, ObjectId cPolyProjId, string csLayer)
    {
        var PolyProjPnts =
            AnpPolylineMng.GetPoints3DFromPolyline(cPolyProjId);

        var ProfileTerrainPts =
            AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineProfileId);


        if (ProfileTerrainPts.Count == 0)
        {
            MessageBox.Show(AnpCustomResource.msgPolyTerrainNotFound);
            return false;
        }

        // Duplicates are removed before the first terrain point is taken as the profile origin
        // (prip0).
        AnpUtil.DeleteDoublePoints(ref ProfileTerrainPts);


        List<Point3d> PolylineAlignPnts;

        // Profiles loaded from file keep their alignment in PolylineId; the others use
        // Polyline2DId.
        if (!cProfile.IsFromFile)
            PolylineAlignPnts = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.Polyline2DId);
        else
            PolylineAlignPnts = AnpPolylineMng.GetPoints3DFromPolyline(cProfile.PolylineId);

        if (PolylineAlignPnts.Count == 0)
        {
            MessageBox.Show(AnpCustomResource.msgPolyAlignNotFound);
            return false;
        }


        AnpUtil.DeleteDoublePoints(ref PolylineAlignPnts);

        // Flattening makes PolyAlign.Length and GetPointAtDist planar, matching the horizontal
        // progressive distance computed below.
        PolylineAlignPnts = AnpPolylineMng.GetPoints3DNoElevation(PolylineAlignPnts);

        var PolyAlign = AnpPolylineMng.GetPolyline(PolylineAlignPnts);


        double QUOTA_RIF = cProfile.QuotaRif;
        var prip = cProfile.PointQuotaRif;
        var prip0 = ProfileTerrainPts[0];

        // Combined with the formula below, this reduces to QUOTA_RIF + (cpoint.Y - prip.Y) *
        // ScaleYDraw, so heights are measured from the reference point, not from the first terrain
        // point.
        double ddelta = prip0.Y - prip.Y;


        var PointsUp = new List<Point3d>();


        Point3d ptint;

        for (int i = 0; i < ProfileTerrainPts.Count; i++)
        {
            var p3d = ProfileTerrainPts[i];


            var PointsOrd = new List<Point3d>();

            // The probe runs 10000 drawing units above and below the vertex, with X rounded to 4
            // decimals; crossings outside that span are not found.
            PointsOrd.Add(new Point3d(System.Math.Round(p3d.X, 4), p3d.Y - 10000, 0));
            PointsOrd.Add(new Point3d(System.Math.Round(p3d.X, 4), p3d.Y + 10000, 0));


            AnpPolylineMng.GetIntersectPoints(PolyProjPnts, PointsOrd, out var Pnts);


            if (Pnts.Count > 0)
            {
                // Only the first intersection returned is used, so where the projected polyline
                // crosses the vertical more than once, the others are ignored.
                var cpoint = Pnts[0];


                // Example: QuotaRif 100, reference Y 50, hit Y 62 and ScaleYDraw 0.5 give 100 +
                // 12*0.5 = 106.
                double quota = QUOTA_RIF + ((cpoint.Y - prip0.Y) + ddelta) * cProfile.ScaleYDraw;


                // No horizontal scale is applied: a hit at X 135.2 with the origin at X 100 lands
                // 35.2 units along the alignment.
                double prog = System.Math.Round(cpoint.X - prip0.X, 4);


                // Hits before the alignment start or past its end are dropped, so the result can
                // have fewer points than terrain vertices.
                if (prog < 0)
                    continue;

                if (prog > PolyAlign.Length)
                    continue;

                var p0 = PolyAlign.GetPointAtDist(prog);

                cpoint = new Point3d(p0.X, p0.Y, quota);

                PointsUp.Add(cpoint);
            }
        }


        // Disposed only after the last GetPointAtDist call that needs it.
        PolyAlign.Dispose();


        string sQuotaLayer = "";

        // Both layers are created red; labels go to the companion "_QUOTE" layer, and with no
        // layer name they go to "".
        if (!string.IsNullOrEmpty(csLayer))
        {
            ObjectId resd;
            Color ccc = Color.FromColor(System.Drawing.Color.Red);
            AnpLayerMng.Create(csLayer, true, ccc, false, out resd);

            sQuotaLayer = csLayer + "_QUOTE";
            AnpLayerMng.Create(sQuotaLayer, true, ccc, false, out resd);
        }


        var polyAcad = AnpPromptMng.DrawPolyline3D(PointsUp, csLayer);
        // The COM object's ObjectID is wrapped into a managed ObjectId so the zoom call can use
        // it.
        var idu = new ObjectId(new System.IntPtr(polyAcad.ObjectID));


        // Starting at 9999 forces a label on the first point; after that a label is placed once
        // the accumulated planar distance reaches 2. With 0.8 spacing, the totals 0.8, 1.6 and 2.4
        // put the next label on the fourth point.
        double distmem = 9999;


        // Point2d.Origin marks "no previous point", so the first point adds no distance.
        var pSprec = Point2d.Origin;


        foreach (var p1 in PointsUp)
        {
            var p2 = new Point2d(p1.X, p1.Y);

            if (pSprec != Point2d.Origin)
                distmem += pSprec.GetDistanceTo(p2);


            if (distmem >= 2)
            {
                AnpPromptMng.DrawText(p1.Z.ToString("f2"), p1, 0.7, sQuotaLayer);
                distmem = 0;
            }

            pSprec = p2;
        }

        AnpPromptMng.ZoomToEntity(idu, 10);

        return true;
    }


    /// <summary>
    /// Wraps each border point, flattened to Z=0, as a profile point named v1..vn. It asks
    /// AnpProfileMng.GetProfilePoints for their positions on the model and converts the result back
    /// to Point3d. On failure it returns false with an empty output list.
    /// </summary>
    public bool ProjectPolyOnModel(AnpProfile cProfile, List<Point3d> cPointsBorder,
        AnpModel cModel, out List<Point3d> cPointsOut)
    {
        // Assigned first so callers get an empty list, not an unassigned value, when the profile
        // step fails.
        cPointsOut = new List<Point3d>();
        var lstPoints = new List<AnpPoint>();

        for (int i = 1; i <= cPointsBorder.Count; i++)
        {
            Point3d cPoint3d = cPointsBorder[i - 1];

            var cPointRet = new AnpPoint("v" + i, new Point3d(cPoint3d.X, cPoint3d.Y, 0), AnpPointType.PROFILEPOINT);

            lstPoints.Add(cPointRet);
        }

        AnpProfileMng cProfMng = new AnpProfileMng();

        if (!cProfMng.GetProfilePoints(cProfile, lstPoints, cModel, true, false, AnpCustomResource.msgPBCreaProfileC,
                1, out var lstPointRet))
            return false;

        AnpUtil.GetPoints(lstPointRet, out cPointsOut);

        return true;
    }


    /// <summary>
    /// Rebuilds a profile's projected surface. In order, it clears the old group, checks for a
    /// projected polyline, samples the profile projection on the model, and drapes the border. It
    /// then intersects along the given slope, triangulates the inner surface, adds an outer surface
    /// with a hole, groups the result, stores the parameters as XData and registers the model.
    /// </summary>
    public bool CreateSurfaceProfileProj(AnpProfile cProfile, ObjectId cPolyBorderId, double dCampionamento,
        double dAngleGrad, string csModelName
        , bool bIsProfileModProj)
    {
        var lstPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);

        lstPoints = AnpPolylineMng.GetPoints3DNoElevation(lstPoints);

        // The previous surface group is cleared even if a later step fails, so a failed rebuild
        // leaves no old surface.
        if (cProfile.SurfaceProjGroupId.IsValid)
            if (!cProfile.SurfaceProjGroupId.IsErased)
                AnpGroupMng.ClearGroup(cProfile.SurfaceProjGroupId);

        if (cProfile.PolylineProjId.IsNull ||
            cProfile.PolylineProjId.IsErased ||
            !cProfile.PolylineProjId.IsValid)
        {
            MessageBox.Show(AnpCustomResource.msgErrNoPolyProj);
            return false;
        }

        // The slope is measured from the vertical here: a 60° input becomes 30°, about 0.5236
        // radians.
        double dAngolo = 90 - dAngleGrad;

        dAngolo = AnpUtil.GetRadianti(dAngolo);


        AnpModel cModel = null;
        Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out cModel);

        AnpModelMng.GetFaces3DFromModel(cModel, out var cFacesList);


        // dCampionamento is passed as the sampling step for projecting the profile onto the
        // terrain.
        if (!ProjectProfileProjInTerrain(cProfile, cModel, dCampionamento,
                out var Points3DRetPoints3D))
            return false;

        // When the boundary cannot be draped on the model nothing further is built.
        if (!ProjectPolyOnModel(cProfile, lstPoints, cModel, out var lstPoints2))
            return false;
        // From here on the border carries model elevations, which the edges and triangulation
        // below inherit.
        lstPoints = lstPoints2;


        if (!GetIntersectPointsPolyBorder(Points3DRetPoints3D, lstPoints, cFacesList,
                dAngolo, out var TriangleLines, out var pListUp, out var pListBot))
            return false;


        // Border edges are added as constraint lines alongside the intersection lines.
        for (int i = 1; i < lstPoints.Count; i++)
        {
            var cLine = new AnpLine(lstPoints[i - 1], lstPoints[i]);
            TriangleLines.Add(cLine);
        }

        // pListBot is read at the same index as pListUp, so it must hold at least as many points.
        for (int i = 1; i < pListUp.Count; i++)
        {
            var cLine = new AnpLine(pListUp[i - 1], pListUp[i]);
            TriangleLines.Add(cLine);
            cLine = new AnpLine(pListBot[i - 1], pListBot[i]);
            TriangleLines.Add(cLine);
        }


        string LayerName;
        LayerName = "ANP_" + csModelName;

        AnpLayerMng.Create(LayerName, true, (Color)Color.FromColor(System.Drawing.Color.Red), true, out var LayerId_1);
        AnpLayerMng.Create(LayerName + "_EXT", true, (Color)Color.FromColor(System.Drawing.Color.Green), true,
            out var LayerId_2);

        var Terrain = new AnpTerrainMng();

        var SurfaceAcads = new List<AcadEntity>();

        // The inner surface goes to the red layer and is constrained by the collected lines, with
        // the draped border as its outline.
        Terrain.Triangulate(LayerName, 1,
            new List<Point3d>(), TriangleLines, lstPoints, false, (List<List<Point3d>>)null!, 1000, true,
            ref SurfaceAcads, true, false, false);

        // The outer surface is appended to the same SurfaceAcads list, so the group created next
        // holds both surfaces.
        CreateSurfaceWithHole(LayerName + "_EXT", cFacesList, lstPoints, ref SurfaceAcads);

        var Sgroup = AnpGroupMng.CreateGroup(cProfile.GroupName + "_SURFPROJ", SurfaceAcads);
        AnpPromptMng.GetHandleByObjectId(Sgroup.ObjectID, out long ghandle);
        var id = new ObjectId(new System.IntPtr(Sgroup.ObjectID));

        // Group handle, border polyline handle, sampling step and angle are stored on the profile
        // object, keyed by name.
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
            "ANP_PROFILE_SURFPROJGPID", ghandle.ToString());
        AnpPromptMng.GetHandleByObjectId(cPolyBorderId, out long lUpId);
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
            "ANP_PROFILE_SURFPROJPLID", lUpId.ToString());
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
            "ANP_PROFILE_SURFPROJCAMP", dCampionamento.ToString());
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_SURFPROJANGLE",
            dAngleGrad.ToString());

        var cLayers = new List<AnpLayer>();
        var cLayer = new AnpLayer(LayerName, LayerId_1);
        cLayers.Add(cLayer);
        cLayer = new AnpLayer(LayerName + "_EXT", LayerId_2);
        cLayers.Add(cLayer);

        // An existing model is re-saved with the two layers; otherwise a new model is created and
        // its id stored.
        bool bExist = AnpModelMng.GetModelByName(csModelName, out AnpModel aModel);

        long idModel = 0;
        if (!bExist)
        {
            AnpModelMng.CreateModel(csModelName, cLayers, out  idModel);
        }
        else
        {
            AnpModelMng.SaveModel(csModelName, cLayers, aModel.ObjectId);
            idModel = aModel.ObjectId.Handle.Value;
        }


        // "0" is stored when the projection is not flagged as the profile's model projection.
        if (bIsProfileModProj)
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                "ANP_PROFILE_MODELPROJ", idModel.ToString());
        else
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName,
                "ANP_PROFILE_MODELPROJ", "0");

        return true;
    }


    /// <summary>
    /// Collects the distinct vertices of every model face lying outside the border polygon as base
    /// points. It uses the closed border edges as constraint lines and passes the border as the
    /// single hole outline. BasePoints.Contains is a linear search, so cost grows with the square
    /// of the vertex count.
    /// </summary>
    public bool CreateSurfaceWithHole(string csLayer, List<AnpEntity> cFacesList,
        List<Point3d> cPointsBorder, ref List<AcadEntity> cEntitiesList)
    {
        List<Point3d> BasePoints = new();
        List<AnpLine> LinesDem = new();

        foreach (AnpEntity ent in cFacesList)
        {
            foreach (Point3d p in ent.Points)
            {
                if (!BasePoints.Contains(p) && !AnpUtil.PointInPolygon(p, cPointsBorder))
                    BasePoints.Add(p);
            }
        }

        LinesDem = new List<AnpLine>();

        AnpPolylineMng.GetLinesFromPolyline(cPointsBorder, true, out var borderlines);


        LinesDem.AddRange(borderlines);


        var Terrain = new AnpTerrainMng();

        var Dem = new List<List<Point3d>>();

        Dem.Add(cPointsBorder);

        return Terrain.Triangulate(csLayer, 94,
            BasePoints, LinesDem, null!, false, Dem, 500, true,
            ref cEntitiesList, true);
    }


    /// <summary>
    /// Builds a stepped surface from a boundary polyline. Inside one undo mark and a four-stage
    /// progress bar, it repeatedly offsets the boundary by tread width at stepping elevations and
    /// joins the offset ends into side lines. It then closes an outline, drapes it on the model,
    /// triangulates, optionally adds an outer surface, and stores every input as XData on an owner
    /// object.
    /// </summary>
    public void CreaSurfaceGradoni(ObjectId cObjectId, ObjectId cPolyBorderId, string csName,
        AnpModel cModel, double dQuotaStart,
        double dPedata, double dAlzata, double dAnglePend, int nNumPedate, bool bCreaVasca, bool bQuoteSup,
        bool bCreateSurfExt,
        bool bDrawVincles, bool bConvessi)
    {
        Program.AnpDocument.ActiveAcadDocument.StartUndoMark();


        Program.AnpProgressBar =
            new AnpProgressBar(AnpCustomResource.msgCreateSurfGrad, AnpCustomResource.msgCreateSurfGradInProgr,
                true,
                4);

        Program.AnpProgressBar.Show(Program.MainPalette);

        double dGradAngolo = 90 - dAnglePend;

        dGradAngolo = AnpUtil.GetRadianti(dGradAngolo);

        // Horizontal shift per riser is dAlzata * tan(90° - dAnglePend). With riser 2 and 45° it
        // is 2; at 90° the tangent is 0, so the shift is replaced by 0.1.
        double dSgAngolo = dAlzata * System.Math.Tan(dGradAngolo);

        if (dSgAngolo == 0.0)
            dSgAngolo = 0.1;


        var linesmem = new List<AnpLine>();
        bool terrainClosed = false;

        var boundaryPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolyBorderId);
        // The boundary counts as closed when its first and last points are equal; an empty point
        // list would throw here.
        if (boundaryPoints[0] == boundaryPoints[boundaryPoints.Count - 1])
            terrainClosed = true;

        boundaryPoints = AnpPolylineMng.GetPoints3DNoElevation(boundaryPoints);

        // This flattened polyline is only an offset source and is deleted once the offsets are
        // done.
        AcadPolyline polyProj =
            AnpPromptMng.DrawPolyline(boundaryPoints, "", false);


        var LinesC = new List<AnpLine>();
        var LinesC2 = new List<AnpLine>();

        double d = dAlzata;

        // When bQuoteSup is false the riser is negated, so elevations descend step by step.
        if (!bQuoteSup)
            d = -d;

        double dQuotaMget = dQuotaStart;
        double dProgMget = 0.01;

        AnpLine cLineOffsetStart = null;
        AnpLine cLineOffsetEnd = null;

        List<AnpLine> lstOffsetFirst = null;

        List<AnpLine> lstOffsetCurr = null;
        List<AnpLine> lstOffsetNext = null;


        // Runs nNumPedate+1 times. Non-convex example: start 100, tread 3, shift 2, riser 2.
        // Iteration 0 offsets at 0.01 and -2.99 at elevation 100; iteration 1 offsets at -4.99 and
        // -7.99 at elevation 102. The convex branch moves the same way with positive signs.
        for (int i = 0; i <= nNumPedate; i++)
        {
            if (!bConvessi)
            {
                lstOffsetCurr = DrawOffsetPolyline(polyProj, dProgMget, dQuotaMget, ref linesmem, bConvessi,
                    terrainClosed);
                lstOffsetNext = DrawOffsetPolyline(polyProj, dProgMget - dPedata, dQuotaMget, ref linesmem, bConvessi,
                    terrainClosed);
                dQuotaMget = dQuotaMget + d;
                dProgMget = dProgMget + (-dSgAngolo - dPedata);
            }
            else
            {
                lstOffsetCurr = DrawOffsetPolyline(polyProj, dProgMget, dQuotaMget, ref linesmem, bConvessi,
                    terrainClosed);
                lstOffsetNext = DrawOffsetPolyline(polyProj, dProgMget + dPedata, dQuotaMget, ref linesmem, bConvessi,
                    terrainClosed);
                dQuotaMget = dQuotaMget + d;
                dProgMget = dProgMget + (dSgAngolo + dPedata);
            }


            // The first vertices of the two offsets form one tread edge. The link from the
            // previous tread's end forms the riser edge, and LinesC2 does the same with the last
            // vertices. Iterations with an empty offset add nothing, so the next link jumps from
            // the last recorded edge.
            if (lstOffsetCurr.Count > 0 && lstOffsetNext.Count > 0)
            {
                var p0 = lstOffsetCurr[0].PointStart;
                var p1 = lstOffsetNext[0].PointStart;

                var cLine = new AnpLine(p0, p1);
                if (cLineOffsetStart != null)
                    LinesC.Add(new AnpLine(cLineOffsetStart.PointEnd, cLine.PointStart));

                LinesC.Add(cLine);
                cLineOffsetStart = cLine;

                if (i == 0)
                    lstOffsetFirst = lstOffsetCurr;


                var pm0 = lstOffsetCurr[lstOffsetCurr.Count - 1].PointEnd;
                var pm1 = lstOffsetNext[lstOffsetNext.Count - 1].PointEnd;

                var cLinem = new AnpLine(pm0, pm1);
                if (cLineOffsetEnd != null)
                    LinesC2.Add(new AnpLine(cLineOffsetEnd.PointEnd, cLinem.PointStart));

                LinesC2.Add(cLinem);
                cLineOffsetEnd = cLinem;
            }
        }


        // Side lines are constraints only for an open boundary; a closed boundary has no ends to
        // join.
        if (!terrainClosed)
        {
            linesmem.AddRange(LinesC);
            linesmem.AddRange(LinesC2);
        }


        // In the non-convex case the outline becomes the offset at the final progression with Z=0,
        // one step past the last tread; its elevations come from the model below.
        if (!bConvessi)
        {
            var LinesD = new List<AnpLine>();
            DrawOffsetPolyline(polyProj, dProgMget, 0, ref LinesD, false, terrainClosed);
            boundaryPoints = AnpPolylineMng.GetPoints3dFromLines(LinesD);
        }


        AnpPromptMng.DeleteEntity(new ObjectId(new System.IntPtr(polyProj.ObjectID)));

        Program.AnpProgressBar.SetProgressBarPrincValue(1);
        Program.ProgressBarChanged(AnpCustomResource.msgCreateSurfGradInProgr, true, 1);

        var Terrain = new AnpTerrainMng();


        // A blank profile is passed only to satisfy the signature; the returned list holds the
        // draped outline.
        AnpTerrainMng.ProjectPolyOnModel(new AnpProfile(""), boundaryPoints, cModel, out var Points3DRetPoints3D);


        // For an open boundary the outline is extended with the side lines and an end offset.
        // Lists are reversed where needed so the vertices run continuously around the loop. The
        // convex case uses the last iteration's offset, the other case the first.
        if (!terrainClosed)
        {
            if (bConvessi)
            {
                var pointstemp = AnpPolylineMng.GetPoints3dFromLines(LinesC2);

                Points3DRetPoints3D.AddRange(pointstemp);

                pointstemp = AnpPolylineMng.GetPoints3dFromLines(lstOffsetNext);
                pointstemp = AnpUtil.InvertList(pointstemp);
                Points3DRetPoints3D.AddRange(pointstemp);


                pointstemp = AnpPolylineMng.GetPoints3dFromLines(LinesC);
                pointstemp = AnpUtil.InvertList(pointstemp);
                Points3DRetPoints3D.AddRange(pointstemp);
            }
            else
            {
                var pointstemp = AnpPolylineMng.GetPoints3dFromLines(LinesC2);
                pointstemp = AnpUtil.InvertList(pointstemp);
                Points3DRetPoints3D.AddRange(pointstemp);


                pointstemp = AnpPolylineMng.GetPoints3dFromLines(lstOffsetFirst);

                pointstemp = AnpUtil.InvertList(pointstemp);

                Points3DRetPoints3D.AddRange(pointstemp);


                pointstemp = AnpPolylineMng.GetPoints3dFromLines(LinesC);

                Points3DRetPoints3D.AddRange(pointstemp);
            }
        }

        // The first point is repeated at the end so the outline forms a closed loop.
        if (Points3DRetPoints3D.Count > 0)
            if (Points3DRetPoints3D[0] != Points3DRetPoints3D[Points3DRetPoints3D.Count - 1])
                Points3DRetPoints3D.Add(Points3DRetPoints3D[0]);


        Program.AnpProgressBar.SetProgressBarPrincValue(2);
        Program.ProgressBarChanged(AnpCustomResource.msgCreateSurfGradInProgr, true, 2);


        AnpModelMng.GetFaces3DFromModel(cModel, out var cFacesList);

        // Without the basin option the constraint lines are passed through GetVinclesIntersect
        // with the model faces and the boundary.
        if (!bCreaVasca)
            linesmem = GetVinclesIntersect(cFacesList, linesmem, boundaryPoints);


        string LayerName2;
        LayerName2 = AnpCommon.LayerGradoni + csName.ToUpper() + "_VINCOLI";

        AnpLayerMng.Create(LayerName2,
            true, null, false, out var LayerId_1V);
        // Clearing the layer makes a rerun replace, not add to, the previous constraint drawing.
        AnpLayerMng.Clear(LayerName2);

        if (bDrawVincles)
        {
            foreach (var cLine in linesmem)
                AnpPromptMng.DrawLine(cLine.PointStart, cLine.PointEnd, LayerName2);

            AnpPromptMng.DrawPolyline3D(Points3DRetPoints3D, LayerName2);
        }

        Program.AnpProgressBar.SetProgressBarPrincValue(3);
        Program.ProgressBarChanged(AnpCustomResource.msgCreateSurfGradInProgr, true, 3);

        // Outline edges become constraints only after drawing, so the constraint layer shows the
        // outline once as a 3D polyline.
        for (int i = 1; i < Points3DRetPoints3D.Count; i++)
        {
            var cLine = new AnpLine(Points3DRetPoints3D[i - 1], Points3DRetPoints3D[i]);
            linesmem.Add(cLine);
        }


        string LayerName;
        LayerName = AnpCommon.LayerGradoni + csName.ToUpper();

        var LayerId_2 = ObjectId.Null;

        AnpLayerMng.Create(LayerName,
            true, Color.FromColor(System.Drawing.Color.Red), false, out var LayerId_1);
        AnpLayerMng.Clear(LayerName);

        AnpLayerMng.Create(LayerName + "_EXT",
            true, Color.FromColor(System.Drawing.Color.Green), true, out LayerId_2);
        AnpLayerMng.Clear(LayerName + "_EXT");


        var SurfaceAcads = new List<AcadEntity>();

        Terrain.Triangulate(LayerName, 1,
            new List<Point3d>(), linesmem, Points3DRetPoints3D, false, (List<List<Point3d>>)null!, 1000, true,
            ref SurfaceAcads, true, false, false);

        Program.AnpProgressBar.SetProgressBarPrincValue(4);
        Program.ProgressBarChanged(AnpCustomResource.msgCreateSurfGradInProgr, true, 4);

        if (bCreateSurfExt)
            Terrain.CreateSurfaceWithHole(LayerName + "_EXT", cFacesList, Points3DRetPoints3D, ref SurfaceAcads);


        // Without a valid owner, a new block named with a random suffix from 0 to 9999999 becomes
        // the XData holder.
        if (cObjectId.IsNull || cObjectId.IsErased || !cObjectId.IsValid)
        {
            var xxrand = new System.Random();
            int xswhatever = xxrand.Next(10000000);
            ObjectId blockId = ObjectId.Null;
            AnpBlockMng.CreateBlock("ANP_SURFGRADONI_" + csName.ToUpper() + "_" + xswhatever, out blockId,
                out var idP);

            cObjectId = blockId;
        }


        // An existing model with this name is left as it is; only a new one gets the two layers.
        if (!AnpModelMng.ExistModel(csName))
        {
            var cLayers = new List<AnpLayer>();
            var cLayer = new AnpLayer(LayerName, LayerId_1);
            cLayers.Add(cLayer);
            cLayer = new AnpLayer(LayerName + "_EXT", LayerId_2);
            cLayers.Add(cLayer);


            AnpModelMng.CreateModel(csName, cLayers, out long idModel);
        }


        // The source model is hidden, leaving the new surface visible in its place.
        AnpModelMng.HiddenModel(cModel);


        var Sgroup = AnpGroupMng.CreateGroup(csName, SurfaceAcads);
        var id = new ObjectId(new System.IntPtr(Sgroup.ObjectID));

        // All inputs, the group, model and boundary handles, and each flag as "1"/"0", are written
        // to the owner object under fixed keys.
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_NAME", csName);
        var stt = id.Handle.Value.ToString();
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_GPID", stt);

        var stt2 = cModel.Handle.ToString();
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_MODEL", stt2);

        var stt3 = cPolyBorderId.Handle.Value.ToString();
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_PLID", stt3);

        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_QUOTAS", dQuotaStart.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_PEDATA", dPedata.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_ALZATA", dAlzata.ToString());
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_ANGOLO", dAnglePend.ToString());

        var stt4 = nNumPedate.ToString();
        Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
            "ANP_SURFGRADONI_NUMPEDATE", stt4);


        if (bCreaVasca)
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_CREAVASCA", "1");
        else
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_CREAVASCA", "0");


        if (bQuoteSup)
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_QUOTESUP", "1");
        else
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_QUOTESUP", "0");


        if (bCreateSurfExt)
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_SURFEXT", "1");
        else
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_SURFEXT", "0");


        if (bConvessi)
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_CONVESSI", "1");
        else
            Program.AnpDocument.Database.SetXData(cObjectId, AnpCommon.AppXDataName,
                "ANP_SURFGRADONI_CONVESSI", "0");

        // Ending the mark here lets one undo revert everything since StartUndoMark.
        Program.AnpDocument.ActiveAcadDocument.EndUndoMark();
        Program.AnpProgressBar.Close();
    }
}
