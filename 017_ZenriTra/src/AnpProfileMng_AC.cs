/*
 * Draws rows of text and tick marks beneath a profile in AutoCAD. Each method lowers the shared
 * reference line cPointH1–cPointH2 by its row height, draws that horizontal line with a title near
 * its left end, then places labels and ticks for each segment or point. cPointH1 and cPointH2 are
 * passed by ref, so successive calls stack rows downward, and every entity created is appended to
 * cEntitiesList. Most methods come in pairs: one draws through AnpPromptMng's plain helpers, and
 * the OneTr variant takes a Database and Transaction and uses the matching OneTr helpers with the
 * same geometry.
 */
using System;
using System.Collections.Generic;

using ZenteTix;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;

using ZenriTra.Properties;

namespace ZenriTra
{
	public partial class AnpProfileMng : IDisposable
	{
    #region "Private Methods"
    /// <summary>
    /// Gets the curves of cProfile.Tracciato and lays them out end to end from cPStart.X. Each
    /// element advances dX by its own length, without any scale. A Line becomes a flat segment on
    /// the middle level. An Arc becomes a segment a quarter row above or below the middle, joined
    /// to the middle level by verticals at both ends. Entities that are neither Line nor Arc are
    /// skipped and do not advance dX.
    /// </summary>
    private void DrawFincaAndamPlanOneTr(Database cDb, Transaction ta, AnpProfile cProfile, Point3d cPStart, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
    double dFontSize, double dFontFinche, double dHeightSeg, String csLayerBase, String csLayerQuot, ref Point3d cPointH1, ref Point3d cPointH2,
    ref List<AcadEntity> cEntitiesList)
    {
      string csMsg = AnpCustomResource.msgPlanimetricTrend;
      // Both ends move down by the full row height first, so the row lies between the new Y and
      // the previous one. The title's Y adds half the row height minus half the font size.
      cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
      cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);

      AcadLine cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cPointH1, cPointH2, csLayerBase);
      cEntitiesList.Add(cLine as AcadEntity);

      AcadText cText = AnpPromptMng.DrawTextOneTr(cDb, ta, csMsg, new Point3d(cPointH1.X + 2 * dFattScFinche, cPointH1.Y + (dHeightFinche / 2 - dFontSize / 2), 0),
      dFontFinche, csLayerBase, 0.0);
      cEntitiesList.Add(cText as AcadEntity);

      List<AnpCurve> cCurveList; // Trend List into figure

      AnpTracciatoMng.GetEntitiesFromTracciatoOneTr(ta, cProfile.Tracciato, out cCurveList);

      // Example: with dHeightFinche 20 and the lowered cPointH1.Y at 100, the middle level is 110,
      // the upper level 115 and the lower level 105.
      double dFinchePlanimetricM = cPointH1.Y + dHeightFinche / 2;
      double dFinchePlanimetricP = cPointH1.Y + dHeightFinche / 2 + dHeightFinche / 4;
      double dFinchePlanimetricN = cPointH1.Y + dHeightFinche / 2 - dHeightFinche / 4;

      double dX = cPStart.X;

