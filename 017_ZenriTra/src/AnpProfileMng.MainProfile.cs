/*
 * Converts ordered 3D points into profile-drawing coordinates and draws the result as AutoCAD
 * polylines. Plan distance between consecutive points, divided by the X scale, becomes drawing X;
 * elevation difference, divided by the Y scale, becomes drawing Y. DrawProfilePrinc builds the
 * main profile vertices, and when sections are drawn it replaces them with
 * GetProfilePolylineSections, which places each section station on the drawn line and recovers its
 * elevation. Each routine comes in a pair: one calls the plain drawing helpers and locks the
 * document itself, and the OneTr/Tr twin uses the database/transaction-based helpers and loaders.
 */
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra
{
    public partial class AnpProfileMng : IDisposable
    {
		/// <summary>
		/// Builds the design-elevation polyline from each point's QuotaProj and draws it on
		/// csLayerProject. The first vertex sits at cPointPlot.X, raised by its height above
		/// dQuotaS. Each later vertex is offset from the previous one, so errors in one step carry
		/// into all later vertices.
		/// </summary>
		private void DrawPolylineProj(AnpProfile cProfile, string csLayerProject, List<AnpPoint> cPointsList, Point3d cPointPlot, double dQuotaS, double dScaleY, double dScaleX, out List<Point3d> cPointsPolyProj, out ObjectId cPolyProjId)
		{
			AnpPoint cPointStart;
			AnpPoint cPointEnd;
			double nYBase;
			double nDy;
			double nDistStart;
			double nDistEnd;
			double dZ;
			cPolyProjId = ObjectId.Null;
			cPointsPolyProj = new List<Point3d>();
			// With fewer than two points nothing is drawn: the vertex list stays empty and
			// cPolyProjId stays ObjectId.Null.
			if (cPointsList.Count < 2)
			{
				return;
			}
			cPointStart = cPointsList[0];
			// Example: QuotaProj 105, dQuotaS 100, dScaleY 0.1 gives nYBase 50, so the first
			// vertex is 50 drawing units above cPointPlot.Y.
			nYBase = cPointStart.QuotaProj - dQuotaS;
			nYBase = nYBase / dScaleY;
			Point3d cPrevVertex = new Point3d(cPointPlot.X, cPointPlot.Y + nYBase, 0.0);
			cPointsPolyProj.Add(cPrevVertex);
			for (int i = 1; i < cPointsList.Count; i++)
			{
				cPointStart = cPointsList[i - 1];
				cPointEnd = cPointsList[i];
				// Drop from start to end, divided by dScaleY and subtracted from the previous Y.
				// Example: QuotaProj 105 to 103 with dScaleY 0.1 moves Y down by 20.
				nDy = cPointStart.QuotaProj - cPointEnd.QuotaProj;
				nDy = cPrevVertex.Y - nDy / dScaleY;
				// Horizontal step is the plan (XY-only) distance between the two points, with Z
				// flattened, then divided by dScaleX and added to the previous X.
				nDistStart = new Line(new Point3d(cPointStart.X, cPointStart.Y, 0.0), new Point3d(cPointEnd.X, cPointEnd.Y, 0.0)).Length;
				nDistEnd = cPrevVertex.X + nDistStart / dScaleX;
				dZ = 0.0;
				Point3d cVertex = new Point3d(nDistEnd, nDy, dZ);
				cPointsPolyProj.Add(cVertex);
				cPrevVertex = cVertex;
			}
			// Only the X/Y list is built here; the helper creates the entity and returns its id.
			AnpPromptMng.DrawPolyline(cPointsPolyProj, csLayerProject, out cPolyProjId);
		}

		/// <summary>
		/// Same vertex computation as DrawPolylineProj, but the polyline is created through the
		/// caller's database and open transaction, so the caller owns commit or abort.
		/// </summary>
		private void DrawPolylineProjOneTr(Database acCurDb, Transaction acTrans, AnpProfile cProfile, string csLayerProject, List<AnpPoint> cPointsList, Point3d cPointPlot, double dQuotaS, double dScaleY, double dScaleX, out List<Point3d> cPointsPolyProj, out ObjectId cPolyProjId)
		{
			AnpPoint cPointStart;
			AnpPoint cPointEnd;
			double nYBase;
			double nDy;
			double nDistStart;
			double nDistEnd;
			double dZ;
			cPolyProjId = ObjectId.Null;
			cPointsPolyProj = new List<Point3d>();
			if (cPointsList.Count < 2)
			{
				return;
			}
			cPointStart = cPointsList[0];
			nYBase = cPointStart.QuotaProj - dQuotaS;
			nYBase = nYBase / dScaleY;
			Point3d cPrevVertex = new Point3d(cPointPlot.X, cPointPlot.Y + nYBase, 0.0);
			cPointsPolyProj.Add(cPrevVertex);
			for (int i = 1; i < cPointsList.Count; i++)
			{
				cPointStart = cPointsList[i - 1];
				cPointEnd = cPointsList[i];
				nDy = cPointStart.QuotaProj - cPointEnd.QuotaProj;
				nDy = cPrevVertex.Y - nDy / dScaleY;
				nDistStart = new Line(new Point3d(cPointStart.X, cPointStart.Y, 0.0), new Point3d(cPointEnd.X, cPointEnd.Y, 0.0)).Length;
				nDistEnd = cPrevVertex.X + nDistStart / dScaleX;
				dZ = 0.0;
				Point3d cVertex = new Point3d(nDistEnd, nDy, dZ);
				cPointsPolyProj.Add(cVertex);
				cPrevVertex = cVertex;
			}
			AnpPromptMng.DrawPolylineOneTr(acCurDb, acTrans, cPointsPolyProj, csLayerProject, out cPolyProjId);
		}

		/// <summary>
		/// ****************************	DISEGNA	LA	POLILINEA	PRINCIPALE	DEL PROFILO	**********************************
		///
		/// </summary>
		public void DrawProfilePrinc(AnpProfile cProfile,
								string csLayer,
								string csLayerTerr,
								List<AnpPoint> cPointsList,
								Point3d cPointPlot,
								int nColorIndex,
								double nFontSize,
								double dScaleY,
								double dScaleX,
							ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList, out List<AnpPoint> cPointsProfile, out List<double> cDistParzList,
								out double nBordoYMax, out double nProfileYMin, out ObjectId cPolyProfileId)
		{
			// Builds the main terrain profile from cPointsList using Point.Z as elevation. It
			// returns the drawn vertices (each keeps its source 3D point in ProfileSectPoint), the
			// plan distances between kept vertices, and the Y range of the result. cPointFirst
			// always holds the last kept source point, so skipped points never break the distance
			// chain.
			AnpPoint cPointFirst;
			AnpPoint cPointEnd;
			double dDrawQuotaStart;
			double dDrawQuotaEnd;
			double nDistStart;
			double nDistEnd;

			cPolyProfileId = ObjectId.Null;

			// Defaults returned when there is nothing to draw: the Y range collapses to the plot
			// origin and both lists are empty.
			nProfileYMin = cPointPlot.Y;
			nBordoYMax = cPointPlot.Y;
			cDistParzList = new List<double>();
			cPointsProfile = new List<AnpPoint>();

			if (cPointsList.Count < 2)
			{
				return;
			}
			cPointFirst = cPointsList[0];
			cPointEnd = cPointsList[1];
			// The first vertex is always the plot origin, tagged PROFILEPOINT, carrying the first
			// source point's stake and comment.
			AnpPoint cPointPlotProf = new AnpPoint(cPointFirst.Name, cPointPlot, AnpPointType.PROFILEPOINT);
			cPointPlotProf.Picchetto = cPointFirst.Picchetto;
			cPointPlotProf.Commento = cPointFirst.Commento;
			cPointPlotProf.ProfileSectPoint = cPointFirst.Point;
			cPointsProfile.Add(cPointPlotProf);
			for (int i = 1; i < cPointsList.Count; i++)
			{
				// Example: first Z 100, end Z 98, dScaleY 0.5 gives a drop of 2, drawn 4 units
				// below the current cPointPlot.Y.
				dDrawQuotaStart = cPointFirst.Point.Z - cPointEnd.Point.Z;
				dDrawQuotaStart = cPointPlot.Y - dDrawQuotaStart / dScaleY;
				nDistStart = new Line(new Point3d(cPointFirst.Point.X, cPointFirst.Point.Y, 0.0),
										new Point3d(cPointEnd.Point.X, cPointEnd.Point.Y, 0.0)).Length;
				nDistEnd = cPointPlot.X + nDistStart / dScaleX;
				dDrawQuotaEnd = 0.0;
				Point3d cDrawPointEnd = new Point3d(nDistEnd, dDrawQuotaStart, dDrawQuotaEnd);

				// date quote punto, trovo se i valori delle x dei punti è uguale 
				// per sapere se sono su un alzato oppure su una pianta (profilo terreno )
				if (cPointEnd.PointType == AnpPointType.SECTIONPOINT && !cProfile.DrawProfileSections)
				{
					// Section points are skipped when sections are not drawn: only cPointEnd moves
					// ahead, so the next step is still measured from the last kept point.
					if (i < cPointsList.Count - 1)
					{
						cPointEnd = cPointsList[i + 1];
					}
				}
				else if ((cPointFirst.Point.X == cPointEnd.Point.X) && (cPointFirst.Point.Y == cPointEnd.Point.Y))
				{
					// A point at the same plan position as the last kept one adds no vertex. If
					// its name starts with "v", its name and comment overwrite those of the last
					// profile vertex instead.
					if ((cPointEnd.Name.StartsWith("v")) && (cPointsProfile.Count > 0))
					{
						cPointsProfile[cPointsProfile.Count - 1].Name = cPointEnd.Name;
						cPointsProfile[cPointsProfile.Count - 1].Commento = cPointEnd.Commento;
					}
					if (i < cPointsList.Count - 1)
					{
						cPointEnd = cPointsList[i + 1];
					}
				}
				else
				{
					// Kept point: its plan distance is recorded, and cPointPlot (a by-value
					// parameter) becomes the running cursor for the next step.
					cDistParzList.Add(nDistStart);

					cPointPlot = new Point3d(cDrawPointEnd.X, cDrawPointEnd.Y, cDrawPointEnd.Z);
					// Drawn coordinates go in Point and the original 3D point in ProfileSectPoint,
					// which the section pass later reads as the starting elevation.
					AnpPoint cPointProf = new AnpPoint(cPointEnd.Name, cDrawPointEnd, cPointEnd.PointType);
					cPointProf.Picchetto = cPointEnd.Picchetto;
					cPointProf.Commento = cPointEnd.Commento;
					cPointProf.ProfileSectPoint = cPointEnd.Point;
					cPointsProfile.Add(cPointProf);
					if (i < cPointsList.Count - 1)
					{
						// Advance both ends only after a kept point; on the last iteration nothing
						// changes, so no index goes past the list.
						cPointFirst = cPointsList[i];
						cPointEnd = cPointsList[i + 1];
					}
				}
			}

			// When sections are drawn, the vertex list is replaced by the recomputed section
			// points and the partial distances are rebuilt from the X gaps in real plan units; if that list
			// comes back empty, the terrain vertices are kept.
			if (cProfile.DrawProfileSections)
			{
				List<AnpPoint> cPointsListSec;
				// cPointsProfile is passed with drawn coordinates; the section routine intersects
				// against this drawn line.
				GetProfilePolylineSections(cProfile, cPointsProfile, out cPointsListSec);
				if (cPointsListSec.Count > 0)
				{
					cPointsProfile = cPointsListSec;
					cDistParzList = new List<double>();
					for (int i = 1; i < cPointsProfile.Count; i++)
					{
						Point3d point1 = cPointsProfile[i - 1].Point;
						Point3d point2 = cPointsProfile[i].Point;
						double distPoints = Math.Abs(point1.X - point2.X) * dScaleX;
						cDistParzList.Add(distPoints);
					}
				}
			}

			// cPointsProfile is never empty here, because the origin vertex is added before the
			// loop and the section list replaces it only when non-empty, so Min/Max cannot throw.
			nProfileYMin = cPointsProfile.Min(p => p.Y);
			nBordoYMax = cPointsProfile.Max(p => p.Y);
			// A single vertex, for example when every later point was skipped, draws nothing and
			// leaves cPolyProfileId as ObjectId.Null.
			if (cPointsProfile.Count > 1)
			{
				List<Point3d> cPoints;
				AnpUtil.GetPoints(cPointsProfile, out cPoints);
				AcadPolyline cPolyProfile = AnpPromptMng.DrawPolyline(cPoints, csLayerTerr, false, 0.0);
				if (cPolyProfile != null)
				{
					cEntitiesList.Add((AcadEntity)cPolyProfile);
					// The entity goes into the caller's ref list, and its ObjectId is rebuilt from
					// the COM ObjectID value.
					cPolyProfileId = new ObjectId(new IntPtr(cPolyProfile.ObjectID));
				}
			}

		}

		/// <summary>
		/// ****************************	DISEGNA	LA	POLILINEA	PRINCIPALE	DEL PROFILO	**********************************
		///
		/// </summary>
		public void DrawProfilePrincOneTr(AnpProfile cProfile,
								string csLayer,
								string csLayerTerr,
								List<AnpPoint> cPointsList,
								Point3d cPointPlot,
								int nColorIndex,
								double nFontSize,
								double dScaleY,
								double dScaleX,
							ref List<Autodesk.AutoCAD.Interop.Common.AcadEntity> cEntitiesList,
							out List<AnpPoint> cPointsProfile, out List<double> cDistParzList,
								out double nBordoYMax, out double nProfileYMin, out ObjectId cPolyProfileId)
		{
			// Same vertex building, skipping rules and outputs as DrawProfilePrinc, but it uses
			// the OneTr section routine, which takes no document lock, and the OneTr polyline
			// helper.
			AnpPoint cPointFirst;
			AnpPoint cPointEnd;
			double dDrawQuotaStart;
			double dDrawQuotaEnd;
			double nDistStart;
			double nDistEnd;


			cPolyProfileId = ObjectId.Null;


			nProfileYMin = cPointPlot.Y;
			nBordoYMax = cPointPlot.Y;
			cDistParzList = new List<double>();
			cPointsProfile = new List<AnpPoint>();

			if (cPointsList.Count < 2)
			{
				return;
			}
			cPointFirst = cPointsList[0];
			cPointEnd = cPointsList[1];
			AnpPoint cPointPlotProf = new AnpPoint(cPointFirst.Name, cPointPlot, AnpPointType.PROFILEPOINT);
			cPointPlotProf.Picchetto = cPointFirst.Picchetto;
			cPointPlotProf.Commento = cPointFirst.Commento;
			cPointPlotProf.ProfileSectPoint = cPointFirst.Point;
			cPointsProfile.Add(cPointPlotProf);
			for (int i = 1; i < cPointsList.Count; i++)
			{
				dDrawQuotaStart = cPointFirst.Point.Z - cPointEnd.Point.Z;
				dDrawQuotaStart = cPointPlot.Y - dDrawQuotaStart / dScaleY;
				nDistStart = new Line(new Point3d(cPointFirst.Point.X, cPointFirst.Point.Y, 0.0),
										new Point3d(cPointEnd.Point.X, cPointEnd.Point.Y, 0.0)).Length;
				nDistEnd = cPointPlot.X + nDistStart / dScaleX;
				dDrawQuotaEnd = 0.0;
				Point3d cDrawPointEnd = new Point3d(nDistEnd, dDrawQuotaStart, dDrawQuotaEnd);

				// date quote punto, trovo se i valori delle x dei punti è uguale 
				// per sapere se sono su un alzato oppure su una pianta (profilo terreno )
				if (cPointEnd.PointType == AnpPointType.SECTIONPOINT && !cProfile.DrawProfileSections)
				{
					if (i < cPointsList.Count - 1)
					{
						cPointEnd = cPointsList[i + 1];
					}
				}
				else if ((cPointFirst.Point.X == cPointEnd.Point.X) && (cPointFirst.Point.Y == cPointEnd.Point.Y))
				{
					if ((cPointEnd.Name.StartsWith("v")) && (cPointsProfile.Count > 0))
					{
						cPointsProfile[cPointsProfile.Count - 1].Name = cPointEnd.Name;
						cPointsProfile[cPointsProfile.Count - 1].Commento = cPointEnd.Commento;
					}
					if (i < cPointsList.Count - 1)
					{
						cPointEnd = cPointsList[i + 1];
					}
				}
				else
				{
					cDistParzList.Add(nDistStart);

					cPointPlot = new Point3d(cDrawPointEnd.X, cDrawPointEnd.Y, cDrawPointEnd.Z);
					AnpPoint cPointProf = new AnpPoint(cPointEnd.Name, cDrawPointEnd, cPointEnd.PointType);
					cPointProf.Picchetto = cPointEnd.Picchetto;
					cPointProf.Commento = cPointEnd.Commento;
					cPointProf.ProfileSectPoint = cPointEnd.Point;
					cPointsProfile.Add(cPointProf);
					if (i < cPointsList.Count - 1)
					{
						cPointFirst = cPointsList[i];
						cPointEnd = cPointsList[i + 1];
					}
				}
			}

			// When sections are drawn and the section list is non-empty, vertices are replaced by
			// the section points and partial distances are rebuilt from the X gaps between
			// consecutive vertices.
			if (cProfile.DrawProfileSections)
			{
				List<AnpPoint> cPointsListSec;
				GetProfilePolylineSectionsOneTr(cProfile, cPointsProfile, out cPointsListSec);
				if (cPointsListSec.Count > 0)
				{
					cPointsProfile = cPointsListSec;
					cDistParzList = new List<double>();
					for (int i = 1; i < cPointsProfile.Count; i++)
					{
						Point3d point1 = cPointsProfile[i - 1].Point;
						Point3d point2 = cPointsProfile[i].Point;
						// Here the distance is the X gap in drawing units, with no multiplication
						// by dScaleX.
						double distPoints = Math.Abs(point1.X - point2.X);
						cDistParzList.Add(distPoints);
					}
				}
			}

			nProfileYMin = cPointsProfile.Min(p => p.Y);
			nBordoYMax = cPointsProfile.Max(p => p.Y);
			if (cPointsProfile.Count > 1)
			{
				List<Point3d> cPoints;
				AnpUtil.GetPoints(cPointsProfile, out cPoints);
				// The polyline goes on csLayerTerr through the OneTr helper; a null result leaves
				// the id as ObjectId.Null.
				AcadPolyline cPolyProfile = AnpPromptMng.DrawPolylineOneTr(cPoints, csLayerTerr, false, 0.0);
				if (cPolyProfile != null)
				{
					cEntitiesList.Add((AcadEntity)cPolyProfile);
					cPolyProfileId = new ObjectId(new IntPtr(cPolyProfile.ObjectID));
				}
			}

		}

		/// <summary>
		/// **************************	SCOMPONE LA POLILINEA SUI VERTICI DELLE SEZIONI SECONDO IL PICCHETTO  **********************************
		/// </summary>
		public bool GetProfilePolylineSections(AnpProfile cProfile, List<AnpPoint> cPolyProfilePoints, 
												out List<AnpPoint> cPointsSectionsList)
		{
			// Places each section station on the drawn profile line and computes its elevation. It
			// walks the points from GetPolyAndIntersectPoints, advancing a drawing X cursor by
			// plan distance over ScaleXDraw. Only SECTIONPOINT entries are emitted, and they are
			// changed in place (type, Point, ProfileSectPoint). Returns false with an empty list
			// when fewer than two points come back.
			AnpSectionsMng cSectMng = new AnpSectionsMng();
			// The active document is locked for the whole database load and computation and
			// released when the using block ends, including on the early return.
			using (Program.AnpDocument.ActiveDocument.LockDocument())
			{

				cPointsSectionsList = new List<AnpPoint>();
				List<Point3d> cPolyProfilePointsProf;
				AnpUtil.GetPoints(cPolyProfilePoints, out cPolyProfilePointsProf);
				List<AnpSection> cSectionsList;
				Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionsList);
				List<AnpPoint> cPolyAndIntersectPoints = cSectMng.GetPolyAndIntersectPoints(cSectionsList, cProfile, true);
				if (cPolyAndIntersectPoints.Count < 2)
				{
					return false;
				}

				AnpPoint cOldPoint = cPolyAndIntersectPoints[0];
				AnpPoint cNewPoint = cPolyAndIntersectPoints[1];
				
				// Reference values come from the first drawn vertex: its drawing position, its
				// drawn Y and its real elevation (ProfileSectPoint.Z). Every elevation below is
				// measured from these.
				Point3d cDrawPointPrec = cPolyProfilePoints[0].Point;
				double dDrawQuotaStartProj = cPolyProfilePoints[0].ProfileSectPoint.Z;
				double dDistStartProj = cPolyProfilePoints[0].Point.Y;

				for (int i = 1; i < cPolyAndIntersectPoints.Count; i++)
				{
					Point3d cPointOld = cOldPoint.Point;
					Point3d cPointNew = cNewPoint.Point;
					// Y is never changed by the non-section branch, so the cursor stays at the
					// first vertex's drawn Y; only section points get their Y from the
					// intersection.
					double dDistStart = cDrawPointPrec.Y;

					//distanza progressiva tra i 2 punti
					double distLine = new Line(new Point3d(cPointOld.X, cPointOld.Y, 0.0),
											new Point3d(cPointNew.X, cPointNew.Y, 0.0)).Length;

					// cOldPoint is the last non-section point, so a run of section points are all
					// measured from the same base point and the same cursor X.
					double nDistEnd = cDrawPointPrec.X + distLine / cProfile.ScaleXDraw;
					double dZ = 0.0;
					Point3d cDrawPointNew = new Point3d(nDistEnd, dDistStart, dZ);

					//lungo le sezioni sono proprio dei punti del piechetto cPointNew.PointType == AnpPointType.SECTIONPOINT
					if (cNewPoint.PointType == AnpPointType.SECTIONPOINT)
					{

						//Calcola il punto x,y,z corrispondente alla sezioni della polilinea
						//per conoscere la quota dove fermarsi (y, max e min della sezione)
						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							//le seguenti sezioni possono avere distanze influenzate quindi ricalcola...
							Plane cPlane = new Plane(new Point3d(cDrawPointNew.X, cDrawPointNew.Y - 10000, cDrawPointNew.Z),
													new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z),
													new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z + 10000));
							// The plane passes through the three points, which share one X, so it
							// is the plane X = drawing X of the station; intersecting it with the
							// drawn profile vertices finds the terrain Y at that station.
							List<Point3d> cPolyPointsIntersect;
							AnpPolylineMng.GetIntersectPoints(cPolyProfilePointsProf, cPlane,
																new Point3d(cDrawPointNew.X, cDrawPointNew.Y - 10000, cDrawPointNew.Z),
																new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z),
																out cPolyPointsIntersect);
							if (cPolyPointsIntersect.Count > 0)
							{
								// Only the first intersection is used. For the last point, or when
								// nothing intersects, the station keeps the cursor Y.
								cDrawPointNew = cPolyPointsIntersect[0];
							}
						}

						//calcola la quota del punto rispetto al riferimento del profilo
						double dDistQuota = (cDrawPointNew.Y - dDistStartProj) * cProfile.ScaleYDraw;
						// Example: start elevation 100, start drawn Y 50, intersected Y 52,
						// ScaleYDraw 10 gives 100 + (52 − 50) × 10 = 120.
						double dProfileQuotaZ = dDrawQuotaStartProj + dDistQuota;

						// The point object from the manager's list is changed in place: it becomes
						// MODELPOINT, ProfileSectPoint keeps its plan X/Y with the computed
						// elevation, and Point becomes the drawn position.
						cNewPoint.PointType = AnpPointType.MODELPOINT;
						cNewPoint.ProfileSectPoint = new Point3d(cNewPoint.Point.X, cNewPoint.Point.Y, dProfileQuotaZ);
						cNewPoint.Point = cDrawPointNew;
						
						cPointsSectionsList.Add(cNewPoint);

						// Only cNewPoint advances, so cOldPoint and cDrawPointPrec stay on the
						// last non-section point.
						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							cNewPoint = cPolyAndIntersectPoints[i + 1];
						}

					}
					else
					{
						// A non-section point only moves the cursor and base point forward; it is
						// not added to the output.
						cDrawPointPrec = cDrawPointNew;
						
						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							cOldPoint = cPolyAndIntersectPoints[i];
							cNewPoint = cPolyAndIntersectPoints[i + 1];
						}
					}
				}
			}
			// True means sections were processed, even if no SECTIONPOINT entries were found and
			// the list is empty.
			return true;
		}

		/// <summary>
		/// **************************	SCOMPONE LA POLILINEA SUI VERTICI DELLE SEZIONI SECONDO IL PICCHETTO  **********************************
		/// </summary>
		public bool GetProfilePolylineSectionsOneTr(AnpProfile cProfile, List<AnpPoint> cPolyProfilePoints, 
												out List<AnpPoint> cPointsSectionsList)
		{
			// Same computation as GetProfilePolylineSections but without taking a document lock,
			// so the caller must already hold the document or a transaction.
			AnpSectionsMng cSectMng = new AnpSectionsMng();
			
				cPointsSectionsList = new List<AnpPoint>();
				List<Point3d> cPolyProfilePointsProf;
				AnpUtil.GetPoints(cPolyProfilePoints, out cPolyProfilePointsProf);
				List<AnpSection> cSectionsList;
				Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionsList);
				List<AnpPoint> cPolyAndIntersectPoints = cSectMng.GetPolyAndIntersectPoints(cSectionsList, cProfile, true);
				// Fewer than two points gives false with an empty list, and the caller then keeps
				// its terrain vertices.
				if (cPolyAndIntersectPoints.Count < 2)
				{
					return false;
				}

				AnpPoint cOldPoint = cPolyAndIntersectPoints[0];
				AnpPoint cNewPoint = cPolyAndIntersectPoints[1];
				
				Point3d cDrawPointPrec = cPolyProfilePoints[0].Point;
				double dDrawQuotaStartProj = cPolyProfilePoints[0].ProfileSectPoint.Z;
				double dDistStartProj = cPolyProfilePoints[0].Point.Y;

				for (int i = 1; i < cPolyAndIntersectPoints.Count; i++)
				{
					Point3d cPointOld = cOldPoint.Point;
					Point3d cPointNew = cNewPoint.Point;
					double dDistStart = cDrawPointPrec.Y;

					//distanza progressiva tra i 2 punti
					double distLine = new Line(new Point3d(cPointOld.X, cPointOld.Y, 0.0),
											new Point3d(cPointNew.X, cPointNew.Y, 0.0)).Length;

					double nDistEnd = cDrawPointPrec.X + distLine / cProfile.ScaleXDraw;
					double dZ = 0.0;
					Point3d cDrawPointNew = new Point3d(nDistEnd, dDistStart, dZ);

					//lungo le sezioni sono proprio dei punti del piechetto cPointNew.PointType == AnpPointType.SECTIONPOINT
					if (cNewPoint.PointType == AnpPointType.SECTIONPOINT)
					{

						//Calcola il punto x,y,z corrispondente alla sezioni della polilinea
						//per conoscere la quota dove fermarsi (y, max e min della sezione)
						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							//le seguenti sezioni possono avere distanze influenzate quindi ricalcola...
							Plane cPlane = new Plane(new Point3d(cDrawPointNew.X, cDrawPointNew.Y - 10000, cDrawPointNew.Z),
													new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z),
													new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z + 10000));
							List<Point3d> cPolyPointsIntersect;
							AnpPolylineMng.GetIntersectPoints(cPolyProfilePointsProf, cPlane,
																new Point3d(cDrawPointNew.X, cDrawPointNew.Y - 10000, cDrawPointNew.Z),
																new Point3d(cDrawPointNew.X, cDrawPointNew.Y + 10000, cDrawPointNew.Z),
																out cPolyPointsIntersect);
							if (cPolyPointsIntersect.Count > 0)
							{
								cDrawPointNew = cPolyPointsIntersect[0];
							}
						}

						//calcola la quota del punto rispetto al riferimento del profilo
						double dDistQuota = (cDrawPointNew.Y - dDistStartProj) * cProfile.ScaleYDraw;
						double dProfileQuotaZ = dDrawQuotaStartProj + dDistQuota;

						cNewPoint.PointType = AnpPointType.MODELPOINT;
						cNewPoint.ProfileSectPoint = new Point3d(cNewPoint.Point.X, cNewPoint.Point.Y, dProfileQuotaZ);
						cNewPoint.Point = cDrawPointNew;
						
						cPointsSectionsList.Add(cNewPoint);

						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							cNewPoint = cPolyAndIntersectPoints[i + 1];
						}

					}
					else
					{
						cDrawPointPrec = cDrawPointNew;
						
						if (i < cPolyAndIntersectPoints.Count - 1)
						{
							cOldPoint = cPolyAndIntersectPoints[i];
							cNewPoint = cPolyAndIntersectPoints[i + 1];
						}
					}
				}
			// As in the locking version, true does not guarantee any section points were produced.
			return true;
		}

		/// <summary>
		/// ********************************	Disegna le sezioni nello profilo	*****************
		/// </summary>
		public bool DrawSectiosInProfile(AnpProfile cProfile, out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
		{
			// Loads this profile's sections from the document database, then delegates to the
			// overload that takes the section list.
			List<AnpSection> cSectionsList;
			Program.AnpDocument.Database.LoadSectionsProfileFromDb(cProfile, out cSectionsList);
			return DrawSectiosInProfile(cProfile, cSectionsList, out cPointsSectionsList, ref cTxtExport);
		}

		/// <summary>
		/// ********************************	Disegna le sezioni nello profilo	*****************
		/// </summary>
		public bool DrawSectiosInProfileTr(AnpProfile cProfile, out List<AnpPoint> cPointsSectionsList, ref List<string> cTxtExport)
		{
			// Transaction-based twin: loads with LoadSectionsProfileFromDbTr and delegates to the
			// DrawSectiosInProfileTr overload that takes the section list.
			List<AnpSection> cSectionsList;
			Program.AnpDocument.Database.LoadSectionsProfileFromDbTr(cProfile, out cSectionsList);
			return DrawSectiosInProfileTr(cProfile, cSectionsList, out cPointsSectionsList, ref cTxtExport);
		}
	}
}
