/*
 * Draws the projection bands under a profile for a list of projected points, and marks those
 * points as numbered stakes along the plan trace. Each band gets a label, a vertical text value
 * per point and short tick lines. The bands are elevations, progressive distances and, when the
 * profile enables them, stakes and slopes in percent or degrees. cPointH1 and cPointH2 are shared
 * by reference as a cursor that every enabled band moves down by one band height, so band order
 * fixes the layout. The methods ending in Tr create layers and entities through the transaction
 * helpers on AnpTransactionMng.m_cCurDB and m_ta, while the others call the plain helpers.
 * DrawProfileProjInfo also returns elevation and progressive lists, which have the form
 * DrawPicchettiProjInPlan reads to place the stakes in plan.
 */
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

using Newtonsoft.Json;

namespace ZenriTra
{
  /// <summary>
  /// Classe gestore dei profili
  /// </summary>
  public partial class AnpProfileMng : IDisposable
  {
    #region Disegna informazioni di proiezione
    /// <summary>
    /// Disegna informazioni di proiezione
    /// </summary>
    private void DrawOtherProfileProjInfoTr(AnpProfile cProfile, string csLayer, List<Point3d> cPointsProjList, double dQuotaRif,
      Point3d cPointProfileStart, Point3d cPointProfileEnd, double nYMin,
      Int16 nColorIndex, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList)
    {
      // Sizes are derived from the band height; for example HeightFincheDraw 25 gives nHeightText
      // 2 and nHalfHeightText 1.4, which is half the length of each tick line.
      double nFontSize = cProfile.FontSizeDraw;
      double nProfileFincheHeight = cProfile.HeightFincheDraw;
      double nHeightText = nProfileFincheHeight / 12.5;
      // The label gap is FontSize plus 0.2, scaled by ScaleX, so it grows with the horizontal
      // scale rather than with the band height.
      double nGap = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
      double nHalfHeightText = 0.7 * nHeightText;

      // Three layers are used: projection lines take the caller's ACI colour, band outlines take
      // no colour, and quote texts and ticks take the caller's colour again.
      string csLayerPointsProj = AnpCommon.LayerProfiliProgProiez;
      Color cColor1 = Color.FromColorIndex(ColorMethod.ByAci, nColorIndex);
      ObjectId oID;
      AnpLayerMng.CreateTransaction(csLayerPointsProj, false, cColor1, false, out oID);
      string csLayerBase = AnpCommon.LayerProfiliProjBase;
      AnpLayerMng.CreateTransaction(csLayerBase, true, null, false, out oID);

      string csLayerQuote = AnpCommon.LayerProfiliProgQuot;
      AnpLayerMng.CreateTransaction(csLayerQuote, true, cColor1, false, out oID);

      // These lists mirror the out lists of DrawProfileProjInfo but stay local to this method.
      var oDistsParzList = new List<double>();
      var oQuoteList = new List<double>();
      var oDistProgList = new List<double>();

      double nHeightFincheRect = 0;
      // The bands' total height sets the length of the left closing line. A sections drawing, or
      // only one of elevation and progressive, counts as one band height, and both count as two.
      // Each slope band adds 7 text heights; for example h 25 with both bands and one slope band
      // gives 50 + 14 = 64.
      if (cProfile.DrawProfileSections || cProfile.Finche.ViewFincaQuoteOtherProg || cProfile.Finche.ViewFincaDistProgrOtherProg)
      {
        double cntFinche = 2;
        if (cProfile.DrawProfileSections)
          cntFinche = 1;
        else if (!cProfile.Finche.ViewFincaQuoteOtherProg || !cProfile.Finche.ViewFincaDistProgrOtherProg)
          cntFinche = 1;
        nHeightFincheRect = cProfile.HeightFincheDraw * cntFinche;
      }
      if (cProfile.Finche.ViewFincaPendenzeOtherProg)
        nHeightFincheRect = nHeightFincheRect + (nProfileFincheHeight / 12.5) * 7;
      if (cProfile.Finche.ViewFincaPendenzeGradOtherProg)
        nHeightFincheRect = nHeightFincheRect + (nProfileFincheHeight / 12.5) * 7;

      // The vertical line runs down from the current cursor, before any band moves it, so it spans
      // every band drawn below.
      if (nHeightFincheRect > 0)
      {
        var cPointPoly = new Point3d(cPointH1.X, cPointH1.Y - nHeightFincheRect, 0);
        var oLine = AnpPromptMng.DrawLineTr(cPointH1, cPointPoly, csLayerBase);
        cEntitiesList.Add(oLine as AcadEntity);
      }

      #region Finche quote
      // The elevation band is drawn only outside sections mode, and its label comes from the
      // settings when set, otherwise from the resource text.
      if (!cProfile.DrawProfileSections)
      {
        if (cProfile.Finche.ViewFincaQuoteOtherProg)
        {
          string csQuotaProj = AnpCustomResource.lblQuoteProj;
          if (!String.IsNullOrEmpty(Settings.Default.g_csQuoteP))
          {
            csQuotaProj = Settings.Default.g_csQuoteP;
          }

          // The cursor moves down one band height before drawing, so the band's lower edge lies at
          // the new cursor and its values sit just above it.
          cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nProfileFincheHeight, 0);
          cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nProfileFincheHeight, 0);
          var oLine = AnpPromptMng.DrawLineTr(cPointH1, cPointH2, csLayerBase);
          cEntitiesList.Add(oLine as AcadEntity);
          // The label starts two text heights in from the left edge and is centred vertically in
          // the band, at half the band height minus half the font size.
          var oText = AnpPromptMng.DrawTextTr(csQuotaProj, new Point3d(cPointH1.X + (2 * nHeightText), cPointH1.Y + (nProfileFincheHeight / 2 - nFontSize / 2), 0), nGap, csLayerBase, 0);
          cEntitiesList.Add(oText as AcadEntity);
        }
      }

