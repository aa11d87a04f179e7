using System;
using System.Collections.Generic;
using ZenriTra.Properties;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Transaction = Autodesk.AutoCAD.DatabaseServices.Transaction;
namespace ZenriTra;

internal partial class AnpPolylineMng
{

	/// <summary>
	/// Shifts both X and Y by dX and adds dOffY to Y only, keeping Z. For example, (10,10,0) with
	/// dX 0.25 and dOffY -0.5 gives (10.25,9.75,0).
	/// </summary>
	private static Point3d PointOffset(Point3d cP, double dX, double dOffY = 0)
	{
		return new Point3d(cP.X + dX, cP.Y + dX + dOffY, cP.Z);
	}
	
	/// <summary>
	/// Rotates the components (X,Y,Z) into (Z,X,Y), so the collinearity test can be repeated on a
	/// permuted copy of the vectors.
	/// </summary>
	private static Vector3d ReflectVector(Vector3d v)
		=> new Vector3d(v.Z, v.X, v.Y);

	/// <summary>
	/// Crea un fillet tra tre segmenti di polilinea creando un nuovo layer con raggio aggiunto al nome
	/// </summary>
	/// <param name="radius"></param>
	/// <param name="csLayer"></param>
	/// <param name="cNewPolyline3d"></param>
	/// <param name="precision"></param>
	/// <param name="bPreserveOldPoly"></param>
	/// <returns></returns>
	internal static bool Fillet3DPolyline(double radius, string csLayer, out ObjectId cNewPolyline3d, 
		double precision = 5, bool bPreserveOldPoly = true)
	{
		cNewPolyline3d = ObjectId.Null;
		if (string.IsNullOrEmpty(csLayer)) return false;
		// The layer suffix uses twice the radius with dots turned into underscores. For example,
		// layer "ROAD" with radius 1.25 gives "ROAD_2_5".
		var dr = radius * 2;
		var csRadius = dr.ToString();
		csRadius = csRadius.Replace(".", "_");
		var csLayerRadius = csLayer + "_" + csRadius;
		AnpLayerMng.CreateLayer(csLayerRadius, 1, out var idLayerRadius);
		var csNewLayerLine = csLayerRadius + "_LINE";
		AnpLayerMng.CreateLayer(csNewLayerLine, 1, out var idLayerNewLine);
		var doc = Application.DocumentManager.MdiActiveDocument;
		var ed = doc.Editor;
		var db = doc.Database;

		// Richiedi all'utente di selezionare una Polilinea 3D
		try
		{

			var entOpts = new PromptEntityOptions("\nSelect a 3D Polyline: ");
			entOpts.SetRejectMessage("\nOnly 3D Polylines are allowed.\n");
			entOpts.AddAllowedClass(typeof(Polyline3d), false);

			PromptEntityResult entRes = ed.GetEntity(entOpts);
			if (entRes.Status != PromptStatus.OK) return false;
			if (!AnpPromptMng.GetEntityById(entRes.ObjectId, out var cDbo)) return false;

			// The vertices are read before the entity is checked, so a non-3D polyline still
			// reaches this call.
			var cvs = GetPoints3DFromPolyline(entRes.ObjectId);

			// Ottieni la Polilinea 3D selezionata
			var selectedPolyline = cDbo as Polyline3d;
			if (selectedPolyline == null)
			{
				ed.WriteMessage("\nSelected entity is not a valid 3D Polyline.");
				return false;
			}
			List<Point3d> filletPoints = new List<Point3d>();
			// Each window of three vertices rounds the middle one. The first vertex is added only
			// once, on the first window.
			for (int i = 0; i < cvs.Count - 2; i++)
			{
				Point3d p1 = cvs[i];
				Point3d p2 = cvs[i + 1];
				Point3d p3 = cvs[i + 2];

				if (TryCreateFillet(p1, p2, p3, radius, precision, out var curvePoints))
				{
					if (i == 0) filletPoints.Add(p1);
					foreach (var pt in curvePoints) filletPoints.Add(pt);
				}
				else
				{
					if (i == 0) filletPoints.Add(p1);
					// When no fillet fits, the corner vertex is kept as it is.
					filletPoints.Add(p2);
				}
			}

			// The last vertex is never the middle of a window, so it is appended here.
			filletPoints.Add(cvs[cvs.Count - 1]);
			// The source polyline is either erased or moved to the "_LINE" layer, which is hidden
			// further down.
			if (!bPreserveOldPoly)
				AnpPromptMng.DeleteEntity(selectedPolyline.ObjectId);
			else
				AnpLayerMng.SetLayerToEntity(idLayerNewLine, selectedPolyline);
			var poly = new Point3dCollection(filletPoints.ToArray());
			var pnp = new Polyline3d(Poly3dType.SimplePoly, poly, false);
			pnp.SetDatabaseDefaults();
			pnp.Layer = csLayer;
			Curve ada = AddPolyline(pnp, csLayer);
			cNewPolyline3d = ada.ObjectId;
			AnpLayerMng.SetVisibility(csNewLayerLine, false);
			return true;
		}
		catch (Exception ex)
		{
			ed.WriteMessage("\nError: " + ex.Message);
			AnpLayerMng.SetCurrentLayer(csLayer);
			return false;
		}
	}

