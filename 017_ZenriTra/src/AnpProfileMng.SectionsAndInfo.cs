/*
 * Places section markers along a drawn profile and draws the information area beneath it in
 * AutoCAD. DrawSectiosInProfileTr walks the points returned for the sections and turns plan
 * distances into profile X positions. It snaps each section onto the profile polyline and tags
 * every line and text it creates with XData, so a later run can find and delete them before
 * redrawing. DrawProfileInfo picks a whole-number reference elevation below the lowest point and
 * drops a vertical from each profile point to that baseline. It then draws the title area and the
 * Finca rows, after optionally thinning the points with GetProfilePoints. cPointH1 and cPointH2
 * are passed by ref through the row routines, so each routine starts from the position the
 * previous one left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.ApplicationServices;
using AcCmColor = Autodesk.AutoCAD.Colors.Color;
namespace ZenriTra;
public partial class AnpProfileMng : IDisposable
{
	/// <summary>
	/// Disegna le sezioni tracciabili lungo il profilo
	/// </summary>
	public bool DrawSectiosInProfileTr(AnpProfile cProfile, List<AnpSection> cSections, out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
	{
		// The out list is assigned before any early return, so callers get an empty list when the
		// profile is not drawn, its reference line is gone or no section is given.
		cPointsSectionsList = [];
		if (!cProfile.IsProfileDraw || !cProfile.PointRefId.IsValid || cProfile.PointRefId.IsErased)
			return false;
		if (cSections.Count == 0)
			return true;
		if (!cProfile.GetModelTr(out AnpModel currModel))
			return false;
		string layer = AnpCommon.LayerProfiliTracce;
		AnpLayerMng.CreateTransaction(layer, true, (AcCmColor)null, false, out ObjectId layerId);
		// If the current layer cannot be drawn on, the method returns false before any old marker
		// is deleted.
		if (!AnpPromptMng.IsCurrentLayerDrawableTr())
			return false;
		int colorIndex = cProfile.Sections.ColorIndex;
		//--- Legge le coordinate della polylinea del profilo ---------------
		List<Point3d> polyPoints = AnpPolylineMng.GetPoints3DFromPolylineOneTr(AnpTransactionMng.m_ta, cProfile.PolylineProfileId);
		AnpSectionsMng msSections = new();
		// The loop below reads this list as alternating runs of profile vertices and SECTIONPOINT
		// entries, measuring each one from the last vertex passed.
		List<AnpPoint> sectionPoints = msSections.GetPolyAndIntersectPointsTr(cSections, cProfile, true);
		// Only group members carrying the ANP_PROFILE_SECTELEMENT tag that this method writes are
		// deleted, so a rerun replaces the old markers instead of stacking duplicates, and the
		// other profile entities stay.
		if (AnpGroupMng.GetGroupEntiesTr(cProfile.GroupId, out List<ObjectId> listGrEntityIds))
			for (int j = 0; j < listGrEntityIds.Count; j++)
			{
				ObjectId enProfId = listGrEntityIds[j];
				if (Program.AnpDocument.Database.GetXDataTransaction(enProfId, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", out string xValue))
					_ = AnpPromptMng.DeleteEntity(enProfId);//Viene cancellata l'entity del profilo
			}
		List<AcadEntity> entitiesList = [];
		if (cProfile.PointRefId.IsValid && !cProfile.PointRefId.IsErased)
		{
			// PlotPoint is refreshed from the reference line's start point, so X positions begin
			// where that line currently is.
			_ = AnpPromptMng.GetEntityByIdTr(cProfile.PointRefId, out DBObject cDbObj);
			Line line = (Line)cDbObj;
			cProfile.PlotPoint = line.StartPoint;
		}
		Point3d currProfilePoint = cProfile.PlotPoint;
		if (sectionPoints.Count < 2)
			return false;
		AnpPoint linePoint1 = sectionPoints[0];
		AnpPoint linePoint2 = sectionPoints[1];
		AnpPoint cStartPoint = new("v1", currProfilePoint, AnpPointType.PROFILEPOINT)
		{
			ProfileSectPoint = linePoint1.Point
		};
		double scaleXDraw = cProfile.ScaleX;
		// cumulativeDist holds the plan length up to linePoint1, the last vertex passed; section
		// distances are added to it only for labels.
		double cumulativeDist = 0.0;
		Point3d point3ds = Point3d.Origin;
		Point3d point3de = Point3d.Origin;
		double dQsez = 0.0;
		// Worked example: for points [A, S, B] with S 30 m past A and B 100 m past A, j=1 labels S
		// at 30.00 and keeps A as the base, and j=2 moves the base to B with cumulativeDist = 100.
		for (int j = 1; j < sectionPoints.Count; j++)
		{
			point3ds = linePoint1.Point;
			point3de = linePoint2.Point;
			// Until snapped, a section takes the height of the last vertex.
			dQsez = currProfilePoint.Y;//Quota sezione
			// Z is dropped, so length is the horizontal plan distance in metres.
			Line line = new(new Point3d(point3ds.X, point3ds.Y, 0), new Point3d(point3de.X, point3de.Y, 0));
			double length = line.Length;//Lunghezza in m
			// Plan metres divided by ScaleXDraw give drawing units; 30 m with ScaleXDraw 2 lands
			// 15 units right of the current vertex.
			double xPos = currProfilePoint.X + length / cProfile.ScaleXDraw;
			double yPos = 0.0;
			Point3d sectPoint = new(xPos, dQsez, yPos);
			if (linePoint2.PointType == AnpPointType.SECTIONPOINT)
			{
				// The last point in the list is not snapped and keeps the vertex height.
				if (j < sectionPoints.Count - 1)//Controllo la sezione
				{
					// The three points define the vertical plane X = xPos, spanning Y and Z; its
					// first intersection with the profile polyline is the profile point at that
					// station.
					Plane plane = new(new Point3d(sectPoint.X, sectPoint.Y - 10000.0, sectPoint.Z), new Point3d(sectPoint.X, sectPoint.Y + 10000.0, sectPoint.Z), new Point3d(sectPoint.X, sectPoint.Y + 10000.0, sectPoint.Z + 10000.0));
					_ = AnpPolylineMng.GetIntersectPointsTr(polyPoints, plane, new Point3d(sectPoint.X, sectPoint.Y - 10000.0, sectPoint.Z), new Point3d(sectPoint.X, sectPoint.Y + 10000.0, sectPoint.Z), out List<Point3d> cIntPoints);
					if (cIntPoints.Count > 0)
						sectPoint = cIntPoints[0];
				}
				linePoint2.ProfileSectPoint = sectPoint;
				cPointsSectionsList.Add(linePoint2);
				// The tick runs from 10 to 13.5 times ScaleX above the profile point and the label
				// sits at 14.5, so marker size follows ScaleX, not ScaleXDraw.
				AcadLine acadLine = AnpPromptMng.DrawLineTr(new Point3d(sectPoint.X, sectPoint.Y + 10.0 * cProfile.ScaleX, sectPoint.Z), new Point3d(sectPoint.X, sectPoint.Y + 13.5 * cProfile.ScaleX, sectPoint.Z), layer, linePoint2.ColorIndex);
				entitiesList.Add(acadLine as AcadEntity);
				if (acadLine is not null)
				{
					ObjectId id = new(new IntPtr(acadLine.ObjectID));
					_ = Program.AnpDocument.Database.SetXDataTransaction(id, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", "LINE");
				}
				// Progressive distance is the last vertex's cumulative distance plus this offset;
				// a vertex at 100 m and a section 30 m further gives "name / 130.00". The "n2"
				// format adds culture-specific group separators.
				double pf = Math.Round(cumulativeDist + length, 2);
				string quotaSezStr = linePoint2.Name + " / " + pf.ToString("n2");
				cTxtExport.Add(linePoint2.Name + ";" + pf.ToString("n2"));
				AcadText acadText = AnpPromptMng.DrawVertTextOneTr(AnpTransactionMng.m_cCurDB, AnpTransactionMng.m_ta, quotaSezStr, new Point3d(sectPoint.X, sectPoint.Y + 14.5 * cProfile.ScaleX, sectPoint.Z), cProfile.FontSizeDraw - 0.2 * cProfile.ScaleX, layer, linePoint2.ColorIndex);
				entitiesList.Add(acadText as AcadEntity);
				if (acadText is not null)
				{
					ObjectId id = new(new IntPtr(acadText.ObjectID));
					_ = Program.AnpDocument.Database.SetXDataTransaction(id, AnpCommon.AppXDataName, "ANP_PROFILE_SECTELEMENT", "TEXT");
				}
				// Only linePoint2 advances; linePoint1 and currProfilePoint stay on the vertex, so
				// the next section is again measured from that vertex.
				if (j < sectionPoints.Count - 1)
					linePoint2 = sectionPoints[j + 1];
			}
			else
			{
				// At a vertex, the drawing position and cumulative distance move forward, and the
				// pair shifts so this vertex becomes linePoint1.
				cumulativeDist += length;
				currProfilePoint = sectPoint;
				AnpPoint pointSez = new(linePoint2.Name, sectPoint, linePoint2.PointType)
				{
					ProfileSectPoint = linePoint2.Point
				};
				if (j < sectionPoints.Count - 1)
				{
					linePoint1 = sectionPoints[j];
					linePoint2 = sectionPoints[j + 1];
				}
			}
		}
		// Adding the new entities to the profile group is what lets the next run's group scan find
		// and delete them.
		_ = AnpGroupMng.AddItemsTr(cProfile.GroupId, entitiesList);
		return true;
	}
	/// <summary>
	/// Thins the profile points by keeping the first point, then keeping a point once the distance
	/// accumulated since the last kept point reaches dDistMinPicchetti, when it is the last point,
	/// or when its name starts with "v". Example: minimum 20 and partial distances [8, 7, 9, 15]
	/// keep p0, p3 (24) and p4 (15). The input needs at least one point and Count-1 distances.
	/// </summary>
	private void GetProfilePoints(double dDistMinPicchetti, ref List<AnpPoint> cPointsProfile, ref List<double> cDistParzList)
	{
		List<AnpPoint> stazPointsList = new();
		List<double> distPzsList = new();
		stazPointsList.Add(cPointsProfile[0]);
		double distCurr = 0.0;
		for (int i = 1; i < cPointsProfile.Count; i++)
		{
			AnpPoint prevPoint = cPointsProfile[i - 1];
			_ = prevPoint.Point;
			AnpPoint currPoint = cPointsProfile[i];
			_ = currPoint.Point;
			double distCurrPrev = cDistParzList[i - 1];
			distCurr += distCurrPrev;
			if (distCurr >= dDistMinPicchetti || i == cPointsProfile.Count - 1 || currPoint.Name.StartsWith("v"))
			{
				stazPointsList.Add(cPointsProfile[i]);
				distPzsList.Add(distCurr);
				distCurr = 0.0;
			}
		}
		// The distance list ends one entry shorter than the point list, matching the input layout
		// where entry i-1 is the distance from point i-1 to point i.
		cPointsProfile = stazPointsList;
		cDistParzList = distPzsList;
	}
	private void DrawProfileInfo(AnpProfile cProfile, string csLayer, List<AnpPoint> cPointsProfile, List<double> cDistParzList, ObjectId cPolylineProjId, ref List<AcadEntity> cEntitiesList, double dFontSize, double dHeightFinche, double nProfileYMin, double nBordoYMax, out Point3d cPointH1, out Point3d cPointH2, out double nYMin, double dFincheXStart, double dFincheXEnd)
	{
		// fontSize is the profile font grown by 0.2 and scaled by ScaleX; row heights are fixed
		// fractions of dHeightFinche, with heightRows = dHeightFinche / 12.5.
		double fontSize = (cProfile.FontSize + 0.2) * cProfile.ScaleX;
		double heightRows = dHeightFinche / 12.5;
		double heightRowsP9 = 0.7 * heightRows;
		string layerQuotaProjProfile = AnpCommon.LayerProfiliProiez;
		AnpLayerMng.Create(layerQuotaProjProfile, true, (AcCmColor)null, false, out ObjectId layerId);
		string layerBase = AnpCommon.LayerProfiliBase;
		AnpLayerMng.Create(layerBase, true, (AcCmColor)null, false, out layerId);
		string layerQuot = AnpCommon.LayerProfiliQuot;
		AnpLayerMng.Create(layerQuot, true, (AcCmColor)null, false, out layerId);
		string layerCurvProfile = AnpCommon.LayerProfiliVertici;
		AnpLayerMng.Create(layerCurvProfile, true, (AcCmColor)null, false, out layerId);
		string layerPicchComm = AnpCommon.LayerProfiliCommenti;
		AnpLayerMng.Create(layerPicchComm, true, (AcCmColor)null, false, out layerId);
		//Calcola l'altezza minima per i vari disegni
		double quotaMin = GetQuotaMin(cPointsProfile);
		List<Point3d> profilePoints = AnpPolylineMng.GetPoints3DFromPolyline(cPolylineProjId);
		// When a projected model exists and dips below nProfileYMin, quotaMin is lowered by the
		// drawing-unit gap times ScaleYDraw, which converts it to elevation units.
		if (cProfile.ModelProjHandle != 0L && profilePoints.Count > 0)
		{
			double minY = AnpUtil.GetMinPointY(profilePoints).Y;
			if (minY < nProfileYMin)
			{
				quotaMin -= (nProfileYMin - minY) * cProfile.ScaleYDraw;
				nProfileYMin = minY;
			}
		}
		double currQuotaRif = cProfile.QuotaRif;
		double hToCentre = 3.5 * cProfile.ScaleX;
		// A reference elevation that is zero, or less than 3.5·ScaleX drawing units below
		// quotaMin, is replaced and rounded down to a whole number. For quotaMin 102.7 with both
		// scales at 1, 99.2 becomes 99; for -2.3 the result is ceil(-2.3) - 1 = -3.
		if (currQuotaRif > quotaMin - hToCentre * cProfile.ScaleYDraw || currQuotaRif == 0.0)
		{
			currQuotaRif = quotaMin - hToCentre * cProfile.ScaleYDraw;
			if (currQuotaRif > 0.0)
			{
				double toSubtract = currQuotaRif - (int)currQuotaRif;
				currQuotaRif -= toSubtract;
			}
			else
				currQuotaRif = Math.Ceiling(currQuotaRif) - 1.0;
		}
		// Converts the elevation gap back to drawing units; with the values above, (102.7 - 99) /
		// 1 = 3.7 units below the lowest profile point.
		hToCentre = (quotaMin - currQuotaRif) / cProfile.ScaleYDraw;
		double dMinDistPicchetti = (double)Settings.Default.g_dDistMinFinche;
		// The thinned lists replace only this method's parameters, so the caller's lists are left
		// unchanged.
		if (dMinDistPicchetti > 0.0)
			GetProfilePoints(dMinDistPicchetti, ref cPointsProfile, ref cDistParzList);
		// nYMin is the drawing Y of the reference elevation, where every vertical and the top of
		// the Finca rows meet.
		nYMin = nProfileYMin - hToCentre;
		for (int i = 0; i < cPointsProfile.Count; i++)
		{
			AnpPoint currPoint = cPointsProfile[i];
			Point3d p3dip = currPoint.Point;
			Point3d cEndP = new(p3dip.X, nYMin, 0.0);
			string quotaLayer = layerQuotaProjProfile;
			if (currPoint.Name.StartsWith("v"))
				quotaLayer = layerCurvProfile;
			AcadLine line = AnpPromptMng.DrawLine(p3dip, cEndP, quotaLayer);
			cEntitiesList.Add(line as AcadEntity);
			// The first vertical stores the start point's ProfileSectPoint Z as XData text, so
			// that value can be read back from the drawing.
			if (i == 0)
			{
				double zStart = currPoint.ProfileSectPoint.Z;
				ObjectId id = new(new IntPtr(line.ObjectID));
				_ = Program.AnpDocument.Database.SetXData(id, AnpCommon.AppXDataName, "ANP_PROFILE_LINESTART", zStart.ToString());
			}
		}
		// H1 is moved left by the title width (LenghtTitleFinche font heights) to leave room for
		// the row titles.
		cPointH1 = new Point3d(dFincheXStart - cProfile.LenghtTitleFinche * dFontSize, nYMin, 0.0);
		cPointH2 = new Point3d(dFincheXEnd, nYMin, 0.0);
		// The Evvanix layout widens H2 by half a title and frames a box above nBordoYMax,
		// 85·ScaleX high, with a divider at 58.5 and a heading at 71.
		if (cProfile.IsProfileEvvanix)
		{
			cPointH2 = new Point3d(dFincheXEnd + cProfile.LenghtTitleFinche * dFontSize / 2.0, nYMin, 0.0);
			double dYCurr = 85.0;
			double hToCentreEvvanix = 58.5;
			double yEvvanixHTextCenter = 71.0;
			AcadLine curreLine = AnpPromptMng.DrawLine(cPointH1, new Point3d(cPointH1.X, nBordoYMax + dYCurr * cProfile.ScaleX, 0.0), layerBase);
			cEntitiesList.Add(curreLine as AcadEntity);
			curreLine = AnpPromptMng.DrawLine(cPointH2, new Point3d(cPointH2.X, nBordoYMax + dYCurr * cProfile.ScaleX, 0.0), layerBase);
			cEntitiesList.Add(curreLine as AcadEntity);
			curreLine = AnpPromptMng.DrawLine(new Point3d(cPointH1.X, nBordoYMax + dYCurr * cProfile.ScaleX, 0.0), new Point3d(cPointH2.X, nBordoYMax + dYCurr * cProfile.ScaleX, 0.0), layerBase);
			cEntitiesList.Add(curreLine as AcadEntity);
			curreLine = AnpPromptMng.DrawLine(new Point3d(cPointH1.X, nBordoYMax + hToCentreEvvanix * cProfile.ScaleX, 0.0), new Point3d(cPointH2.X, nBordoYMax + hToCentreEvvanix * cProfile.ScaleX, 0.0), layerBase);
			cEntitiesList.Add(curreLine as AcadEntity);
			AcadText acadText = AnpPromptMng.DrawText(Properties.AnpCustomResource.msgIntersezioni, new Point3d(cPointH1.X + 2.0 * heightRows, nBordoYMax + yEvvanixHTextCenter * cProfile.ScaleX, 0.0), fontSize * 2.2, layerBase);
			cEntitiesList.Add(acadText as AcadEntity);
		}
		DrawProfileInfoLeft(cProfile, cProfile.Description, csLayer, cPointH1, cProfile.ScaleX, cProfile.ScaleY, fontSize, dHeightFinche, quotaMin, currQuotaRif, nBordoYMax, ref cEntitiesList);
		DrawPicchettiInPlan(cProfile, cPointsProfile, ref cEntitiesList);
		AcadLine acadLine2 = AnpPromptMng.DrawLine(cPointH1, cPointH2, layerBase);
		cEntitiesList.Add(acadLine2 as AcadEntity);
		// The left edge of the rows drops by alzFinca, which the Finche object computes from the
		// row height.
		double alzFinca = cProfile.Finche.GetAltezzaFincheTerr(heightRows, dHeightFinche);
		Point3d endP = new(cPointH1.X, cPointH1.Y - alzFinca, 0.0);
		acadLine2 = AnpPromptMng.DrawLine(cPointH1, endP, layerBase);
		cEntitiesList.Add(acadLine2 as AcadEntity);
		if (cProfile.IsProfileEvvanix)
		{
			Point3d endP2 = new(cPointH2.X, cPointH2.Y - alzFinca, 0.0);
			acadLine2 = AnpPromptMng.DrawLine(cPointH2, endP2, layerBase);
			cEntitiesList.Add(acadLine2 as AcadEntity);
			// Evvanix layout always draws the points table and turns off the stakes row. This
			// change is written into the profile's Finche object and is not restored.
			cProfile.Finche.ViewFincaPicchetti = false;
			// In Evvanix the row order is fixed: points, ground elevations, partial distances,
			// progressive distances, then a 7-row divider taken from the H1 left by those calls,
			// and finally the ettometriche row.
			DrawFincaPicchettiAndPunti(cPointsProfile, cDistParzList, dHeightFinche, heightRows, cProfile.ScaleYDraw, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, layerPicchComm, nYMin, cProfile.NumeraPicchetti, ref cPointH1, ref cPointH2, ref cEntitiesList, cProfile.Finche, true, cProfile.DrawVertexComm);
			DrawFincaQuoteTerreno(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, ref cPointH1, ref cPointH2, ref cEntitiesList, true);
			DrawFincaDistParziali(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, cProfile.ScaleXDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, true);
			DrawFincaDistProgressive(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, cProfile.ProgrRif, ref cPointH1, ref cPointH2, ref cEntitiesList, true);
			double hToText = 7.0 * heightRows;
			endP = new Point3d(cPointH1.X, cPointH1.Y - hToText, 0.0);
			acadLine2 = AnpPromptMng.DrawLine(cPointH1, endP, layerBase);
			cEntitiesList.Add(acadLine2 as AcadEntity);
			DrawFincaDistEttometriche(cPointsProfile, cProfile.ScaleXDraw, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, ref cPointH1, ref cPointH2, ref cEntitiesList, true);
		}
		else
		{
			// Here each row is drawn only when its flag is set, and the order differs from
			// Evvanix, with ground elevations last.
			if (cProfile.Finche.ViewFincaPicchetti || cProfile.Finche.ViewFincaPunti)
				DrawFincaPicchettiAndPunti(cPointsProfile, cDistParzList, dHeightFinche, heightRows, cProfile.ScaleYDraw, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, layerPicchComm, nYMin, cProfile.NumeraPicchetti, ref cPointH1, ref cPointH2, ref cEntitiesList, cProfile.Finche, false, cProfile.DrawVertexComm);
			if (cProfile.Finche.ViewFincaDistParz)
				DrawFincaDistParziali(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, cProfile.ScaleXDraw, ref cPointH1, ref cPointH2, ref cEntitiesList, false);
			if (cProfile.Finche.ViewFincaDistProgr)
				DrawFincaDistProgressive(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, cProfile.ProgrRif, ref cPointH1, ref cPointH2, ref cEntitiesList, false);
			if (cProfile.Finche.ViewFincaQuoteTerreno)
				DrawFincaQuoteTerreno(cPointsProfile, cDistParzList, dHeightFinche, heightRows, dFontSize, fontSize, heightRowsP9, layerBase, layerQuot, layerCurvProfile, ref cPointH1, ref cPointH2, ref cEntitiesList, false);
		}
	}
}