      #endregion

      // Horizontal run of each segment as an absolute X difference, one per consecutive pair, so
      // this list has one entry fewer than the points.
      var oLenParzList = new List<double>();
      for (int k = 1; k < cPointsProjList.Count; k++)
      {
        var oPointTemp = cPointsProjList[k - 1];
        var oPointTemp2 = cPointsProjList[k];
        double nDiffX = Math.Abs(oPointTemp2.X - oPointTemp.X);
        oLenParzList.Add(nDiffX);
      }

      #region Quota
      // Every point's elevation is computed and stored even when the band is hidden; drawing
      // depends on the flags only.
      for (int k = 0; k < cPointsProjList.Count; k++)
      {
        var oPoint = cPointsProjList[k];
        // The first point has no segment before it, so 9999 is passed in place of a segment
        // length.
        double nSegmentLen = 9999;
        if (k > 0)
          nSegmentLen = oLenParzList[k - 1];
        // Elevation is the reference quote plus the scaled height above the profile start; for
        // example dQuotaRif 100, a Y difference of 4 and ScaleYDraw 0.5 give 102.
        double nQuote = dQuotaRif + (oPoint.Y - cPointProfileStart.Y) * cProfile.ScaleYDraw;
        oQuoteList.Add(nQuote);

        if (!cProfile.DrawProfileSections)
        {
          if (cProfile.Finche.ViewFincaQuoteOtherProg)
          {
            // The value text sits half a font size right of the point and one ScaleX unit above
            // the band's lower edge.
            var oPointTextQuote = new Point3d(oPoint.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
            DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, nQuote, oPointTextQuote, nFontSize, nSegmentLen, ref cEntitiesList, csLayerQuote);

            var oLine = AnpPromptMng.DrawLineTr(new Point3d(oPoint.X, cPointH1.Y - nHalfHeightText, 0), new Point3d(oPoint.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
            cEntitiesList.Add(oLine as AcadEntity);
            // A projection line drops from the point down to nYMin on the projection layer.
            var oPoint2 = new Point3d(oPoint.X, nYMin, 0);
            oLine = AnpPromptMng.DrawLineTr(oPoint, oPoint2, csLayerPointsProj);
            cEntitiesList.Add(oLine as AcadEntity);
          }
        }
      }
      #endregion

      // Progressive values are offset by the profile's reference progressive ProgrRif.
      double nProg = cProfile.ProgrRif;

      if (!cProfile.DrawProfileSections)
      {
        #region Distanza progressiva
        if (cProfile.Finche.ViewFincaDistProgrOtherProg)
        {
          string csDistProgProj = AnpCustomResource.lblDistProgProj;
          if (!String.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
          {
            csDistProgProj = Settings.Default.g_csDistProgrP;
          }

          // The progressive band is placed under the elevation band when both are shown, because
          // the cursor has already moved once.
          cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nProfileFincheHeight, 0);
          cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nProfileFincheHeight, 0);
          var oLine = AnpPromptMng.DrawLineTr(cPointH1, cPointH2, csLayerBase);
          cEntitiesList.Add(oLine as AcadEntity);
          var oText = AnpPromptMng.DrawTextTr(csDistProgProj, new Point3d(cPointH1.X + (2 * nHeightText), cPointH1.Y + (nProfileFincheHeight / 2 - nFontSize / 2), 0), nGap, csLayerBase, 0);
          cEntitiesList.Add(oText as AcadEntity);
        }
        #endregion
      }

      // cPointsProjList must hold at least one point because index 0 is read directly. With a
      // single point the loop below never runs, so no progressive is recorded or drawn.
      bool bAdd0 = false;
      var oPoint1 = cPointsProjList[0];
      // The first point's offset from the profile start is the starting progressive. Each later
      // step adds the horizontal run multiplied by the X drawing scale.
      double nProg2 = (oPoint1.X - cPointProfileStart.X) * cProfile.ScaleXDraw;
      for (int k = 1; k < cPointsProjList.Count; k++)
      {
        var oPoint2 = cPointsProjList[k];
        double nLenSegment = oLenParzList[k - 1];

        // The first point is handled once, on the first pass, so its progressive comes before the
        // loop's values for the later points.
        if (!bAdd0)
        {
          if (!cProfile.DrawProfileSections)
          {
            #region Distanza progressiva
            if (cProfile.Finche.ViewFincaDistProgrOtherProg)
            {
              var oPoint2Text = new Point3d(oPoint1.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
              var oText = AnpPromptMng.DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, nProg + nProg2, oPoint2Text, nFontSize, csLayerQuote);
              cEntitiesList.Add(oText as AcadEntity);

              // This first tick rises only from the band edge, unlike the later ticks, which are
              // centred on it.
              var oLine = AnpPromptMng.DrawLineTr(new Point3d(oPoint1.X, cPointH1.Y, 0), new Point3d(oPoint1.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
              cEntitiesList.Add(oLine as AcadEntity);
            }
            #endregion
          }
          bAdd0 = true;
          // The first progressive is stored unrounded, while the later labels are drawn rounded to
          // two decimals.
          oDistProgList.Add(nProg + nProg2);
        }
        // The signed run is used here, not the absolute value from oLenParzList, so points given
        // right to left lower the progressive.
        double nLenParzHoriz = (oPoint2.X - oPoint1.X) * cProfile.ScaleXDraw;
        oDistsParzList.Add(nLenParzHoriz);
        nProg2 = nProg2 + nLenParzHoriz;
        oDistProgList.Add(nProg + nProg2);

        if (!cProfile.DrawProfileSections)
        {
          #region Distanza progressiva
          if (cProfile.Finche.ViewFincaDistProgrOtherProg)
          {
            var oPoint2Text = new Point3d(oPoint2.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
            // Each later progressive is drawn rounded to 2 decimals, and the segment length before
            // the point is passed to the text helper.
            DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, Math.Round(nProg + nProg2, 2), oPoint2Text, nFontSize, nLenSegment, ref cEntitiesList, csLayerQuote);

            var oLine = AnpPromptMng.DrawLineTr(new Point3d(oPoint2.X, cPointH1.Y - nHalfHeightText, 0), new Point3d(oPoint2.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
            cEntitiesList.Add(oLine as AcadEntity);
          }
          #endregion
        }
        oPoint1 = oPoint2;
      }

      // The slope bands come after the progressive band and use the same cursor, so the percent
      // band, when shown, sits above the degrees band; the bool picks degrees.
      if (cProfile.Finche.ViewFincaPendenzeOtherProg)
      {
        DrawFincaPendenzeOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProjList, oLenParzList, nProfileFincheHeight, nHeightText,
          nFontSize, nGap, nHalfHeightText, csLayerBase, csLayerQuote,
          cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, AnpCustomResource.msgPendPrjPerc);
      }
      if (cProfile.Finche.ViewFincaPendenzeGradOtherProg)
      {
        DrawFincaPendenzeOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, cPointsProjList, oLenParzList, nProfileFincheHeight, nHeightText,
          nFontSize, nGap, nHalfHeightText, csLayerBase, csLayerQuote,
          cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, AnpCustomResource.msgPendPrjG);
      }
    }
    /// <summary>
    /// Disegna informazioni di proiezione
    /// </summary>
    private void DrawProfileProjInfo(AnpProfile cProfile, string csLayer, List<Point3d> cPointsProjList, double dQuotaRif, 
      Point3d cPointProfileStart, Point3d cPointProfileEnd, double nYMin, 
      Int16 nColorIndex, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList,
      out List<double> cDistParzProjList, out List<double> cQuoteProjList, out List<double> cDistProgProjList)
    {
      // Matches DrawOtherProfileProjInfoTr step by step but reads the ...Prog band flags, uses the
      // plain helpers, adds a stakes band and returns its lists.
      double nFontSize = cProfile.FontSizeDraw;
      double nProfileFincheHeight = cProfile.HeightFincheDraw;
      double nHeightText = nProfileFincheHeight / 12.5;
      double nGap = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
      double nHalfHeightText = 0.7 * nHeightText;

      string csLayerPointsProj = AnpCommon.LayerProfiliProgProiez;
      Color cColor1 = Color.FromColorIndex(ColorMethod.ByAci, nColorIndex);
      ObjectId oID;
      // Layers are created through AnpLayerMng.Create, outside the transaction helpers.
      AnpLayerMng.Create(csLayerPointsProj, false, cColor1, false, out oID);
      string csLayerBase = AnpCommon.LayerProfiliProjBase;
      AnpLayerMng.Create(csLayerBase, true, null, false, out oID);

      string csLayerQuote = AnpCommon.LayerProfiliProgQuot;
      AnpLayerMng.Create(csLayerQuote, true, cColor1, false, out oID);

      // Out lists: elevations get one entry per point, partial distances one per segment, and
      // progressives one per point when there are two or more points.
      cDistParzProjList = new List<double>();
      cQuoteProjList = new List<double>();
      cDistProgProjList = new List<double>();

      double nHeightFincheRect = 0;
      // Same height rule as before, plus 7 text heights for the stakes band when it is enabled.
      if (cProfile.DrawProfileSections || cProfile.Finche.ViewFincaQuoteProg || cProfile.Finche.ViewFincaDistProgrProg)
      {
        double cntFinche = 2;
        if (cProfile.DrawProfileSections)
          cntFinche = 1;
        else if (!cProfile.Finche.ViewFincaQuoteProg || !cProfile.Finche.ViewFincaDistProgrProg)
          cntFinche = 1;
        nHeightFincheRect = cProfile.HeightFincheDraw * cntFinche;
      }
      if (cProfile.Finche.ViewFincaPicchettiProg)
        nHeightFincheRect = nHeightFincheRect + (nProfileFincheHeight / 12.5) * 7;
      if (cProfile.Finche.ViewFincaPendenzeProg)
        nHeightFincheRect = nHeightFincheRect + (nProfileFincheHeight / 12.5) * 7;
      if (cProfile.Finche.ViewFincaPendenzeGradProg)
        nHeightFincheRect = nHeightFincheRect + (nProfileFincheHeight / 12.5) * 7;

      if (nHeightFincheRect > 0)
      {
        var cPointPoly = new Point3d(cPointH1.X, cPointH1.Y - nHeightFincheRect, 0);
        var oLine = AnpPromptMng.DrawLine(cPointH1, cPointPoly, csLayerBase);
        cEntitiesList.Add(oLine as AcadEntity);
      }

      #region Finche quote
      if (!cProfile.DrawProfileSections)
      {
        if (cProfile.Finche.ViewFincaQuoteProg)
        {
          string csQuotaProj = AnpCustomResource.lblQuoteProj;
          if (!String.IsNullOrEmpty(Settings.Default.g_csQuoteP))
          {
            csQuotaProj = Settings.Default.g_csQuoteP;
          }

          // The cursor moves down here just as in the other method; callers see the final cursor
          // through the ref parameters.
          cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nProfileFincheHeight, 0);
          cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nProfileFincheHeight, 0);
          var oLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
          cEntitiesList.Add(oLine as AcadEntity);
          var oText = AnpPromptMng.DrawText(csQuotaProj, new Point3d(cPointH1.X + (2 * nHeightText), cPointH1.Y + (nProfileFincheHeight / 2 - nFontSize / 2), 0), nGap, csLayerBase);
          cEntitiesList.Add(oText as AcadEntity);
        }
      }

      #endregion

      // The absolute runs feed the value texts and the stakes and slope bands, while the
      // progressives below use signed runs.
      var oLenParzList = new List<double>();
      for (int k = 1; k < cPointsProjList.Count; k++)
      {
        var oPointTemp = cPointsProjList[k - 1];
        var oPointTemp2 = cPointsProjList[k];
        double nDiffX = Math.Abs(oPointTemp2.X - oPointTemp.X);
        oLenParzList.Add(nDiffX);
      }

      #region Quota
      for (int k = 0; k < cPointsProjList.Count; k++)
      {
        var oPoint = cPointsProjList[k];
        double nSegmentLen = 9999;
        if (k > 0)
          nSegmentLen = oLenParzList[k - 1];
        double nQuote = dQuotaRif + (oPoint.Y - cPointProfileStart.Y) * cProfile.ScaleYDraw;
        // Elevations are computed for all points, even in sections mode, so callers always get
        // them.
        cQuoteProjList.Add(nQuote);

        if (!cProfile.DrawProfileSections)
        {
          if (cProfile.Finche.ViewFincaQuoteProg)
          {
            var oPointTextQuote = new Point3d(oPoint.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
            // The first call gets 9999 as its segment length because point 0 has no segment before
            // it.
            DrawVertText(nQuote, oPointTextQuote, nFontSize, nSegmentLen, ref cEntitiesList, csLayerQuote);

            var oLine = AnpPromptMng.DrawLine(new Point3d(oPoint.X, cPointH1.Y - nHalfHeightText, 0), new Point3d(oPoint.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
            cEntitiesList.Add(oLine as AcadEntity);
            var oPoint2 = new Point3d(oPoint.X, nYMin, 0);
            oLine = AnpPromptMng.DrawLine(oPoint, oPoint2, csLayerPointsProj);
            cEntitiesList.Add(oLine as AcadEntity);
          }
        }
      }
      #endregion

      // ProgrRif shifts every stored and drawn progressive by the same amount.
      double nProg = cProfile.ProgrRif;

      if (!cProfile.DrawProfileSections)
      {
        #region Distanza progressiva
        if (cProfile.Finche.ViewFincaDistProgrProg)
        {
          string csDistProgProj = AnpCustomResource.lblDistProgProj;
          if (!String.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
          {
            csDistProgProj = Settings.Default.g_csDistProgrP;
          }

          cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - nProfileFincheHeight, 0);
          cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - nProfileFincheHeight, 0);
          var oLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
          cEntitiesList.Add(oLine as AcadEntity);
          var oText = AnpPromptMng.DrawText(csDistProgProj, new Point3d(cPointH1.X + (2 * nHeightText), cPointH1.Y + (nProfileFincheHeight / 2 - nFontSize / 2), 0), nGap, csLayerBase);
          cEntitiesList.Add(oText as AcadEntity);
        }
        #endregion
      }

      // Reading index 0 needs a non-empty point list, as in the other method.
      bool bAdd0 = false;
      var oPoint1 = cPointsProjList[0];
      // The first point's offset from the profile start is the starting progressive. Each later
      // step adds the horizontal run multiplied by the X drawing scale; for example a run of 50
      // drawing units at scale 0.5 adds 25.
      double nProg2 = (oPoint1.X - cPointProfileStart.X) * cProfile.ScaleXDraw;
      for (int k = 1; k < cPointsProjList.Count; k++)
      {
        var oPoint2 = cPointsProjList[k];
        double nLenSegment =  oLenParzList[k - 1];

        if (!bAdd0)
        {
          if (!cProfile.DrawProfileSections)
          {
            #region Distanza progressiva
            if (cProfile.Finche.ViewFincaDistProgrProg)
            {
              var oPoint2Text = new Point3d(oPoint1.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
              // The first progressive text is drawn through AnpPromptMng.DrawVertText, and its
              // value is not rounded.
              var oText = AnpPromptMng.DrawVertText(nProg + nProg2, oPoint2Text, nFontSize, csLayerQuote);
              cEntitiesList.Add(oText as AcadEntity);

              var oLine = AnpPromptMng.DrawLine(new Point3d(oPoint1.X, cPointH1.Y, 0), new Point3d(oPoint1.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
              cEntitiesList.Add(oLine as AcadEntity);
            }
            #endregion
          }
          bAdd0 = true;
          // The first progressive is stored before any segment is added, so index k of
          // cDistProgProjList matches point k.
          cDistProgProjList.Add(nProg + nProg2);
        }
        double nLenParzHoriz = (oPoint2.X - oPoint1.X) * cProfile.ScaleXDraw;
        cDistParzProjList.Add(nLenParzHoriz);
        nProg2 = nProg2 + nLenParzHoriz;
        // Each progressive equals the previous one plus the scaled signed run; for example 10 then
        // a run of 40 at 0.5 gives 30.
        cDistProgProjList.Add(nProg + nProg2);

        if (!cProfile.DrawProfileSections)
        {
          #region Distanza progressiva
          if (cProfile.Finche.ViewFincaDistProgrProg)
          {
            var oPoint2Text = new Point3d(oPoint2.X + nFontSize / 2, cPointH1.Y + 1 * cProfile.ScaleX, 0);
            // Only the drawn text is rounded; the stored progressive keeps full precision.
            DrawVertText(Math.Round(nProg + nProg2, 2), oPoint2Text, nFontSize, nLenSegment, ref cEntitiesList, csLayerQuote);

            var oLine = AnpPromptMng.DrawLine(new Point3d(oPoint2.X, cPointH1.Y - nHalfHeightText, 0), new Point3d(oPoint2.X, cPointH1.Y + nHalfHeightText, 0), csLayerQuote);
            cEntitiesList.Add(oLine as AcadEntity);
          }
          #endregion
        }
        oPoint1 = oPoint2;
      }

      // The bands follow in order: stakes, then slope in percent, then slope in degrees, each
      // moving the cursor below the one before.
      if (cProfile.Finche.ViewFincaPicchettiProg)
      {
        DrawFincaPicchettiProgetto(cPointsProjList, oLenParzList, nProfileFincheHeight, nHeightText,
          nFontSize, nGap, nHalfHeightText, csLayerBase, csLayerQuote,
          cProfile.ScaleXDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, AnpCustomResource.msgPicchetti);
      }
      // The two slope bands differ only in the bool and the label, where true gives degrees.
      if (cProfile.Finche.ViewFincaPendenzeProg)
      {
        DrawFincaPendenze(cPointsProjList, oLenParzList, nProfileFincheHeight, nHeightText,
          nFontSize, nGap, nHalfHeightText, csLayerBase, csLayerQuote,
          cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false, AnpCustomResource.msgPendPrjPerc);
      }
      if (cProfile.Finche.ViewFincaPendenzeGradProg)
      {
        DrawFincaPendenze(cPointsProjList, oLenParzList, nProfileFincheHeight, nHeightText,
          nFontSize, nGap, nHalfHeightText, csLayerBase, csLayerQuote,
          cProfile.ScaleXDraw, cProfile.ScaleYDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true, AnpCustomResource.msgPendPrjG);
      }
    }
    #endregion
    #region Disegna picchetti di proiezione nella planimetria
    /// <summary>
    /// Disegna picchetti di proiezione nella planimetria
    /// </summary>
    private void DrawPicchettiProjInPlan(AnpProfile cProfile, List<AnpPoint> cPointsTracciato, 
      List<double> cQuoteProjList, List<double> cDistProgProjList,
      ref List<AcadEntity> cEntitiesList)
    {
      #region Disegna picchetti proiezione
      // If stake drawing is off, nothing is created, not even the layers.
      if (!cProfile.DrawPicchettiProj)
      {
        return;
      }
      Color cColorRed = Color.FromColor(System.Drawing.Color.Red);
      ObjectId oID;
      string csLayerNode = AnpCommon.LayerPicchettiProj;
      AnpLayerMng.Create(csLayerNode, true, cColorRed, false, out oID);
      string csLayerPointsNodo = AnpCommon.LayerPicchettiPlanPunti;
      AnpLayerMng.Create(csLayerPointsNodo, true, cColorRed, false, out oID);

      // The trace is flattened to a 2D polyline, so distances along it are plan lengths that match
      // the progressives.
      var oPolyline = AnpPolylineMng.GetPolyline(AnpPolylineMng.GetPoints3DNoElevation(cPointsTracciato));
      double nLenTrace = oPolyline.Length;

      // The loop stops at the shorter of the two lists.
      for (int k = 0; k < cDistProgProjList.Count; k++)
      {
        if (cQuoteProjList.Count <= k)
        {
          break;
        }
        double nDistProgProj = cDistProgProjList[k];
        double nQuote = cQuoteProjList[k];
        // Negative progressives fall before the trace start and are skipped, but their index still
        // counts for numbering.
        if (nDistProgProj < 0)
          continue;
        // A progressive within 0.02 of the trace length snaps to the end, so rounding at the last
        // point still lands on the polyline.
        if (Math.Abs(nDistProgProj - nLenTrace) <= 0.02)
        {
          nDistProgProj = nLenTrace;
        }
        else if (nDistProgProj > nLenTrace)
        {
          // The first progressive past the end stops the whole drawing, and no later stakes are
          // placed.
          return;
        }
        var oPointTemp = oPolyline.GetPointAtDist(nDistProgProj);
        // The plan point takes the projected elevation as its Z.
        oPointTemp = new Point3d(oPointTemp.X, oPointTemp.Y, nQuote);
        var oPoint = AnpPromptMng.DrawPoint(oPointTemp, csLayerPointsNodo);
        cEntitiesList.Add(oPoint as AcadEntity);
        // Stakes are numbered from 1 by list index.
        var oText = AnpPromptMng.DrawText("" + (k + 1), oPointTemp, cProfile.HeightPicchetti, csLayerNode);
        cEntitiesList.Add(oText as AcadEntity);
      }
      #endregion
    }
    /// <summary>
    /// Disegna picchetti di proiezione nella planimetria
    /// </summary>
    private void DrawPicchettiProjInPlanTr(AnpProfile cProfile, List<AnpPoint> cPointsTracciato, 
      List<double> cQuoteProjList, List<double> cDistProgProjList,
      ref List<AcadEntity> cEntitiesList)
    {
      #region Disegna picchetti proiezione
      // Transaction variant of DrawPicchettiProjInPlan; same skip, snap and stop rules for the
      // progressives.
      if (!cProfile.DrawPicchettiProj)
      {
        return;
      }
      Color cColorRed = Color.FromColor(System.Drawing.Color.Red);
      ObjectId oID;
      string csLayerNode = AnpCommon.LayerPicchettiProj;
      // Layers are created through the transaction helper, unlike the plain variant.
      AnpLayerMng.CreateTransaction(csLayerNode, true, cColorRed, false, out oID);
      string csLayerPointsNodo = AnpCommon.LayerPicchettiPlanPunti;
      AnpLayerMng.CreateTransaction(csLayerPointsNodo, true, cColorRed, false, out oID);

      var oPolyline = AnpPolylineMng.GetPolyline(AnpPolylineMng.GetPoints3DNoElevation(cPointsTracciato));
      double nLenTrace = oPolyline.Length;

      for (int k = 0; k < cDistProgProjList.Count; k++)
      {
        if (cQuoteProjList.Count <= k)
        {
          break;
        }
        double nDistProgProj = cDistProgProjList[k];
        double nQuote = cQuoteProjList[k];
        // Stakes before the trace start are skipped while their number is kept, as in the plain
        // variant.
        if (nDistProgProj < 0)
          continue;
        if (Math.Abs(nDistProgProj - nLenTrace) <= 0.02)
        {
          nDistProgProj = nLenTrace;
        }
        else if (nDistProgProj > nLenTrace)
        {
          return;
        }
        var oPointTemp = oPolyline.GetPointAtDist(nDistProgProj);
        oPointTemp = new Point3d(oPointTemp.X, oPointTemp.Y, nQuote);
        var oPoint = AnpPromptMng.DrawPoint(oPointTemp, csLayerPointsNodo);
        cEntitiesList.Add(oPoint as AcadEntity);
        // Only the stake text goes through the transaction helper with the current database and
        // transaction; the point uses the plain DrawPoint.
        var oText = AnpPromptMng.DrawTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, "" + (k + 1), oPointTemp, cProfile.HeightPicchetti, csLayerNode, 0);
        cEntitiesList.Add(oText as AcadEntity);
      }
      #endregion
    }
    #endregion
  }
}
