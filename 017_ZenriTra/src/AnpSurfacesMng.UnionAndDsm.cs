/*
 * Builds terrain surfaces in the drawing in two ways: by merging existing triangulated surfaces
 * into a new one, and by sampling DSM raster images on a regular grid and triangulating the
 * sampled heights. The union paths read 3D faces and constraint lines from layers and models. They
 * then either copy them onto new layers or re-triangulate them through AnpTerrainMng, and register
 * the result as a model, a saved surface or a block carrying XData. The DSM paths turn a rectangle
 * (image extents or border bounds) into a closed ring, grid it with the sample step and read a
 * height at each node. They keep heights inside the image's min–max range, insert the points on a
 * points layer, wrap that layer in a model and triangulate it onto the DSM surface layer. Every
 * method that reports progress replaces the shared static Program.AnpProgressBar at its start and
 * closes it at its end.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Colors;
using System.Linq;
using ZenriTra.Properties;
using ZenriTra.Class.Gis;
using System.Windows.Forms;
using Autodesk.AutoCAD.Interop.Common;
using System.Collections.Generic;

namespace ZenriTra
{
    internal partial class AnpSurfacesMng
    {
        /// <summary>
        /// Create new surface given surfaces union
        /// </summary>      
        /// <param name="csSurfName">Surface name</param>
        /// <param name="cSurfacesList">Surface list</param>
        /// <param name="nColorIndex">Color index</param>        
        internal static void CreateSurfaceUnion(string csSurfName, List<AnpSurface> cSurfacesList, Int16 nColorIndex)
        {
            // Layers that hold the source surfaces; used only near the end, to collect their
            // polylines and lines as constraints for the new surface.
            List<AnpLayer> vcvSurfacesLayers = AnpModelMng.GetLayersFromSurfaces(cSurfacesList);
            List<AnpLayer> vcvLayers = new List<AnpLayer>();

            // The new surface layer name is the surface-layer prefix plus the upper-cased name,
            // e.g. "Top" gives prefix + "_TOP"; the points and constraints layers below append
            // "_PUNTI" and "_VINCOLI" to it.
            string csLayer = AnpCommon.LayerSuperfici + "_" + csSurfName.ToUpper();
            ObjectId cIdSurfLayer;
            AnpLayerMng.Create(csLayer, true, null, false, out cIdSurfLayer);
            // The colour is applied in a second call, after the layer exists, as an ACI colour
            // built from nColorIndex.
            AnpLayerMng.Modify(csLayer, false, false, Color.FromColorIndex(ColorMethod.ByAci, nColorIndex), false);
            // vcvLayers collects the three new layers in the order surface, points, constraints;
            // CreateModel at the end receives exactly this list.
            vcvLayers.Add(new AnpLayer(csLayer, cIdSurfLayer));

            ObjectId cIdPointsLayer;
            string csLayerPoints = csLayer + "_PUNTI";
            AnpLayerMng.Create(csLayerPoints, true, null, false, out cIdPointsLayer);
            vcvLayers.Add(new AnpLayer(csLayerPoints, cIdPointsLayer));

            ObjectId cIdBorderLayer;
            string csLayerBorders = csLayer + "_VINCOLI";
            AnpLayerMng.Create(csLayerBorders, true, null, false, out cIdBorderLayer);
            vcvLayers.Add(new AnpLayer(csLayerBorders, cIdBorderLayer));

            // The main bar counts surfaces, with both its maximum and value parameters set to the
            // surface count.
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCopiaTriang, AnpCustomResource.msgCopiaTriang, true, cSurfacesList.Count, cSurfacesList.Count);
            Program.AnpProgressBar.Show();            

            List<AnpPoint> vcPoints = new List<AnpPoint>();

            //Copy all triangles
            for (int nSurf = 0; nSurf < cSurfacesList.Count; nSurf++)
            {
                AnpSurface cSurface = cSurfacesList[nSurf];
                //Get all faces from each layer
                List<AnpEntity> cvcFaces = new List<AnpEntity>();
                AnpLayerMng.GetFaces3DFromLayer(cSurface.LayerName, out cvcFaces);
                // The secondary bar is reset for each surface to that surface's face count, then
                // advanced once per face.
                Program.ProgressBarChanged(AnpCustomResource.msgCopiaTriang + " (" + cSurface.Name + ")", true, cvcFaces.Count);
                int nTriang = 1;
                foreach (AnpEntity cFace in cvcFaces)
                {
                    Program.ProgressBarChanged(AnpCustomResource.msgCopiaTriang + " (" + cSurface.Name + ")", false, nTriang++);
                    //Draw new face for a target surface
                    AnpPromptMng.DrawFace(csLayer, cFace.Points[0], cFace.Points[1], cFace.Points[2], cFace.Points[0]);
                    // Every vertex of every face is queued as a model point; adjacent triangles
                    // share vertices, so the same position is queued several times.
                    vcPoints.Add(new AnpPoint("", cFace.Points[0], AnpPointType.MODELPOINT));
                    vcPoints.Add(new AnpPoint("", cFace.Points[1], AnpPointType.MODELPOINT));
                    vcPoints.Add(new AnpPoint("", cFace.Points[2], AnpPointType.MODELPOINT));
                }
                Program.AnpProgressBar.SetProgressBarMaxValue();
                Program.AnpProgressBar.SetProgressBarPrincValue(nSurf + 1);
            }

            // Duplicates are removed with Distinct, which relies on AnpPoint's equality; whether
            // coincident vertices collapse depends on how that type compares points.
            vcPoints = vcPoints.Distinct().ToList();

            Program.ProgressBarChanged(AnpCustomResource.msgCopiaPunti, true, vcPoints.Count);
            List<AcadEntity> cvcEntPoints = new List<AcadEntity>();
            // All remaining vertices are drawn on the points layer with a single call.
            AnpPointsMng.DrawPoints(vcPoints, csLayerPoints, false, false, false, false, false, 1, ref cvcEntPoints);

            Program.ProgressBarChanged(AnpCustomResource.msgCopiaVincoli, true, 1);
            ObjectId[] cvcEnts;
            // Constraint lines are taken from the source surfaces' layers, filtered to the three
            // entity types listed, and each one is copied onto the new constraints layer.
            AnpLayerMng.GetEntIdArrayFromLayers(vcvSurfacesLayers, "POLYLINE,LWPOLYLINE,LINE", out cvcEnts);

            foreach (var cEnt in cvcEnts)
            {
                AnpPromptMng.CopyEntity(cEnt, false, csLayerBorders);
            }

            //Create the model
            long nHandleModel;
            // The model is created over the three new layers after they have been filled with
            // faces, points and constraints.
            AnpModelMng.CreateModel(csSurfName, vcvLayers, out nHandleModel);

            // The surface is saved on the new surface layer with the model handle and colour,
            // passing a null AnpBorder.
            AnpTerrainMng.SaveSurface(csSurfName, csLayer, nHandleModel, nColorIndex, (AnpBorder)null, true);
           
            Program.AnpProgressBar.Close();
            AnpPromptMng.Regen();
        }

        /// <summary>
        /// Restituisce la superficie di unione dei layer selezionati
        /// </summary>
        /// <param name="csSurfName">Nome della superficie</param>
        /// <param name="nColorIndex">Color index</param>
        /// <param name="bIncludeSurfacesProj">Indica se includere le faccette proiettate delle superfici selezionate nella superficie di unione</param>
        public static void CreateSurfaceUnion(string csSurfName, AnpModel cModelBase, List<AnpLayer> cLayersSel, Int16 nColorIndex, bool bIncludeSurfacesProj)
        {
            // The main bar runs over five steps and is set to 1 through 5 at the milestones below.
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazSurface, AnpCustomResource.msgCreazSurfaceInProgr, true, 5, 10);
            Program.AnpProgressBar.Show(Program.MainPalette);

            //Estrazione vincoli interni ed esterni alla superficie
            List<AnpLine> vcvBorders = new List<AnpLine>();
            List<List<Point3d>> vcvPolylines = new List<List<Point3d>>();
            // For each selected layer, the outline of its faces becomes constraint lines. The same
            // outline is also turned into a point sequence and stored in vcvPolylines, which
            // Triangulate receives as a separate argument.
            foreach (AnpLayer cLayer in cLayersSel)
            {
                //Selezione delle facce dal layer
                List<AnpEntity> cvcFacesLayer = new List<AnpEntity>();
                if (AnpLayerMng.GetFaces3DFromLayer(cLayer.Name, out cvcFacesLayer))
                {
                    //Estrazione del contorno delle facce del layer
                    List<AnpLine> vcLinesFacesLayer;
                    AnpFacesMng.ExtractContourn(cvcFacesLayer, false, out vcLinesFacesLayer);
                    vcvBorders.AddRange(vcLinesFacesLayer);

                    //Selezione delle linee da vincolare
                    List<Point3d> vcPointsFromLines = AnpPolylineMng.GetPoints3dFromLines(vcLinesFacesLayer);
                    vcvPolylines.Add(vcPointsFromLines);
                }
            }
            //Vincoli di layer del modello
            foreach (AnpLayer cLayer in cModelBase.Layers)
            {
                //Selezione delle facce dal layer
                List<AnpEntity> cvcFacesLayer = new List<AnpEntity>();
                if (AnpLayerMng.GetFaces3DFromLayer(cLayer.Name, out cvcFacesLayer))
                {
                    //Estrazione del contorno delle facce del layer
                    List<AnpLine> vcLinesFacesLayer;
                    AnpFacesMng.ExtractContourn(cvcFacesLayer, false, out vcLinesFacesLayer);
                    vcvBorders.AddRange(vcLinesFacesLayer);
                }
            }

            //Vincoli di linee (e poliee) del modello
            //Estrazione delle polilinee dal modello
            List<List<Point3d>> vcvPolylinesModel;
            // Model polylines are split into line segments so that every constraint ends up in
            // vcvBorders as an AnpLine.
            AnpModelMng.GetPolyLineFromModel(cModelBase, out vcvPolylinesModel);
            //Trasformazione delle polilinee in linee
            foreach (List<Point3d> vcPolyline in vcvPolylinesModel)
            {
                List<AnpLine> vcLinesFromPolylines;
                AnpPolylineMng.GetLinesFromPolyline(vcPolyline, false, out vcLinesFromPolylines);
                vcvBorders.AddRange(vcLinesFromPolylines);
            }

            List<AnpLine> Lines;
            AnpModelMng.GetLinesFromModel(cModelBase, out Lines);

            vcvBorders.AddRange(Lines);
            Program.AnpProgressBar.SetProgressBarPrincValue(1);

            //Selezione delle facce dal modello
            List<AnpEntity> cvcFacesModel;
            // Without faces in the base model there is nothing to triangulate. The bar is closed
            // and the method returns with no layer, group or block created.
            if (!AnpModelMng.GetFaces3DFromModel(cModelBase, out cvcFacesModel))
            {
                Program.AnpProgressBar.Close();
                return;
            }

            //Selezione dei punti da triangolare dal modello
            List<Point3d> vcPointsFromFaces = AnpFacesMng.GetPointsFromFaces(cvcFacesModel);
            Program.AnpProgressBar.SetProgressBarPrincValue(2);

            //Estrazione del contorno delle facce del modello
            List<AnpLine> vcLineFacesModel;
            AnpFacesMng.ExtractContourn(cvcFacesModel, false, out vcLineFacesModel);
            vcvBorders.AddRange(vcLineFacesModel);
            //Selezione delle linee da vincolare
            List<Point3d> vcPointsLines = AnpPolylineMng.GetPoints3dFromLines(vcLineFacesModel);
            Program.AnpProgressBar.SetProgressBarPrincValue(3);

            //Triangolazione di unione
            AnpTerrainMng cTerrainMng = new AnpTerrainMng();
            string csLayer = AnpCommon.LayerSuperfici + "_" + csSurfName.ToUpper();
            List<AcadEntity> cvcCreatedTr = new List<AcadEntity>();
            // Triangles go onto a layer named as in the other overload. cvcCreatedTr is passed by
            // ref and is what later becomes the group's content.
            cTerrainMng.Triangulate(csLayer, nColorIndex, vcPointsFromFaces, vcvBorders, vcPointsLines, false, vcvPolylines, 250f, true, ref cvcCreatedTr, true, false, false);
            Program.AnpProgressBar.SetProgressBarPrincValue(4);

            // The base model is hidden once its faces have been used for the triangulation.
            AnpModelMng.HiddenModel(cModelBase);

            //Copia nel nuovo layer le facce proiettate del layer
            if (bIncludeSurfacesProj)
            {
                // When requested, every face of each selected layer is copied onto the new layer
                // with all four corners and added to cvcCreatedTr, so the group includes these
                // faces as well.
                foreach (AnpLayer cLayer in cLayersSel)
                {
                    //Selezione delle facce dal layer
                    List<AnpEntity> cvcFacesLayer = new List<AnpEntity>();
                    if (AnpLayerMng.GetFaces3DFromLayer(cLayer.Name, out cvcFacesLayer))
                    {
                        foreach (AnpEntity cFace in cvcFacesLayer)
                        {
                            //Copia della faccia
                            Acad3DFace cNewFace = AnpPromptMng.DrawFace(csLayer, cFace.Points[0], cFace.Points[1], cFace.Points[2], cFace.Points[3]);
                            cvcCreatedTr.Add(cNewFace as AcadEntity);
                        }

                        //Nascondi le facce del layer sorgente
                        AnpLayerMng.Modify(cLayer.Name, cLayer.IsFrozen, cLayer.IsLocked, null, true);
                    }
                }
            }
            Program.AnpProgressBar.SetProgressBarPrincValue(5);

            //Creazione del blocco per la superificie di unione
            int nRandom = new Random().Next(10000000);
            ObjectId cBlockDefId = ObjectId.Null;
            long nBlockHandle;
            AnpBlockMng.CreateBlock("ANP_SUPERFICIE_" + csSurfName.ToUpper() + "_" + nRandom, out cBlockDefId, out nBlockHandle);
            AcadGroup cAcadGroup = AnpGroupMng.CreateGroup("ANP_SUPERFICIE_" + csSurfName, cvcCreatedTr);
            // The COM group's ObjectID is wrapped into a managed ObjectId so that its handle can
            // be stored as text.
            ObjectId cIDGroup = new ObjectId(new IntPtr(cAcadGroup.ObjectID));
            // The union surface is described through XData on the block definition: name, group
            // handle, colour index, layer name, the TRIANGOLI type and an in-port flag set to "1".
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_NAME", csSurfName);
            string csGroupHandle = cIDGroup.Handle.Value.ToString();
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_GPID", csGroupHandle);
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_COLORINDEX", nColorIndex.ToString());
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_LAYERNAME", csLayer);
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_TYPE", AnpSurfaceType.TRIANGOLI.ToString());
            Program.AnpDocument.Database.SetXData(cBlockDefId, AnpCommon.AppXDataName, "ANP_SUPERFICIE_ISINPORT", "1");

            Program.AnpProgressBar.Close();
        }

        /// <summary>
        /// Creazione di una superficie a partire da un elenco di modelli DSM
        /// </summary>
        public static bool CreateSurfaceFromDsmList(List<RasterImage> cImageList, double dGridSample)
        {
            try
            {
                // A zero or negative step would give an invalid grid spacing below. The call is
                // rejected before any progress bar is opened.
                if (dGridSample <= 0)
                {
                    return false;
                }

                // The main bar is sized to the image count; the secondary bar is reset for each
                // image to that image's grid size.
                Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreaModel, AnpCustomResource.msgCreaSurface, false, cImageList.Count, cImageList.Count);
                Program.AnpProgressBar.DoShow();

                string csImagePath = string.Empty;
                // Both bounds start at -9999999; the height filter below accepts any height while
                // either bound still equals that value.
                double dMax = -9999999, dMin = -9999999;
                List<Point3d> vcAllPoints = new List<Point3d>();

                foreach (RasterImage cImage in cImageList)
                {
                    // Reset for each image, so a range read for one image never filters another
                    // image's heights.
                    dMax = -9999999;
                    dMin = -9999999;

                    //Chiusura dei dataset
                    AnpPromptMng.SetDataSetOpen(false);

                    // The raster file path is read from the image's DSM XData. An image without it
                    // ends the whole call with false, and the finally block still runs.
                    if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_PATH", out csImagePath))
                    {
                        return false;
                    }

                    //Raster Minimum Bounds (lower-left corner)
                    Extents3d cExt = cImage.Bounds.Value;
                    Point3dCollection vPoints = new Point3dCollection();
                    vPoints.Add(new Point3d(cExt.MinPoint.X, cExt.MinPoint.Y, 0));
                    vPoints.Add(new Point3d(cExt.MinPoint.X, cExt.MaxPoint.Y, 0));
                    vPoints.Add(new Point3d(cExt.MaxPoint.X, cExt.MaxPoint.Y, 0));
                    vPoints.Add(new Point3d(cExt.MaxPoint.X, cExt.MinPoint.Y, 0));
                    vPoints.Add(new Point3d(cExt.MinPoint.X, cExt.MinPoint.Y, 0));

                    //Get Image Max and Min Height
                    dMax = AnGdalNet.AnGdalNet.DataSetGetMax(csImagePath, AnGdalNet.GBand.One);
                    dMin = AnGdalNet.AnGdalNet.DataSetGetMin(csImagePath, AnGdalNet.GBand.One);

                    //Get DSM points Collection
                    Point3dCollection vPointsTemp;
                    // The grid uses the same step in X and Y; any status other than Ok ends the
                    // call with false.
                    if (AnpPromptMng.GridCalculate(vPoints, dGridSample, dGridSample, out vPointsTemp) != AnpCommon.Status.Ok)
                    {
                        return false;
                    }

                    Program.ProgressBarChanged2(AnpCustomResource.msgCreaSurface, true, vPointsTemp.Count);
                    int nCount = 1;
                    foreach (Point3d cPt in vPointsTemp)
                    {
                        Program.AnpProgressBar.SetProgressBarValue2(nCount);
                        // The main bar is moved once per image, to half the grid count: with 200
                        // grid points it is set to 100 at the hundredth point, while with a single
                        // point the half is 0 and it never moves.
                        if (nCount == vPointsTemp.Count / 2)
                        {
                            Program.AnpProgressBar.SetProgressBarPrincValue(nCount);
                        }
                        nCount++;
                        double dPtQuote;
                        // Grid points whose height cannot be sampled are skipped without error.
                        if (AnpPromptMng.SampleIrDSMPoint(cImage, cPt, out dPtQuote) == AnpCommon.Status.Ok)
                        {
                            // A sampled height is kept when it lies in [dMin, dMax] inclusive;
                            // with a range of 10 to 50, a sample of 50 is kept and 50.1 is
                            // dropped.
                            if (dMax == -9999999 || dMin == -9999999 || (dPtQuote <= dMax && dPtQuote >= dMin))
                            {
                                vcAllPoints.Add(new Point3d(cPt.X, cPt.Y, dPtQuote));
                            }
                        }
                    }
                }

                //Chiusura dei dataset
                AnpPromptMng.SetDataSetOpen(false);

                //Verifica l'elenco dei punti rilevati in funzione del massimo e del minimo
                if (vcAllPoints.Count() <= 0)
                {
                    return false;
                }

                //Creazione del layer di inserimento
                string csLayer = "ANP_DSM_POINTS_LAYER";

                //Create the destination layer
                AnpLayer cAnpLayer = null;
                ObjectId cResultLay = ObjectId.Null;
                // The points layer is reused when it exists and created otherwise. A creation or
                // lookup failure throws and ends in the catch, which returns false.
                if (!AnpLayerMng.GetLayerFromName(csLayer, out cAnpLayer) || cAnpLayer == null)
                {
                    if (!AnpLayerMng.Create(csLayer, true, null, false, out cResultLay))
                    {
                        throw (new Exception("Error on create layer"));
                    }

                    if (!AnpLayerMng.GetLayerFromObjectId(cResultLay, out cAnpLayer))
                    {
                        throw (new Exception("Error on get layer"));
                    }

                }

                //Set active layer
                AnpLayerMng.SetCurrentLayer(csLayer);
                List<AnpLayer> vcLayers = new List<AnpLayer> { cAnpLayer };

                //Copy points
                Point3dCollection vPointsAll = new Point3dCollection(vcAllPoints.ToArray());
                // The sampled points of all images are inserted together on the points layer,
                // which is then the only layer of the new model.
                AnpPromptMng.InsertPointsEx(csLayer, vPointsAll);

                //CreateModel
                long nModelHandle = 0;
                // A handle of zero or less counts as a failure, just like a false return.
                if (!AnpModelMng.CreateModel(csLayer, vcLayers, out nModelHandle) || nModelHandle <= 0)
                {
                    throw (new Exception("Error on create dsm Model"));
                }

                AnpSurface cSurf = new AnpSurface();
                cSurf.Name = "Dsm_Surface";
                cSurf.ModelHandle = nModelHandle;

                AnpTerrainMng cTerrainMng = new AnpTerrainMng();
                Int16 nColorIndex = 3;
                List<AcadEntity> cvcCreatedTr = new List<AcadEntity>();
                // From here on csLayer names the triangulated surface layer, not the points layer.
                csLayer = "ANP_SUPERFICI_DSM";

                AnpModel cAnpModel;
                if (!Program.AnpDocument.Database.GetModel(nModelHandle, out cAnpModel))
                {
                    return false;
                }

                List<AnpBorder> vcBorders = new List<AnpBorder>();
                // The model is triangulated with no external border and an empty border list; a
                // failure returns false.
                if (!cTerrainMng.CreateSurfaceWithBordersTr(csLayer, nColorIndex, cAnpModel, ObjectId.Null, null, vcBorders, 1000000d, true, ref cvcCreatedTr, cSurf.FileReportName, 1, false))
                {
                    return false;
                }

                //Salvataggio della superficie
                ObjectId cResultSurfID = cSurf.ObjectId;
                // The surface is recorded using the triangles and model handle obtained above.
                cTerrainMng.SaveSurface(ref cResultSurfID, cSurf.Name, -1, csLayer, cvcCreatedTr, cAnpModel.Handle, nColorIndex, cSurf.FileReportName, 1000000d, false, false, null, null, false, false, true);

                // The surface layer is looked up and appended to the model's layer list, and the
                // model is saved with that list.
                if (!AnpLayerMng.GetLayerFromName(csLayer, out cAnpLayer))
                {
                    return false;
                }
                List<AnpLayer> vcallModelLayers = cAnpModel.Layers;
                vcallModelLayers.Add(cAnpLayer);

                if (!AnpModelMng.SaveModel(cAnpModel.Name, vcallModelLayers, cAnpModel.ObjectId, true))
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on every exit once the try has begun, including the early returns: it
                // regenerates the drawing, reinitialises the main palette and closes the bar.
                AnpPromptMng.Regen();
                Program.MainPalette.InitializeControl();
                Program.AnpProgressBar.Close();
            }
        }

        /// <summary>
        /// Create Surface with DSM
        /// </summary>
        /// <param name="cImages">Image list</param>
        /// <param name="cBorderEntities">Surface border entity list</param>
        /// <param name="dGridSample">Sample</param>
        /// <param name="csSurfaceName">Surface name</param>        
        public static AnpCommon.Status CreateDSMSurface(List<RasterImage> cImages, ObjectId cBorderEntities, double dGridSample, string csSurfaceName)
        {
            // The check sits outside the try, so an invalid step returns InvalidInput without the
            // finally block touching the palette or the progress bar.
            if (dGridSample <= 0)
            {
                return AnpCommon.Status.InvalidInput;
            }
            
            try
            {
                //Get Polyline of Border surface
                Extents3d cExtEntities = new Extents3d();
                Point3dCollection vPoints;
                List<Point3d> vcAllPoints = new List<Point3d>();
                double dMax = -9999999, dMin = -9999999;
                DBObject cDBEntity = null;

                // With a border entity, its bounds are the sampling rectangle for every image. The
                // entity is cast to Curve, so a non-curve border throws and the catch returns
                // Error.
                if (cBorderEntities != ObjectId.Null)
                {
                    //Get bounds of the border polyline
                    AnpPromptMng.GetEntityById(cBorderEntities, out cDBEntity);
                    cExtEntities = ((Autodesk.AutoCAD.DatabaseServices.Curve)cDBEntity).Bounds.Value;
                }                

                Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreaModel, AnpCustomResource.msgCreaSurface, false, cImages.Count, cImages.Count);
                Program.AnpProgressBar.Show();
                int i = 1;

                foreach (RasterImage cImage in cImages)
                {
                    //Get image path
                    string csImagePath;
                    // What decides here is the path value: a null or empty path ends the call with
                    // Error, and the finally block still runs.
                    Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_PATH", out csImagePath);
                    
                    if(string.IsNullOrEmpty(csImagePath))
                    {
                        return AnpCommon.Status.Error;
                    }

                    List<Point3d> vcImagePoints;

                    //Get Image Max and Min Height
                    if (AnGdalNet.AnGdalNet.GetMinMax(csImagePath, 1, ref dMin, ref dMax))
                    {
                        //Raster Minimum Bounds (lower-left corner)
                        if (cBorderEntities == ObjectId.Null)
                        {
                            // Without a border, each image is sampled over its own extents.
                            cExtEntities = cImage.Bounds.Value;
                        }
                        Point3dCollection vPtsFiltered = new Point3dCollection();
                        vPtsFiltered.Add(new Point3d(cExtEntities.MinPoint.X, cExtEntities.MinPoint.Y, 0));
                        vPtsFiltered.Add(new Point3d(cExtEntities.MinPoint.X, cExtEntities.MaxPoint.Y, 0));
                        vPtsFiltered.Add(new Point3d(cExtEntities.MaxPoint.X, cExtEntities.MaxPoint.Y, 0));
                        vPtsFiltered.Add(new Point3d(cExtEntities.MaxPoint.X, cExtEntities.MinPoint.Y, 0));
                        vPtsFiltered.Add(new Point3d(cExtEntities.MinPoint.X, cExtEntities.MinPoint.Y, 0));

                        //Get DSM points Collection
                        if (AnpPromptMng.GridCalculate(vPtsFiltered, dGridSample, dGridSample, out vPoints) != AnpCommon.Status.Ok)
                        {
                            throw new Exception("Error on Area calculate");
                        }
                        // Both bars are set to the index of the image being processed.
                        Program.AnpProgressBar.SetProgressBarValue(i);
                        Program.AnpProgressBar.SetProgressBarValue2(i);

                        //Get quotes from DSM
                        if (GetQuotePoints(vPoints, dMax, dMin, cImage, out vcImagePoints) != AnpCommon.Status.Ok)
                        {
                            throw new Exception("Error on get quotes from DSM");
                        }

                        if (cBorderEntities != ObjectId.Null)
                        {
                            // With a border, each image's points go through
                            // CalculateAveragedPoints, with the grid step and 0.001 as arguments,
                            // before being collected.
                            vcImagePoints = CalculateAveragedPoints(vcImagePoints, dGridSample, 0.001);
                        }

                        vcAllPoints.AddRange(vcImagePoints);
                        i++;
                    }
                }

                //Verifica l'elenco dei punti rilevati in funzione del massimo e del minimo
                if (vcAllPoints.Count() <= 0)
                {
                    return AnpCommon.Status.Error;
                }

                //Creazione del layer di inserimento
                string csLayer = "ANP_DSM_POINTS_LAYER";

                //Create the destination layer
                AnpLayer cAnpLayer = null;
                ObjectId cResultLay = ObjectId.Null;
                if (!AnpLayerMng.GetLayerFromName(csLayer, out cAnpLayer) || cAnpLayer == null)
                {
                    if (!AnpLayerMng.Create(csLayer, true, null, false, out cResultLay))
                    {
                        throw (new Exception("Error on create layer"));
                    }

                    if (!AnpLayerMng.GetLayerFromObjectId(cResultLay, out cAnpLayer))
                    {
                        throw (new Exception("Error on get layer"));
                    }                    
                }

                //Set active layer
                AnpLayerMng.SetCurrentLayer(csLayer);
                List<AnpLayer> vcLayers = new List<AnpLayer> { cAnpLayer };
                
                //Copy points
                Point3dCollection vPointsAll = new Point3dCollection(vcAllPoints.ToArray());
                AnpPromptMng.InsertPointsEx(csLayer, vPointsAll);

                //CreateModel
                long nModelHandle = 0;
                if (!AnpModelMng.CreateModel(csLayer, vcLayers, out nModelHandle) || nModelHandle <= 0)
                {
                    throw (new Exception("Error on create dsm Model"));
                }

                AnpSurface cSurf = new AnpSurface();
                cSurf.Name = "Dsm";

                // The surface name is "Dsm" unless csSurfaceName is non-empty.
                if (!string.IsNullOrEmpty(csSurfaceName))
                {
                    cSurf.Name = csSurfaceName;
                }

                cSurf.ModelHandle = nModelHandle;
                                
                AnpTerrainMng cTerrainMng = new AnpTerrainMng();
                Int16 nColorIndex = 3;
                List<AcadEntity> cvcCreatedTr = new List<AcadEntity>();
                csLayer = "ANP_SUPERFICI_DSM";

                AnpModel cAnpModel;
                Program.AnpDocument.Database.GetModel(nModelHandle, out cAnpModel);
                
                List<AnpBorder> vcExternalBorders = new List<AnpBorder>();
                AnpBorder cExternalBorder = null;

                // The border entity becomes the external (OUT) border. A Polyline3d is flagged as
                // not lightweight, and any other entity type as lightweight.
                if (cBorderEntities != ObjectId.Null)
                {
                    DBObject cDBObj;
                    AnpPromptMng.GetEntityById(cBorderEntities, out cDBObj);

                    bool isLwPolyline = true;
                    if (cDBObj is Autodesk.AutoCAD.DatabaseServices.Polyline3d)
                    {
                        isLwPolyline = false;
                    }

                    cExternalBorder = new AnpBorder(AnpCustomResource.msgContEsterno, cBorderEntities, AnpBorderType.OUT, isLwPolyline, "");
                }

                // The external border is passed to the triangulation when one was given; without
                // one, cExternalBorder stays null, as in CreateSurfaceFromDsmList.
                if (!cTerrainMng.CreateSurfaceWithBordersTr(csLayer, nColorIndex, cAnpModel, ObjectId.Null, cExternalBorder, vcExternalBorders, 1000000d, true, ref cvcCreatedTr, cSurf.FileReportName, 1, false))
                {
                    throw (new Exception("Error on create dsm suface"));
                }

                //Save surface
                ObjectId cResultSurfID = cSurf.ObjectId;
                cTerrainMng.SaveSurface(ref cResultSurfID, cSurf.Name, -1, csLayer, cvcCreatedTr, cAnpModel.Handle, nColorIndex, cSurf.FileReportName, 1000000d, false, false, null, null, false, false, true);
                               
                // As in CreateSurfaceFromDsmList, the surface layer is appended to the model's
                // layers and the model is saved with that list.
                AnpLayerMng.GetLayerFromName(csLayer, out cAnpLayer);
                List<AnpLayer> vcallModelLayers = cAnpModel.Layers;
                vcallModelLayers.Add(cAnpLayer);
                AnpModelMng.SaveModel(cAnpModel.Name, vcallModelLayers, cAnpModel.ObjectId, true);

                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {                
                return AnpCommon.Status.Error;
            }
            finally
            {
                AnpPromptMng.Regen();
                Program.MainPalette.InitializeControl();
                Program.AnpProgressBar.Close();
            }

        }

        /// <summary>
        /// Samples a height at each grid point of cPointsTemp from the raster file named in the
        /// image's XData. It returns in cImagePoints the points whose height lies in [dMin, dMax],
        /// with the same -9999999 bypass and half-way main-bar update as CreateSurfaceFromDsmList.
        /// A missing path gives InvalidInput, and an exception gives Error, with cImagePoints
        /// holding the points collected up to that moment.
        /// </summary>
        private static AnpCommon.Status GetQuotePoints(Point3dCollection cPointsTemp, double dMax, double dMin, RasterImage cImage, out List<Point3d> cImagePoints)
        {
            cImagePoints = new List<Point3d>();

            try
            {
                int i = 1;

                string csImagePath;
                if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_PATH", out csImagePath))
                {
                    return AnpCommon.Status.InvalidInput;
                }

                foreach (Point3d cPt in cPointsTemp)
                {
                    // The secondary bar follows the 1-based index of the grid point being sampled.
                    Program.AnpProgressBar.SetProgressBarValue2(i);

                    if (i == cPointsTemp.Count / 2)
                    {
                        Program.AnpProgressBar.SetProgressBarPrincValue(i);
                    }

                    i++;

                    double dPtQuote;
                    // Sampling here goes through AnpDSMSampler by file path, whereas
                    // CreateSurfaceFromDsmList samples through the RasterImage object.
                    if (AnpDSMSampler.SampleDSMPoint(csImagePath, cPt, out dPtQuote) == AnpCommon.Status.Ok)
                    {
                        if (dMax == -9999999 || dMin == -9999999 || (dPtQuote <= dMax && dPtQuote >= dMin))
                        {
                            Point3d cPoint3d = new Point3d(cPt.X, cPt.Y, dPtQuote);
                            cImagePoints.Add(cPoint3d);
                        }
                    }
                }

                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                return AnpCommon.Status.Error;
            }

        }
    }
}