	// Calcola i punti per il fillet
	private static bool TryCreateFillet(Point3d p1, Point3d p2, Point3d p3, double radius,
		double precision, out Point3dCollection filletPoints)
	{
		filletPoints = new Point3dCollection();

		Vector3d v1 = p1.GetVectorTo(p2);
		Vector3d v2 = p3.GetVectorTo(p2);

		Vector3d v1n = v1.GetNormal();
		Vector3d v2n = v2.GetNormal();

		double angle = v1n.GetAngleTo(v2n);

		// Only an exact 0 or π angle is caught here. Nearly straight corners go on to the
		// tangent-length check.
		if (angle is 0 or Math.PI)
		{
			AnpPromptMng.WriteMessage("\nI segmenti sono collineari o opposti: impossibile creare un raccordo.");
			return false; // I segmenti sono collineari o opposti
		}

		// The angle is the corner angle at p2, because both vectors point into p2.
		double k = Math.Tan(angle / 2);

		//
		// cVertex2 viene scartato se non è possibile realizzare il fillet con il raggio specificato
		// cosi ignoro il punto e proseguo.
		//
		double v1LengthToFillet = radius / k;

		// The fillet must fit inside both adjacent segments. Otherwise the corner is left
		// unrounded.
		if (v1LengthToFillet > v1.Length || v1LengthToFillet > v2.Length) return false;

		// The two tangent points lie on p1–p2 and on p3–p2, each at the tangent length back from
		// p2.
		Point3d v1FilletStart = p2 - v1n * v1LengthToFillet;
		Point3d v2FilletStart = p2 - v2n * v1LengthToFillet;

		// Calcola il centro del fillet
		Vector3d direction = (v1n + v2n).GetNormal();

		// La normale al piano tra i due vettori
		Vector3d lineVector = v1n.CrossProduct(v2n).GetNormal();

		// Controlla se la direzione è invertita
		if (direction.DotProduct(lineVector) >= 0)
			direction = -direction;

		// Versore perpendicolare a v1 nel piano dei due segmenti
		Vector3d v1p = v2n.CrossProduct(v1n).GetNormal();

		// Centro esterno
		Point3d center = p2 + direction * radius;

		Line cl = new Line(center, p2);
		Vector3d v1c = v1n.CrossProduct(v1p);
		Line vl = new Line(v1FilletStart - v1c, v1FilletStart);

		Point3dCollection cpc = new Point3dCollection();
		// The center is refined as the intersection of the bisector line with a line through the
		// first tangent point. If there is no intersection, cpc[0] throws, and the exception is
		// caught in Fillet3DPolyline.
		cl.IntersectWith(vl, Intersect.ExtendBoth, cpc, IntPtr.Zero, IntPtr.Zero);
		vl.Dispose();
		cl.Dispose();
		center = cpc[0];

		// Genera i punti del fillet

		// Calcola il vettore di partenza e di fine dal centro
		Vector3d vecStart = (v2FilletStart - center).GetNormal();
		Vector3d vecEnd = (v1FilletStart - center).GetNormal();
		// The sweep is measured around the plane normal v1p, so it carries a direction as well as
		// a size.
		angle = vecEnd.GetAngleTo(vecStart, v1p);

		double stepAngle = angle / precision;

		// This produces precision + 1 points, including both tangent points. For example,
		// precision 5 gives 6 points.
		for (double t = 0; t <= precision; t++)
		{
			Matrix3d rotation = Matrix3d.Rotation(t * stepAngle, v1p, center);
			Point3d filletPoint = v1FilletStart.TransformBy(rotation);
			filletPoints.Add(filletPoint);
		}

		return true;
	}

