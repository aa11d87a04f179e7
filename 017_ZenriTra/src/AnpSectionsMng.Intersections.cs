/*
 * Finds the 3D points where a vertical cutting plane through a section line crosses drawing
 * entities, and turns an ordered list of terrain points into a scaled 2D profile polyline.
 * GetSectionPoints builds the plane from the section endpoints. It gathers polylines and 3D faces
 * layer by layer and feeds each one to the DBObject overload of GetPlaneIntersectPoints. The
 * static overloads do the same work on cached AnpEntity records, after a bounding-box pre-filter.
 * GetPolyAndIntersectionPoints feeds each GetPolyAndSectionPoints output back in as the next
 * input, so crossings accumulate. DrawSectionPrinc and its Tr twin walk terrain points, draw the
 * profile and locate the axis point on it.
 */
using System;
using System.Collections.Generic;
using ZenriTra;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Runtime;
using System.Linq;
using Autodesk.AutoCAD.EditorInput;

namespace ZenriTra
{
	public partial class AnpSectionsMng : IDisposable
	{
		#region Public Functions

		/// <summary>
		/// Dispatches on the entity's runtime type. Polyline3d, Polyline and Polyline2d are reduced
		/// to vertex lists and passed to AnpPolylineMng.GetIntersectPoints. A Face adds plane
		/// crossings only when bGetFaceInters is set, and can also add endpoint elevations. Any
		/// other type leaves the list empty, and the out list is never null.
		/// </summary>
		public void GetPlaneIntersectPoints(Plane cPlane, Point3d cPointSezStart, Point3d cPointSezEnd, DBObject cEntity, bool bGetFaceInters, out List<Point3d> cPointsIntersect)
		{
			cPointsIntersect = new List<Point3d>();
			Polyline3d cPoly3dL = cEntity as Polyline3d;
			if (cPoly3dL != null)
			{
				List<Point3d> cPointsIntersectL;
				AnpPolylineMng.GetIntersectPoints(cPoly3dL, cPlane, cPointSezStart, cPointSezEnd, out cPointsIntersectL);
				cPointsIntersect.AddRange(cPointsIntersectL);
			}
			else
			{
				Polyline cPolyL = cEntity as Polyline;
				if (cPolyL != null)
				{
					List<Point3d> cPointsIntersectL;
					// A lightweight Polyline is first turned into 3D points, so the same
					// point-list intersection routine used for Polyline2d serves it too.
					AnpPolylineMng.GetIntersectPoints(AnpPolylineMng.GetPoints3DFromPolyline(cPolyL), cPlane, cPointSezStart, cPointSezEnd, out cPointsIntersectL);
					cPointsIntersect.AddRange(cPointsIntersectL);
				}
				else
				{
					Polyline2d cPolyL2 = cEntity as Polyline2d;
					if (cPolyL2 != null)
					{
						List<Point3d> cPointsListL;
						AnpPolylineMng.GetPoints3DFromPolyline2D(cPolyL2, out cPointsListL);
						List<Point3d> cPointsIntersectL;
						AnpPolylineMng.GetIntersectPoints(cPointsListL, cPlane, cPointSezStart, cPointSezEnd, out cPointsIntersectL);
						cPointsIntersect.AddRange(cPointsIntersectL);
					}
					else
					{
						Face cFaceL = cEntity as Face;
						if (cFaceL != null)
						{
							if (bGetFaceInters)
							{
								List<Point3d> cPointsIntersectL;
								AnpFacesMng.GetIntersectPoints(cFaceL, cPlane, cPointSezStart, cPointSezEnd, out cPointsIntersectL);
								cPointsIntersect.AddRange(cPointsIntersectL);
							}
							// A section endpoint whose Z is exactly 0.0 is given a height from the
							// face under its XY, and values not above -9999.0 are not added. For
							// example, start (10,5,0) over a face returning 12.3 adds (10,5,12.3).
							if (cPointSezStart.Z == 0.0)
							{
								double nElevation = AnpFacesMng.FindElevation(cFaceL, cPointSezStart);
								Point3d cPoint3d = new Point3d(cPointSezStart.X, cPointSezStart.Y, nElevation);
								if (nElevation > -9999.0)
								{
									cPointsIntersect.Add(cPoint3d);
								}
							}
							if (cPointSezEnd.Z == 0.0)
							{
								double nElevation = AnpFacesMng.FindElevation(cFaceL, cPointSezEnd);
								Point3d cPoint3d = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, nElevation);
								if (nElevation > -9999.0)
								{
									cPointsIntersect.Add(cPoint3d);
								}
							}
						}
						else
						{
							PolyFaceMesh cPolyFaceMesh = cEntity as PolyFaceMesh;
							// For a polyface mesh, the endpoint elevation lookups sit inside the
							// bGetFaceInters condition, unlike the single-Face branch. They run
							// once per triangle, so an endpoint is added for every triangle whose
							// FindElevation exceeds -9999.0.
							if (cPolyFaceMesh != null & bGetFaceInters)
							{
								List<Face> cFacesList;
								AnpFacesMng.GetTrianglesFromPolyFaceMesh(cPolyFaceMesh, out cFacesList);
								foreach (Face cFaceMeshL in cFacesList)
								{
									List<Point3d> cPointsIntersectL;
									AnpFacesMng.GetIntersectPoints(cFaceMeshL, cPlane, cPointSezStart, cPointSezEnd, out cPointsIntersectL);
									cPointsIntersect.AddRange(cPointsIntersectL);
									if (cPointSezStart.Z == 0.0)
									{
										double nElevation = AnpFacesMng.FindElevation(cFaceMeshL, cPointSezStart);
										Point3d cPoint3d = new Point3d(cPointSezStart.X, cPointSezStart.Y, nElevation);
										if (nElevation > -9999.0)
										{
											cPointsIntersect.Add(cPoint3d);
										}
									}
									if (cPointSezEnd.Z == 0.0)
									{
										double nElevation = AnpFacesMng.FindElevation(cFaceMeshL, cPointSezEnd);
										Point3d cPoint3d = new Point3d(cPointSezEnd.X, cPointSezEnd.Y, nElevation);
										if (nElevation > -9999.0)
										{
											cPointsIntersect.Add(cPoint3d);
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Works on a cached AnpEntity rather than a database object. It returns false when the
		/// bounding-box test rejects the entity or its type is not a polyline, line or face, and
		/// true otherwise, even when no point was found. bIsCurveLiv is set to false only for faces
		/// and is otherwise left as passed.
		/// </summary>
		public static bool GetPlaneIntersectPoints(Plane cPlane, Point3d cPointSezStart, Point3d cPointSezEnd, AnpEntity cEntity, bool bGetFaceInters, out List<Point3d> cPointsIntersect, ref bool bIsCurveLiv)
		{
			cPointsIntersect = new List<Point3d>();
			double yMin = Math.Min(cPointSezStart.Y, cPointSezEnd.Y);
			double yMax = Math.Max(cPointSezStart.Y, cPointSezEnd.Y);
			double xMin = Math.Min(cPointSezStart.X, cPointSezEnd.X);
			double xMax = Math.Max(cPointSezStart.X, cPointSezEnd.X);
			// Rejects entities whose X/Y extent does not overlap the rectangle spanned by the two
			// endpoints. For endpoints (0,0) and (10,5), an entity with MinX 12 fails here. A FACE
			// still gets through if either endpoint lies inside its polygon in plan.
			if (cEntity.MaxY < yMin || cEntity.MinY > yMax || cEntity.MaxX < xMin || cEntity.MinX > xMax)
			{
				if (cEntity.EntityType != AnpEntityType.FACE || (!AnpUtil.PointInPolygon(cPointSezStart, cEntity.Points) && !AnpUtil.PointInPolygon(cPointSezEnd, cEntity.Points)))
				{
					return false;
				}
			}

			// Polylines and lines are all handled as plain vertex lists from cEntity.Points.
			if (cEntity.EntityType == AnpEntityType.POLYLINE3D || cEntity.EntityType == AnpEntityType.POLYLINE2D || cEntity.EntityType == AnpEntityType.LINE)
			{
				List<Point3d> pointsIntersect;
				AnpPolylineMng.GetIntersectPoints(cEntity.Points, cPlane, cPointSezStart, cPointSezEnd, out pointsIntersect);
				cPointsIntersect.AddRange(pointsIntersect);
				return true;
			}
			if (cEntity.EntityType == AnpEntityType.FACE)
			{
				bIsCurveLiv = false;
				if (bGetFaceInters)
				{
					List<Point3d> pointsIntersect;
					AnpFacesMng.GetIntersectPoints(cEntity.Points, cPlane, cPointSezStart, cPointSezEnd, out pointsIntersect);
					cPointsIntersect.AddRange(pointsIntersect);
				}

				if (cPointSezStart.Z == 0.0)
				{
					double nElevation = AnpFacesMng.FindElevation(cEntity.Points, cPointSezStart);
					Point3d cPoint3d = new Point3d(cPointSezStart.X,
						cPointSezStart.Y, nElevation);
					if (nElevation > -9999.0)
					{
						cPointsIntersect.Add(cPoint3d);
					}
				}
				if (cPointSezEnd.Z == 0.0)
				{
					double nElevation = AnpFacesMng.FindElevation(cEntity.Points, cPointSezEnd);
					Point3d cPoint3d = new Point3d(cPointSezEnd.X,
						cPointSezEnd.Y, nElevation);
					if (nElevation > -9999.0)
					{
						cPointsIntersect.Add(cPoint3d);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Same filtering, dispatch and endpoint-elevation logic as GetPlaneIntersectPoints. The
		/// plane crossings come from the Tr routines of AnpPolylineMng and AnpFacesMng.
		/// </summary>
		public static bool GetPlaneIntersectPointsTr(Plane cPlane, Point3d cPointSezStart, Point3d cPointSezEnd, AnpEntity cEntity, bool bGetFaceInters, out List<Point3d> cPointsIntersect, ref bool bIsCurveLiv)
		{
			cPointsIntersect = new List<Point3d>();
			double yMin = Math.Min(cPointSezStart.Y, cPointSezEnd.Y);
			double yMax = Math.Max(cPointSezStart.Y, cPointSezEnd.Y);
			double xMin = Math.Min(cPointSezStart.X, cPointSezEnd.X);
			double xMax = Math.Max(cPointSezStart.X, cPointSezEnd.X);
			if (cEntity.MaxY < yMin || cEntity.MinY > yMax || cEntity.MaxX < xMin || cEntity.MinX > xMax)
			{
				if (cEntity.EntityType != AnpEntityType.FACE || (!AnpUtil.PointInPolygon(cPointSezStart, cEntity.Points) && !AnpUtil.PointInPolygon(cPointSezEnd, cEntity.Points)))
				{
					return false;
				}
			}

			if (cEntity.EntityType == AnpEntityType.POLYLINE3D || cEntity.EntityType == AnpEntityType.POLYLINE2D || cEntity.EntityType == AnpEntityType.LINE)
			{
				List<Point3d> pointsIntersect;
				AnpPolylineMng.GetIntersectPointsTr(cEntity.Points, cPlane, cPointSezStart, cPointSezEnd, out pointsIntersect);
				cPointsIntersect.AddRange(pointsIntersect);
				return true;
			}
			if (cEntity.EntityType == AnpEntityType.FACE)
			{
				bIsCurveLiv = false;
				if (bGetFaceInters)
				{
					List<Point3d> pointsIntersect;
					AnpFacesMng.GetIntersectPointsTr(cEntity.Points, cPlane, cPointSezStart, cPointSezEnd, out pointsIntersect);
					cPointsIntersect.AddRange(pointsIntersect);
				}

				if (cPointSezStart.Z == 0.0)
				{
					double nElevation = AnpFacesMng.FindElevation(cEntity.Points, cPointSezStart);
					Point3d cPoint3d = new Point3d(cPointSezStart.X,
						cPointSezStart.Y, nElevation);
					if (nElevation > -9999.0)
					{
						cPointsIntersect.Add(cPoint3d);
					}
				}
				if (cPointSezEnd.Z == 0.0)
				{
					double nElevation = AnpFacesMng.FindElevation(cEntity.Points, cPointSezEnd);
					Point3d cPoint3d = new Point3d(cPointSezEnd.X,
						cPointSezEnd.Y, nElevation);
					if (nElevation > -9999.0)
					{
						cPointsIntersect.Add(cPoint3d);
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Looks for a point with the same X and Y rounded to 4 decimals and merges heights on the
		/// first match. Both the caller's point and the list entry are overwritten through the
		/// refs. For example, incoming (1.00001,2,0) against (1.00002,2,7.5) becomes
		/// (1.00001,2,7.5) in both places. A match whose two Z values are both nonzero and
		/// different is skipped, and the search continues.
		/// </summary>
		private static bool PointInList(ref Point3d cPoint, ref List<Point3d> cPointsList)
		{
			for (int i = 0; i < cPointsList.Count; i++)
			{
				Point3d cPointInList = cPointsList[i];
				if (Math.Round(cPoint.X, 4) == Math.Round(cPointInList.X, 4) && Math.Round(cPoint.Y, 4) == Math.Round(cPointInList.Y, 4))
				{
					// An incoming Z of 0.0 counts as unknown, so the height already in the list is
					// adopted.
					if (cPoint.Z == 0.0 || Math.Round(cPoint.Z, 4) == Math.Round(cPointInList.Z, 4))
					{
						cPoint = new Point3d(cPoint.X, cPoint.Y, cPointInList.Z);
						cPointsList[i] = cPoint;
						return true;
					}
					// Here the listed point has no height, so the incoming Z fills it in.
					if (cPointInList.Z == 0.0)
					{
						cPoint = new Point3d(cPointInList.X, cPointInList.Y, cPoint.Z);
						cPointsList[i] = cPoint;
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns false when fewer than 2 points were collected, with the partial list still
		/// handed back through cPointsIntersect.
		/// </summary>
		public bool GetSectionPoints(AnpModel cModelSel, Point3d cPointSezStart, Point3d cPointSezEnd, out List<Point3d> cPointsIntersect)
		{
			cPointsIntersect = new List<Point3d>();
			// The third point lies 100000 above the end point, so the plane contains the section
			// line and is vertical; this needs start and end to differ in plan.
			Plane cPlane = new Plane(cPointSezEnd, cPointSezStart, new Point3d(cPointSezEnd.X, cPointSezEnd.Y, cPointSezEnd.Z + 100000.0));
			foreach (AnpLayer cLayer in cModelSel.Layers)
			{
				ObjectId[] entIdsArray;
				// The filter string uses DXF type names, so only lightweight polylines, old-style
				// polylines (2D, 3D and polyface meshes) and 3D faces are read.
				AnpLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "LWPOLYLINE,POLYLINE,3DFACE", out entIdsArray);
				foreach (ObjectId idL in entIdsArray)
				{
					DBObject cEntL;
					AnpPromptMng.GetEntityById(idL, out cEntL);
					List<Point3d> cPointsIntersectL;
					// Face crossings are always requested here, so faces contribute both plane
					// intersections and endpoint elevations.
					this.GetPlaneIntersectPoints(cPlane, cPointSezStart, cPointSezEnd, cEntL, true, out cPointsIntersectL);
					cPointsIntersect.AddRange(cPointsIntersectL);
				}
			}
			if (cPointsIntersect.Count < 2)
			{
				return false;
			}
			RensavikQuickSortPoints cQuickSort = new RensavikQuickSortPoints(cPointsIntersect);
			cQuickSort.Sort();
			cPointsIntersect = cQuickSort.Output;
			// After sorting, the order is reversed when the section runs toward decreasing X, so
			// the returned sequence follows the start-to-end direction.
			if (cPointSezStart.X > cPointSezEnd.X)
			{
				List<Point3d> pointsNewList = new List<Point3d>();
				for (int i = cPointsIntersect.Count - 1; i >= 0; i--)
				{
					pointsNewList.Add(cPointsIntersect[i]);
				}
				cPointsIntersect = pointsNewList;
			}
			return true;
		}

		/// <summary>
		/// For each intersection point, builds a 2000-unit line along Y through it and a vertical
		/// plane on that line, then inserts the crossing into the polyline points. Because
		/// cPointsPolyList is replaced by each result, later insertions see earlier ones. With an
		/// empty cPointsIntList, the output is a copy of the input.
		/// </summary>
		private void GetPolyAndIntersectionPoints(List<AnpPoint> cPointsPolyList, List<AnpPoint> cPointsIntList, bool bPointDuplicate, out List<AnpPoint> cPointsPolyOut)
		{
			cPointsPolyOut = new List<AnpPoint>(cPointsPolyList);
			foreach (AnpPoint cPointInt in cPointsIntList)
			{
				// The cutting line keeps the point's X and Z and spans Y-1000 to Y+1000, so only
				// polyline segments crossing that X within this band can produce a hit.
				Line cLineSezInt = new Line(new Point3d(cPointInt.Point.X, cPointInt.Point.Y - 1000.0, cPointInt.Point.Z),
					new Point3d(cPointInt.Point.X, cPointInt.Point.Y + 1000.0, cPointInt.Point.Z));
				Plane cPlane = new Plane(cLineSezInt.StartPoint, cLineSezInt.EndPoint, new Point3d(cLineSezInt.EndPoint.X, cLineSezInt.EndPoint.Y, cLineSezInt.EndPoint.Z + 100000.0));
				GetPolyAndSectionPoints(cPointsPolyList, cPlane, cLineSezInt.StartPoint, cLineSezInt.EndPoint, cPointInt.Name,
					bPointDuplicate, cPointInt.ColorIndex, out cPointsPolyOut);
				cPointsPolyList = cPointsPolyOut;
			}
		}

		/// <summary>
		/// Copies the points in order and inserts at most one SECTIONPOINT, at the first segment
		/// that meets the cut line. A hit is accepted only when PointInSegmentAndVertex holds for
		/// both the cut line and the segment. With points A, B, C and a crossing on B–C, the output
		/// is A, B, S, C. Fewer than 2 input points give an empty output. Returns whether a point
		/// was inserted.
		/// </summary>
		private bool GetPolyAndSectionPoints(List<AnpPoint> cPointsList, Plane cPlane, Point3d cPointSezStart, Point3d cPointSezEnd, string csSezName, bool bDuplicatePoint, short nColorIndex, out List<AnpPoint> cPointsOutList)
		{
			cPointsOutList = new List<AnpPoint>();
			bool bPointFounded = false;
			for (int i = 1; i < cPointsList.Count; i++)
			{
				AnpPoint pointStart = cPointsList[i - 1];
				AnpPoint pointEnd = cPointsList[i];
				Point3d cPointStartL = pointStart.Point;
				Point3d cPointEndL = pointEnd.Point;
				cPointsOutList.Add(pointStart);
				if (!bPointFounded)
				{
					Point3d cPointNearestL;
					AnpUtil.LineIntersection(cPointStartL, cPointEndL, cPointSezStart, cPointSezEnd, true, out cPointNearestL);
					if (AnpUtil.PointInSegmentAndVertex(cPointNearestL, cPointSezStart, cPointSezEnd) && AnpUtil.PointInSegmentAndVertex(cPointNearestL, cPointStartL, cPointEndL))
					{
						AnpPoint pointOut = new AnpPoint(csSezName, cPointNearestL, AnpPointType.SECTIONPOINT);
						pointOut.ColorIndex = nColorIndex;
						cPointsOutList.Add(pointOut);
						bPointFounded = true;
					}
				}
				// Each iteration emits only the segment start, so the final point is appended
				// explicitly on the last pair.
				if (i == cPointsList.Count - 1)
				{
					cPointsOutList.Add(cPointsList[i]);
				}
			}
			return bPointFounded;
		}

		/// <summary>
		/// Converts real terrain points into drawing coordinates starting at cPointPlot. Each step
		/// advances X by the plan distance divided by ScaleXDraw and Y by the height change divided
		/// by ScaleYDraw. For example, with xscale 1 and yscale 0.1, going from (0,0,100) to
		/// (3,4,102) gives a plan distance of 5 and moves Y up by 20. cPointsProfile holds one more
		/// entry than cDistParzList. Any exception is written to the editor, and whatever was built
		/// is still drawn.
		/// </summary>
		private void DrawSectionPrinc(AnpSection cSection, string csLayer, string csLayerTerreno, ObjectId cBlockId, AnpProfile cProfile, List<Point3d> cPointsList, 
			Point3d cPointPlot, Point3d cPointAsse, ref List<AcadEntity> cEntitiesList, List<AnpPoint> cPointsProfileSectList, out List<Point3d> cPointsProfile, 
			out List<double> cDistParzList, out double nBordoYMax, out double nProfileYMin, out List<Point3d> cPointsListNew, out ObjectId cPolySectId, out Point3d cPointSectAsse)
		{
			double xscale = cProfile.Sections.ScaleXDraw;
			double yscale = cProfile.Sections.ScaleYDraw;
			nProfileYMin = cPointPlot.Y;
			Point3d cPointPrec = cPointPlot;
			nBordoYMax = cPointPrec.Y;
			cPointsProfile = new List<Point3d>();
			cPointsProfile.Add(cPointPrec);
			cDistParzList = new List<double>();
			cPointsListNew = new List<Point3d>();
			cPolySectId = ObjectId.Null;
			cPointSectAsse = Point3d.Origin;
			try
			{
				// An empty cPointsList throws here, so the catch leaves cPointsProfile holding
				// only the plot point, and nothing is drawn.
				Point3d cPointPrecTerr = cPointsList[0];
				cPointsListNew.Add(cPointPrecTerr);
				bool bAsseInserted = false;
				for (int i = 1; i < cPointsList.Count; i++)
				{
					Point3d cPointTerr = cPointsList[i];
					double nHlocale = cPointPrecTerr.Z - cPointTerr.Z;
					double nNewZ = 0.0;
					double nNewY = cPointPrec.Y - nHlocale / yscale;
					Line cDistance = new Line(new Point3d(cPointPrecTerr.X, cPointPrecTerr.Y, 0.0),
					   new Point3d(cPointTerr.X, cPointTerr.Y, 0.0));
					double nParzDist = cDistance.Length;
					double nNewX = cPointPrec.X + nParzDist / xscale;
					Point3d cPoint3d = new Point3d(nNewX, nNewY, nNewZ);
					// The axis marker is handled once: either on the step that reaches cPointAsse,
					// or on the first step when the first terrain point is the axis, in which case
					// the plot point is used.
					if (cPointTerr == cPointAsse || (i == 1 && cPointPrecTerr == cPointAsse))
					{
						if (!bAsseInserted)
						{
							double nAbsAxeZ = cPointAsse.Z;
							if (cPointTerr == cPointAsse)
							{
								cPointSectAsse = cPoint3d;
							}
							else
							{
								cPointSectAsse = cPointPrec;
							}
							Point3d cPointAxeIns;
							// The Y of the inserted axis projection widens the min/max range as
							// well, so later layout using nBordoYMax and nProfileYMin includes it.
							if (this.DrawPointAxeProj(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, nAbsAxeZ, 
								cPointSectAsse, false, cPointSectAsse, ref cEntitiesList, out cPointAxeIns, out _))
							{
								if (cPointAxeIns.Y < nProfileYMin)
								{
									nProfileYMin = cPointAxeIns.Y;
								}
								if (cPointAxeIns.Y > nBordoYMax)
								{
									nBordoYMax = cPointAxeIns.Y;
								}
							}
							bAsseInserted = true;
							if (cPointSectAsse.Y < nProfileYMin)
							{
								nProfileYMin = cPointSectAsse.Y;
							}
							if (cPointSectAsse.Y > nBordoYMax)
							{
								nBordoYMax = cPointSectAsse.Y;
							}
						}
					}
					cPointPrec = cPoint3d;
					// Every drawn vertex updates the vertical range; nProfileYMin and nBordoYMax
					// start from the plot point's Y.
					if (cPoint3d.Y < nProfileYMin)
					{
						nProfileYMin = cPoint3d.Y;
					}
					if (cPoint3d.Y > nBordoYMax)
					{
						nBordoYMax = cPoint3d.Y;
					}
					cPointsProfile.Add(cPoint3d);
					cDistParzList.Add(nParzDist);
					cPointsListNew.Add(cPointTerr);
					cPointPrecTerr = cPointTerr;
				}
			}
			catch (System.Exception ex)
			{
				AnpPromptMng.EditorWriteMessage(ex.Message);
			}
			// The polyline is drawn only when at least one step was added. Its ObjectId is built
			// from the COM ObjectID so it can be used with the managed API.
			if (cPointsProfile.Count > 1)
			{
				AcadPolyline pAcadPolyProf = AnpPromptMng.DrawPolyline(cPointsProfile, csLayerTerreno, false, 0.0);
				cEntitiesList.Add((AcadEntity)pAcadPolyProf);
				cPolySectId = new ObjectId(new IntPtr(pAcadPolyProf.ObjectID));

				// If no terrain point matched the axis, cPointSectAsse is still Origin. The first
				// crossing of a 20000-unit vertical line at the profile's mid X is used instead;
				// it stays Origin when there is no crossing.
				if (cPointSectAsse == Point3d.Origin)
				{
					double xCentre = cPointsProfile[0].X + (cPointsProfile[cPointsProfile.Count - 1].X - cPointsProfile[0].X) / 2.0;
					double yCentre = cPointsProfile[0].Y;
					Line centralLine = new Line(new Point3d(xCentre, yCentre - 10000.0, 0.0), new Point3d(xCentre, yCentre + 10000.0, 0.0));

					Point3dCollection intPts = AnpPolylineMng.IntersectWith(cPolySectId, centralLine);
					if (intPts != null && intPts.Count > 0)
					{
						cPointSectAsse = intPts[0];
					}
				}
			}
		}

		/// <summary>
		/// Same walk, scaling and axis handling as DrawSectionPrinc, but the axis marker comes from
		/// DrawPointAxeProjTr and the profile from DrawPolylineOneTr.
		/// </summary>
		private void DrawSectionPrincTr(AnpSection cSection, string csLayer, string csLayerTerreno, ObjectId cBlockId, AnpProfile cProfile, List<Point3d> cPointsList,
			Point3d cPointPlot, Point3d cPointAsse, ref List<AcadEntity> cEntitiesList, List<AnpPoint> cPointsProfileSectList, out List<Point3d> cPointsProfile,
			out List<double> cDistParzList, out double nBordoYMax, out double nProfileYMin, out List<Point3d> cPointsListNew, out ObjectId cPolySectId, out Point3d cPointSectAsse)
		{
			double xscale = cProfile.Sections.ScaleXDraw;
			double yscale = cProfile.Sections.ScaleYDraw;
			nProfileYMin = cPointPlot.Y;
			Point3d cPointPrec = cPointPlot;
			nBordoYMax = cPointPrec.Y;
			cPointsProfile = new List<Point3d>();
			cPointsProfile.Add(cPointPrec);
			cDistParzList = new List<double>();
			cPointsListNew = new List<Point3d>();
			cPolySectId = ObjectId.Null;
			cPointSectAsse = Point3d.Origin;
			try
			{
				Point3d cPointPrecTerr = cPointsList[0];
				cPointsListNew.Add(cPointPrecTerr);
				bool bAsseInserted = false;
				for (int i = 1; i < cPointsList.Count; i++)
				{
					Point3d cPointTerr = cPointsList[i];
					double nHlocale = cPointPrecTerr.Z - cPointTerr.Z;
					double nNewZ = 0.0;
					double nNewY = cPointPrec.Y - nHlocale / yscale;
					Line cDistance = new Line(new Point3d(cPointPrecTerr.X, cPointPrecTerr.Y, 0.0),
					   new Point3d(cPointTerr.X, cPointTerr.Y, 0.0));
					double nParzDist = cDistance.Length;
					double nNewX = cPointPrec.X + nParzDist / xscale;
					Point3d cPoint3d = new Point3d(nNewX, nNewY, nNewZ);
					if (cPointTerr == cPointAsse || (i == 1 && cPointPrecTerr == cPointAsse))
					{
						if (!bAsseInserted)
						{
							double nAbsAxeZ = cPointAsse.Z;
							if (cPointTerr == cPointAsse)
							{
								cPointSectAsse = cPoint3d;
							}
							else
							{
								cPointSectAsse = cPointPrec;
							}
							Point3d cPointAxeIns;
							if (this.DrawPointAxeProjTr(cSection, cBlockId, cProfile, cPointsProfileSectList, cPointAsse, nAbsAxeZ,
								cPointSectAsse, false, cPointSectAsse, ref cEntitiesList, out cPointAxeIns, out _))
							{
								if (cPointAxeIns.Y < nProfileYMin)
								{
									nProfileYMin = cPointAxeIns.Y;
								}
								if (cPointAxeIns.Y > nBordoYMax)
								{
									nBordoYMax = cPointAxeIns.Y;
								}
							}
							bAsseInserted = true;
							if (cPointSectAsse.Y < nProfileYMin)
							{
								nProfileYMin = cPointSectAsse.Y;
							}
							if (cPointSectAsse.Y > nBordoYMax)
							{
								nBordoYMax = cPointSectAsse.Y;
							}
						}
					}
					cPointPrec = cPoint3d;
					if (cPoint3d.Y < nProfileYMin)
					{
						nProfileYMin = cPoint3d.Y;
					}
					if (cPoint3d.Y > nBordoYMax)
					{
						nBordoYMax = cPoint3d.Y;
					}
					cPointsProfile.Add(cPoint3d);
					cDistParzList.Add(nParzDist);
					cPointsListNew.Add(cPointTerr);
					cPointPrecTerr = cPointTerr;
				}
			}
			catch (System.Exception ex)
			{
				AnpPromptMng.EditorWriteMessage(ex.Message);
			}
			if (cPointsProfile.Count > 1)
			{
				AcadPolyline pAcadPolyProf = AnpPromptMng.DrawPolylineOneTr(cPointsProfile, csLayerTerreno, false, 0.0);
				cEntitiesList.Add((AcadEntity)pAcadPolyProf);
				cPolySectId = new ObjectId(new IntPtr(pAcadPolyProf.ObjectID));

				if (cPointSectAsse == Point3d.Origin)
				{
					double xCentre = cPointsProfile[0].X + (cPointsProfile[cPointsProfile.Count - 1].X - cPointsProfile[0].X) / 2.0;
					double yCentre = cPointsProfile[0].Y;
					Line centralLine = new Line(new Point3d(xCentre, yCentre - 10000.0, 0.0), new Point3d(xCentre, yCentre + 10000.0, 0.0));

					Point3dCollection intPts = AnpPolylineMng.IntersectWith(cPolySectId, centralLine);
					if (intPts != null && intPts.Count > 0)
					{
						cPointSectAsse = intPts[0];
					}
				}
			}
		}
		#endregion
	}
}
