/*
 * Samples terrain heights from a model's 3D faces, cleans up or checks line, polyline and point
 * entities against a surface's outer border, and builds corridor and terrain triangulations from
 * road profiles. PointOnTrianglesBegin, PointOnTrianglesFire and PointOnTrianglesEnd share
 * m_cEntitiesList: Begin loads the faces once, Fire projects points onto them repeatedly, and End
 * empties the list. Every elevation lookup treats -9999.0 from FindElevation as "no face under
 * this point". The static delete and verify methods open an undo mark on the active document and
 * close it on every return path, so each run undoes as one step. Corridor drawing triangulates
 * terrain points outside each corridor border, with that border as breaklines and boundary, and
 * records group handles and layer tags as XData.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenriTra.Properties;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra;

internal partial class AnpSurfacesMng
{
	/// <summary>
	/// Faces loaded by PointOnTrianglesBegin, already transformed by the viewport matrix. Null
	/// means no model is loaded, and Fire then returns false. PointOnTrianglesEnd empties the list
	/// but leaves it non-null, so a later Fire still calls FindElevation, with an empty list.
	/// </summary>
	private List<AnpEntity> m_cEntitiesList;

	public static string Error;

	/// <summary>
	/// Passing a null model releases the cached faces and leaves the manager unloaded.
	/// </summary>
	public void PointOnTrianglesBegin(AnpModel cModel)
	{
		if (cModel == null)
		{
			if (m_cEntitiesList != null)
			{
				m_cEntitiesList.Clear();
			}
			m_cEntitiesList = null;
			return;
		}
		// Only the second matrix is kept. The faces are moved into that space, so the points given
		// to Fire must be in the same space, and the elevations it returns are in it too.
		AnpUtil.GetViewPortMatrix(out var _, out var cMatrix);
		if (m_cEntitiesList != null)
		{
			m_cEntitiesList.Clear();
		}
		// The out parameter replaces the list, so the Clear above only empties the previous list
		// before it is dropped.
		AnpModelMng.GetFaces3DFromModel(cModel, out m_cEntitiesList);
		AnpUtil.TransformBy(ref m_cEntitiesList, cMatrix);
	}

	public bool PointOnTrianglesFire(ref Point3d cPoint)
	{
		if (m_cEntitiesList == null)
		{
			return false;
		}
		double dElevation = AnpFacesMng.FindElevation(m_cEntitiesList, cPoint);
		// -9999.0 is the sentinel for a point outside all faces. The ref point is then left
		// unchanged.
		if (dElevation == -9999.0)
		{
			return false;
		}
		// X and Y are kept and only Z is replaced. For example, (100, 200, 0) over a face at
		// height 12.5 becomes (100, 200, 12.5).
		cPoint = new Point3d(cPoint.X, cPoint.Y, dElevation);
		return true;
	}

	public void PointOnTrianglesEnd()
	{
		if (m_cEntitiesList != null)
		{
			m_cEntitiesList.Clear();
		}
	}

	/// <summary>
	/// Interactive loop that reloads and transforms the faces once, then keeps asking for points
	/// until SelectPoint returns 1 or 2. Any other result is treated as a picked point. Picks
	/// outside every face are ignored silently.
	/// </summary>
	public void PointOnTriangles(AnpModel cModel, bool bDrawPoint)
	{
		AnpUtil.GetViewPortMatrix(out var cMatrixI, out var cMatrix);
		AnpModelMng.GetFaces3DFromModel(cModel, out var cEntsList);
		AnpUtil.TransformBy(ref cEntsList, cMatrix);
		while (true)
		{
			int nRes = AnpPromptMng.SelectPoint(out var PointPrj, AnpCustomResource.msgSelPoint);
			if (nRes == 1 || nRes == 2)
			{
				break;
			}
			double dElevation = AnpFacesMng.FindElevation(cEntsList, PointPrj);
			if (dElevation != -9999.0)
			{
				if (bDrawPoint)
				{
					// The projected point is moved back with the inverse matrix so the marker
					// lands in drawing coordinates. The label still shows the elevation found in
					// the transformed space.
					PointPrj = new Point3d(PointPrj.X, PointPrj.Y, dElevation).TransformBy(cMatrixI);
					AnpPromptMng.DrawPoint(PointPrj, "");
					// The label is rounded to three decimals, so 12.34567 is shown as "12.346".
					AnpPromptMng.DrawText(Math.Round(dElevation, 3).ToString(), PointPrj, 1.0, 0.0, "");
				}
				else
				{
					AnpPromptMng.EditorWriteMessage(AnpCustomResource.msgQuota2 + Math.Round(dElevation, 3));
				}
			}
		}
	}

	/// <summary>
	/// Exact, case-sensitive name match by linear scan. An empty list returns false, and a null
	/// list throws when foreach starts.
	/// </summary>
	public bool ExistVolume(string csName, List<AnpVolumeModel> cVolsList)
	{
		foreach (AnpVolumeModel cVols in cVolsList)
		{
			if (cVols.Name == csName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// If a layer name is given and creating it fails, only a message box appears and nothing is
	/// drawn. An empty or null name skips layer creation and passes the name on to the drawing
	/// calls.
	/// </summary>
	public void PointOnTrianglesDraw(Point3d cPoint, double dOffset, bool bDrawPoint, string csCurLayer)
	{
		if (!string.IsNullOrEmpty(csCurLayer) && !AnpLayerMng.Create(csCurLayer, out var cLyrId))
		{
			MessageBox.Show("Error creating layer " + csCurLayer);
		}
		else
		{
			AnpPromptMng.DrawPoint(cPoint, csCurLayer);
			if (bDrawPoint)
			{
				double dLabel = 0.0;
				// A nonzero dOffset replaces the point's Z in the label. With dOffset 0 and Z
				// 5.1234 the label reads "5.123". With dOffset 2.5 it reads "2.5".
				dLabel = ((!(dOffset != 0.0)) ? cPoint.Z : dOffset);
				AnpPromptMng.DrawText(Math.Round(dLabel, 3).ToString(), cPoint, 1.0, 0.0, csCurLayer);
			}
		}
	}

	/// <summary>
	/// Asks for a single point. A result of 1 or 2 returns false. A pick with a nonzero Z is
	/// accepted as it is, with no face lookup. Only Z exactly 0.0 triggers projection onto the
	/// faces, which are loaded on every call.
	/// </summary>
	public bool PointOnTrianglesEx1(AnpModel cModel, out Point3d cPoint)
	{
		cPoint = default(Point3d);
		double dElevation = -9999.0;
		AnpUtil.GetViewPortMatrix(out var _, out var cMatrix);
		AnpModelMng.GetFaces3DFromModel(cModel, out var cEntsList);
		AnpUtil.TransformBy(ref cEntsList, cMatrix);
		int nRes = AnpPromptMng.SelectPoint(out cPoint, AnpCustomResource.msgSelPoint);
		if (nRes == 1 || nRes == 2)
		{
			return false;
		}
		dElevation = cPoint.Z;
		if (cPoint.Z != 0.0)
		{
			return true;
		}
		dElevation = AnpFacesMng.FindElevation(cEntsList, cPoint);
		if (dElevation == -9999.0)
		{
			return false;
		}
		cPoint = new Point3d(cPoint.X, cPoint.Y, dElevation);
		return true;
	}

	public static void InsertVincolo(string csSurfaceName, AnpModel cModelSurface)
	{
		// Default layer name: for surface "dtm" it is LayerSuperfici + "_DTM_VINCOLI". The first
		// model layer whose name starts with "ANP_VINCOLI_PROGETTO" overrides it.
		string cLayerName = AnpCommon.LayerSuperfici + "_" + csSurfaceName.ToUpper() + "_VINCOLI";
		foreach (AnpLayer layer in cModelSurface.Layers)
		{
			if (layer.Name.StartsWith("ANP_VINCOLI_PROGETTO"))
			{
				cLayerName = layer.Name;
				break;
			}
		}
		AnpLayerMng.Create(cLayerName, out var _);
		// The palette tree is rebuilt only when the layer was newly added to the model.
		if (AnpModelMng.AddLayerToModel(cLayerName, cModelSurface))
		{
			Program.MainPalette.InitializeModelsNode();
		}
		AnpLayerMng.Modify(cLayerName, false, false, null, false);
		// The layer is made current before the 3DPOLY command is sent, so the polyline the user
		// draws lands on it.
		AnpLayerMng.SetCurrentLayer(cLayerName);
		AnpPromptMng.SendToAcadCommand("_3dpoly ");
	}

	/// <summary>
	/// With a usable outer border, deletes polylines with any vertex inside it and lines with
	/// either endpoint inside it. Without a usable border, deletes every polyline and line on the
	/// model's layers.
	/// </summary>
	public static void DeleteVinclesSurface(AnpSurface cSurface)
	{
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
		Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out var cModel);
		List<Point3d> Points = new List<Point3d>();
		AnpBorder borderExtern = cSurface.BorderExtern;
		if (borderExtern != null && borderExtern.PolyId.IsValid && !borderExtern.PolyId.IsErased)
		{
			Points = borderExtern.PolyId.GetPoints3DFromPolyline();
		}
		List<ObjectId> cPolyIds = new List<ObjectId>();
		List<ObjectId> cLineIds = new List<ObjectId>();
		foreach (AnpLayer layer in cModel.Layers)
		{
			// The filter is a comma-separated list of entity type names, so both heavy and
			// lightweight polylines are collected.
			layer.Name.GetEntIdArrayFromLayer("POLYLINE,LWPOLYLINE", out var IDs);
			cPolyIds.AddRange(IDs);
			layer.Name.GetEntIdArrayFromLayer("LINE", out IDs);
			cLineIds.AddRange(IDs);
		}
		if (Points.Count > 0)
		{
			foreach (ObjectId cPolyId in cPolyIds)
			{
				// The border polyline may sit on one of the model's layers, and it is skipped so
				// it is never deleted by its own test.
				if (cPolyId == borderExtern.PolyId)
				{
					continue;
				}
				List<Point3d> points3DFromPolyline = cPolyId.GetPoints3DFromPolyline();
				foreach (Point3d cVertex in points3DFromPolyline)
				{
					if (cVertex.PointInPolygon(Points))
					{
						AnpPromptMng.DeleteEntity(cPolyId);
						// One vertex inside is enough. The break stops the vertex loop so the same
						// polyline is not deleted twice.
						break;
					}
				}
			}
			foreach (ObjectId cLineId in cLineIds)
			{
				AnpPromptMng.GetEntityById(cLineId, out var pEntity);
				Line line = pEntity as Line;
				if (line.StartPoint.PointInPolygon(Points) || line.EndPoint.PointInPolygon(Points))
				{
					AnpPromptMng.DeleteEntity(cLineId);
				}
			}
		}
		else
		{
			foreach (ObjectId cPolyId in cPolyIds)
			{
				AnpPromptMng.DeleteEntity(cPolyId);
			}
			foreach (ObjectId cLineId in cLineIds)
			{
				AnpPromptMng.DeleteEntity(cLineId);
			}
		}
		// Regenerates once after all deletions, before the undo mark closes.
		AnpPromptMng.Regen();
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
	}

	/// <summary>
	/// Same border rule as DeleteVinclesSurface, applied to POINT entities: with a usable border
	/// only points inside it are deleted, otherwise all points on the model's layers are deleted.
	/// </summary>
	public static void DeletePointsSurface(AnpSurface cSurface)
	{
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
		Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out var cModel);
		List<Point3d> Points = new List<Point3d>();
		AnpBorder borderExtern = cSurface.BorderExtern;
		if (borderExtern != null && borderExtern.PolyId.IsValid && !borderExtern.PolyId.IsErased)
		{
			Points = borderExtern.PolyId.GetPoints3DFromPolyline();
		}
		List<ObjectId> cPointIds = new List<ObjectId>();
		foreach (AnpLayer layer in cModel.Layers)
		{
			layer.Name.GetEntIdArrayFromLayer("POINT", out var IDs);
			cPointIds.AddRange(IDs);
		}
		if (Points.Count > 0)
		{
			foreach (ObjectId cPointId in cPointIds)
			{
				AnpPromptMng.GetEntityById(cPointId, out var pEntity);
				if ((pEntity as DBPoint).Position.PointInPolygon(Points))
				{
					AnpPromptMng.DeleteEntity(cPointId);
				}
			}
		}
		else
		{
			foreach (ObjectId cPointId in cPointIds)
			{
				AnpPromptMng.DeleteEntity(cPointId);
			}
		}
		AnpPromptMng.Regen();
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
	}

	/// <summary>
	/// Returns false and deletes nothing when the border is missing, invalid or erased. The undo
	/// mark is closed before that early return so marks stay paired.
	/// </summary>
	public static bool DeletePointsSurfaceOnBorder(AnpSurface cSurface)
	{
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
		Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out var cModel);
		List<Point3d> Points = new List<Point3d>();
		AnpBorder borderExtern = cSurface.BorderExtern;
		if (borderExtern == null || !borderExtern.PolyId.IsValid || borderExtern.PolyId.IsErased)
		{
			((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
			return false;
		}
		Points = borderExtern.PolyId.GetPoints3DFromPolyline();
		List<ObjectId> cPointIds = new List<ObjectId>();
		foreach (AnpLayer layer in cModel.Layers)
		{
			layer.Name.GetEntIdArrayFromLayer("POINT", out var IDs);
			cPointIds.AddRange(IDs);
		}
		foreach (ObjectId cPointId in cPointIds)
		{
			AnpPromptMng.GetEntityById(cPointId, out var pEntity);
			// PointOnPolygon is used instead of PointInPolygon, so only points that test as lying
			// on the border outline are removed.
			if ((pEntity as DBPoint).Position.PointOnPolygon(Points))
			{
				AnpPromptMng.DeleteEntity(cPointId);
			}
		}
		AnpPromptMng.Regen();
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
		return true;
	}

	/// <summary>
	/// Collects point positions from the model's layers, then marks lines whose two ends both have
	/// no point within 0.02 in X and Y. The user confirms before those lines are deleted.
	/// </summary>
	public static void VerifyVinclesSurface(AnpSurface cSurface)
	{
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
		Program.AnpDocument.Database.GetModel(cSurface.ModelHandle, out var cModel);
		List<Point3d> cBorderPoints = new List<Point3d>();
		AnpBorder borderExtern = cSurface.BorderExtern;
		if (borderExtern != null && borderExtern.PolyId.IsValid && !borderExtern.PolyId.IsErased)
		{
			cBorderPoints = borderExtern.PolyId.GetPoints3DFromPolyline();
		}
		List<ObjectId> cPointIds = new List<ObjectId>();
		foreach (AnpLayer layer in cModel.Layers)
		{
			layer.Name.GetEntIdArrayFromLayer("POINT", out var IDs);
			cPointIds.AddRange(IDs);
		}
		List<Point3d> cModelPoints = new List<Point3d>();
		foreach (ObjectId cPointId in cPointIds)
		{
			AnpPromptMng.GetEntityById(cPointId, out var pEntity);
			DBPoint dBPoint = pEntity as DBPoint;
			cModelPoints.Add(dBPoint.Position);
		}
		List<ObjectId> cLineIds = new List<ObjectId>();
		foreach (AnpLayer layer2 in cModel.Layers)
		{
			layer2.Name.GetEntIdArrayFromLayer("LINE", out var IDs2);
			cLineIds.AddRange(IDs2);
		}
		List<ObjectId> cLooseLineIds = new List<ObjectId>();
		foreach (ObjectId cLineId in cLineIds)
		{
			AnpPromptMng.GetEntityById(cLineId, out var pEntity2);
			Line line = pEntity2 as Line;
			Point3d startPoint = line.StartPoint;
			Point3d endPoint = line.EndPoint;
			// With a border, a line that starts outside it and ends inside it is skipped and never
			// checked.
			if (cBorderPoints.Count > 0 && !startPoint.PointInPolygon(cBorderPoints) && endPoint.PointInPolygon(cBorderPoints))
			{
				continue;
			}
			// FindPointInGroup may move these local endpoint copies onto a matching point. The
			// Line entities themselves are not changed.
			int nStartMatch = FindPointInGroup(ref startPoint, cModelPoints);
			int nEndMatch = FindPointInGroup(ref endPoint, cModelPoints);
			// A result of 2 means no point shares that XY position. A line is listed only when
			// both ends return 2.
			if (nStartMatch > 1 && nEndMatch > 1)
			{
				cLooseLineIds.Add(cLineId);
			}
		}
		if (cLooseLineIds.Count > 0)
		{
			// Answering No closes the undo mark and returns with nothing deleted.
			if (MessageBox.Show(AnpCustomResource.msgDelVinclesWithoutPoint, "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
				return;
			}
			foreach (ObjectId cLineId in cLooseLineIds)
			{
				AnpPromptMng.DeleteEntity(cLineId);
			}
			AnpPromptMng.Regen();
		}
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
	}

	/// <summary>
	/// Returns 0 if the first point within 0.02 in both X and Y also matches Z within 0.02. Returns
	/// 1 if Z differs, after copying that point into cPoint. Returns 2 if no point matches in XY.
	/// The first XY match decides, even if a later point would also match Z. The tolerance is a
	/// square box, not a circle. For example, end (10, 10, 5) against point (10.01, 10, 5.5)
	/// returns 1, and the end becomes (10.01, 10, 5.5).
	/// </summary>
	private static int FindPointInGroup(ref Point3d cPoint, List<Point3d> cPoints)
	{
		foreach (Point3d cPoint2 in cPoints)
		{
			if (Math.Abs(cPoint2.X - cPoint.X) < 0.02 && Math.Abs(cPoint2.Y - cPoint.Y) < 0.02)
			{
				if (Math.Abs(cPoint2.Z - cPoint.Z) < 0.02)
				{
					return 0;
				}
				cPoint = cPoint2;
				return 1;
			}
		}
		return 2;
	}

	/// <summary>
	/// For each profile with a non-empty corridor border, redraws and regroups its corridor, stores
	/// the group handle in the profile's XData and tags the surface layers. It then gathers terrain
	/// vertices outside the border and adds the border as 3D breaklines. One triangulation on
	/// LayerCorridorTerr covers all profiles.
	/// </summary>
	public bool DrawCorridorsAndTerrain()
	{
		if (!AnpPromptMng.IsCurrentLayerDrawable())
		{
			return false;
		}
		Program.AnpDocument.Database.LoadProfilesFromDb(out var profilesList);
		AnpTerrainMng anpTerrainMng = new AnpTerrainMng();
		List<List<Point3d>> cBorders = new List<List<Point3d>>();
		List<Point3d> Points = new List<Point3d>();
		List<AnpLine> lines = new List<AnpLine>();
		foreach (AnpProfile cProfile in profilesList)
		{
			if (cProfile.CorridorGroupId.IsValid && !cProfile.CorridorGroupId.IsErased)
			{
				// The previous corridor group is cleared first, so repeated runs do not leave
				// stale corridor entities.
				AnpGroupMng.ClearGroup(cProfile.CorridorGroupId);
			}
			Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out var sectionsList);
			GetPointsBorderCorridor(cProfile, sectionsList, out var cBorderPoints);
			if (cBorderPoints.Count == 0)
			{
				continue;
			}
			cBorders.Add(cBorderPoints);
			List<AcadEntity> entityList = new List<AcadEntity>();
			DrawCorridor(cProfile, sectionsList, 1, ref entityList, true, out var cSurfacesName);
			AcadGroup group = AnpGroupMng.CreateGroup(cProfile.GroupName + "_CORRIDOR", entityList);
			AnpPromptMng.GetHandleByObjectId(group.ObjectID, out var HandleKey);
			new ObjectId(new IntPtr(group.ObjectID));
			Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDORGPID", HandleKey.ToString());
			foreach (string csSurfName in cSurfacesName)
			{
				if (AnpLayerMng.GetLayerObjectId(csSurfName, out var cLyrId))
				{
					Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "OTHERSURFACE", csSurfName);
					Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "OTHERSURFACEDETAIL", "");
				}
			}
			Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out var cModel);
			AnpModelMng.GetFaces3DFromModel(cModel, out var cEntsList);
			foreach (AnpEntity cEnt in cEntsList)
			{
				foreach (Point3d point in cEnt.Points)
				{
					// Contains uses exact coordinate equality, so vertices shared by adjacent
					// faces are added once.
					if (!Points.Contains(point) && !point.PointInPolygon(cBorderPoints))
					{
						Points.Add(point);
					}
				}
			}
			cBorderPoints.GetLinesFromPolyline(bPolyline3D: true, out var cLinesList);
			lines.AddRange(cLinesList);
		}
		// A vertex outside one profile's border can still lie inside another profile's border
		// gathered later. This pass drops it against every border.
		Points.RemoveAll(p => cBorders.Exists(b => p.PointInPolygon(b)));
		string csLayer = "ANP_STRADA_TERRENO";
		// The "ANP_STRADA_TERRENO" layer is emptied, and LayerCorridorTerr is created with color
		// 94 and cleared, so the new triangulation replaces the old faces.
		AnpLayerMng.Clear(csLayer, true);
		csLayer = AnpCommon.LayerCorridorTerr;
		AnpLayerMng.Create(csLayer, true, Color.FromColorIndex(ColorMethod.ByLayer, 94), false, out var _);
		AnpLayerMng.Clear(csLayer, true);
		List<AcadEntity> EntitiesList = new List<AcadEntity>();
		// Each corridor border goes in cBorders as a separate boundary alongside the breaklines in
		// lines.
		anpTerrainMng.Triangulate(csLayer, 94, Points, lines, null, false, cBorders, 500.0, true, ref EntitiesList, true, false, false);
		if (!AnpLayerMng.GetLayerObjectId(csLayer, out var lyrId))
		{
			// If the layer cannot be found afterwards, the method still returns true, but the
			// layer gets no surface-target XData.
			return true;
		}
		// These VIRTUAL XData entries mark the layer as a surface target of type ACAD_SURFACE,
		// naming itself as the target.
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "OTHERSURFACE", "");
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "SURFACETARGET", csLayer);
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "SURFACETARGETTYPE", "ACAD_SURFACE");
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "SURFACETARGETDETAIL", "");
		Program.AnpDocument.Database.SetXData(lyrId, "VIRTUAL", "SURFACETARGETN3D", "0");
		return true;
	}

	/// <summary>
	/// Collects terrain face vertices and model polyline vertices that lie outside one profile's
	/// corridor border. Unlike DrawCorridorsAndTerrain, it does not remove duplicates. It then
	/// triangulates them on csLayerExt, with the border as both breaklines and the only boundary.
	/// </summary>
	public void DrawSurfaceExternal(AnpProfile cProfile, List<AnpSection> cSectionsList, AnpModel cModelTerreno, string csLayerExt, short nColorExtIndex, out ObjectId cLyrExtId)
	{
		AnpModelMng.GetFaces3DFromModel(cModelTerreno, out var cEntsList);
		GetPointsBorderCorridor(cProfile, cSectionsList, out var Points);
		List<Point3d> cOuterPoints = new List<Point3d>();
		foreach (AnpEntity cEnt in cEntsList)
		{
			foreach (Point3d point in cEnt.Points)
			{
				if (!point.PointInPolygon(Points))
				{
					cOuterPoints.Add(point);
				}
			}
		}
		AnpModelMng.GetPolyLineFromModel(cModelTerreno, out var cPolysList);
		foreach (List<Point3d> cPolyPoints in cPolysList)
		{
			foreach (Point3d point2 in cPolyPoints)
			{
				if (!point2.PointInPolygon(Points))
				{
					cOuterPoints.Add(point2);
				}
			}
		}
		List<AnpLine> lines = new List<AnpLine>();
		Points.GetLinesFromPolyline(bPolyline3D: true, out var cLinesList);
		lines.AddRange(cLinesList);
		AnpLayerMng.Create(csLayerExt, true, Color.FromColorIndex(ColorMethod.ByLayer, nColorExtIndex), false, out cLyrExtId);
		// The layer is cleared after it is created, so a rerun replaces the earlier outside
		// surface instead of adding to it.
		AnpLayerMng.Clear(csLayerExt, true);
		List<List<Point3d>> cBorders = new List<List<Point3d>>();
		cBorders.Add(Points);
		List<AcadEntity> EntitiesList = new List<AcadEntity>();
		new AnpTerrainMng().Triangulate(csLayerExt, nColorExtIndex, cOuterPoints, lines, null, false, cBorders, 250.0, true, ref EntitiesList, true, false, false);
	}

	/// <summary>
	/// Shows a modeless progress dialog, optionally triangulates the terrain outside this profile's
	/// corridor, then draws the project corridor and the element corridor. It can also hide the
	/// source model.
	/// </summary>
	public bool DrawCorridorAndTerrain(AnpProfile cProfile, short nColorIndex, bool bDrawExtern, short nColorExtIndex, bool bHiddModel, bool bGetIntersectsPoints, AnpModel cModelCurve, bool bCreateLoftSurf)
	{
		if (!AnpPromptMng.IsCurrentLayerDrawable())
		{
			return false;
		}
		AnpProgressBar2 formToClose = new AnpProgressBar2("Analist", "Creating surface ...");
		Autodesk.AutoCAD.ApplicationServices.Application.ShowModelessDialog(formToClose);
		Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out var sectionsList);
		Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out var cModel);
		// The outside-terrain layer is named per profile. Profile "asse1" gives LayerCorridorTerr
		// + "_ASSE1".
		string csLayerExt = AnpCommon.LayerCorridorTerr + "_" + cProfile.Name.ToUpper();
		ObjectId cLyrExtId = ObjectId.Null;
		if (bDrawExtern)
		{
			DrawSurfaceExternal(cProfile, sectionsList, cModel, csLayerExt, nColorExtIndex, out cLyrExtId);
			if (!AnpLayerMng.GetLayerObjectId(csLayerExt, out var cLyrId))
			{
				return true;
			}
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "OTHERSURFACE", "");
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "SURFACETARGETLAYER", "SURFACETARGET");
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "SURFACETARGET", csLayerExt);
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "SURFACETARGETTYPE", "ACAD_SURFACE");
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "SURFACETARGETDETAIL", "");
			Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "SURFACETARGETN3D", "0");
		}
		else
		{
			// When no outside surface is wanted, that layer is emptied so a previous run's faces
			// do not remain, and cLyrExtId stays ObjectId.Null.
			AnpLayerMng.Clear(csLayerExt, true);
		}
		// DrawCorridorProject receives the outside layer name and id, so it runs after that layer
		// has been built or cleared.
		DrawCorridorProject(cProfile, sectionsList, nColorIndex, bGetIntersectsPoints, cModelCurve, bCreateLoftSurf, csLayerExt, cLyrExtId);
		DrawCorridorFromElements(cProfile, sectionsList, nColorIndex);
		if (bHiddModel)
		{
			AnpModelMng.HiddenModel(cModel);
		}
		formToClose.Close();
		return true;
	}

	/// <summary>
	/// Clears the previous element group, redraws the corridor with the false flag, regroups the
	/// result as GroupName + "_ELEMENTSCORRIDOR", and stores that group's handle in the profile
	/// XData under "ANP_PROFILE_CORRIDOREL_GPID".
	/// </summary>
	public bool DrawCorridorFromElements(AnpProfile cProfile, List<AnpSection> cSectionsList, short nColorIndex)
	{
		if (!AnpPromptMng.IsCurrentLayerDrawable())
		{
			return false;
		}
		if (cProfile.CorridorElementsGroupId.IsValid && !cProfile.CorridorElementsGroupId.IsErased)
		{
			AnpGroupMng.ClearGroup(cProfile.CorridorElementsGroupId);
		}
		Program.AnpDocument.Database.GetModel(cProfile.ModelHandle, out var cModel);
		List<AcadEntity> entityList = new List<AcadEntity>();
		DrawCorridor(cProfile, cSectionsList, nColorIndex, ref entityList, false, out var cSurfacesName);
		AcadGroup group = AnpGroupMng.CreateGroup(cProfile.GroupName + "_ELEMENTSCORRIDOR", entityList);
		AnpPromptMng.GetHandleByObjectId(group.ObjectID, out var HandleKey);
		new ObjectId(new IntPtr(group.ObjectID));
		Program.AnpDocument.Database.SetXData(cProfile.ObjectId, AnpCommon.AppXDataName, "ANP_PROFILE_CORRIDOREL_GPID", HandleKey.ToString());
		// Each surface layer created by DrawCorridor is tagged as an OTHERSURFACE named after
		// itself, with empty detail.
		foreach (string csSurfName in cSurfacesName)
		{
			if (AnpLayerMng.GetLayerObjectId(csSurfName, out var cLyrId))
			{
				Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "OTHERSURFACE", csSurfName);
				Program.AnpDocument.Database.SetXData(cLyrId, "VIRTUAL", "OTHERSURFACEDETAIL", "");
			}
		}
		return true;
	}
}