	public static Polyline3d SimplifyCollinear(Polyline3d pline)
	{
		List<int> nodes2Remove = new List<int>();
		GetPoints3DFromPolyline3D(pline, out var cvs);

		// Directions are compared within this tolerance, so slightly bent vertices are treated as
		// collinear too.
		Tolerance vecTolerance = new Tolerance(1e-2, 2e-2);

		// Itera attraverso i punti con una finestra scorrevole di tre punti
		for (int i = 0; i < cvs.Count - 2; i++)
		{
			Point3d p1 = cvs[i];
			Point3d p2 = cvs[i + 1];
			Point3d p3 = cvs[i + 2];

			// Calcola i vettori
			Vector3d v1 = p1.GetVectorTo(p2);
			Vector3d v2 = p2.GetVectorTo(p3);

			// Controlla se i vettori sono paralleli e orientati nella stessa direzione
			if (v1.IsCodirectionalTo(v2, vecTolerance))
				nodes2Remove.Add(i + 1);
			else
			{
				v1 = ReflectVector(v1);
				v2 = ReflectVector(v2);
				if (v1.IsCodirectionalTo(v2, vecTolerance))
					nodes2Remove.Add(i + 1);
			}
		}

		// Ricostruisci la Polilinea con i punti semplificati

		Point3dCollection poly = new Point3dCollection();
		for (var i = 0; i < cvs.Count; i++)
		{
			// Indices refer to the original vertex list, and every window was tested on the
			// original points. Runs of consecutive collinear vertices are therefore all removed.
			if (nodes2Remove.Contains(i)) continue;
			poly.Add(cvs[i]);
		}
		var pnp = new Polyline3d(Poly3dType.SimplePoly, poly, false);
		pnp.SetDatabaseDefaults();
		pnp.Layer = pline.Layer;
		return pnp;

	}