      for (int i = 0; i < cCurveList.Count; i++)
      {
        AnpCurve cCurve = cCurveList[i];

        DBObject cCurveEnt = cCurve.EntArc;

        if (cCurveEnt is Line)
        {
          Line cLineEnt = (cCurveEnt as Line);
          double dLength = cLineEnt.Length;
          cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, new Point3d(dX, dFinchePlanimetricM, 0.0), new Point3d(dX + dLength, dFinchePlanimetricM, 0.0), csLayerBase);
          cEntitiesList.Add(cLine as AcadEntity);

          // The length is rounded to three decimals and then formatted with "n" and g_nNumCifre
          // digits. For example, 12.34567 with two digits becomes 12.346 and then "12.35", with
          // culture-dependent grouping.
          double dLengthRound = Math.Round(dLength, 3);
          string csLength = dLengthRound.ToString("n" + Settings.Default.g_nNumCifre.ToString());
          // The label anchor is the segment's midpoint, one dFattScFinche above the middle level.
          // The segment length and dFattScFinche are passed on to this class's DrawTextOneTr
          // overload.
          DrawTextOneTr(cDb, ta, "L= " + csLength, new Point3d(dX + dLength / 2, dFinchePlanimetricM + dFattScFinche, 0), dFontSize,
                                      dLength, dFattScFinche, ref cEntitiesList, csLayerQuot);

          dX += dLength;
        }
        else if (cCurveEnt is Arc)
        {
          Arc cArc = (cCurveEnt as Arc);
          double dLength = cArc.Length;

          Point3d cStartPoint1;
          Point3d cEndPoint1;
          // When AnpUtil.IsPointLeft returns true for these three points of the curve's adjoining
          // lines, the arc is drawn on the upper level; otherwise it goes on the lower level.
          if (AnpUtil.IsPointLeft(((Curve)cCurve.LineStart).StartPoint, ((Curve)cCurve.LineEnd).EndPoint, ((Curve)cCurve.LineStart).EndPoint))
          {
            cStartPoint1 = new Point3d(dX, dFinchePlanimetricP, 0.0);
            cEndPoint1 = new Point3d(dX + dLength, dFinchePlanimetricP, 0.0);
          }
          else
          {
            cStartPoint1 = new Point3d(dX, dFinchePlanimetricN, 0.0);
            cEndPoint1 = new Point3d(dX + dLength, dFinchePlanimetricN, 0.0);
          }

          cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cStartPoint1, cEndPoint1, csLayerBase);
          cEntitiesList.Add(cLine as AcadEntity);

