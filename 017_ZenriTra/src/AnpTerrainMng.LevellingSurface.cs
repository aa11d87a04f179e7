/*
 * Builds a levelled surface from two point rings, a main polygon and a second one, plus extra
 * constraint lines, and also wraps a native triangulator that turns points and segments into
 * triangular faces. Both CreateSpianamento methods create a family of layers from one base name,
 * clear the old 3DFACE entities, gather constraint edges, triangulate through TriangulateFadeTr
 * onto the "_SC" layer, and register a "MOD_" model only if none can be found. The Triangulate
 * overloads resolve an AnpBorder to its polyline points and pass them to the point-list overloads.
 * TriangulateEx works entirely through static Fade25DNet calls: TrCreate first, then segments and
 * points, then TrTriangulate, and finally the triangles are read back in that order.
 */
#region using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.BoundaryRepresentation;
using Autodesk.AutoCAD.DatabaseServices;
using Acad = Autodesk.AutoCAD.Interop;
using AcadDb = Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;

using static Autodesk.AutoCAD.Internal.Utils;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Colors;
using Autodesk.Gis.Map;

#endregion

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        /// <summary>
        /// Appends the new entities to cEntitiesList. nModelProjHandle is overwritten only when a
        /// new model is actually created.
        /// </summary>
        public void CreateSpianamentoProjTr(AnpModel cModelTerreno, ref Int64 nModelProjHandle, string csSbName, List<Point3d> cPointsPoly, List<Point3d> cPointsPolySb, short nColorIndex, ref List<Acad.Common.AcadEntity> cEntitiesList, bool bIsInverse, bool bCreateSurfExt, List<AnpLine> cLinesSb)
        {
            
            // The base layer name is the common prefix plus the upper-cased name, so the name "ab"
            // gives "<prefix>_AB". The "_SC", "_EXT" and "_INT" layers are all derived from this
            // string, and a null name throws here.
            string csLayer = AnpCommon.LayerSpianamenti + "_" + csSbName.ToUpper();
            AcadDb.ObjectId    oLayerId;
            AnpLayerMng.CreateTransaction(csLayer, true, null, false, out oLayerId);
            AnpLayerMng.ModifyTransaction(csLayer, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nColorIndex), false);

            AcadDb.ObjectId oLayerId_SC;

            AnpLayerMng.CreateTransaction(csLayer + "_SC", true, null, false, out oLayerId_SC);
            // The "_SC" layer is fixed to colour index 40, the same index passed to the
            // triangulation below, while the base layer takes the caller's nColorIndex.
            AnpLayerMng.ModifyTransaction(csLayer + "_SC", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, 40), false);

            AcadDb.ObjectId oLayerId_Ext;
            // "_EXT" and "_INT" get their colours (green and red) directly through
            // CreateTransaction instead of a separate modify call.
            AnpLayerMng.CreateTransaction(csLayer + "_EXT", true, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Green), false, out oLayerId_Ext);

            AcadDb.ObjectId oLayerId_Int2;
            AnpLayerMng.CreateTransaction(csLayer + "_INT", true, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Red), false, out oLayerId_Int2);

            // These wrappers are kept so the same four layers can be handed to model creation at
            // the end.
            AnpLayer oLayer = new AnpLayer(csLayer, oLayerId);
            AnpLayer oLayerSC = new AnpLayer(csLayer + "_SC", oLayerId_SC);
            AnpLayer oLayerOut = new AnpLayer(csLayer + "_EXT", oLayerId_Ext);
            AnpLayer oLayerInt = new AnpLayer(csLayer + "_INT", oLayerId_Int2);

            // Old faces on the base and "_SC" layers are deleted first, so rerunning replaces the
            // surface instead of stacking faces. "_EXT" and "_INT" are not cleared here.
            AnpLayerMng.DeleteEntitiesTr(csLayer, "3DFACE");
            AnpLayerMng.DeleteEntitiesTr(csLayer + "_SC", "3DFACE");


            List<Point3d> cPts = new List<Point3d>();
            // The constraint edges are cLinesSb first, then the segments of the main polyline,
            // then the segments of the second polyline.
            List<AnpLine> cEdgesEx = new List<AnpLine>();
            cEdgesEx.AddRange(cLinesSb);

			List<AnpLine> cLines;
            AnpPolylineMng.GetLinesFromPolyline(cPointsPoly, true, out cLines);
            cEdgesEx.AddRange(cLines);
            // cLines is reused as the out target. This is harmless because AddRange has already
            // copied the first list's items into cEdgesEx.
            AnpPolylineMng.GetLinesFromPolyline(cPointsPolySb, true, out cLines);
            cEdgesEx.AddRange(cLines);

            List<List<Point3d>> cBordersPoint = new List<List<Point3d>>();

            // The border ring is normally the second polyline. With bIsInverse the main polyline
            // becomes the border instead.
            List<Point3d> cBorderPoints = cPointsPolySb;
            if (bIsInverse)
            {
                cBorderPoints = cPointsPoly;
            }

            // The vertex set is every point of the main polyline followed by every point of the
            // chosen border ring.
            for (int i = 0; i < cPointsPoly.Count; i++)
            {
                cPts.Add(cPointsPoly[i]);
            }

            for (int i = 0; i < cBorderPoints.Count; i++)
            {
                cPts.Add(cBorderPoints[i]);
            }

            // The faces go to the "_SC" layer. The base layer only receives geometry from
            // CreateSurfaceWithHoleTr when bCreateSurfExt is set.
            TriangulateFadeTr(csLayer + "_SC", 40, cPts, cEdgesEx, cBorderPoints, false, cBordersPoint, 500.0, false, ref cEntitiesList, true, false, true);

            if (bCreateSurfExt)
            {
                // Repeats the same border choice as above, so the hole surface follows the same
                // ring the triangulation used as its border.
                cBorderPoints = cPointsPolySb;
                if (bIsInverse)
                {
                    cBorderPoints = cPointsPoly;
                }
                CreateSurfaceWithHoleTr(csLayer, cBorderPoints, ref cEntitiesList);
            }


            // A model is created only when the stored handle resolves to no model and no model
            // named "MOD_" plus the name exists. If the name already exists, the handle is left as
            // it was.
            bool bExistModel = Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel oModelTest);
            if (!bExistModel)
            {
                bool bExistModelName = AnpModelMng.ExistModelTransaction("MOD_" + csSbName);
                if (!bExistModelName)
                {
                    List<AnpLayer> cLayers = new List<AnpLayer>();
                    cLayers.Add(oLayer);
                    cLayers.Add(oLayerSC);
                    cLayers.Add(oLayerOut);
                    cLayers.Add(oLayerInt);
                    AnpModelMng.CreateModelTr("MOD_" + csSbName, cLayers, out nModelProjHandle);
                }
            }
        }
		/// <summary>
		/// Follows the same steps as CreateSpianamentoProjTr, but creates no "_INT" layer, never
		/// builds the hole surface, registers three layers, and finally removes LINE entities from
		/// the base layer.
		/// </summary>
		public void CreateSpianamentoProjExTr(AnpModel cModelTerreno, ref Int64 nModelProjHandle, string csSbName, List<Point3d> cPointsPoly, List<Point3d> cPointsPolySb, short nColorIndex, ref List<Acad.Common.AcadEntity> cEntitiesList, bool bIsInverse, bool bCreateSurfExt, List<AnpLine> cLinesSb, List<AnpEntity> cFacesList)
		{
			string csLayer = AnpCommon.LayerSpianamenti + "_" + csSbName.ToUpper();
			AcadDb.ObjectId oLayerId;
			AnpLayerMng.CreateTransaction(csLayer, true, null, false, out oLayerId);
			AnpLayerMng.ModifyTransaction(csLayer, false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, nColorIndex), false);

			AcadDb.ObjectId oLayerId_SC;

			AnpLayerMng.CreateTransaction(csLayer + "_SC", true, null, false, out oLayerId_SC);
			AnpLayerMng.ModifyTransaction(csLayer + "_SC", false, false, Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByColor, 40), false);

			AcadDb.ObjectId oLayerId_Ext;
			AnpLayerMng.CreateTransaction(csLayer + "_EXT", true, Autodesk.AutoCAD.Colors.Color.FromColor(System.Drawing.Color.Green), false, out oLayerId_Ext);

			AnpLayer oLayer = new AnpLayer(csLayer, oLayerId);
			AnpLayer oLayerSC = new AnpLayer(csLayer + "_SC", oLayerId_SC);
			AnpLayer oLayerOut = new AnpLayer(csLayer + "_EXT", oLayerId_Ext);

			AnpLayerMng.DeleteEntitiesTr(csLayer, "3DFACE");
			AnpLayerMng.DeleteEntitiesTr(csLayer + "_SC", "3DFACE");


			List<Point3d> cPts = new List<Point3d>();
			List<AnpLine> cEdgesEx = new List<AnpLine>();
			cEdgesEx.AddRange(cLinesSb);

			List<AnpLine> cLines;
			AnpPolylineMng.GetLinesFromPolyline(cPointsPoly, true, out cLines);
			cEdgesEx.AddRange(cLines);
			AnpPolylineMng.GetLinesFromPolyline(cPointsPolySb, true, out cLines);
			cEdgesEx.AddRange(cLines);

			List<List<Point3d>> cBordersPoint = new List<List<Point3d>>();

			List<Point3d> cBorderPoints = cPointsPolySb;
			if (bIsInverse)
			{
				cBorderPoints = cPointsPoly;
			}

			for (int i = 0; i < cPointsPoly.Count; i++)
			{
				cPts.Add(cPointsPoly[i]);
			}

			for (int i = 0; i < cBorderPoints.Count; i++)
			{
				cPts.Add(cBorderPoints[i]);
			}

			TriangulateFadeTr(csLayer + "_SC", 40, cPts, cEdgesEx, cBorderPoints, false, cBordersPoint, 500.0, false, ref cEntitiesList, true, false, true);

			bool bExistModel = Program.AnpDocument.Database.GetModel(nModelProjHandle, out AnpModel oModelTest);
			if (!bExistModel)
			{
				bool bExistModelName = AnpModelMng.ExistModelTransaction("MOD_" + csSbName);
				if (!bExistModelName)
				{
					List<AnpLayer> cLayers = new List<AnpLayer>();
					cLayers.Add(oLayer);
					cLayers.Add(oLayerSC);
					cLayers.Add(oLayerOut);
					
					AnpModelMng.CreateModelTr("MOD_" + csSbName, cLayers, out nModelProjHandle);
				}
			}

			// LINE entities on the base layer are removed only after the triangulation and the
			// model step.
			AnpLayerMng.DeleteEntitiesTr(csLayer, "LINE");
		}


		
		/// <summary>
		/// A null border gives an empty border list with bIsPoly2D false. The points are read with
		/// the non-transaction polyline reader before delegating to the list overload.
		/// </summary>
		public bool Triangulate(string csLayerName, short nColorIndex, List<Point3d> cPoints, List<AnpLine> cLines, AnpBorder cBorder, List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect, ref List<Acad.Common.AcadEntity> cEntitiesList, bool bProcessViewPoint = true, bool bDrawDirect = false, bool bNoPeel = false)
        {
            List<Point3d> cBorderPoints = new List<Point3d>();

            bool bIsPoly2D = false; 
            if (cBorder != null)
            {
                bIsPoly2D = cBorder.IsPoly2D;
                cBorderPoints = AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId);
            }
            return Triangulate(csLayerName, nColorIndex, cPoints, cLines, cBorderPoints, bIsPoly2D, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList, bProcessViewPoint, bDrawDirect, bNoPeel);
        }


        /// <summary>
        /// Transaction counterpart of Triangulate: it reads the border with
        /// GetPoints3DFromPolylineTr and delegates to TriangulateTr.
        /// </summary>
        public bool TriangulateTr(string csLayerName, short nColorIndex, List<Point3d> cPoints, List<AnpLine> cLines, AnpBorder cBorder, List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect, ref List<Acad.Common.AcadEntity> cEntitiesList, bool bProcessViewPoint = true, bool bDrawDirect = false, bool bNoPeel = false)
        {
            List<Point3d> cBorderPoints = new List<Point3d>();
            
            bool bIsPoly2D = false;
            if (cBorder != null)
            {
                bIsPoly2D = cBorder.IsPoly2D;
                cBorderPoints = AnpPolylineMng.GetPoints3DFromPolylineTr(cBorder.PolyId);
            }
            return TriangulateTr(csLayerName, nColorIndex, cPoints, cLines, cBorderPoints, bIsPoly2D, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList, bProcessViewPoint, bDrawDirect, bNoPeel);
        }

        /// <summary>
        /// Turns an ordered point list into consecutive segments, so n points give n-1 segments.
        /// For A,B,C,D that is AB, BC, CD, with no closing DA, so a closed border must repeat its
        /// first point. Fewer than two points give an empty border list, and bNoPeel is always
        /// passed as false.
        /// </summary>
        public static bool TriangulateEx(List<Point3d> cPoints, List<AnpLine> cLinesEx, List<Point3d> cBorderPoints, ref List<AnpEntity> cFaceList)
        {
            List<AnpLine> cBorders = new List<AnpLine>();
            for (int i = 1; i < cBorderPoints.Count; i++)
            {
                AnpLine cLine = new AnpLine(cBorderPoints[i - 1], cBorderPoints[i]);
                cBorders.Add(cLine);
            }
			return TriangulateEx(cPoints, cLinesEx, cBorders, ref cFaceList, false);
        }

		/// <summary>
		/// Returns true after appending one FACE entity per triangle to cFaceList, which is never
		/// cleared. Any exception, including a failed status, returns false.
		/// </summary>
		public static bool TriangulateEx(List<Point3d> cPoints, List<AnpLine> cLinesEx, List<AnpLine> cBorders, ref List<AnpEntity> cFaceList, bool bNoPeel = false)
        {
            
            try
            {
                // A null point list is allowed, so the faces can come from the segments' endpoints
                // alone.
                if (cPoints == null)
                {
                    cPoints = new List<Point3d>();
                }

                Fade25DNet.Fade25DNet.TrCreate();

                if (cLinesEx != null)
                {
                    // Segment endpoints are appended to cPoints, which is the caller's own list
                    // when it was non-null. The caller therefore sees these extra points after the
                    // call.
                    foreach (AnpLine cLine in cLinesEx)
                    {
                        cPoints.Add(cLine.PointStart);
                        cPoints.Add(cLine.PointEnd);
                    }

                    foreach (AnpLine cLine in cLinesEx)
                    {
                        // Each extra line is registered as a segment through TrSetVincleSeg, after
                        // its endpoints are already queued as points.
                        Fade25DNet.Fade25DNet.TrSetVincleSeg(cLine.PointStart.X, cLine.PointStart.Y, cLine.PointStart.Z, cLine.PointEnd.X, cLine.PointEnd.Y, cLine.PointEnd.Z);
                    }
                }

                if (cBorders != null)
                {
                    foreach(AnpLine cLine in cBorders)
                    {
                        cPoints.Add(cLine.PointStart);
                        cPoints.Add(cLine.PointEnd);
                    }

                    for (int n = 0; n < cBorders.Count; n++)
                    {
                        Point3d cPointBorder = cBorders[n].PointStart;
                        Point3d cPointBorderEnd = cBorders[n].PointEnd;
                        // Border segments are passed through TrSetBorderSeg, and their endpoints
                        // are also queued as points above.
                        Fade25DNet.Fade25DNet.TrSetBorderSeg(cPointBorder.X, cPointBorder.Y, cPointBorder.Z, cPointBorderEnd.X, cPointBorderEnd.Y, cPointBorderEnd.Z);
                    }
                }

                // Distinct removes repeated points, such as endpoints shared by adjacent segments,
                // before they are sent. The reassignment only changes the local reference.
                cPoints = cPoints.Distinct().ToList();
                foreach (Point3d cPoint in cPoints)
                {
                    Fade25DNet.Fade25DNet.TrSetPoint(cPoint.X, cPoint.Y, cPoint.Z);
                }

                // Set just before TrTriangulate, after all segments and points have been passed.
                Fade25DNet.Fade25DNet.TrSetGenerateMesh(false);

                // Any status other than SUCCESS is turned into an exception, which the catch below
                // converts into a false return.
                Fade25DNet.Status nStatus = Fade25DNet.Fade25DNet.TrTriangulate();
                if (nStatus != Fade25DNet.Status.SUCCESS)
                {
                    throw new System.Exception("failure Triangulate");
                }

                //Dal modello di triangolazione estraggo la mesh
                Int64 nTriangleCount = Fade25DNet.Fade25DNet.TrGetTrianglesCount();

                double dX = 0;
                double dY = 0;
                double dZ = 0;

                Point3d cPt0;
                Point3d cPt1;
                Point3d cPt2;

                // Each triangle's three vertices are read one at a time through the shared dX, dY,
                // dZ buffers. Each read fills all three values, so no stale coordinate carries
                // over.
                for (int n = 0;n<nTriangleCount;n++)
                {
                    Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(n, 0, ref dX, ref dY, ref dZ);
                    cPt0 = new Point3d(dX, dY, dZ);

                    Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(n, 1, ref dX, ref dY, ref dZ);
                    cPt1 = new Point3d(dX, dY, dZ);

                    Fade25DNet.Fade25DNet.TrGetVtxTriangleAt(n, 2, ref dX, ref dY, ref dZ);
                    cPt2 = new Point3d(dX, dY, dZ);

                    AnpEntity cFace = new AnpEntity();
                    cFace.EntityType = AnpEntityType.FACE;
                    cFace.Points.Add(cPt0);
                    cFace.Points.Add(cPt1);
                    cFace.Points.Add(cPt2);
                    cFaceList.Add(cFace);
                }


                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }


    }

}