	/// <summary>
	/// Inserisce un blocco sui vertici di una polilinea in un determinato layer.
	/// Il blocco viene inserito con offset conseguenti e passo regolare
	/// </summary>
	public static void DoInsertBlockOnPolyline()
	{
		ObjectId cId;
		double dHText = 0.5;
		bool bAlign = false;

		// Prepara alcune liste di comodo per la creazione di testi e punti, in quanto occorrono 
		// un certo numero di entità da creare 
		var cEntTexts = new List<Entity>();
		var cEntitiesList = new List<AcadEntity>();

		if (AnpPromptMng.SelectEntity(out var cevEntity,
			    "ARC,CIRCLE,LWPOLYLINE,POLYLINE,SPLINE,LINE",
			    AnpCustomResource.msgSelPolyline) > 0) return;

		var bConvertedArc = false;
		// Circles and arcs are converted to a temporary polyline first. bConvertedArc records that
		// it must be disposed of, because it never enters the database.
		if (cevEntity is Circle || cevEntity as Arc != null)
		{
			if (!Arc2Poly(cevEntity, out var pPoly))
			{
				AnpPromptMng.WriteMessage("Fail to convert circular entity");
				return;
			}

			cevEntity = pPoly;
			bConvertedArc = true;
		}

		string csCurLayer = cevEntity.Layer;
		// crea i layer per i blocchi, le etichette di testo e i numeri di progressiva
		string csLayerText = csCurLayer + "_TXT";
		string csLayerProg = csCurLayer + "_PRG";
		string csLayerPnt = csCurLayer + "_PNT";
		AnpLayerMng.CreateEmpty(csLayerText, 2);
		AnpLayerMng.CreateEmpty(csLayerProg, 3);
		AnpLayerMng.CreateEmpty(csLayerPnt, 4);

		var cvCurve = cevEntity as Curve;
		double dStart = cvCurve.StartParam;
		double dEnd = cvCurve.EndParam;
		// This is the full curve length, which the dialog uses.
		double dDist = cvCurve.GetDistanceAtParameter(dEnd); // totale lunghezza della polilinea

		var frmIns = new Dialogs.GestionePolilinee.AnpInsPolyBlockDlg(dDist);
		if (frmIns.ShowDialog() != System.Windows.Forms.DialogResult.OK)
		{
			if (bConvertedArc) cvCurve.Dispose();
			return;
		}

		int nNumCifre = Settings.Default.g_nNumCifre;
		// This is the number of decimal places used for the progressive-distance labels, taken
		// from the settings.
		string csNumberFormat = "{0:N" + nNumCifre.ToString() + "}";

		bool bProg = frmIns.Prog;
		bool bCapEnd = frmIns.CapEnd; // inserisce sempre il blocco finale
		bool bResetAtNode = frmIns.ResetAtNode; // azzera la numerazione sui nodi
		string csPrefix = frmIns.Prefix;
		dHText = frmIns.HText;
		bAlign = frmIns.Align;
		double dStep = frmIns.Step;
		BlockReference? cBlk = frmIns.InsBlock as BlockReference;

		// instances
		var nInstances = frmIns.Instances;

		int nStartCount = frmIns.StartFrom;

		void InsertBlock(Curve cCurCurve, bool bCurCap, bool bInsertInstances)
		{
			dStart = cCurCurve.StartParam;
			dEnd = cCurCurve.EndParam;
			dDist = cCurCurve.GetDistanceAtParameter(dEnd);
			// in caso di inserimento in istanze, regolo lo step in modo da distribuire tutti i blocchi
			// sulla lunghezza della polilinea
			if (bInsertInstances) dStep = dDist / (nInstances - 1);

			double dis = 0;

			double dAng = 0;
			Point3d pCh = Point3d.Origin;
			((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
			// Placement starts at distance 0. Accumulated steps can stop short of the end, and the
			// cap block handles that case.
			while (dis <= dDist)
			{
				dAng = 0;
				pCh = cCurCurve.GetPointAtDist(dis);
				if (bAlign)
					try
					{
						var vFirstDeriv = cCurCurve.GetFirstDerivative(pCh);
						// The tangent is flattened to XY, so the block rotation is a plan angle
						// around Z.
						vFirstDeriv = new Vector3d(vFirstDeriv.X, vFirstDeriv.Y, 0);
						dAng = Vector3d.XAxis.GetAngleTo(vFirstDeriv, Vector3d.ZAxis);
					}
					catch (Exception hex)
					{
						dAng = 0;
						AnpPromptMng.WriteMessage("\neDrv1");
					}

				AnpBlockMng.InsertBlk(cBlk, pCh, out cId, dAng);
				AnpPromptMng.AddPoint(pCh, csLayerPnt, ref cEntTexts);
				if (!string.IsNullOrEmpty(csPrefix))
				{
					AnpPromptMng.AddText(csPrefix + nStartCount, PointOffset(pCh, dHText / 2, 0),
						dHText, csLayerText, ref cEntTexts);
					if (bProg)
						AnpPromptMng.AddText(string.Format(csNumberFormat, dis),
							PointOffset(pCh, dHText / 2, -dHText), dHText / 2, csLayerProg, ref cEntTexts);
					nStartCount++;
				}

				dis = dis + dStep;
			}

			// cap - inserimento finale
			var pEnd = cCurCurve.GetPointAtParameter(dEnd);
			// The end block is added when capping is requested and the end is more than 0.1 from
			// the last placed block. In instance mode it is added unless the loop already reached the end
			// (the summed steps can fall short of the length by a rounding error, e.g. 6 steps of 1/6).
			if ((bCurCap && pEnd.DistanceTo(pCh) > 0.1) | (bInsertInstances && dDist - (dis - dStep) > 1e-6))
			{
				pCh = pEnd;
				if (bAlign)
					try
					{
						var vFirstDeriv = cCurCurve.GetFirstDerivative(pCh);
						vFirstDeriv = new Vector3d(vFirstDeriv.X, vFirstDeriv.Y, 0);
						dAng = Vector3d.XAxis.GetAngleTo(vFirstDeriv, Vector3d.ZAxis);
					}
					catch (Exception hex)
					{
						dAng = 0;
						AnpPromptMng.WriteMessage("\neDrv2");
					}

				AnpBlockMng.InsertBlk(cBlk, pCh, out cId, dAng);
				AnpPromptMng.AddPoint(pCh, csLayerPnt, ref cEntTexts);
				if (!string.IsNullOrEmpty(csPrefix))
				{
					AnpPromptMng.AddText(csPrefix + nStartCount, PointOffset(pCh, dHText / 2, 0),
						dHText, csLayerText, ref cEntTexts);
					if (bProg)
						AnpPromptMng.AddText(string.Format(csNumberFormat, dDist),
							PointOffset(pCh, dHText / 2, -dHText), dHText / 2, csLayerProg, ref cEntTexts);
					nStartCount++;
				}
			}

			// add to database

			AnpPromptMng.AddEntitiesToDatabase(cEntTexts, ref cEntitiesList);
			// The lists are emptied so the next segment does not add the same entities again.
			cEntTexts.Clear();
			cEntitiesList.Clear();
			((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
		}


		AnpModelMng.CreateModelLayer(csLayerPnt, csLayerPnt, out var md);
		Program.MainPalette.InitializeModelsNode();

		if (!frmIns.InsertAtVertices)
		{
			// check for node resets and insert blocks in single segments
			if (bResetAtNode)
			{
				var cpNodes = new Point3dCollection();
				var pCvTg = cvCurve as Polyline;
				if (pCvTg == null)
				{
					AnpPromptMng.WriteMessage("Invalid entity");
					return;
				}

				// Every vertex is a split point, so numbering and step restart on each segment.
				for (int i = 0; i < pCvTg.NumberOfVertices; i++) cpNodes.Add(pCvTg.GetPoint3dAt(i));
				var cs = cvCurve.GetSplitCurves(cpNodes);
				var last = cs.Count;
				// Only the last segment receives the end cap.
				foreach (Curve c in cs)
					if (c != cs[last - 1])
						InsertBlock(c, false, frmIns.InsertInstances);
					else
						InsertBlock(c, bCapEnd, frmIns.InsertInstances);
			}
			else
			{
				InsertBlock(cvCurve, bCapEnd, frmIns.InsertInstances);
			}

			if (bConvertedArc) cvCurve.Dispose();

			// The next number is saved so that a later run can continue the numbering.
			AnpPromptMng.SetDicInt("BLK_NSTARTFROM", nStartCount);
			return;
		}

		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).StartUndoMark();
		foreach (var cCurVertex in GetPoints3DFromPolyline(cevEntity))
		{
			double dOffsAng = 0;
			// Labels show the distance along the curve at each vertex.
			double dCurParam = cvCurve.GetParameterAtPoint(cCurVertex);
			double dDistAtPoint = cvCurve.GetDistanceAtParameter(dCurParam);

			if (bAlign)
			{
				var vFirstDeriv = cvCurve.GetFirstDerivative(cCurVertex);
				vFirstDeriv = new Vector3d(vFirstDeriv.X, vFirstDeriv.Y, 0);
				dOffsAng = Vector3d.XAxis.GetAngleTo(vFirstDeriv, Vector3d.ZAxis);
			}

			AnpBlockMng.InsertBlk(cBlk, cCurVertex, out cId, dOffsAng);
			AnpPromptMng.AddPoint(cCurVertex, csLayerPnt, ref cEntTexts);

			if (!string.IsNullOrEmpty(csPrefix))
			{
				AnpPromptMng.AddText(csPrefix + nStartCount, PointOffset(cCurVertex, dHText / 2, 0),
					dHText, csLayerText, ref cEntTexts);
				if (bProg)
					AnpPromptMng.AddText(
						string.Format(csNumberFormat, dDistAtPoint), PointOffset(cCurVertex, dHText / 2, -dHText),
						dHText / 2, csLayerProg, ref cEntTexts);
				nStartCount++;
			}
		}

		AnpPromptMng.AddEntitiesToDatabase(cEntTexts, ref cEntitiesList);
		cEntTexts.Clear();
		cEntitiesList.Clear();
		((IAcadDocument)Program.AnpDocument.ActiveAcadDocument).EndUndoMark();
		if (bConvertedArc) cvCurve.Dispose();
		AnpPromptMng.SetDicInt("BLK_NSTARTFROM", nStartCount);
	}
	public static void DrawPolylineFromEntities(DBObjectCollection cvs, string csLayer)
	{
		Document doc = Application.DocumentManager.MdiActiveDocument;

		using (doc.LockDocument())
		{
			Database db = doc.Database;
			Editor ed = doc.Editor;

			using (Transaction tr = doc.TransactionManager.StartTransaction())
			{
				BlockTable bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
				BlockTableRecord btr =
					(BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);

				// Definisci un piano di riferimento (piano XY in questo esempio)
				Vector3d normal = new Vector3d(0, 0, 1);
				Plane plane = new Plane(new Point3d(0, 0, 0), normal);

				// Step 1: Prendi il primo arco come base
				Polyline pl = new Polyline();
				Curve c = cvs[0] as Curve;
				pl.AddVertexAt(
					pl.NumberOfVertices,
					c.StartPoint.Convert2d(plane),
					BulgeFromCurve(c, clockwise: false),
					0,
					0);
				pl.AddVertexAt(pl.NumberOfVertices, c.EndPoint.Convert2d(plane), 0, 0, 0);
				cvs.Remove(c);

				// Step 2: Inserisci i punti consecutivi. ciclo su tutte le entità ancora da inserire
				// alla fine di ogni ciclo viene inserita un'entità 
				Point3d end = c.EndPoint;
				// n begins one above the count so the loop runs at least once. The loop stops when
				// a full pass joins no entity.
				int n = cvs.Count + 1;
				while (cvs.Count > 0 && cvs.Count < n)
				{
					n = cvs.Count;
					foreach (Curve c2 in cvs)
					{
						// Each entity must share an endpoint with the current chain end. Entities
						// that never touch it stay in cvs.
						if (c2.StartPoint == end || c2.EndPoint == end)
						{
							// When an arc is walked from its end to its start, the sign of its
							// bulge is flipped.
							double bulge = BulgeFromCurve(c2, clockwise: c2.EndPoint == end);
							pl.SetBulgeAt(pl.NumberOfVertices - 1, bulge);
							if (c2.StartPoint == end)
								end = c2.EndPoint;
							else
								end = c2.StartPoint;
							pl.AddVertexAt(pl.NumberOfVertices, end.Convert2d(plane), 0, 0, 0);
							cvs.Remove(c2);
							break;
						}
					}
				}

				// Add to model space
				// If all the segments were not added,
				// this is a fail and we're out of here
				if (cvs.Count >= n)
				{
					pl.Dispose();
					ed.WriteMessage("\nError connecting segments.");
				}
				else
				{
					// The vertices were built in the XY plane and are mapped back to world
					// coordinates.
					pl.TransformBy(Matrix3d.PlaneToWorld(plane));
					if (!string.IsNullOrEmpty(csLayer)) pl.Layer = csLayer;
					btr.UpgradeOpen();
					btr.AppendEntity(pl);
					tr.AddNewlyCreatedDBObject(pl, true);
				}

				tr.Commit();
			}
		}
	}

	private static double BulgeFromCurve(Curve cv, bool clockwise)
	{
		double dRes = 0;
		if (cv is Arc a)
		{
			double dAngle;
			// 8·atan(1) is 2π. It unwraps arcs that cross angle 0, so the sweep stays positive.
			if (a.StartAngle > a.EndAngle)
				dAngle = a.StartAngle - (8 * Math.Atan(1));
			else
				dAngle = a.StartAngle;
			// The bulge is tan(sweep / 4). For example, a 90° arc gives about 0.414.
			dRes = Math.Tan((a.EndAngle - dAngle) / 4);
			if (clockwise) dRes = -dRes;
		}

		return dRes;
	}

	public static bool GetPolylineFromId(ObjectId cPolyId, out Polyline? cPolyLine)
	{
		cPolyLine = null;
		// The document and id are checked first, so GetObject is never called on a destroyed
		// document or an erased object.
		if (Program.AnpDocument.DocumentDestroyed) return false;
		if (!cPolyId.IsValid) return false;
		if (cPolyId.IsErased) return false;
		using (Program.AnpDocument.ActiveDocument.LockDocument())
		{
			using (Transaction ptrTrasact = Program.AnpDocument.ActiveDatabase.TransactionManager.StartTransaction())
			{
				cPolyLine = ptrTrasact.GetObject(cPolyId, OpenMode.ForRead) as Polyline;
				ptrTrasact.Commit();
				if (cPolyLine == null)
				{
					return false;
				}

				return true;
			}
		}
	}

	
	/// <summary>
	/// Estrai tutti i vertici di polilinee e altri componenti polilinea come archi e linee
	/// creando una lista di segmenti, ogni segmento coincide un vertice ed attaccata una cucitura
	/// ad un arco o una retta
	/// </summary>
	/// <param name="cEntity"></param>
	/// <returns></returns>
	public static List<AnpCurve> GetVertexFromPolyline(Entity cEntity)
	{
		var lstCurves = new List<AnpCurve>();
		var cvs = GetPoints3DFromPolyline(cEntity.ObjectId);
		// Vertices are flattened to zero elevation so they match the lines, which are flattened
		// below.
		cvs = GetPoints3DNoElevation(cvs);
		for (int i = 0; i < cvs.Count; i++)
		{
			var point = cvs[i];
			lstCurves.Add(new AnpCurve(i, point));
		}

		// get all curves
		DBObjectCollection ents = GetEntitiesFromPolyline(cEntity);

		// per ogni oggetto all'interno della polilinea e crea un segmento inserendolo in mezzo tra due nodi
		// del vector dei vertici
		for (int i = 0; i < ents.Count; i++)
		{
			Entity ent = ents[i] as Entity;
			if (ent is Line)
			{
				var cLine = ent as Line;
				// Line ends are set to Z = 0 so they agree with the flattened vertices.
				cLine.StartPoint = new Point3d(cLine.StartPoint.X, cLine.StartPoint.Y, 0);
				cLine.EndPoint = new Point3d(cLine.EndPoint.X, cLine.EndPoint.Y, 0);

				// Entity i joins vertex i to vertex i + 1, so there must be more vertices than
				// entities.
				lstCurves[i].LineEnd = cLine;
				lstCurves[i + 1].LineStart = cLine;
			}
		}

		return lstCurves;
	}

	/// <summary>
	/// Estrae una listas di punti in base agli step specificati
	/// </summary>
	/// <param name="arc"></param>
	/// <param name="steps"></param>
	/// <returns></returns>
	public static List<Point3d> SampleArcBySteps(Arc arc, int steps = 10)
	{
		var vPoints = new List<Point3d>();

		double startAngle = arc.StartAngle;
		double endAngle = arc.EndAngle;

		// This unwraps arcs that cross angle 0. For example, 350° to 10° becomes a 20° sweep,
		// which with 10 steps gives 2° apart and 11 points.
		if (endAngle < startAngle) endAngle += 2.0 * Math.PI;

		double angleStep = (endAngle - startAngle) / steps;

		for (int i = 0; i <= steps; i++)
		{
			double angle = startAngle + i * angleStep;
			double x = arc.Center.X + arc.Radius * Math.Cos(angle);
			double y = arc.Center.Y + arc.Radius * Math.Sin(angle);
			// The points keep the center's Z and are computed in the XY plane of the arc center.
			double z = arc.Center.Z;

			vPoints.Add(new Point3d(x, y, z));
		}

		return vPoints;
	}
}