          // These vertical connectors join the offset segment back to the middle level at both
          // ends, so the trace stays continuous with the neighbouring straight segments.
          cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cStartPoint1, new Point3d(dX, dFinchePlanimetricM, 0.0), csLayerBase);
          cEntitiesList.Add(cLine as AcadEntity);

          cLine = AnpPromptMng.DrawLineOneTr(cDb, ta, cEndPoint1, new Point3d(dX + dLength, dFinchePlanimetricM, 0.0), csLayerBase);
          cEntitiesList.Add(cLine as AcadEntity);

          double dLengthRound = Math.Round(dLength, 3);
          string csLength = dLengthRound.ToString("n" + Settings.Default.g_nNumCifre.ToString());
          DrawTextOneTr(cDb, ta, "SV= " + csLength, new Point3d(dX + dLength / 2, dFinchePlanimetricM + dFattScFinche, 0), dFontSize,
                                      dLength, dFattScFinche, ref cEntitiesList, csLayerQuot);

          // The radius label goes one font size below the middle level, under the length label,
          // and uses the same rounding and format.
          dLengthRound = Math.Round(cArc.Radius, 3);
          csLength = dLengthRound.ToString("n" + Settings.Default.g_nNumCifre.ToString());
          DrawTextOneTr(cDb, ta, "R= " + csLength, new Point3d(dX + dLength / 2, dFinchePlanimetricM - dFontSize, 0), dFontSize,
                                      dLength, dFattScFinche, ref cEntitiesList, csLayerQuot);

          dX += dLength;
        }
      }
    }

    /// <summary>
    /// Draws up to two rows, each 5*dFattScFinche high, depending on
    /// cProfileFinche.ViewFincaPicchetti and ViewFincaPunti. It then walks the points, drawing
    /// labels and ticks for each. Label positions are computed from nYMin and dHeightSeg rather
    /// than from cPointH1. Points whose Name starts with "v" go on csLayerVertici and may get a
    /// vertical comment. Crowding is controlled by passing the distance accumulated since the last
    /// drawn label to this class's DrawText; a return of 0 resets that accumulator.
    /// </summary>
    private void DrawFincaPicchettiAndPunti(List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
    double dScaleX, double dFontSize, double dFontFinche, double dHeightSeg, String csLayerBase, String csLayerQuot, String csLayerVertici,
    String csLayerCommenti, double nYMin, bool bNumPicchetti, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList,
    AnpProfileFinche cProfileFinche, bool bIsProfileEvvanix, bool bDrawVertexComm)
    {
      // This is taken from cPointH1 before either row lowers it, so comments sit 0.4*dFattScFinche
      // above the top of these rows.
      double dCommentY = cPointH1.Y + 4 * 0.1 * dFattScFinche;

      if (cProfileFinche.ViewFincaPicchetti)
      {
        string csMsgPicchetti = AnpCustomResource.lblPicchetti;
        // A non-empty g_csPicchetti setting replaces the resource label.
        if (!String.IsNullOrEmpty(Settings.Default.g_csPicchetti))
        {
          csMsgPicchetti = Settings.Default.g_csPicchetti;
        }

        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 5.0 * dFattScFinche, 0.0);
        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 5.0 * dFattScFinche, 0.0);

        AcadLine cLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
        cEntitiesList.Add(cLine as AcadEntity);

        AcadText cText = AnpPromptMng.DrawText(csMsgPicchetti, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                               cPointH1.Y + (5 * dFattScFinche / 2 - dFontSize / 2), 0),
                         dFontFinche, csLayerBase);
        cEntitiesList.Add(cText as AcadEntity);
      }

      if (cProfileFinche.ViewFincaPunti)
      {
        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 5.0 * dFattScFinche, 0.0);
        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 5.0 * dFattScFinche, 0.0);

        AcadLine cLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
        cEntitiesList.Add(cLine as AcadEntity);

        string csMsgPunti = AnpCustomResource.lblPunti;
        // Uppercasing happens before the settings check, so a non-empty g_csPunti is used exactly
        // as stored.
        if (bIsProfileEvvanix)
          csMsgPunti = csMsgPunti.ToUpper();

        if (!String.IsNullOrEmpty(Settings.Default.g_csPunti))
        {
          csMsgPunti = Settings.Default.g_csPunti;
        }

        AcadText cText = AnpPromptMng.DrawText(csMsgPunti, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                               cPointH1.Y + (5 * dFattScFinche / 2 - dFontSize / 2), 0),
                         dFontFinche, csLayerBase);
        cEntitiesList.Add(cText as AcadEntity);
      }

      double dTotLength = 0;
      double dTotLength1 = 0;
      // dTotLength accumulates distance for the point numbers and dTotLength1 for the Picchetti
      // labels. cLastTextEnt holds the last vertex label drawn in the Picchetti row, so a
      // following "P" label can remove it.
      AcadEntity cLastTextEnt = null;

      for (int i = 0; i < cPointsProfile.Count; i++)
      {
        AnpPoint cPoint = cPointsProfile[i];
        Point3d cPStart = cPoint.Point;

        String csLayer = csLayerQuot;
        if (cPoint.Name.StartsWith("v"))
        {
          csLayer = csLayerVertici;

          if (bDrawVertexComm && !String.IsNullOrEmpty(cPoint.Commento))
          {
            AcadText cTextComm = AnpPromptMng.DrawVertText(cPoint.Commento, new Point3d(cPStart.X - 4 * 0.1 * dFattScFinche, dCommentY, 0), dFontSize, csLayerCommenti, -1);
            cEntitiesList.Add(cTextComm as AcadEntity);
          }
        }

        // The first point has no preceding partial distance, so 9999 is used in its place. Every
        // later point reads cDistParzList[i - 1], so the list needs at least Count - 1 entries.
        double dLength = 9999;
        if (i > 0)
        {
          dLength = cDistParzList[i - 1];
        }

        // Example: with nYMin 0, dFattScFinche 1 and dHeightSeg 0.5, this Y is -4.5. The label is
        // placed at -3.5 and the tick runs from -4.5 to -5.5.
        Point3d cPStartH1 = new Point3d(cPStart.X, nYMin - 5 * dFattScFinche + dHeightSeg, 0.0);

        // This branch runs when numbering is requested or when Picchetto is not null; an empty
        // Picchetto still enters it.
        if (bNumPicchetti || cPoint.Picchetto != null)
        {
          dTotLength1 += dLength;

          string csPicchetto = cPoint.Name;
          // For vertices a non-empty Picchetto replaces the Name as label; other points keep their
          // Name.
          if (csPicchetto.StartsWith("v") && !String.IsNullOrEmpty(cPoint.Picchetto))
          {
            csPicchetto = cPoint.Picchetto;
          }

          // A comment equal to "PICCHETTO", compared after ToUpper, forces the label to "P" and
          // overrides the choice above.
          if (!String.IsNullOrEmpty(cPoint.Commento) && cPoint.Commento.ToUpper() == "PICCHETTO")
          {
            csPicchetto = "P";
          }
 
          Point3d cPInicioPicchetto = new Point3d(cPStartH1.X, cPStartH1.Y + dFattScFinche, 0);
          // "P" labels are drawn without the spacing check. If the previous vertex label
          // intersects this text, that earlier label is deleted. cLastTextEnt is then cleared
          // whether or not they touched, so only the label immediately before a "P" is tested.
          if (cProfileFinche.ViewFincaPicchetti && csPicchetto == "P")
          {
            AcadText cText = AnpPromptMng.DrawText(csPicchetto,
                                                  cPInicioPicchetto,
                                                  dFontSize, csLayer);
            cEntitiesList.Add(cText as AcadEntity);

            if (cLastTextEnt != null)
            {
              double[] ints = (double[])cText.IntersectWith(cLastTextEnt, AcExtendOption.acExtendBoth);
              if (ints.Length != 0)
              {
                AnpPromptMng.DeleteEntity(new ObjectId(new IntPtr(cLastTextEnt.ObjectID)));
              }

              cLastTextEnt = null;
            }
          }
          else if (cProfileFinche.ViewFincaPicchetti && cPoint.Name.StartsWith("v") && DrawText(csPicchetto,
                                              cPInicioPicchetto,
                                              dFontSize, dTotLength1, 
                                              ref cEntitiesList, csLayer) == 0)
          {
            // Reached only when the Picchetti row is shown, the point is a vertex and DrawText
            // returned 0. The last list entry is taken as that new label, and the Picchetti
            // distance restarts from zero. Non-vertex points only add to dTotLength1.
            cLastTextEnt = cEntitiesList[cEntitiesList.Count - 1];

            dTotLength1 = 0;
          }
        }
        else
        {
          dTotLength1 += dLength;
        }

        // Origin is a placeholder; the value is used only when ViewFincaPunti is true.
        Point3d cPInicioNumProg = Point3d.Origin;

        if (cProfileFinche.ViewFincaPunti)
        {
          // With both rows visible, the Punti row lies a full row lower. Example: nYMin 0,
          // dFattScFinche 1 and dHeightSeg 0.5 give a number Y of -8.5, or -3.5 when Picchetti is
          // hidden.
          double dFactorHeight = 10;
          if (!cProfileFinche.ViewFincaPicchetti)
            dFactorHeight = 5;

          cPInicioNumProg = new Point3d(cPStart.X, nYMin - dFactorHeight * dFattScFinche + dHeightSeg + dFattScFinche, 0.0);

          string csStart = (i + 1).ToString();
          // In the Evvanix case only point 1 and every tenth point (10, 20, …) are numbered, with
          // no spacing check, and dTotLength is not updated.
          if (bIsProfileEvvanix)
          {
            if (i == 0 || (i + 1) % 10 == 0)
            {
              AcadText cText = AnpPromptMng.DrawText(csStart.ToString(),
                                                     cPInicioNumProg,
                                                     dFontSize, csLayer);
              cEntitiesList.Add(cText as AcadEntity);
            }
          }
          else if (DrawText(csStart.ToString(),
            cPInicioNumProg,
            dFontSize, dLength + dTotLength, ref cEntitiesList, csLayer) == 0)
          {
            // DrawText received the distance since the last drawn number including this segment; a
            // return of 0 restarts the count.
            dTotLength = 0;
          }
          else
          {
            dTotLength += dLength;
          }
        }
        else
        {
          // The distance still accumulates while the Punti row is hidden.
          dTotLength += dLength;
        }

        if (cProfileFinche.ViewFincaPicchetti)
        {
          // The Picchetti tick runs 2*dHeightSeg downward from cPStartH1.
          AcadLine cLine = AnpPromptMng.DrawLine(cPStartH1, new Point3d(cPStartH1.X, cPStartH1.Y - dHeightSeg * 2, 0), csLayer);
          cEntitiesList.Add(cLine as AcadEntity);
        }

        if (cProfileFinche.ViewFincaPunti)
        {
          // The Punti tick runs from dHeightSeg to 4*dHeightSeg below the number anchor.
          AcadLine cLine1 = AnpPromptMng.DrawLine(new Point3d(cPInicioNumProg.X, cPInicioNumProg.Y - dHeightSeg, 0),
                                                 new Point3d(cPInicioNumProg.X, cPInicioNumProg.Y - dHeightSeg * 4, 0), csLayer);
          cEntitiesList.Add(cLine1 as AcadEntity);
        }
      }
    }

    /// <summary>
    /// Performs the same layout and label selection as DrawFincaPicchettiAndPunti, but creates each
    /// entity inside the caller's transaction through the OneTr helpers. An overlapped vertex label
    /// is removed with DeleteEntityOneTr in that same transaction, so the caller must commit ta for
    /// the drawing and the deletions to persist.
    /// </summary>
    private void DrawFincaPicchettiAndPuntiOneTr(Database cCurDb, Transaction ta, List<AnpPoint> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
    double dScaleX, double dFontSize, double dFontFinche, double dHeightSeg, String csLayerBase, String csLayerQuot, String csLayerVertici,
    String csLayerCommenti, double nYMin, bool bNumPicchetti, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList,
    AnpProfileFinche cProfileFinche, bool bIsProfileEvvanix, bool bDrawVertexComm)
    {
      double dCommentY = cPointH1.Y + 4 * 0.1 * dFattScFinche;

      if (cProfileFinche.ViewFincaPicchetti)
      {
        string csMsgPicchetti = AnpCustomResource.lblPicchetti;
        if (!String.IsNullOrEmpty(Settings.Default.g_csPicchetti))
        {
          csMsgPicchetti = Settings.Default.g_csPicchetti;
        }

        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 5.0 * dFattScFinche, 0.0);
        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 5.0 * dFattScFinche, 0.0);

        AcadLine cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPointH1, cPointH2, csLayerBase);
        cEntitiesList.Add(cLine as AcadEntity);

        AcadText cText = AnpPromptMng.DrawTextOneTr(cCurDb, ta, csMsgPicchetti, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                               cPointH1.Y + (5 * dFattScFinche / 2 - dFontSize / 2), 0),
                         dFontFinche, csLayerBase, 0.0);
        cEntitiesList.Add(cText as AcadEntity);
      }

      if (cProfileFinche.ViewFincaPunti)
      {
        cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - 5.0 * dFattScFinche, 0.0);
        cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - 5.0 * dFattScFinche, 0.0);

        AcadLine cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPointH1, cPointH2, csLayerBase);
        cEntitiesList.Add(cLine as AcadEntity);

        string csMsgPunti = AnpCustomResource.lblPunti;
        if (bIsProfileEvvanix)
          csMsgPunti = csMsgPunti.ToUpper();
        if (!String.IsNullOrEmpty(Settings.Default.g_csPunti))
        {
          csMsgPunti = Settings.Default.g_csPunti;
        }

        AcadText cText = AnpPromptMng.DrawTextOneTr(cCurDb, ta, csMsgPunti, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                               cPointH1.Y + (5 * dFattScFinche / 2 - dFontSize / 2), 0),
                         dFontFinche, csLayerBase, 0.0);
        cEntitiesList.Add(cText as AcadEntity);
      }

      double dTotLength = 0;
      double dTotLength1 = 0;
      AcadEntity cLastTextEnt = null;

      for (int i = 0; i < cPointsProfile.Count; i++)
      {
        AnpPoint cPoint = cPointsProfile[i];
        Point3d cPStart = cPoint.Point;

        String csLayer = csLayerQuot;
        if (cPoint.Name.StartsWith("v"))
        {
          csLayer = csLayerVertici;

          if (bDrawVertexComm && !String.IsNullOrEmpty(cPoint.Commento))
          {
            // The comment is drawn just left of the vertex at dCommentY, computed before the rows
            // were lowered.
            AcadText cTextComm = AnpPromptMng.DrawVertTextOneTr(cCurDb, ta, cPoint.Commento, new Point3d(cPStart.X - 4 * 0.1 * dFattScFinche, dCommentY, 0), dFontSize, csLayerCommenti, -1);
            cEntitiesList.Add(cTextComm as AcadEntity);
          }
        }

        // The 9999 placeholder for the first point matches the non-transaction variant. The
        // distance list must cover every later point.
        double dLength = 9999;
        if (i > 0)
        {
          dLength = cDistParzList[i - 1];
        }

        Point3d cPStartH1 = new Point3d(cPStart.X, nYMin - 5 * dFattScFinche + dHeightSeg, 0.0);

        if (bNumPicchetti || cPoint.Picchetto != null)
        {
          dTotLength1 += dLength;

          string csPicchetto = cPoint.Name;
          if (csPicchetto.StartsWith("v") && !String.IsNullOrEmpty(cPoint.Picchetto))
          {
            csPicchetto = cPoint.Picchetto;
          }

          if (!String.IsNullOrEmpty(cPoint.Commento) && cPoint.Commento.ToUpper() == "PICCHETTO")
          {
            csPicchetto = "P";
          }

          Point3d cPInicioPicchetto = new Point3d(cPStartH1.X, cPStartH1.Y + dFattScFinche, 0);
          if (cProfileFinche.ViewFincaPicchetti && csPicchetto == "P")
          {
            AcadText cText = AnpPromptMng.DrawTextOneTr(cCurDb, ta, csPicchetto,
                                                  cPInicioPicchetto,
                                                  dFontSize, csLayer, 0.0);
            cEntitiesList.Add(cText as AcadEntity);

            if (cLastTextEnt != null)
            {
              // The COM ObjectID of the earlier label is wrapped in an ObjectId through an IntPtr,
              // so it can be erased within ta.
              double[] ints = (double[])cText.IntersectWith(cLastTextEnt, AcExtendOption.acExtendBoth);
              if (ints.Length != 0)
              {
                AnpPromptMng.DeleteEntityOneTr(ta, new ObjectId(new IntPtr(cLastTextEnt.ObjectID)));
              }

              cLastTextEnt = null;
            }
          }
          else if (cProfileFinche.ViewFincaPicchetti && cPoint.Name.StartsWith("v") && DrawTextOneTr(cCurDb, ta, csPicchetto,
                                              cPInicioPicchetto,
                                              dFontSize, dTotLength1,
                                              ref cEntitiesList, csLayer) == 0)
          {
            // The entry just appended by DrawTextOneTr becomes the label that a later "P" may
            // remove.
            cLastTextEnt = cEntitiesList[cEntitiesList.Count - 1];

            dTotLength1 = 0;
          }
        }
        else
        {
          dTotLength1 += dLength;
        }

        Point3d cPInicioNumProg = Point3d.Origin;

        if (cProfileFinche.ViewFincaPunti)
        {
          double dFactorHeight = 10;
          if (!cProfileFinche.ViewFincaPicchetti)
            dFactorHeight = 5;

          // This is the same Y rule as the non-transaction variant: a factor of 10 when both rows
          // show, 5 when only Punti shows.
          cPInicioNumProg = new Point3d(cPStart.X, nYMin - dFactorHeight * dFattScFinche + dHeightSeg + dFattScFinche, 0.0);

          string csStart = (i + 1).ToString();
          if (bIsProfileEvvanix)
          {
            // In the Evvanix case the first point and every tenth point are numbered, and spacing
            // checks are skipped.
            if (i == 0 || (i + 1) % 10 == 0)
            {
              AcadText cText = AnpPromptMng.DrawTextOneTr(cCurDb, ta, csStart.ToString(),
                                                     cPInicioNumProg,
                                                     dFontSize, csLayer, 0.0);
              cEntitiesList.Add(cText as AcadEntity);
            }
          }
          else if (DrawTextOneTr(cCurDb, ta, csStart.ToString(),
            cPInicioNumProg,
            dFontSize, dLength + dTotLength, ref cEntitiesList, csLayer) == 0)
          {
            // A return of 0 from DrawTextOneTr means the accumulated distance restarts; any other
            // result keeps adding.
            dTotLength = 0;
          }
          else
          {
            dTotLength += dLength;
          }
        }
        else
        {
          dTotLength += dLength;
        }

        if (cProfileFinche.ViewFincaPicchetti)
        {
          // The Picchetti tick drops 2*dHeightSeg from cPStartH1.
          AcadLine cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPStartH1, new Point3d(cPStartH1.X, cPStartH1.Y - dHeightSeg * 2, 0), csLayer);
          cEntitiesList.Add(cLine as AcadEntity);
        }

        if (cProfileFinche.ViewFincaPunti)
        {
          AcadLine cLine1 = AnpPromptMng.DrawLineOneTr(cCurDb, ta, new Point3d(cPInicioNumProg.X, cPInicioNumProg.Y - dHeightSeg, 0),
                                                 new Point3d(cPInicioNumProg.X, cPInicioNumProg.Y - dHeightSeg * 4, 0), csLayer);
          cEntitiesList.Add(cLine1 as AcadEntity);
        }
      }
    }


    /// <summary>
    /// Adds a row 7*dFattScFinche high and labels each pair of consecutive points with a sloped
    /// distance. The horizontal part comes from cDistParzList. The vertical part is the drawing Y
    /// difference times dScaleYDraw. With fewer than two points, only the row line and title are
    /// drawn.
    /// </summary>
    private void DrawFincaDistanzeInclinate(List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
    double dFontSize, double dFontFinche, double dHeightSeg, String csLayerBase, String csLayerQuot, 
      double dScaleXDraw, double dScaleYDraw, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList)
    {
      cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (5.0 + 2.0 ) * dFattScFinche, 0.0);
      cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (5.0 + 2.0 ) * dFattScFinche, 0.0);

      AcadLine cLine = AnpPromptMng.DrawLine(cPointH1, cPointH2, csLayerBase);
      cEntitiesList.Add(cLine as AcadEntity);

      AcadText cText = AnpPromptMng.DrawText(AnpCustomResource.msgDistIncl, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                             cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0),
                       dFontFinche, csLayerBase);

      cEntitiesList.Add(cText as AcadEntity);

      for (int i = 1; i < cPointsProfile.Count; i++)
      {
        Point3d cPStart = cPointsProfile[i - 1];
        Point3d cPEnd = cPointsProfile[i];

        double dDiffX = cDistParzList[i - 1];
        // Example: dDiffX 30, a Y difference of 4 and dScaleYDraw 10 give dY 40 and dVal 50.
        double dY = Math.Abs(cPStart.Y - cPEnd.Y) * dScaleYDraw;
        double dVal = Math.Sqrt(dDiffX * dDiffX + dY * dY);

        Point3d cP1 = new Point3d(cPStart.X, cPointH1.Y, 0);
        // The value's anchor is the segment's start at the row's bottom line. dDiffX / dScaleXDraw
        // and the row height are passed to this class's DrawText overload.
        DrawText(dVal, cP1, dFontSize, dDiffX / dScaleXDraw, (5 + 2) * dFattScFinche,
          ref cEntitiesList, csLayerQuot, dFattScFinche);

        // The tick at each segment's end spans the row and extends dHeightSeg above and below it.
        cLine = AnpPromptMng.DrawLine(new Point3d(cPEnd.X, cPointH1.Y + (5 + 2) * dFattScFinche + dHeightSeg, 0), new Point3d(cPEnd.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
        cEntitiesList.Add(cLine as AcadEntity);

        // The first point's tick is drawn once, on the first pass; later segments reuse the
        // previous end tick.
        if (i == 1)
        {
          cLine = AnpPromptMng.DrawLine(new Point3d(cPStart.X, cPointH1.Y + (5 + 2) * dFattScFinche + dHeightSeg, 0), new Point3d(cPStart.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
          cEntitiesList.Add(cLine as AcadEntity);
        }
      }
    }

    /// <summary>
    /// Performs the same sloped-distance row as DrawFincaDistanzeInclinate, but draws inside the
    /// caller's transaction through the OneTr helpers.
    /// </summary>
    private void DrawFincaDistanzeInclinateOneTr(Database cCurDb, Transaction ta, List<Point3d> cPointsProfile, List<double> cDistParzList, double dHeightFinche, double dFattScFinche,
double dFontSize, double dFontFinche, double dHeightSeg, String csLayerBase, String csLayerQuot,
  double dScaleXDraw, double dScaleYDraw, ref Point3d cPointH1, ref Point3d cPointH2, ref List<AcadEntity> cEntitiesList)
    {
      cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - (5.0 + 2.0) * dFattScFinche, 0.0);
      cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - (5.0 + 2.0) * dFattScFinche, 0.0);

      AcadLine cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, cPointH1, cPointH2, csLayerBase);
      cEntitiesList.Add(cLine as AcadEntity);

      AcadText cText = AnpPromptMng.DrawTextOneTr(cCurDb, ta, AnpCustomResource.msgDistIncl, new Point3d(cPointH1.X + 2 * dFattScFinche,
                                             cPointH1.Y + (7.5 * dFattScFinche / 2 - dFontSize / 2), 0),
                       dFontFinche, csLayerBase, 0.0);
      cEntitiesList.Add(cText as AcadEntity);

      for (int i = 1; i < cPointsProfile.Count; i++)
      {
        Point3d cPStart = cPointsProfile[i - 1];
        Point3d cPEnd = cPointsProfile[i];

        double dDiffX = cDistParzList[i - 1];
        double dY = Math.Abs(cPStart.Y - cPEnd.Y) * dScaleYDraw;
        // The horizontal partial distance and the scaled vertical difference combine as a right
        // triangle. For example, 30 and 40 give 50.
        double dVal = Math.Sqrt(dDiffX * dDiffX + dY * dY);

        Point3d cP1 = new Point3d(cPStart.X, cPointH1.Y, 0);
        DrawTextOneTr(cCurDb, ta, dVal, cP1, dFontSize, dDiffX / dScaleXDraw, (5 + 2) * dFattScFinche,
          ref cEntitiesList, csLayerQuot, dFattScFinche);

        // The end tick reaches dHeightSeg beyond both edges of the 7*dFattScFinche row.
        cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, new Point3d(cPEnd.X, cPointH1.Y + (5 + 2) * dFattScFinche + dHeightSeg, 0), new Point3d(cPEnd.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
        cEntitiesList.Add(cLine as AcadEntity);

        if (i == 1)
        {
          // Only the first segment draws its start tick; every later segment shares the end tick
          // drawn on the previous pass.
          cLine = AnpPromptMng.DrawLineOneTr(cCurDb, ta, new Point3d(cPStart.X, cPointH1.Y + (5 + 2) * dFattScFinche + dHeightSeg, 0), new Point3d(cPStart.X, cPointH1.Y - dHeightSeg, 0), csLayerQuot);
          cEntitiesList.Add(cLine as AcadEntity);
        }
      }
    }

    #endregion
  }
}
