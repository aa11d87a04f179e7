/*
 * Builds the annotation band beneath a cross-section drawing in AutoCAD. Layers are ensured first,
 * then a reference elevation and the band top are derived, and section points are optionally
 * thinned. Rows for stake numbers, points, partial distances, progressive distances and ground
 * elevations are then stacked downward from a left header line, followed by elevation-difference
 * labels and project rows for the design line and matching sub-assembly polylines. Most lines and
 * texts are gathered in a local list and added to the database in one call near the end, while
 * ground points also append text lines to a shared export list. DrawFincheProj draws project
 * elevation and project progressive distance rows, moving the two row anchors it receives by
 * reference down one band height per row.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ZenriTra
{
	public partial class AnpSectionsMng : IDisposable
	{
		/// <summary>
		/// Lays out the band from top to bottom: each row block moves p1 and p2 down by its row
		/// height, so the order of the blocks below fixes the vertical order of the rows.
		/// nBordoXMax returns the right end of the band.
		/// </summary>
		private void DrawSectionInfoTr(AnpSection cSection, AnpProfile cProfile, string csSectionName, string csLayer, string csLayerProj, ObjectId cBlockId, List<Point3d> cPointsList, List<Point3d> cPointsSection, List<double> cDistParzList, Point3d cPointAsse, ref List<AcadEntity> cEntitiesList, double nFontSize, double dHeightFinche, short nColorProjIndex, double nProfileYMin, double nBordoYMax, out double nBordoXMax, double dQuotaMin, List<Point3d> cPointsProjList, ObjectId cPolyProjId, bool bDrawHatch, double dAreaSterro, double dAreaRiporto, Point3d cPDrawQuotaProj, ref List<string> cTxtExport)
		{
			List<Entity> cEntOut = new List<Entity>();
			// Minimum horizontal spacing between kept section points; a value of zero or less
			// disables thinning.
			double dDistMinFinche = (double)Settings.Default.g_dDistMinFinche;
			// Header text height is the section font size plus 0.2, multiplied by the horizontal
			// section scale.
			double dFontFinche = (cProfile.Sections.FontSize + 0.2) * cProfile.Sections.ScaleX;

			string csLayerProjProiez = AnpCommon.LayerSezioniProiez;
			ObjectId cLayerId;
			// Each layer is ensured before drawing; the project-related layers take the colour
			// index passed in, the others get null as colour.
			AnpLayerMng.CreateTransaction(csLayerProjProiez, true, null, false, out cLayerId);

			string csLayerBase = AnpCommon.LayerSezioniBase;
			AnpLayerMng.CreateTransaction(csLayerBase, true, null, false, out cLayerId);

			string csLayerProjBase = AnpCommon.LayerSezioniProgProiez;
			Color clrLayerProj = Color.FromColorIndex(ColorMethod.ByColor, nColorProjIndex);
			AnpLayerMng.CreateTransaction(csLayerProjBase, true, clrLayerProj, false, out cLayerId);

			string csLayerText = AnpCommon.LayerSezioniQuot;
			AnpLayerMng.CreateTransaction(csLayerText, true, null, false, out cLayerId);

			string csLayerProjQuot = AnpCommon.LayerSezioniProgQuot;
			AnpLayerMng.CreateTransaction(csLayerProjQuot, true, clrLayerProj, false, out cLayerId);

			string csLayerDiffQuot = AnpCommon.LayerSezioniDiffQuot;
			AnpLayerMng.CreateTransaction(csLayerDiffQuot, true, clrLayerProj, false, out cLayerId);

			string csLayerSectionName = AnpCommon.LayerSezioniName;
			AnpLayerMng.CreateTransaction(csLayerSectionName, true, null, false, out cLayerId);

			// Band unit equal to the row height divided by 6.25 (a dHeightFinche of 6.25 gives 1),
			// used for row heights, tick lengths and text offsets.
			double dDistanza = dHeightFinche / 6.25;
			double dDistanza1 = 1 * dDistanza;
			double dQuotaRif = cSection.QuotaRif;

			// MODIFICA PER MAX ALTEZZA DISEGNO
			double dHdisegno = 3.5 * cProfile.Sections.ScaleX;

			// The section's reference elevation is replaced when it is zero or when it leaves less
			// than dHdisegno times ScaleYDraw of elevation below the lowest ground elevation.
			if (dQuotaRif > (dQuotaMin - dHdisegno * cProfile.Sections.ScaleYDraw) || dQuotaRif == 0)
			{
				dQuotaRif = dQuotaMin - (dHdisegno * cProfile.Sections.ScaleYDraw);

				// Rounded down to a whole number: positive values drop their fraction (102.2
				// becomes 102), negative ones take Ceiling minus one, so -3.4 becomes -4 and an
				// exact -3 also becomes -4.
				if (dQuotaRif > 0)
				{
					double dRmd = dQuotaRif - (int)dQuotaRif;
					dQuotaRif = dQuotaRif - dRmd;
				}
				else
				{
					dQuotaRif = Math.Ceiling(dQuotaRif) - 1;
				}

			}
			// Recomputed as the actual gap in drawing units; dQuotaMin 105.7, reference 102 and
			// ScaleYDraw 1 give 3.7, which sets how far the band top sits below nProfileYMin.
			dHdisegno = (dQuotaMin - dQuotaRif) / cProfile.Sections.ScaleYDraw;

			double dQuotaSez = dQuotaRif;

			if (dDistMinFinche > 0)
			{
				List<Point3d> cPointsSection_NEW = new List<Point3d>();
				List<Point3d> cPointsList_NEW = new List<Point3d>();
				List<double> cDistParzList_NEW = new List<double>();

				cPointsSection_NEW.Add(cPointsSection[0]);
				cPointsList_NEW.Add(cPointsList[0]);
				double dDistNEW = 0;

				// Gaps are summed until they reach the minimum, and only then is the point kept
				// with the summed gap; the last point is always kept. With a minimum of 0.5 and
				// gaps 0.3, 0.4, 1.2, the second point is dropped and the kept gaps are 0.7 and
				// 1.2. The DEM list is thinned in step so indices stay aligned.
				for (int i = 1; i < cPointsSection.Count; i++)
				{
					Point3d cPointSection = cPointsSection[i];
					double dDistSezioneParziale = cDistParzList[i - 1];

					dDistNEW += dDistSezioneParziale;

					if ((dDistNEW >= dDistMinFinche) || i == (cPointsSection.Count - 1))
					{
						cPointsSection_NEW.Add(cPointSection);
						cDistParzList_NEW.Add(dDistNEW);
						cPointsList_NEW.Add(cPointsList[i]);

						dDistNEW = 0;
					}
				}

				// From here the thinned lists replace the inputs for the rest of the method; the
				// distance list stays one entry shorter than the point lists.
				cPointsSection = cPointsSection_NEW;
				cDistParzList = cDistParzList_NEW;
				cPointsList = cPointsList_NEW;
			}


			double dProfileY;

			// MODIFICA PER MAX ALTEZZA DISEGNO
			dProfileY = nProfileYMin - dHdisegno;

			// Vertical lines drop from each section point to the band top; a point within 0.05 in
			// X of the last drawn line is skipped, except the final point.
			Point3d cPointSectionPrec = Point3d.Origin;
			int nPt = 0;

			foreach (Point3d cPointSection in cPointsSection)
			{
				Point3d p1Sect = new Point3d(cPointSection.X, dProfileY, 0);

				nPt++;

				if ((Math.Abs(p1Sect.X - cPointSectionPrec.X) > 0.05) || (nPt >= cPointsSection.Count))
				{
					AnpPromptMng.AddLine(cPointSection, p1Sect, csLayerProjProiez, ref cEntOut);

					cPointSectionPrec = p1Sect;
				}
			}

			/// Disegna div ciuffo informazioni sezione a Sx	
			Point3d p1Block = cPointsSection[0];
			p1Block = cPointsSection[0];
			// The band starts 17.5 units left of the first section point, leaving room for the
			// header texts placed one unit right of p1.
			Point3d p1 = new Point3d(p1Block.X - (17.5) * dDistanza, dProfileY, 0);

			Point3d p2Block = cPointsSection[cPointsSection.Count - 1];
			Point3d p2 = new Point3d(p2Block.X, dProfileY, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);

			// Receives the band's top-left corner and the rounded reference elevation as
			// dQuotaSez.
			DrawSectionInfoLeftTr(cBlockId, csSectionName, csLayerSectionName, csLayerText, p1, cProfile.Sections.ScaleX, cProfile.Sections.ScaleY, dFontFinche, dHeightFinche, dQuotaMin, dQuotaSez, nBordoYMax, bDrawHatch, dAreaSterro, dAreaRiporto, ref cEntitiesList);

			///Disegna divisioni ciuffo informazioni sezione a Sx	
			AnpPromptMng.AddLine(p1, new Point3d(p1.X, p1.Y - 8.5 * dDistanza - (dHeightFinche * 2), 0), csLayerText, ref cEntOut);

			///Disegna stringa Picchetti
			string StrTmp = ZenriTra.Properties.AnpCustomResource.lblPicchetti;

			// A non-empty setting overrides the resource label; the same pattern repeats for every
			// row header.
			if (!string.IsNullOrEmpty(Settings.Default.g_csPicchetti))
			{
				StrTmp = Settings.Default.g_csPicchetti;
			}

			// Each row block moves both ends down by the row height, draws the dividing line, then
			// centres the header vertically in the row by offsetting half the row height minus
			// half the text height.
			p1 = new Point3d(p1.X, p1.Y - 2.5 * dDistanza, 0);
			p2 = new Point3d(p2.X, p2.Y - 2.5 * dDistanza, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);
			AnpPromptMng.AddText(StrTmp, new Point3d(p1.X + 1 * dDistanza, p1.Y + (2.5 * dDistanza / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerBase, ref cEntOut);

			///Disegna N Picchetti
			int nNPicchetti = 1;
			double dDistMaxSez = 0;

			// Stake numbers count from 1 per kept point; the first point is given a spacing of
			// 9999 instead of a real gap.
			for (int nSp = 0; nSp < cPointsSection.Count; nSp++)
			{
				Point3d cPointSection = cPointsSection[nSp];
				double dDistSezioneParziale = 9999;

				if (nSp > 0)
				{
					dDistSezioneParziale = cDistParzList[nSp - 1] / cProfile.Sections.ScaleXDraw;
				}

				Point3d pt = new Point3d(cPointSection.X, (dProfileY - 2.5 * dDistanza + dDistanza1), 0);

				// Spacing is this point's gap in drawing units plus gaps carried from points whose
				// label call returned false; a true result resets the carry.
				if (AddText(nNPicchetti, pt, nFontSize, (dDistSezioneParziale + dDistMaxSez), csLayerText, ref cEntOut) == true)
				{
					dDistMaxSez = 0;
				}
				else
				{
					dDistMaxSez += dDistSezioneParziale;
				}

				AnpPromptMng.AddLine(pt, new Point3d(pt.X, pt.Y - (dDistanza1 * 2), 0), csLayerText, ref cEntOut);

				nNPicchetti++;
			}

			///Disegna stringa Punti
			StrTmp = ZenriTra.Properties.AnpCustomResource.lblPunti;

			if (!string.IsNullOrEmpty(Settings.Default.g_csPunti))
			{
				StrTmp = Settings.Default.g_csPunti;
			}

			// The points row only gets its dividing line and header here; no per-point values are
			// written into it.
			p1 = new Point3d(p1.X, p1.Y - 2.5 * dDistanza, 0);
			p2 = new Point3d(p2.X, p2.Y - 2.5 * dDistanza, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);

			AnpPromptMng.AddText(StrTmp, new Point3d(p1.X + 1 * dDistanza, p1.Y + (2.5 * dDistanza / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerBase, ref cEntOut);

			///Disegna distanze parziali
			StrTmp = ZenriTra.Properties.AnpCustomResource.lblDistParz;

			if (!string.IsNullOrEmpty(Settings.Default.g_csDistParz))
			{
				StrTmp = Settings.Default.g_csDistParz;
			}

			p1 = new Point3d(p1.X, p1.Y - 3.5 * dDistanza, 0);
			p2 = new Point3d(p2.X, p2.Y - 3.5 * dDistanza, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);

			AnpPromptMng.AddText(StrTmp, new Point3d(p1.X + 1 * dDistanza, p1.Y + (3.5 * dDistanza / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerBase, ref cEntOut);

			// Each partial distance is written from the left point of its segment, with the row
			// height 3.5 units and the gap divided by ScaleXDraw as the available width. Ticks
			// span the row plus one unit on each side at each right point, and the first segment
			// also ticks its left point.
			for (int nSp = 1; nSp < cPointsSection.Count; nSp++)
			{
				Point3d cPointSectionPrev = cPointsSection[nSp - 1];
				Point3d cPointSection = cPointsSection[nSp];
				double dDistSezioneParziale = cDistParzList[nSp - 1];

				Point3d pt = new Point3d(cPointSectionPrev.X, p1.Y, 0);

				AddText(csLayerText, dDistSezioneParziale, pt, nFontSize, dDistSezioneParziale / cProfile.Sections.ScaleXDraw, (3.5 * dDistanza), ref cEntOut);

				AnpPromptMng.AddLine(new Point3d(cPointSection.X, (p1.Y + 3.5 * dDistanza + dDistanza1), 0), new Point3d(cPointSection.X, (p1.Y - dDistanza1), 0), csLayerText, ref cEntOut);

				if (nSp == 1)
				{
					AnpPromptMng.AddLine(new Point3d(cPointSectionPrev.X, (p1.Y + 3.5 * dDistanza + dDistanza1), 0), new Point3d(cPointSectionPrev.X, (p1.Y - dDistanza1), 0), csLayerText, ref cEntOut);
				}
			}

			///Disegna distanza progressiva
			StrTmp = ZenriTra.Properties.AnpCustomResource.lblDistProgr;

			if (!string.IsNullOrEmpty(Settings.Default.g_csDistProgr))
			{
				StrTmp = Settings.Default.g_csDistProgr;
			}

			p1 = new Point3d(p1.X, p1.Y - dHeightFinche, 0);
			p2 = new Point3d(p2.X, p2.Y - dHeightFinche, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);

			AnpPromptMng.AddText(StrTmp, new Point3d(p1.X + 1 * dDistanza, p1.Y + (dHeightFinche / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerBase, ref cEntOut);

			// The progressive total accumulates unscaled gaps; the label spacing carry restarts
			// for this row.
			double dDistProgressiva = 0;
			dDistMaxSez = 0;

			for (int nSp = 1; nSp < cPointsSection.Count; nSp++)
			{
				Point3d cPointSectionPrev = cPointsSection[nSp - 1];
				Point3d cPointSection = cPointsSection[nSp];
				double dDistSezioneParziale = cDistParzList[nSp - 1];

				dDistProgressiva += dDistSezioneParziale;

				// The point equal to cPointAsse gets no label or tick unless it is the last point,
				// but its gap is still added to the running total.
				if (cPointSection != cPointAsse || (nSp == cPointsSection.Count - 1))
				{
					Point3d p = new Point3d(cPointSection.X + nFontSize / 2, p1.Y + dDistanza1, 0);

					if (AddVertText(dDistProgressiva, p, nFontSize, (dDistSezioneParziale + dDistMaxSez) / cProfile.Sections.ScaleXDraw, ref cEntOut, csLayerText) == true)
					{
						dDistMaxSez = 0;
					}
					else
					{
						dDistMaxSez += dDistSezioneParziale;
					}

					AnpPromptMng.AddLine(new Point3d(cPointSection.X, p1.Y - dDistanza1, 0), new Point3d(cPointSection.X, p1.Y + dDistanza1, 0), csLayerText, ref cEntOut);

					// The first point is labelled 0 directly, without a spacing check.
					if (nSp == 1)
					{
						p = new Point3d(cPointSectionPrev.X + nFontSize / 2, p1.Y + dDistanza1, 0);
						AnpPromptMng.AddVerticalText(0, p, nFontSize, csLayerText, ref cEntOut);

						AnpPromptMng.AddLine(new Point3d(cPointSectionPrev.X, p1.Y - dDistanza1, 0), new Point3d(cPointSectionPrev.X, p1.Y + dDistanza1, 0), csLayerText, ref cEntOut);
					}
				}
			}

			StrTmp = ZenriTra.Properties.AnpCustomResource.lblQuoteTerreno;

			if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteT))
			{
				StrTmp = Settings.Default.g_csQuoteT;
			}

			p1 = new Point3d(p1.X, p1.Y - dHeightFinche, 0);
			p2 = new Point3d(p2.X, p2.Y - dHeightFinche, 0);
			AnpPromptMng.AddLine(p1, p2, csLayerBase, ref cEntOut);

			AnpPromptMng.AddText(StrTmp, new Point3d(p1.X + 1 * dDistanza, p1.Y + (dHeightFinche / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerBase, ref cEntOut);

			///Disegna quote
			double dH = 0;
			// Running sum of the thinned gaps, used only in the export line.
			double dDistValZero = 0;
			dDistMaxSez = 0;

			for (int nSp = 0; nSp < cPointsSection.Count; nSp++)
			{
				double dDistSezioneParziale = 9999;

				if (nSp > 0)
				{
					dDistSezioneParziale = cDistParzList[nSp - 1];

					dDistValZero += dDistSezioneParziale;
				}

				Point3d cPointSection = cPointsSection[nSp]; //Display

				// The first point contributes 9999 unscaled and later points their gap divided by
				// ScaleXDraw; here the gap is added before the call and only a true result resets
				// it.
				dDistMaxSez += nSp > 0 ? dDistSezioneParziale / cProfile.Sections.ScaleXDraw : dDistSezioneParziale;

				Point3d cPointSectionPr = cPointsList[nSp]; //dem

				Point3d pQuota = new Point3d(cPointSection.X + nFontSize / 2.0, p1.Y + dDistanza1 * 1.5, 0);

				// CoordTxt refers to the same list as cTxtExport, so each ground point appends its
				// 1-based index, progressive distance and DEM elevation separated by semicolons,
				// both numbers with two decimals.
				List<string> CoordTxt = cTxtExport;
				CoordTxt.Add((nSp + 1).ToString() + ";" + dDistValZero.ToString("n2") + ";" + cPointSectionPr.Z.ToString("n2"));

				// The label is the DEM elevation, while the tick uses the drawn section point's X.
				if (AddVertText(cPointSectionPr.Z, pQuota, nFontSize, dDistMaxSez, ref cEntOut, csLayerText) == true)
				{
					dDistMaxSez = 0;

				}
				AnpPromptMng.AddLine(new Point3d(cPointSection.X, p1.Y - dDistanza1, 0), new Point3d(cPointSection.X, p1.Y + dDistanza1, 0), csLayerText, ref cEntOut);

				// The first DEM elevation becomes dH, the base elevation passed to the project-row
				// calls.
				if (nSp == 0)
				{
					dH = cPointSectionPr.Z;

				}
			}

			#region Finche progetto

			Point3d cPointSectionStart = cPointsSection[0];
			Point3d cPointSectionEnd = cPointsSection[cPointsSection.Count - 1];


			#region ESPORTA FILE 

			if (cPointsProjList.Count > 0 && cPointsProjList.Count > 0)
			{
				double diffQuotaProj = (double)Settings.Default.g_diffQuoteProj;
				double dDistBetwFinchProj = (double)Settings.Default.g_nDistQuotaProj;

				// Starting at 9999 lets the first project point pass the spacing test; after that,
				// absolute X gaps accumulate until a label is written.
				double dDistTmp = 9999;

				for (int i = 0; i < cPointsProjList.Count; i++)
				{
					Point3d cPointProj = cPointsProjList[i];

					if (i > 0)
					{
						dDistTmp = dDistTmp + Math.Abs(cPointsProjList[i - 1].X - cPointsProjList[i].X);
					}

					if (dDistTmp >= dDistBetwFinchProj)
					{
						// Three points sharing one X define the vertical plane at the project
						// point, and the 2000-unit segment through it is passed to find where the
						// section line crosses that X.
						Plane cPlaneProj = new Plane(new Point3d(cPointProj.X, cPointProj.Y + 1000, cPointProj.Z), new Point3d(cPointProj.X, cPointProj.Y - 1000, cPointProj.Z), new Point3d(cPointProj.X, cPointProj.Y - 1000, cPointProj.Z + 10));

						List<Point3d> cInPoints;
						AnpPolylineMng.GetIntersectPoints(cPointsSection, cPlaneProj, new Point3d(cPointProj.X, cPointProj.Y + 1000, cPointProj.Z), new Point3d(cPointProj.X, cPointProj.Y - 1000, cPointProj.Z), out cInPoints);

						if (cInPoints.Count > 0)
						{
							// The difference is project minus ground in drawing units, multiplied
							// by ScaleYDraw to express it as elevation; a label is only written
							// when its magnitude reaches g_diffQuoteProj.
							double diffQuota = cPointProj.Y - cInPoints[0].Y;
							double diffQuotaDraw = diffQuota * cProfile.Sections.ScaleYDraw;

							if (Math.Abs(diffQuotaDraw) >= diffQuotaProj)
							{
								double dYDiff = cPointProj.Y + 0.5 * dDistanza;

								// When cPDrawQuotaProj is set (not the origin), points strictly
								// inside the five-unit strip to its right stay unlabelled, and
								// dDistTmp keeps accumulating.
								if (cPDrawQuotaProj != Point3d.Origin && (cPointProj.X > cPDrawQuotaProj.X && cPointProj.X < cPDrawQuotaProj.X + (5 * dDistanza)))
								{
									//skip
								}
								else
								{
									// The label sits half a unit above the higher line: above the
									// project point when it is above ground, above the ground
									// point when the difference is negative.
									if (diffQuotaDraw < 0)
									{
										dYDiff = cInPoints[0].Y + 0.5 * dDistanza;
									}

									// Prefix from settings, then the difference rounded to three
									// places and formatted with g_nNumCifre decimals.
									StrTmp = Settings.Default.g_csDiffQuota + Math.Round(diffQuotaDraw, 3).ToString("n" + Settings.Default.g_nNumCifre);
									AddVertText(StrTmp, new Point3d(cPointProj.X, dYDiff, cPointProj.Z), nFontSize, dDistTmp, ref cEntOut, csLayerDiffQuot);

									dDistTmp = 0;
								}
							}
						}
					}
				}

				DrawFincheProjTr(csLayerProjQuot, csLayerProjBase, dH, dProfileY, cPointsProjList, dFontFinche, nFontSize, dHeightFinche, dDistanza1, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, nColorProjIndex, cPointSectionStart, cPointSectionEnd, ref p1, ref p2, ref cEntOut, true, ref cTxtExport);
			}


			#endregion

			List<ObjectId> SubassPlineIds = new List<ObjectId>();

			// Polylines on the sub-assembly layer are scanned in reverse. One gets its own project
			// rows when it is tagged with this block's handle in ANP_SECTION_SECTION, is not the
			// project polyline, and its ANP_SECTION_SECTIONDF tag is absent or non-empty and not
			// '0'.
			AnpLayerMng.GetEntIdArrayFromLayerTransaction(AnpCommon.LayerSubAssembly, "LWPOLYLINE,POLYLINE", out ObjectId[] pIDs);
			SubassPlineIds.AddRange(pIDs);

			AnpPromptMng.GetHandleByObjectIdTransaction(cBlockId, out long nHandleBlockId);

			int nFincheCnt = SubassPlineIds.Count;

			bool bDraw = true;

			for (int nFinche = nFincheCnt - 1; nFinche >= 0; nFinche--)
			{
				ObjectId cObj = SubassPlineIds[nFinche];

				if (Program.AnpDocument.Database.GetXDataTransaction(cObj, AnpCommon.AppXDataName, "ANP_SECTION_SECTION", out string cXDataValue))
				{
					if (cObj != cPolyProjId && nHandleBlockId.ToString() == cXDataValue)
					{
						if (!Program.AnpDocument.Database.GetXDataTransaction(cObj, AnpCommon.AppXDataName, "ANP_SECTION_SECTIONDF", out cXDataValue) || (!string.IsNullOrEmpty(cXDataValue) && cXDataValue != "0"))
						{
							List<Point3d> cPointsLSub = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cObj);

							if (cPointsLSub.Count > 1)
							{
								// Copies of p1 and p2 are passed, so each sub-assembly starts from
								// the same band position and the main anchors are not moved by
								// these calls.
								Point3d cPDrawQuotaProjTemp = new Point3d(p1.X, p1.Y, 0);
								Point3d cPointH2Temp = new Point3d(p2.X, p2.Y, 0);

								DrawFincheProjTr(csLayerProjQuot, csLayerProjBase, dH, dProfileY, cPointsLSub, dFontFinche, nFontSize, dHeightFinche, dDistanza1, cProfile.Sections.ScaleXDraw, cProfile.Sections.ScaleYDraw, nColorProjIndex, cPointSectionStart, cPointSectionEnd, ref cPDrawQuotaProjTemp, ref cPointH2Temp, ref cEntOut, bDraw, ref cTxtExport);

								// Only the first drawn polyline is called with bDraw true; every
								// later one gets false.
								bDraw = false;
							}
						}
					}
				}

			}

			// Stores p2 under ANP_SECTION_SECTPNTBRIGHTBOTTOM as the band's bottom-right point; p2
			// is the value left by the row steps and, when project points exist, by the
			// by-reference project-row call.
			AcadEntity cEnt = SavePointTr(csLayer, cBlockId, p2, "ANP_SECTION_SECTPNTBRIGHTBOTTOM");
			cEntitiesList.Add(cEnt);

			// All collected lines and texts go to the database in one call, with the results
			// appended to cEntitiesList.
			AnpPromptMng.AddEntitiesToDatabaseTr(cEntOut, ref cEntitiesList);

			nBordoXMax = p2.X;

			// A blank line separates this section's entries in the export list.
			cTxtExport.Add(" ");

			#endregion
		}


		// Finche proj rendering part.
		private void DrawFincheProj(string csLayerProjQuot, string csLayerProjProiez, double dQuotaRif, double nYMin, List<Point3d> cPointsProjList, double dFontFinche, double nFontSize, double dHeightFinche, double dHeightSeg, double dScalaX, double dScalaY, short nColorProjIndex, Point3d cPointSectionStart, Point3d cPointSectionEnd, ref Point3d cPointH1, ref Point3d cPointH2, ref List<Entity> cEntitiesList, bool bDrawLine, ref List<string> cTxtExport)
		{
			// Draws project elevations, then project progressive distances, below cPointH1 and
			// cPointH2, moving both anchors down one dHeightFinche per row so the caller sees the
			// new band bottom. bDrawLine gates only the frame lines and header texts, not values
			// and ticks.
			string StrTmp = string.Empty;

			///Finche progetto
			string csLayerProjProiez_NEW = AnpCommon.LayerSezioniProjBase;
			ObjectId cLayerId;
			AnpLayerMng.Create(csLayerProjProiez_NEW, true, null, false, out cLayerId);

			// Same band unit as the section band: row height divided by 6.25.
			double dDistanza = dHeightFinche / 6.25;

			Point3d p = new Point3d(cPointH1.X, cPointH1.Y, 0);

			// The left edge line spans two rows downward from the starting anchor.
			if (bDrawLine)
			{
				AnpPromptMng.AddLine(new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche * 2, 0), p, csLayerProjProiez_NEW, ref cEntitiesList);
			}

			List<double> cDistParzList = new List<double>();

			for (int nSp = 1; nSp < cPointsProjList.Count; nSp++)
			{
				Point3d cPointSectionPrev = cPointsProjList[nSp - 1];
				Point3d cPointSection = cPointsProjList[nSp];

				// Signed X gap to the previous project point; it is negative where points run
				// right to left.
				double dDistSezioneParziale = cPointSection.X - cPointSectionPrev.X;

				cDistParzList.Add(dDistSezioneParziale);
			}


			StrTmp = ZenriTra.Properties.AnpCustomResource.lblQuoteProj;

			if (!string.IsNullOrEmpty(Settings.Default.g_csQuoteP))
			{
				StrTmp = Settings.Default.g_csQuoteP;
			}

			cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
			cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);

			if (bDrawLine)
			{
				AnpPromptMng.AddLine(cPointH1, cPointH2, csLayerProjProiez_NEW, ref cEntitiesList);

				AnpPromptMng.AddText(StrTmp, new Point3d(cPointH1.X + 1 * dDistanza, cPointH1.Y + (dHeightFinche / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerProjProiez_NEW, ref cEntitiesList);
			}

			List<string> CoordTxt = new List<string>();

			for (int nSp = 0; nSp < cPointsProjList.Count; nSp++)
			{
				Point3d cPointSectionPr = cPointsProjList[nSp];

				double dDistSezioneParziale = 9999;

				if (nSp > 0)
				{
					dDistSezioneParziale = cDistParzList[nSp - 1];
				}

				// Points more than 0.02 outside the section's X range get no value; the others are
				// labelled.
				if ((cPointSectionPr.X + 0.02 < cPointSectionStart.X) || (cPointSectionPr.X - 0.02 > cPointSectionEnd.X))
				{

					//skip
				}
				else
				{
					// Elevation relative to the section start: dQuotaRif plus the Y offset times
					// dScalaY. With dQuotaRif 100, start Y 50, point Y 52.5 and scale 2, the
					// result is 105.
					double dQuotaNew = dQuotaRif + ((cPointSectionPr.Y - cPointSectionStart.Y) * dScalaY);

					Point3d pt1 = new Point3d(cPointSectionPr.X + nFontSize / 2.0, cPointH1.Y + 1 * dDistanza, 0);
					AddVertText(dQuotaNew, pt1, nFontSize, dDistSezioneParziale, ref cEntitiesList, csLayerProjQuot);

					// One entry per labelled point, read back by the distance row for the export
					// lines.
					CoordTxt.Add(dQuotaNew.ToString());

					AnpPromptMng.AddLine(new Point3d(cPointSectionPr.X, (cPointH1.Y - dHeightSeg), 0), new Point3d(cPointSectionPr.X, (cPointH1.Y + dHeightSeg), 0), csLayerProjQuot, ref cEntitiesList);

					// The projection line down to nYMin is drawn for the first point (gap 9999)
					// and for points at least 0.05 right of the previous one.
					if (dDistSezioneParziale >= 0.05)
					{
						Point3d pt2 = new Point3d(cPointSectionPr.X, nYMin, 0);
						AnpPromptMng.AddLine(cPointSectionPr, pt2, csLayerProjProiez, ref cEntitiesList);
					}
				}
			}

			StrTmp = ZenriTra.Properties.AnpCustomResource.lblDistProgProj;

			if (!string.IsNullOrEmpty(Settings.Default.g_csDistProgrP))
			{
				StrTmp = Settings.Default.g_csDistProgrP;
			}

			cPointH1 = new Point3d(cPointH1.X, cPointH1.Y - dHeightFinche, 0);
			cPointH2 = new Point3d(cPointH2.X, cPointH2.Y - dHeightFinche, 0);

			if (bDrawLine)
			{
				AnpPromptMng.AddLine(cPointH1, cPointH2, csLayerProjProiez_NEW, ref cEntitiesList);

				AnpPromptMng.AddText(StrTmp, new Point3d(cPointH1.X + 1 * dDistanza, cPointH1.Y + (dHeightFinche / 2.0 - dFontFinche / 2.0), 0), dFontFinche, csLayerProjProiez_NEW, ref cEntitiesList);
			}

			double dDistProgressiva = 0;

			// bSkip marks that the starting label has been written; the first in-range segment
			// labels its left point with its offset from the section start before any gap is
			// added.
			bool bSkip = false;
			Point3d cPointSectionPrec = cPointsProjList[0];

			for (int nSp = 1; nSp < cPointsProjList.Count; nSp++)
			{
				double dDistSezioneParziale = cDistParzList[nSp - 1];

				Point3d cPointSection = cPointsProjList[nSp];

				// Until the previous point lies inside the section range, checked without
				// tolerance, the loop just advances it to the current point.
				if ((cPointSectionPrec.X < cPointSectionStart.X) || (cPointSectionPrec.X > cPointSectionEnd.X))
				{
					cPointSectionPrec = cPointSection; //skip
				}
				else
				{
					// A current point more than 0.02 outside the range is skipped without becoming
					// the previous point.
					if ((cPointSection.X + 0.02 < cPointSectionStart.X) || (cPointSection.X - 0.02 > cPointSectionEnd.X))
					{
						//skip
					}
					else
					{
						if (!bSkip)
						{
							// Starting offset scaled by dScalaX: start X 10, previous X 12 and
							// scale 1 give 2, and a next point at 15 then adds 3 for a total of 5.
							dDistProgressiva = (cPointSectionPrec.X - cPointSectionStart.X) * dScalaX;
							bSkip = true;

							p = new Point3d(cPointSectionPrec.X + nFontSize / 2.0, cPointH1.Y + 1 * dDistanza, 0);
							AnpPromptMng.AddVerticalText(dDistProgressiva, p, nFontSize, csLayerProjQuot, ref cEntitiesList);

							AnpPromptMng.AddLine(new Point3d(cPointSectionPrec.X, (cPointH1.Y - dHeightSeg), 0), new Point3d(cPointSectionPrec.X, (cPointH1.Y + dHeightSeg), 0), csLayerProjQuot, ref cEntitiesList);

						}

						double dDistSezioneParzialeNew = (cPointSection.X - cPointSectionPrec.X) * dScalaX;

						dDistProgressiva += dDistSezioneParzialeNew;

						// The export line pairs the stored elevation at index nSp-1 with this gap,
						// but only while nSp is below the number of stored elevations.
						if ((nSp) < CoordTxt.Count)
						{
							cTxtExport.Add(CoordTxt[nSp - 1] + "                 " + dDistSezioneParzialeNew.ToString());
						}

						Point3d p2 = new Point3d(cPointSection.X + nFontSize / 2.0, cPointH1.Y + 1 * dDistanza, 0);
						// The spacing passed for the label check is the raw unscaled X gap.
						AddVertText(dDistProgressiva, p2, nFontSize, dDistSezioneParziale, ref cEntitiesList, csLayerProjQuot);

						AnpPromptMng.AddLine(new Point3d(cPointSection.X, (cPointH1.Y - dHeightSeg), 0), new Point3d(cPointSection.X, (cPointH1.Y + dHeightSeg), 0), csLayerProjQuot, ref cEntitiesList);

						cPointSectionPrec = cPointSection;
					}
				}
			}

		}




	}
}
