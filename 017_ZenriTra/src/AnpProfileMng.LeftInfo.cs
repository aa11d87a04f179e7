/*
 * Draws the left-hand header of a profile drawing and the annotations above its projection
 * polyline, adding every entity it creates to the caller's cEntitiesList. DrawProfileInfoLeft and
 * DrawProfileInfoLeftOneTr lay out the same title, scale labels, reference-level marker and
 * reference-level text. The OneTr variant differs in handing cCurDB and ta to the *OneTr drawing
 * helpers and in using SavePointOnTr. Both store dQuotaRif as XData on the level text and on the
 * profile object. DrawProfileProjDetails scales and moves the polyline referenced by
 * PolylinePendenzeId and labels level differences at the cPointsCampProj points. It then groups
 * the projection polyline's segments into runs and returns one percentage per run in
 * cPendenzeList, raising dBordoYMax through its ref parameter.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
namespace ZenriTra;
public partial class AnpProfileMng : IDisposable
{
    /// <summary>
    /// Every position is derived from cPointH1 in multiples of nBox, so the whole block scales with
    /// dHeightFinche. The title sits at 30 nBox above the base point and the level marker at the
    /// base point.
    /// </summary>
    private void DrawProfileInfoLeft(AnpProfile cProfile,
      string csProfileName, string csLayer, Point3d cPointH1,
      double dScalaX, double dScalaY, double nFontSize, double dHeightFinche,
      double dQuotaMin, double dQuotaRif, double nBordoYMax, ref List<AcadEntity> cEntitiesList)
    {
        // For example, dHeightFinche 25 gives nBox 2, which puts the title at (H1.X + 4, H1.Y +
        // 60) with text 2.20 times nFontSize.
        var nBox = dHeightFinche / 12.5;
        var cPointHP = new Point3d(cPointH1.X, cPointH1.Y + 15 * nBox, 0.0);
        var cTextTitle = AnpPromptMng.DrawText(csProfileName.ToUpper(),
          new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 15 * nBox, 0.0), nFontSize * 2.20, csLayer);
        cEntitiesList.Add(cTextTitle as AcadEntity);
        // The scale factors are shown as ratios, so dScalaX 0.5 produces the label text
        // lblLunghezze + "1:500".
        var dScaleX = dScalaX * 1000;
        var dScaleY = dScalaY * 1000;
        var lblLunghezze = Properties.AnpCustomResource.lblLunghezze;
        // A non-empty setting replaces the resource label. A null or empty setting keeps the
        // resource text. The same rule applies to lblAltezze below.
        if (!String.IsNullOrEmpty(Settings.Default.g_csLunghezze)) lblLunghezze = Settings.Default.g_csLunghezze;
        var lblAltezze = Properties.AnpCustomResource.lblAltezze;
        if (!String.IsNullOrEmpty(Settings.Default.g_csAltezze)) lblAltezze = Settings.Default.g_csAltezze;
        // Profiles flagged IsProfileEvvanix get the heights label as vertical text, shifted right
        // and stacked below the anchor. The others get both labels horizontal and stacked above
        // it.
        if (cProfile.IsProfileEvvanix == true)
        {
            // With nFontSize 2.5 the vertical heights label starts 5 units below the header anchor
            // and the lengths label 10 units below it, both 4 nBox right of H1.X.
            cTextTitle = AnpPromptMng.DrawVertText(lblAltezze + "1:" + dScaleY,
              new Point3d(cPointHP.X + 4 * nBox, cPointHP.Y - nFontSize * 2, 0.0), nFontSize, csLayer, -1);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cTextTitle = AnpPromptMng.DrawText(lblLunghezze + "1:" + dScaleX,
              new Point3d(cPointHP.X + 4 * nBox, cPointHP.Y - nFontSize * 4, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(cTextTitle as AcadEntity);
        }
        else
        {
            cTextTitle = AnpPromptMng.DrawText(lblAltezze + "1:" + dScaleY,
              new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + nFontSize * 2, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cTextTitle = AnpPromptMng.DrawText(lblLunghezze + "1:" + dScaleX,
              new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y, 0.0), nFontSize, csLayer);
            cEntitiesList.Add(cTextTitle as AcadEntity);
        }
        var nNumCifre = Settings.Default.g_nNumCifre;
        // The anchor is reset to the base point, so the marker and reference level are drawn 15
        // nBox below the scale labels rather than relative to the header.
        cPointHP = new Point3d(cPointH1.X, cPointH1.Y, 0.0);
        // A horizontal line from 2 to 19 nBox at height 2 nBox, plus two sloped lines from 19 and
        // 15 nBox that meet at (17 nBox, 0), forms a triangle pointing down to the base line.
        var cLine = AnpPromptMng.DrawLine(new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 19 * nBox, cPointHP.Y + 2 * nBox, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        cLine = AnpPromptMng.DrawLine(new Point3d(cPointHP.X + 19 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        cLine = AnpPromptMng.DrawLine(new Point3d(cPointHP.X + 15 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        // The visible value uses fixed-point format with g_nNumCifre decimals, e.g. 2 digits turns
        // 123.456 into "123.46". It sits half a box above the marker's top edge.
        cTextTitle = AnpPromptMng.DrawText(dQuotaRif.ToString("f" + nNumCifre.ToString()),
          new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 2.50 * nBox, 0.0), nFontSize, csLayer);
        cEntitiesList.Add(cTextTitle as AcadEntity);
        // The interop text's ObjectID is wrapped in a managed ObjectId so the database XData
        // helper can address the same entity.
        var idText = new ObjectId(new IntPtr(((IAcadText)cTextTitle).ObjectID));
        // The XData keeps the unformatted ToString() value, so it carries more precision than the
        // displayed text.
        Program.AnpDocument.Database.SetXData(idText, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIF", dQuotaRif.ToString());
        // The saved point is placed at the triangle's tip, the exact base point level that
        // dQuotaRif labels, and is tagged with the same key as the text.
        var cBlk = SavePoint(csLayer, cProfile.ObjectId, new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), "ANP_PROFILE_QUOTARIF");
        cEntitiesList.Add(cBlk);
        // The profile object itself also receives the value under a separate key, so it can be
        // read without locating the text.
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIFVAL", dQuotaRif.ToString());
    }
    /// <summary>
    /// Same layout and XData as DrawProfileInfoLeft, but every entity is created through the *OneTr
    /// helpers with cCurDB and ta. The XData writes still go through Program.AnpDocument.Database
    /// rather than cCurDB.
    /// </summary>
    private void DrawProfileInfoLeftOneTr(Database cCurDB, Transaction ta,
      AnpProfile cProfile, string csProfileName, string csLayer, Point3d cPointH1,
      double dScalaX, double dScalaY, double nFontSize, double dHeightFinche,
      double dQuotaMin, double dQuotaRif, double nBordoYMax, ref List<AcadEntity> cEntitiesList)
    {
        var nBox = dHeightFinche / 12.5;
        var cPointHP = new Point3d(cPointH1.X, cPointH1.Y + 15 * nBox, 0.0);
        var cTextTitle = AnpPromptMng.DrawTextOneTr(cCurDB, ta, csProfileName.ToUpper(),
          new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 15 * nBox, 0.0), nFontSize * 2.20, csLayer, 0.0);
        cEntitiesList.Add(cTextTitle as AcadEntity);
        var dScaleX = dScalaX * 1000;
        var dScaleY = dScalaY * 1000;
        var lblLunghezze = Properties.AnpCustomResource.lblLunghezze;
        if (!String.IsNullOrEmpty(Settings.Default.g_csLunghezze)) lblLunghezze = Settings.Default.g_csLunghezze;
        var lblAltezze = Properties.AnpCustomResource.lblAltezze;
        if (!String.IsNullOrEmpty(Settings.Default.g_csAltezze)) lblAltezze = Settings.Default.g_csAltezze;
        if (cProfile.IsProfileEvvanix == true)
        {
            cTextTitle = AnpPromptMng.DrawVertTextOneTr(cCurDB, ta, lblAltezze + "1:" + dScaleY,
              new Point3d(cPointHP.X + 4 * nBox, cPointHP.Y - nFontSize * 2, 0.0), nFontSize, csLayer, -1);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cTextTitle = AnpPromptMng.DrawTextOneTr(cCurDB, ta, lblLunghezze + "1:" + dScaleX,
              new Point3d(cPointHP.X + 4 * nBox, cPointHP.Y - nFontSize * 4, 0.0), nFontSize, csLayer, 0.0);
            cEntitiesList.Add(cTextTitle as AcadEntity);
        }
        else
        {
            cTextTitle = AnpPromptMng.DrawTextOneTr(cCurDB, ta, lblAltezze + "1:" + dScaleY,
              new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + nFontSize * 2, 0.0), nFontSize, csLayer, 0.0);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cTextTitle = AnpPromptMng.DrawTextOneTr(cCurDB, ta, lblLunghezze + "1:" + dScaleX,
              new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y, 0.0), nFontSize, csLayer, 0.0);
            cEntitiesList.Add(cTextTitle as AcadEntity);
        }
        var nNumCifre = Settings.Default.g_nNumCifre;
        cPointHP = new Point3d(cPointH1.X, cPointH1.Y, 0.0);
        var cLine = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 19 * nBox, cPointHP.Y + 2 * nBox, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        cLine = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(cPointHP.X + 19 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        cLine = AnpPromptMng.DrawLineOneTr(cCurDB, ta, new Point3d(cPointHP.X + 15 * nBox, cPointHP.Y + 2 * nBox, 0.0),
          new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), csLayer);
        cEntitiesList.Add(cLine as AcadEntity);
        cTextTitle = AnpPromptMng.DrawTextOneTr(cCurDB, ta, dQuotaRif.ToString("f" + nNumCifre.ToString()),
          new Point3d(cPointHP.X + 2 * nBox, cPointHP.Y + 2.50 * nBox, 0.0), nFontSize, csLayer, 0.0);
        cEntitiesList.Add(cTextTitle as AcadEntity);
        var idText = new ObjectId(new IntPtr(((IAcadText)cTextTitle).ObjectID));
        Program.AnpDocument.Database.SetXData(idText, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIF", dQuotaRif.ToString());
        var cBlk = SavePointOnTr(csLayer, cProfile.ObjectId, new Point3d(cPointHP.X + 17 * nBox, cPointHP.Y, 0.0), "ANP_PROFILE_QUOTARIF");
        cEntitiesList.Add(cBlk);
        Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_QUOTARIFVAL", dQuotaRif.ToString());
    }
    /// <summary>
    /// Works in three stages: the scaled slope polyline and its group, then level-difference labels
    /// at cPointsCampProj, then the grouping of projection segments into runs, each run yielding
    /// one percentage. bDrawPendenze decides whether the band and the run labels are drawn.
    /// </summary>
    private void DrawProfileProjDetails(AnpProfile cProfile, string csLayer, string csLayerPend,
      ObjectId cPolylineProjId, List<AnpPoint> cPointsProfile, double dFontSize, double dScaleY,
      ref List<AcadEntity> cEntitiesList, bool bDrawPendenze,
      ref double dBordoYMax, out List<double> cPendenzeList, out List<Point3d> cPointsProjList, List<Point3d> cPointsCampProj)
    {
        // The out lists are assigned before any return, so callers get empty lists when the
        // projection polyline is unusable.
        cPointsProjList = new List<Point3d>();
        cPendenzeList = new List<double>();
        var dScaleX = cProfile.ScaleX;
        // An invalid or erased projection id ends the method before anything is drawn and leaves
        // dBordoYMax unchanged.
        if (!cPolylineProjId.IsValid ||
          cPolylineProjId.IsErased == true)
            return;
        // The id is passed by ref to DrawPolyProjScale, so every later step uses whatever id that
        // call leaves in cPolylinedTMP.
        var cPolylinedTMP = cProfile.PolylinePendenzeId;
        // Disegna la polilinea di riferimento per la definizione delle dif. di quota con la scala inserita
        DrawPolyProjScale(ref cPolylinedTMP, cProfile.ScaleYDraw);
        var cPolyPoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolylinedTMP);
        // With at least two vertices, the previous group is emptied, the slope entities are drawn
        // into a temporary list, shifted up with the polyline, and regrouped under GroupName +
        // "_PENDENZE".
        if (cPolyPoints.Count > 1)
        {
            AnpGroupMng.ClearGroup(cProfile.PendenzeGroupId);
            var cEntitiesListTmp = new List<AcadEntity>();
            AnpUtil.DrawPendenze(cPolylinedTMP, csLayerPend, cProfile.ScaleX, cProfile.ScaleY, 1.2, ref cEntitiesListTmp, true, false);
            // dBordoYMax here is still the caller's value, before the projection points raise it.
            // For example, 100 with ScaleX 0.5 moves the highest vertex to Y 116.
            var dMaxY = dBordoYMax + 32 * dScaleX;
            var cPointMax = AnpUtil.GetMaxPointY(cPolyPoints);
            AnpPromptMng.MoveEntities(cEntitiesListTmp, new Point3d(cPointMax.X, dMaxY, 0.0), cPointMax);
            // sposto la polilinea delle pendenze sopra il profilo
            AnpPromptMng.MoveByEntityId(cPolylinedTMP, cPointMax, new Point3d(cPointMax.X, dMaxY, 0.0));
            var cGroupPendenze = AnpGroupMng.CreateGroup(cProfile.GroupName + "_PENDENZE", cEntitiesListTmp);
            // The group's handle is stored on the profile as the decimal text of its numeric
            // value, next to the slope polyline's handle.
            var idGID = new ObjectId(new IntPtr(((IAcadGroup)cGroupPendenze).ObjectID));
            Handle hh = idGID.Handle;
            long Hnd = hh.Value;
            string H = Hnd.ToString();
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PENDENZEGID", H);
            AnpPromptMng.GetHandleByObjectId(cPolylinedTMP, out long luHandPolyPend);
            Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_PLPENDENZEID", luHandPolyPend.ToString());
            // The polyline keeps the ScaleYDraw it was scaled with.
            Program.AnpDocument.Database.SetXData(cPolylinedTMP, AnpCommon.AppXDataName, "ANP_PROFILE_PLPROJSCALE",
              cProfile.ScaleYDraw.ToString());
            // Only the local copy is cleared: the band header and run labels below are skipped,
            // but cPendenzeList is still filled.
            bDrawPendenze = false;
        }
        // cPointsProfileProj is the point set the vertical planes are intersected with in the
        // level-difference stage.
        AnpUtil.GetPoints(cPointsProfile, out var cPointsProfileProj);
        AnpPromptMng.GetEntityById(cPolylineProjId, out var cPlHorz0);
        var cPlHorz = cPlHorz0.AcadObject as AcadEntity;
        if (cPlHorz != null)
            cPlHorz.Layer = csLayer;
        cPointsProjList = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
        // Fewer than two points also ends the method, with cPointsProjList holding what
        // GetPoints3DFromPolyline returned.
        if (cPointsProjList == null || cPointsProjList.Count < 2)
            return;
        var cPointsProjListNew = new List<Point3d>();
        // Points are reversed when the polyline runs right to left, e.g. X 50, 20, 10 becomes 10,
        // 20, 50. The later runs therefore always advance in increasing X.
        if (cPointsProjList[0].X > cPointsProjList[cPointsProjList.Count - 1].X)
        {
            for (var i = cPointsProjList.Count - 1; i >= 0; i--)
                cPointsProjListNew.Add(cPointsProjList[i]);
            cPointsProjList = cPointsProjListNew;
        }
        // dBordoYMax is raised to the highest projection vertex, and the caller sees the new value
        // through ref.
        foreach (var p in cPointsProjList)
        {
            if (p.Y > dBordoYMax) dBordoYMax = p.Y;
        }
        // The band base sits 26 ScaleX above that border and is 4.5 ScaleX tall. For example,
        // border 100 and ScaleX 0.5 give a band from 113 to 115.25.
        var dPendenzaY = dBordoYMax + 26 * dScaleX;
        // Draws the band's two horizontal edges from 35.5 ScaleX left of the first profile point
        // to the last one. A header cell is closed by verticals at both ends of that left
        // extension. The caption text is followed by three row captions that line up with the H, L
        // and P run labels.
        if (bDrawPendenze == true)
        {
            // cPointsProfile must hold at least one point here, because both its first and last
            // entries are read.
            var cPP = new Point3d(cPointsProfile[0].Point.X - 35.5 * dScaleX, dPendenzaY, 0.0);
            var cPL = AnpPromptMng.DrawLine(cPP, new Point3d(cPointsProfile[^1].Point.X, dPendenzaY, 0.0), csLayerPend);
            cEntitiesList.Add(cPL as AcadEntity);
            var cPP1 = new Point3d(cPointsProfile[0].Point.X - 35.5 * dScaleX, dPendenzaY + 4.5 * dScaleX, 0.0);
            cPL = AnpPromptMng.DrawLine(cPP1, new Point3d(cPointsProfile[^1].Point.X, dPendenzaY + 4.5 * dScaleX, 0.0), csLayerPend);
            cEntitiesList.Add(cPL as AcadEntity);
            cPL = AnpPromptMng.DrawLine(new Point3d(cPointsProfile[0].Point.X, dPendenzaY + 4.5 * dScaleX, 0.0),
              new Point3d(cPointsProfile[0].Point.X, dPendenzaY, 0.0), csLayerPend);
            cEntitiesList.Add(cPL as AcadEntity);
            cPL = AnpPromptMng.DrawLine(new Point3d(cPointsProfile[0].Point.X - 35.5 * dScaleX, dPendenzaY + 4.5 * dScaleX, 0.0),
              new Point3d(cPointsProfile[0].Point.X - 35.5 * dScaleX, dPendenzaY, 0.0), csLayerPend);
            cEntitiesList.Add(cPL as AcadEntity);
            var cPT = new Point3d(cPointsProfile[0].Point.X - 35.5 * dScaleX, dPendenzaY + 2.5 * dScaleX, 0.0);
            var cTextTitle = AnpPromptMng.DrawText(Properties.AnpCustomResource.lblPendenza, cPT, 1.40 * dScaleX, csLayerPend);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cPT = new Point3d(cPT.X + 25 * dScaleX, dPendenzaY + 2.95 * dScaleX, 0.0);
            cTextTitle = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgDiffQuota, cPT, 1.00 * dScaleX, csLayerPend);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cPT = new Point3d(cPT.X, cPT.Y - 1.3 * dScaleX, 0.0);
            cTextTitle = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgDistanza, cPT, 1.00 * dScaleX, csLayerPend);
            cEntitiesList.Add(cTextTitle as AcadEntity);
            cPT = new Point3d(cPT.X, cPT.Y - 1.3 * dScaleX, 0.0);
            cTextTitle = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgPendenza, cPT, 1.00 * dScaleX, csLayerPend);
            cEntitiesList.Add(cTextTitle as AcadEntity);
        }
        // Level-difference stage: each cPointsCampProj point is compared with the profile directly
        // below or above it. Labels are thinned by accumulated X distance and by similarity to the
        // last placed value.
        var dDiffQuotaTemp = (double)Settings.Default.g_diffQuoteProj;
        var dProjMinDist = (double)Settings.Default.g_nDistQuotaProj;
        // Starting at 9999 lets the first point pass both distance checks without any preceding
        // point.
        var dProjsDist = 9999.0;
        var dProjQuotaDiffOld = 0.0;
        for (var nIndexPoint = 0; nIndexPoint < cPointsCampProj.Count; nIndexPoint++)
        {
            var cCampPt = cPointsCampProj[nIndexPoint];
            if (nIndexPoint > 0)
            {
                var cCampPtPrev = cPointsCampProj[nIndexPoint - 1];
                // The distance keeps accumulating across skipped points and is reset only when a
                // label is reported as placed.
                dProjsDist = dProjsDist + Math.Abs(cCampPt.X - cCampPtPrev.X);
                if (dProjsDist < dProjMinDist)
                    continue;
            }
            // All three points share cCampPt.X, so the plane is the vertical section x =
            // cCampPt.X.
            var cPlaneVert = new Plane(new Point3d(cCampPt.X, cCampPt.Y + 1000, cCampPt.Z),
              new Point3d(cCampPt.X, cCampPt.Y - 1000, cCampPt.Z), new Point3d(cCampPt.X, cCampPt.Y - 1000, cCampPt.Z + 10));
            AnpPolylineMng.GetIntersectPoints(cPointsProfileProj, cPlaneVert, new Point3d(cCampPt.X, cCampPt.Y + 1000, cCampPt.Z),
              new Point3d(cCampPt.X, cCampPt.Y - 1000, cCampPt.Z), out var cPointsInters);
            // A point is skipped when the section misses the profile or the accumulated distance
            // is not larger than one font size.
            if (cPointsInters.Count <= 0 || dProjsDist <= dFontSize) continue;
            // The difference is scaled by dScaleY and rounded to two decimals, e.g. Y 12.3 over
            // 12.0 with dScaleY 10 gives 3.
            var dProjQuotaDiff = Math.Round((cCampPt.Y - cPointsInters[0].Y) * dScaleY, 2);
            if (Math.Abs(dProjQuotaDiff) < dDiffQuotaTemp) continue;
            // A value within 0.1 of the last one and closer than four font sizes is not drawn, but
            // still becomes the comparison value.
            if (Math.Abs(dProjQuotaDiff - dProjQuotaDiffOld) < 0.1 && dProjsDist < dFontSize * 4)
                dProjQuotaDiffOld = dProjQuotaDiff;
            else
            {
                // The label starts one ScaleX above whichever point is higher: the comparison
                // point for positive differences, the intersection for negative ones.
                var dY = cCampPt.Y + 1 * dScaleX;
                if (dProjQuotaDiff < 0)
                    dY = cPointsInters[0].Y + 1 * dScaleX;
                var dX = dProjsDist - dFontSize / 2;
                var csTextCBar = Settings.Default.g_csDiffQuota + Math.Round(dProjQuotaDiff, 3).ToString("n" + Settings.Default.g_nNumCifre.ToString());
                dX = DrawVertText(csTextCBar, new Point3d(cCampPt.X, dY, cCampPt.Z), dFontSize, dX, ref cEntitiesList, csLayer);
                // A zero return from DrawVertText counts as a placed label: the value is
                // remembered and the distance counter restarts.
                if (dX == 0)
                {
                    dProjQuotaDiffOld = dProjQuotaDiff;
                    dProjsDist = 0.0;
                }
            }
        }
        // Builds one X difference and one dScaleY-scaled Y difference per segment. Both lists end
        // up one entry shorter than the point list.
        var cPointsProjListTmp = new List<Point3d>();
        cPointsProjListTmp.Add(cPointsProjList[0]);
        var cYDiffs = new List<double>();
        var cXDiffs = new List<double>();
        for (var nIndexPoint = 1; nIndexPoint < cPointsProjList.Count; nIndexPoint++)
        {
            var cCampPt = cPointsProjList[nIndexPoint - 1];
            var cCampPtP1 = cPointsProjList[nIndexPoint];
            var cDistcur = new Line(cCampPt, cCampPtP1);
            var dDiffX = cCampPtP1.X - cCampPt.X;
            var dDiffY = (cCampPtP1.Y - cCampPt.Y) * dScaleY;
            if (dDiffX != 0)
            {
                var dSlopecur = dDiffY / dDiffX;
            }
            cPointsProjListTmp.Add(cCampPtP1);
            cXDiffs.Add(dDiffX);
            cYDiffs.Add(dDiffY);
        }
        if (cPointsProjListTmp.Count == 0)
            return;
        // Segments are summed until the X distance from the last tick reaches g_distPendenze. That
        // run's percentage is dYDiff / dXDiff * 100, clamped to the range -200 to 200.
        var dDistPendenzaUser = Settings.Default.g_distPendenze;
        var nNumCifre = Settings.Default.g_nNumCifre;
        var cPointProjNew = cPointsProjListTmp[0];
        var dYDiff = 0.0;
        var dXDiff = 0.0;
        // The loop stops before the last segment, which the block after the loop always closes.
        // For example, X 0, 10, 20, 30 with Y 0, 1, 1, 3, dScaleY 1 and distance 15 gives a tick
        // at X 20 with 5%, then a final 20%.
        for (var nIndexPoint = 1; nIndexPoint < cYDiffs.Count; nIndexPoint++)
        {
            dYDiff = dYDiff + cYDiffs[nIndexPoint - 1];
            dXDiff = dXDiff + cXDiffs[nIndexPoint - 1];
            var cCampPtTmp = cPointsProjListTmp[nIndexPoint];
            if (cCampPtTmp.X - cPointProjNew.X >= dDistPendenzaUser ||
              nIndexPoint == cPendenzeList.Count - 1)
            {
                var dPendenza = dYDiff / dXDiff * 100;
                if (dPendenza > 200.0)
                    dPendenza = 200.0;
                if (dPendenza < -200.0)
                    dPendenza = -200.0;
                cPendenzeList.Add(dPendenza);
                if (bDrawPendenze == true)
                {
                    var cLine = AnpPromptMng.DrawLine(new Point3d(cCampPtTmp.X, dPendenzaY, 0.0), new Point3d(cCampPtTmp.X, dPendenzaY + 4.5 * dScaleX, 0.0), csLayerPend);
                    cEntitiesList.Add(cLine as AcadEntity);
                    // Run labels are centred between the two ticks, shifted 4.25 ScaleX left, with
                    // rows stepping down by 1.3 ScaleX from 2.95 above the band base.
                    var cPPP = new Point3d((cCampPtTmp.X + cPointProjNew.X) / 2 - 4.25 * dScaleX, dPendenzaY + 2.95 * dScaleX, 0.0);
                    var cTextTitle = AnpPromptMng.DrawText("H= " + Math.Round(dYDiff, 3).ToString("n" + nNumCifre.ToString()), cPPP, 1.0 * dScaleX, csLayerPend);
                    cEntitiesList.Add(cTextTitle as AcadEntity);
                    cPPP = new Point3d(cPPP.X, cPPP.Y - 1.3 * dScaleX, 0.0);
                    cTextTitle = AnpPromptMng.DrawText("L = " + Math.Round(dXDiff, 3).ToString("n" + nNumCifre.ToString()), cPPP, 1.0 * dScaleX, csLayerPend);
                    cEntitiesList.Add(cTextTitle as AcadEntity);
                    cPPP = new Point3d(cPPP.X, cPPP.Y - 1.3 * dScaleX, 0.0);
                    var csText = "P = " + Convert.ToString(Math.Round(dPendenza, 2)) + "%";
                    cTextTitle = AnpPromptMng.DrawText(csText, cPPP, 1.0 * dScaleX, csLayerPend);
                    cEntitiesList.Add(cTextTitle as AcadEntity);
                }
                // The accumulators are reset at every tick, whether or not the labels are drawn.
                dYDiff = 0.0;
                dXDiff = 0.0;
                cPointProjNew = cCampPtTmp;
            }
        }
        // Per l'ultimo punto
        dYDiff = dYDiff + cYDiffs[cYDiffs.Count - 1];
        dXDiff = dXDiff + cXDiffs[cXDiffs.Count - 1];
        var dPendenzaNew = dYDiff / dXDiff * 100;
        if (dPendenzaNew > 200.0)
            dPendenzaNew = 200.0;
        if (dPendenzaNew < -200.0)
            dPendenzaNew = -200.0;
        cPendenzeList.Add(dPendenzaNew);
        if (bDrawPendenze == true)
        {
            var cPointProjLast = cPointsProjListTmp[cPointsProjListTmp.Count - 1];
            var dDistNew = cPointProjLast.X - cPointProjNew.X;
            // The closing tick is always drawn when the band is enabled. Its labels appear only if
            // the final run reaches g_distPendenze, so the 10-unit run in the example gets a tick
            // but no text.
            var cLine = AnpPromptMng.DrawLine(new Point3d(cPointProjLast.X, dPendenzaY, 0.0), new Point3d(cPointProjLast.X, dPendenzaY + 4.5 * dScaleX, 0.0), csLayerPend);
            cEntitiesList.Add(cLine as AcadEntity);
            if (dDistNew >= dDistPendenzaUser)
            {
                var cPPP = new Point3d((cPointProjLast.X + cPointProjNew.X) / 2 - 4.25 * dScaleX, dPendenzaY + 2.95 * dScaleX, 0.0);
                var cTextTitle = AnpPromptMng.DrawText("H= " + Math.Round(dYDiff, 3).ToString("n" + nNumCifre.ToString()), cPPP, 1.0 * dScaleX, csLayerPend);
                cEntitiesList.Add(cTextTitle as AcadEntity);
                cPPP = new Point3d(cPPP.X, cPPP.Y - 1.3 * dScaleX, 0.0);
                cTextTitle = AnpPromptMng.DrawText("L = " + Math.Round(dXDiff, 3).ToString("n" + nNumCifre.ToString()), cPPP, 1.0 * dScaleX, csLayerPend);
                cEntitiesList.Add(cTextTitle as AcadEntity);
                cPPP = new Point3d(cPPP.X, cPPP.Y - 1.3 * dScaleX, 0.0);
                var csText = "P = " + Convert.ToString(Math.Round(dPendenzaNew, 2)) + "%";
                cTextTitle = AnpPromptMng.DrawText(csText, cPPP, 1.0 * dScaleX, csLayerPend);
                cEntitiesList.Add(cTextTitle as AcadEntity);
            }
        }
    }
}
