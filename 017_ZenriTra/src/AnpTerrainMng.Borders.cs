/*
 * Gathers survey points and constraint segments from every layer of an AnpModel and hands them,
 * with an outer border and optional hidden borders, to a triangulation routine that draws the
 * surface on csLayerName. Both methods follow the same pipeline: collect entity ids per layer,
 * turn DBPoints, circle centres, lidar block contents and qualifying block insertion points into
 * input points, turn polylines and lines into AnpLine constraints, flag suspicious data with
 * warning markers, remove XY duplicates, then triangulate. CreateSurfaceWithBordersTr uses the *Tr
 * helpers and passes the borders to TriangulateTr unfiltered. CreateSurfaceWithBorders itself
 * filters points by the outer and hidden borders and adds border vertices and hidden-border edges
 * before calling Triangulate. Both share instance state (m_bClearBeforeTriangulate,
 * m_bGetEntitiesTriangle, writer) and report progress and cancellation through
 * Program.AnpProgressBar.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Interop.Common;
using ZenriTra.Properties;
using System.Windows.Forms;
using Application = System.Windows.Forms.Application;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ZenriTra
{
    partial class AnpTerrainMng
    {


        /// <summary>
        /// Crea la superficie
        /// Ritorna false se non creata la superficie 
        /// </summary>
        /// <param name="csLayerName">Nome Layer in cui mettere I risultati</param>
        /// <param name="nColorIndex">Indice del Colore per tutti i DBObject</param>
        /// <param name="cEntitiesList">Lista delle nuove entita' create</param>
        /// <param name="dMaxLato">Lato massimo del triangolo</param>
        /// <param name="bVerifyIntersect">Vuoi verifica se il triaangolo e' interno rispetto alla Polilinea esterna</param>
        public bool CreateSurfaceWithBordersTr(string csLayerName, short nColorIndex, AnpModel cModel, 
            ObjectId cGroupId, AnpBorder cBorder, List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect, 
            ref List<AcadEntity> cEntitiesList, string csFileRptName, List<Point3d> cPointsExtra, int nFiltro=0, bool bNoPeel=false)
        {
            // Any exception inside the body makes the method return false, as does a cancel
            // request at any per-item check; otherwise it returns true as soon as TriangulateTr
            // comes back, without reading anything from that call.
            try
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                // cEntitiesList is a ref parameter and is replaced with a fresh list here and
                // again just before triangulation, so whatever the caller passed in is discarded.
                cEntitiesList = new List<AcadEntity>();

                // When m_bClearBeforeTriangulate is set, the target layer is emptied first so the
                // new triangles do not pile up on the results of a previous run.
                if (m_bClearBeforeTriangulate)
                    AnpLayerMng.ClearTr(csLayerName, true);

                // Five id lists are filled per model layer by entity type, so each later loop
                // handles one kind of entity; a layer contributes to every list it has entities
                // for.
                List<ObjectId> cPointsId = new List<ObjectId>();        // Id dei punti DBPoint
                List<ObjectId> cBlockRefIdList = new List<ObjectId>();  // Id delle linee da vincolare ai vertici
                List<ObjectId> cCirclesIdList = new List<ObjectId>();   // Id delle linee da vincolare ai vertici
                List<ObjectId> cPolylineIdList = new List<ObjectId>();   // Id delle linee da vincolare ai vertici
                List<ObjectId> cLinesIdList = new List<ObjectId>();     // Id delle linee da vincolare ai vertici
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cModel.Layers.Count);
                int nCont = 0;
                foreach (AnpLayer anpLayer in cModel.Layers)
                {
                    ObjectId[] csObjectIdArray;
                    AnpLayerMng.GetEntIdArrayFromLayerTr(anpLayer.Name, "POINT", out csObjectIdArray);
                    cPointsId.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayerTr(anpLayer.Name, "BLOCKREFERENCE,INSERT", out csObjectIdArray);
                    cBlockRefIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayerTr(anpLayer.Name, "CIRCLE", out csObjectIdArray);
                    cCirclesIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayerTr(anpLayer.Name, "POLYLINE,LWPOLYLINE", out csObjectIdArray);
                    cPolylineIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayerTr(anpLayer.Name, "LINE", out csObjectIdArray);
                    cLinesIdList.AddRange(csObjectIdArray);
                }
                // cBorderPoints stays empty when there is no border or its polyline id is invalid
                // or erased, and that empty state is what the zero-elevation warnings below test
                // for.
                List<Point3d> cBorderPoints = new List<Point3d>();
                if (cBorder != null && cBorder.PolyId.IsValid && !cBorder.PolyId.IsErased)
                {
                    cBorderPoints = AnpPolylineMng.GetPoints3DFromPolylineTr(cBorder.PolyId);
                    DBObject cPolyline = null;
                    AnpPromptMng.GetEntityByIdTr(cBorder.PolyId, out cPolyline);
                }      
                // A closed outline stored with its first vertex repeated at the end has that copy
                // removed, e.g. A,B,C,D,A becomes A,B,C,D, so the vertex is not counted twice.
                if (cBorderPoints.Count > 0 && cBorderPoints[0] == cBorderPoints[cBorderPoints.Count - 1])
                    cBorderPoints.RemoveAt(cBorderPoints.Count - 1);
                List<List<Point3d>> cLeftBordersPoints = new List<List<Point3d>>();
                if (cBordersHide != null)
                {
                    foreach (AnpBorder cB in cBordersHide)
                    {
                        List<Point3d> cBorderPointsH = AnpPolylineMng.GetPoints3DFromPolylineTr(cB.PolyId);
                        cLeftBordersPoints.Add(cBorderPointsH);
                    }
                }                    
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr, true, cPointsId.Count);
                nCont = 0;
                List<Point3d> cInputPointsIn = new List<Point3d>();
                // Cancellation is checked once per point, so a request stops the method between
                // entities and returns false.
                foreach (ObjectId cP in cPointsId)
                {
                    if ( Program.AnpProgressBar.CancelExecute )
                        return false;
                    // The test uses the value before the increment, so the progress message is
                    // refreshed on the 1st, 10001st, 20001st point and so on.
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadPointsInProgr, false, nCont);
                    }
                    // With nFiltro of 0 or 1 every point is kept; otherwise only every nFiltro-th
                    // one is. Since nCont was already incremented above, nFiltro = 3 keeps the
                    // 3rd, 6th, 9th point.
                    if (nFiltro <= 1 || nCont % nFiltro == 0)
                    {
                        DBObject cEnt;
                        AnpPromptMng.GetEntityByIdTr(cP, out cEnt);

                        DBPoint cDBPoint = cEnt as DBPoint;
                        // A zero elevation is warned about only when there is no border outline.
                        if (cDBPoint.Position.Z == 0 && cBorderPoints.Count == 0)
                            AddWarningPoint(cDBPoint.Position, AnpCustomResource.msgPuntoQuotaZero);
                        cInputPointsIn.Add(cDBPoint.Position);
                    }
                }
                // The extra points are appended after the thinning, so nFiltro never drops any of
                // them.
                cInputPointsIn.AddRange(cPointsExtra);

                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlockRefIdList.Count);
                nCont = 0;
                // Circle centres count as input points with the same zero-elevation warning as
                // DBPoints, but are never thinned by nFiltro.
                foreach (ObjectId cP in cCirclesIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityByIdTr(cP, out cEnt);

                    Circle cCircle = cEnt as Circle;
                    if (cCircle.Center.Z == 0 && cBorderPoints.Count == 0)
                        AddWarningPoint(cCircle.Center, AnpCustomResource.msgPuntoQuotaZero);
                    cInputPointsIn.Add(cCircle.Center);
                }
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlockRefIdList.Count);
                nCont = 0;                
                foreach (ObjectId cP in cBlockRefIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgLetturaBlocchiInCorso, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityByIdTr(cP, out cEnt);                   
                    BlockReference cBlkRef = cEnt as BlockReference;
                    string sXData;
                    // Blocks whose XData value ANP_BLOCK_ISLIDAR is "1" are exploded and their
                    // DBPoints used as input; any other block contributes only its insertion
                    // point, and only when that point has a non-zero Z and the border has fewer
                    // than three points.
                    if (Program.AnpDocument.Database.GetXDataTransaction(cP, AnpCommon.AppXDataName, "ANP_BLOCK_ISLIDAR", out sXData) && sXData == "1")
                    {
                        DBObjectCollection cEntitySet = new DBObjectCollection();                        
                        cBlkRef.Explode(cEntitySet);
                        // nCont is reset here and then counts only the DBPoints of this block, so
                        // thinning restarts for each lidar block and the outer progress counter
                        // continues from the value left here.
                        nCont = 0;
                        foreach (var cObj in cEntitySet)
                        {
                            if (cObj is DBPoint)
                            {
                                nCont++;
                                if (nFiltro <= 1 || nCont % nFiltro == 0)
                                {
                                    cInputPointsIn.Add((cObj as DBPoint).Position);
                                }
                            }
                        }
                        // The exploded objects are held only in this collection, which is disposed
                        // once their positions have been copied.
                        cEntitySet.Dispose();
                    } else if (cBlkRef.Position.Z != 0 && cBorderPoints.Count < 3)
                        cInputPointsIn.Add(cBlkRef.Position);
                }
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cInputPointsIn.Count);
                nCont = 0;

                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, (cBordersHide != null ? cBordersHide.Count : 0) * cInputPointsIn.Count);                
                // CVincles collects every constraint segment, from polylines first and then from
                // lines, in that order.
                List<AnpLine> CVincles = new List<AnpLine>();
                nCont = 0;
                Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cPolylineIdList.Count);
                foreach (ObjectId cP in cPolylineIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCont);
                    }
                    bool b3DRead = false;
                    bool bError = false;
                    // b3DRead is passed by ref and bError comes back out; both describe how the
                    // vertices were read and are then used to build the segments.
                    List<Point3d> csVertexList = AnpPolylineMng.GetPoints3DFromPolylineTr(cP, ref b3DRead, out bError);
                    if (csVertexList.Count >= 2)
                    {
                        // Polylines read with an error still supply constraints; an error marker
                        // is placed at their first vertex so the user can find them.
                        if (bError)
                            AddErrorPoly(csVertexList[0], AnpCustomResource.msgPolilinea2D);
                        List<AnpLine> cVincolisToAdd;
                        AnpPolylineMng.GetLinesFromPolyline(csVertexList, b3DRead, out cVincolisToAdd, cP);
                        // Null entries returned by GetLinesFromPolyline are skipped so CVincles
                        // holds only real segments here.
                        foreach (AnpLine cL in cVincolisToAdd)
                            if (cL != null)
                                CVincles.Add(cL);
                    }
                }
                Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cLinesIdList.Count);
                nCont = 0;
                foreach (ObjectId cP in cLinesIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityByIdTr(cP, out cEnt);
                    Line cLine = cEnt as Line;
                    // Entities that are not a Line are skipped; each Line becomes one constraint
                    // from its start to its end point.
                    if(cLine!= null)
                    {                        
                        AnpLine cV = new AnpLine(cLine.StartPoint, cLine.EndPoint);
                        CVincles.Add(cV);
                    }
                }
                //
                // Verifica se i vertici del Vincolo non sono nella lista dei punti
                // di input o se non hanno lo stesso Z
                //
                foreach (AnpLine cV in CVincles)
                {
                    // Each constraint endpoint is looked up in the input points; a warning line is
                    // drawn when both lookups return more than 1, and another when either endpoint
                    // has zero elevation.
                    if (cV != null)
                    {
                        Point3d Pn1 = cV.PointStart;
                        Point3d Pn2 = cV.PointEnd;
                        // Pn1 and Pn2 are copies passed by ref, so anything FindPointInGroup
                        // changes in them affects only the Z test below, not the stored
                        // constraint.
                        int n1 = FindPointInGroup(ref Pn1, cInputPointsIn);
                        int n2 = FindPointInGroup(ref Pn2, cInputPointsIn);
                        if (n1 > 1 && n2 > 1)
                            AddWarningLine(cV.PointStart, cV.PointEnd, AnpCustomResource.msgVincVert);
                        if (Pn1.Z == 0 || Pn2.Z == 0)
                            AddWarningLine(cV.PointStart, cV.PointEnd, AnpCustomResource.msgTieZero);
                    }
                }

                // Duplicates are removed only after the constraint checks, so those lookups ran
                // against the full, undeduplicated list.
                AnpUtil.DeleteDoublePointsXY(ref cInputPointsIn);                
                Program.AnpProgressBar.SetProgressBarPrincValue(1);

                // m_bGetEntitiesTriangle is cleared for the length of the triangulation call and
                // set back afterwards.
                m_bGetEntitiesTriangle = false;
                cEntitiesList = new List<AcadEntity>();
                stopWatch.Stop();
                long elapsedMs = stopWatch.ElapsedMilliseconds;
                // The elapsed time covers only the collection phase, not the triangulation.
                Console.WriteLine("prepare triangulate execution: " + elapsedMs + "ms");
                //
                TriangulateTr(csLayerName, nColorIndex, cInputPointsIn, CVincles, cBorder, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList, 
                    true, true, bNoPeel);
                m_bGetEntitiesTriangle = true;
                // The shared writer is closed once triangulation has finished, whether or not it
                // was used in this run.
                if (writer != null)
                    writer.Close();
                return true;
            }
            catch (System.Exception cException)
            {
                return false;
            }
        }



        /// <summary>
        /// Vecchia funzione senza multitransaction
        /// </summary>
        public bool CreateSurfaceWithBorders(string csLayerName, short nColorIndex, AnpModel cModel,
           ObjectId cGroupId, AnpBorder cBorder, List<AnpBorder> cBordersHide, double dMaxLato, bool bVerifyIntersect,
           ref List<AcadEntity> cEntitiesList, string csFileRptName, List<Point3d> cPointsExtra, int nFiltro = 0, bool bNoPeel = false)
        {
            {
                // Same collection pipeline as the Tr variant, but using the non-Tr helpers and
                // doing the border filtering here before calling Triangulate.
                cEntitiesList = new List<AcadEntity>();
                //
                if (m_bClearBeforeTriangulate)
                  AnpLayerMng.Clear(csLayerName, true);
                // selezione Points e Vertex of Polys
                List<ObjectId> cPointsId = new List<ObjectId>();        // Id dei punti DBPoint
                List<ObjectId> cBlockRefIdList = new List<ObjectId>();  // Id delle linee da vincolare ai vertici
                List<ObjectId> cCirclesIdList = new List<ObjectId>();   // Id delle linee da vincolare ai vertici
                List<ObjectId> cPolylineIdList = new List<ObjectId>();   // Id delle linee da vincolare ai vertici
                List<ObjectId> cLinesIdList = new List<ObjectId>();     // Id delle linee da vincolare ai vertici
                // Unlike the Tr variant, the progress bar is advanced once per model layer while
                // the id lists are filled.
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cModel.Layers.Count);
                int nCont = 0;
                foreach (AnpLayer anpLayer in cModel.Layers)
                {
                    ObjectId[] csObjectIdArray;
                    AnpLayerMng.GetEntIdArrayFromLayer(anpLayer.Name, "POINT", out csObjectIdArray);
                    cPointsId.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayer(anpLayer.Name, "BLOCKREFERENCE,INSERT", out csObjectIdArray);
                    cBlockRefIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayer(anpLayer.Name, "CIRCLE", out csObjectIdArray);
                    cCirclesIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayer(anpLayer.Name, "POLYLINE,LWPOLYLINE", out csObjectIdArray);
                    cPolylineIdList.AddRange(csObjectIdArray);
                    AnpLayerMng.GetEntIdArrayFromLayer(anpLayer.Name, "LINE", out csObjectIdArray);
                    cLinesIdList.AddRange(csObjectIdArray);
                    Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, ++nCont);
                }
                //
                // Lista dei punti della Polilinea di Bordo
                //
                List<Point3d> cBorderPoints = new List<Point3d>();
                // BorderPl holds the outer border only when the entity is a Polyline; for other
                // entity types the as-cast leaves it null while cBorderPoints is still filled.
                Polyline BorderPl = null;
                if (cBorder != null && cBorder.PolyId.IsValid && !cBorder.PolyId.IsErased)
                {
                    cBorderPoints = AnpPolylineMng.GetPoints3DFromPolyline(cBorder.PolyId);
                    DBObject cPolyline = null;
                    AnpPromptMng.GetEntityById(cBorder.PolyId, out cPolyline);
                    BorderPl = cPolyline as Polyline;
                }
                // As in the Tr variant, a repeated closing vertex is dropped so the outline lists
                // each corner once.
                if (cBorderPoints.Count > 0 && cBorderPoints[0] == cBorderPoints[cBorderPoints.Count - 1])
                    cBorderPoints.RemoveAt(cBorderPoints.Count - 1);
                Program.ProgressBarChanged(AnpCustomResource.msgReadPointsInProgr, true, cPointsId.Count);
                nCont = 0;
                List<Point3d> cInputPoints = new List<Point3d>();
                foreach (ObjectId cP in cPointsId)
                {
                    if ( Program.AnpProgressBar.CancelExecute )
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadPointsInProgr, false, nCont);
                    }
                    // Same thinning rule as above: with nFiltro = 4 the 4th, 8th, 12th point is
                    // kept, and values of 1 or less keep all.
                    if (nFiltro <= 1 || nCont % nFiltro == 0)
                    {
                        DBObject cEnt;
                        AnpPromptMng.GetEntityById(cP, out cEnt);
                        DBPoint cDBPoint = cEnt as DBPoint;
                        if (cDBPoint.Position.Z == 0 && cBorderPoints.Count == 0)
                            AddWarningPoint(cDBPoint.Position, AnpCustomResource.msgPuntoQuotaZero);
                        cInputPoints.Add(cDBPoint.Position);
                    }
                }
                // Extra points join before the border filter below, so unlike DBPoint thinning
                // they are subject to it.
                cInputPoints.AddRange(cPointsExtra);
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlockRefIdList.Count);
                nCont = 0;
                foreach (ObjectId cP in cCirclesIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityById(cP, out cEnt);
                    Circle cCircle = cEnt as Circle;
                    if (cCircle.Center.Z == 0 && cBorderPoints.Count == 0)
                        AddWarningPoint(cCircle.Center, AnpCustomResource.msgPuntoQuotaZero);
                    cInputPoints.Add(cCircle.Center);
                }

                // The progress total is set from the block count before the block loop starts.
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cBlockRefIdList.Count);
                nCont = 0;
                foreach (ObjectId cP in cBlockRefIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgLetturaBlocchiInCorso, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityById(cP, out cEnt);
                    BlockReference cBlkRef = cEnt as BlockReference;
                    string sXData;
                    // Lidar blocks are exploded for their DBPoints; other blocks add their
                    // insertion point only when it has non-zero Z and there is no outer border at
                    // all.
                    if (Program.AnpDocument.Database.GetXData(cP, AnpCommon.AppXDataName, "ANP_BLOCK_ISLIDAR", out sXData) && sXData == "1")
                    {
                        DBObjectCollection cEntitySet = new DBObjectCollection();
                        cBlkRef.Explode(cEntitySet);
                        // Restarting nCont makes the thinning count per block and leaves the outer
                        // progress counter at this block's point count.
                        nCont = 0;
                        foreach (var cObj in cEntitySet)
                        {
                            if(cObj is DBPoint)
                            {
                                nCont++;
                                if (nFiltro <= 1 || nCont % nFiltro == 0)
                                {
                                    cInputPoints.Add((cObj as DBPoint).Position);
                                }
                            }
                        }
                        cEntitySet.Dispose();
                    }
                    else if (cBlkRef.Position.Z != 0 && cBorderPoints.Count == 0)
                        cInputPoints.Add(cBlkRef.Position);

                }
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, cInputPoints.Count);
                nCont = 0;
                //
                // Se ho una polilinea di contorno verifico ciascuna polilinea sia interna ad essa
                //
                if (cBorderPoints.Count > 0)
                {
                    // Points inside the border or lying on it are copied into cInputPoints2, and
                    // zero elevations are warned about only there. cInputPoints2 then replaces
                    // cInputPoints, so the input is filtered by the outer border.
                    List<Point3d> cInputPoints2 = new List<Point3d>();
                    foreach (Point3d cI in cInputPoints)
                    {
                        if (Program.AnpProgressBar.CancelExecute)
                            return false;
                        if (nCont++ % 10000 == 0)
                        {
                            Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, nCont);
                        }
                        // A point is kept when PointInPolygon2 reports it inside the outline or
                        // IsPointOnPolyline finds it on BorderPl, so points exactly on the edge
                        // are also retained.
                        if (AnpUtil.PointInPolygon2(cI, cBorderPoints) || AnpUtil.IsPointOnPolyline(BorderPl, cI))
                        {
                            cInputPoints2.Add(cI);
                            if (cI.Z == 0)
                                AddWarningPoint(cI, AnpCustomResource.msgPuntoQuotaZero);
                        }
                    }                        
                    // From here on only points inside or on the outer border remain, and warnings
                    // for zero elevation were issued just for those.
                    cInputPoints = cInputPoints2;
                }
                //
                //
                // Le polilinee nascoste togli dalla lista dei punti le polilinee nascoste
                // Gestione polilinee nascoste (viaggiano con l'ImageObjName e le polilinee di bordo)
                //
                nCont = 0;
                // The progress total assumes one pass over all points per hidden border.
                Program.ProgressBarChanged(AnpCustomResource.m_msgReadEntitiesProgr, true, (cBordersHide != null ? cBordersHide.Count : 0) * cInputPoints.Count);
                if (cBordersHide != null)
                {
                    foreach (AnpBorder cB in cBordersHide)
                    {
                        List<Point3d> cInputPointsH = new List<Point3d>();
                        List<Point3d> cBorderPointsH = AnpPolylineMng.GetPoints3DFromPolyline(cB.PolyId);
                        // A hidden border whose polyline yields no points is skipped, leaving the
                        // point list unchanged.
                        if (cBorderPointsH.Count > 0)
                        {
                            foreach (Point3d cPn3d in cInputPoints)
                            {
                                if (Program.AnpProgressBar.CancelExecute)
                                    return false;
                                if (nCont++ % 10000 == 0)
                                {
                                    Program.ProgressBarChanged2(AnpCustomResource.m_msgReadEntitiesProgr, false, nCont);
                                }
                                // Points outside the hidden outline are kept, and so are points on
                                // the outer border polyline BorderPl even if they fall inside the
                                // hidden one.
                                if (!AnpUtil.PointInPolygon2(cPn3d, cBorderPointsH) || AnpUtil.IsPointOnPolyline(BorderPl, cPn3d))
                                    cInputPointsH.Add(cPn3d);
                            }
                            // Each hidden border replaces the list with its survivors, so with two
                            // hidden borders a point must pass both tests to remain.
                            cInputPoints = cInputPointsH;
                        }
                    }
                }

                List<AnpLine> CVincles = new List<AnpLine>();
                nCont = 0;
                Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cPolylineIdList.Count);
                // bValidBorderPl records whether the border's own polyline was among the layer
                // polylines with at least two vertices.
                bool bValidBorderPl = false;
                Stopwatch stopWatch = Stopwatch.StartNew();
                foreach (ObjectId cP in cPolylineIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                        return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCont);
                    }
                    bool b3DRead = false;
                    bool bError = false;
                    List<Point3d> csVertexList = AnpPolylineMng.GetPoints3DFromPolyline(cP, ref b3DRead, out bError);
                    if (csVertexList.Count >= 2)
                    {
                        if (bError)
                            AddErrorPoly(csVertexList[0], AnpCustomResource.msgPolilinea2D);
                        // The border polyline is still turned into constraints like any other
                        // polyline; matching it here only sets the flag.
                        if (cBorder != null && cP == cBorder.PolyId)
                        {
                            bValidBorderPl = true;
                        }
                        List<AnpLine> cVincolisToAdd;
                        AnpPolylineMng.GetLinesFromPolyline(csVertexList, b3DRead, out cVincolisToAdd, cP);
                        // Segments are added in parallel under a lock on CVincles because List<T>
                        // is not thread-safe; their order in the list is therefore not fixed, and
                        // null entries are not filtered here.
                        Parallel.ForEach(cVincolisToAdd, cL => {
                            lock (CVincles)
                                CVincles.Add(cL);
                        });
                    }
                }
                stopWatch.Stop();
                long elapsedMs = stopWatch.ElapsedMilliseconds;
                Console.WriteLine("vincoli relativi alle Polilinee execution: " + elapsedMs + "ms");
                //
                if (cBorder != null && !bValidBorderPl)
                    cBorder.IsPoly2D = true;
                //
                Program.ProgressBarChanged(AnpCustomResource.msgReadVinclesInProgr, true, cLinesIdList.Count);
                nCont = 0;
                foreach (ObjectId cP in cLinesIdList)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                            return false;
                    if (nCont++ % 10000 == 0)
                    {
                        Program.ProgressBarChanged2(AnpCustomResource.msgReadVinclesInProgr, false, nCont);
                    }
                    DBObject cEnt;
                    AnpPromptMng.GetEntityById(cP, out cEnt);
                    // Each entity here is cast directly to Line and its two end points become one
                    // constraint.
                    Line cLine = cEnt as Line;
                    AnpLine cV = new AnpLine(cLine.StartPoint, cLine.EndPoint);
                    CVincles.Add(cV);
                }
                //
                // Aggiungi ai punti di input i vertici delle polilinee nascoste e del bordo
                //
                List<List<Point3d>> cLeftBordersPoints = new List<List<Point3d>>();
                if (cBordersHide != null)
                {
                    foreach (AnpBorder cB in cBordersHide)
                    {
                        List<Point3d> cBorderPointsH = AnpPolylineMng.GetPoints3DFromPolyline(cB.PolyId);
                        cLeftBordersPoints.Add(cBorderPointsH);
                    }
                }
                // Hidden and outer border vertices are appended after the point filters ran, so
                // they always reach triangulation even though they lie on the outlines.
                foreach (List<Point3d> cBorderPointsH in cLeftBordersPoints)
                    cInputPoints.AddRange(cBorderPointsH);
                cInputPoints.AddRange(cBorderPoints);
                //
                // Verifica se i vertici del Vincolo non sono nella lista dei punti
                // di input o se non hanno lo stesso Z
                //
                List<AnpLine> cVinclesChecked = new List<AnpLine>();
                // Null constraints from the parallel step are dropped here; the warnings follow
                // the same rules as in the Tr variant.
                foreach (AnpLine cV in CVincles)
                {
                    if (cV != null)
                    {
                        Point3d Pn1 = cV.PointStart;
                        Point3d Pn2 = cV.PointEnd;
                        int n1 = FindPointInGroup(ref Pn1, cInputPoints);
                        int n2 = FindPointInGroup(ref Pn2, cInputPoints);
                        if (n1 > 1 && n2 > 1)
                            AddWarningLine(cV.PointStart, cV.PointEnd, AnpCustomResource.msgVincVert);
                        if (Pn1.Z == 0 || Pn2.Z == 0)
                            AddWarningLine(cV.PointStart, cV.PointEnd, AnpCustomResource.msgTieZero);
                        // Unlike the Tr variant, the checked constraint is rebuilt from Pn1 and
                        // Pn2, so any adjustment FindPointInGroup made to them is kept.
                        cVinclesChecked.Add(new AnpLine(Pn1, Pn2));
                    }
                }
                // CVincles now holds only non-null, checked segments, to which the hidden-border
                // edges are added next.
                CVincles = cVinclesChecked;
                //
                // I lati delle polilinee nascoste diventano vincoli
                //
                foreach (List<Point3d> cBorderPointsH in cLeftBordersPoints)
                {
                    // Consecutive vertices become edges, so a hidden outline of n vertices yields
                    // n-1 constraints; these are added after the checks and are not verified.
                    for (int nV = 1; nV < cBorderPointsH.Count; nV++)
                        CVincles.Add(new AnpLine(cBorderPointsH[nV - 1], cBorderPointsH[nV]));
                }

                // Duplicate points, including border vertices that matched existing input points,
                // are removed only after the constraint checks used the full list.
                AnpUtil.DeleteDoublePointsXY(ref cInputPoints);                
                Program.AnpProgressBar.SetProgressBarPrincValue(1);

                // m_bGetEntitiesTriangle is cleared while Triangulate runs and restored when it
                // returns.
                m_bGetEntitiesTriangle = false;
                cEntitiesList = new List<AcadEntity>();
                //
                bool bRet = Triangulate(csLayerName, nColorIndex, cInputPoints, CVincles, cBorder, cBordersHide, dMaxLato, bVerifyIntersect, ref cEntitiesList, 
                    true, true, bNoPeel);

                m_bGetEntitiesTriangle = true;
                if (writer != null)
                    writer.Close();
                // This variant returns whatever Triangulate returned and has no exception
                // handling, so any exception goes to the caller.
                return bRet;
            }
        }



    }
}
