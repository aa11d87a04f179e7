/*
 * Draws contour lines for terrain, either from a DSM raster image or by slicing 3D triangle faces
 * with horizontal planes. Curves go on three layers derived from one base name: `_FOND` for the
 * main (fondamental) curves, `_INT` for intermediate curves and `_FOND_TEXT` for labels. The
 * layers are then registered under the model named by `AnpCommon.CurveTotModelName`. There are
 * three public entry points: one works through plain layer and model calls, one uses the
 * `Transaction` variants of the same helpers, and one (`Fade`) hands non-DSM work to
 * `AnpSurfaceMngr.SurfaceContourEx`. On the face path, `GetMinMaxFromEntity` sets the elevation
 * range and `IntersectW` cuts every face at each level, passing the segments to `OrderLines`.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Melbelix.SlamImport;
using ZenriTra.Class;
using ZenriTra.Properties;
using ZenriTra.SurfaceMngr;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.Gis.Map.ObjectData;
using Autodesk.Gis.Map.Project;
using RentaRo.Api.Net;
using MetadataExtractor;
using Color = Autodesk.AutoCAD.Colors.Color;
using DirectoryNotFoundException = System.IO.DirectoryNotFoundException;
using Exception = System.Exception;
using FileNotFoundException = System.IO.FileNotFoundException;
using NotSupportedException = System.NotSupportedException;
using Point = System.Drawing.Point;
using Process = System.Diagnostics.Process;
using Rectangle = System.Drawing.Rectangle;

namespace ZenriTra
{
    internal partial class AnpTerrainMng
    {
        #region Public

        #region Test

        /// <summary>
        /// Returns false when `cContext` is null, the DSM routine does not return `Ok`, no faces
        /// are found, or the user cancels; otherwise it returns true. Passing equal `dQuotaMIN` and
        /// `dQuotaMAX` asks for an automatic range derived from the faces. Curves are appended to
        /// `cEntitiesList` by `IntersectW` or by `CreateCurveLivellobyDSM`.
        /// </summary>
        public bool CreateSurfaceCurveLivello(CtxContourLine cContext, double dQuotaMIN, double dQuotaMAX, List<string> csLayersTriangoli, string csLayer, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
                        double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
        {
            if (cContext == null)
            {
                return false;
            }

            // `dArrot` is stored in the `ANGOLOMASSIMO` field before either branch runs, so both
            // the DSM path and the face path see the same value. It is also forwarded as an
            // argument to `CreateCurveLivellobyDSM`.
            ANGOLOMASSIMO = dArrot;

            //nome del layer delle curve
            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurve;
            // `_FOND` takes `nColorFOND`, `_INT` takes `nColorINT`, and `_FOND_TEXT` reuses
            // `nColorFOND`. The three out ids are kept for registering the model at the end of the
            // face path.
            AnpLayerMng.Create(csLayer + "_FOND", true, null, false, out cCurve);
            AnpLayerMng.Modify(csLayer + "_FOND", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveInt;
            AnpLayerMng.Create(csLayer + "_INT", true, null, false, out cCurveInt);
            AnpLayerMng.Modify(csLayer + "_INT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);

            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveText;
            AnpLayerMng.Create(csLayer + "_FOND_TEXT", true, null, false, out cCurveText);
            AnpLayerMng.Modify(csLayer + "_FOND_TEXT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            AnpLayerMng.Clear(csLayer + "_FOND", true);
            AnpLayerMng.Clear(csLayer + "_INT", true);
            AnpLayerMng.Clear(csLayer + "_FOND_TEXT", true);

            // se presente la dsm allora creo le curve su di essa!!!!

            bool bDsmFound = false;
            // `imgId`, `csLayerCur` and `strDsmPath` keep the values from the last image examined.
            // On a match they are the arguments passed to `CreateCurveLivellobyDSM`.
            ObjectId[] cImagesIds;
            AnpRasterImage cImage;
            ObjectId imgId = ObjectId.Null;
            string csLayerCur = String.Empty;
            string strDsmPath = String.Empty;

            //guardo se il file selezionato Ë una dsm o no!

            foreach (string csLayer1 in csLayersTriangoli)
            {
                //selezioniamo il layer
                AnpLayerMng.GetEntIdArrayFromLayer(csLayerCur = csLayer1, "IMAGE", out cImagesIds);

                // A layer with no `IMAGE` entities cannot hold the DSM, so the scan moves to the
                // next layer.
                if (cImagesIds.Length == 0)
                {
                    continue;
                }

                //Prendiamo il percorso dell immagine (Bisogna controllare anche il percorso da cui Ë stato generato)
                string fileToSearch = String.Empty;

                foreach (ObjectId objId in cImagesIds)
                {
                    AnpPromptMng.GetRasteImageById(imgId = objId, out cImage);
                    // The same `DSM_IMAGE_PATH` key is read for every image, so only `cImage.Path`
                    // changes between iterations.
                    AnpPromptMng.ReadFromDbDictionary("DSM_IMAGE_PATH", ref strDsmPath);

                    // If no DSM path is stored, scanning stops for this layer.
                    if (string.IsNullOrEmpty(strDsmPath))
                    {
                        break;
                    }

                    // The match is a substring test on the stored file name without its extension.
                    // For example, a stored `area1.tif` gives `area1`, which matches an image path
                    // ending in `area1.tif` and also one ending in `area1_shade.png`.
                    fileToSearch = System.IO.Path.GetFileNameWithoutExtension(strDsmPath);
                    var finalPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strDsmPath),fileToSearch);
                    if (cImage.Path.Contains(fileToSearch))
                    {
                        bDsmFound = true;
                        break;
                    }
                }

                // Stopping at the first match keeps `csLayerCur` and `imgId` pointing at the
                // matching layer and image.
                if (bDsmFound)
                {
                    break;
                }
            }

            // ==== AVVIO WINDOW DI ANALYST ====
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazContours, AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
            // On the face path, the progress bar is closed either when no faces are found or after
            // the last level.
            Program.AnpProgressBar.Show(Program.MainPalette);

            if (bDsmFound)
            {
                string strError;

                // Any status other than `Ok` makes the method return false. `strError` is not used
                // here.
                if (CreateCurveLivellobyDSM(strDsmPath, csLayerCur, csLayer, imgId, interfond, intercurv, nColorFOND, nColorINT, dSmooth, dArrot,
                    dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, out strError) != AnpCommon.Status.Ok)
                {
                    return false;
                }
            }
            else
            {
                // Matrice del sistema di riferimento corrente.
                var cMtxUcsInv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

                var cEntityFaceList = new List<AnpEntity>();

                //Prendiamo tutte le faces di tutti i layer selezionati.
                foreach (string csLayer1 in csLayersTriangoli)
                {
                    //Prendiamo la lista contente l'entity.
                    List<AnpEntity> cEntitiesLst;
                    // Faces from all selected layers are pooled into one list, so every level
                    // slices the combined set.
                    AnpFacesMng.GetFaces3DFromLayer(csLayer1, out cEntitiesLst, true);
                    cEntityFaceList.AddRange(cEntitiesLst);
                }

                //eseguo la trasformazione dal sistema di riferimento corrente al mondo per tutti i punti delle faccie selezionate
                foreach (AnpEntity cFaceList in cEntityFaceList)
                {
                    // Each face is transformed by the inverse of the editor's current UCS matrix
                    // before the Z range and the plane cuts are computed. Elevations are therefore
                    // measured in that transformed frame.
                    cFaceList.TransformBy(cMtxUcsInv);
                }

                // This check runs after the transform. It also ensures that `GetMinMaxFromEntity`
                // is never reached with an empty list.
                if (cEntityFaceList.Count == 0)
                {
                    Program.AnpProgressBar.Close();
                    MessageBox.Show(AnpCustomResource.msgNoTriangleFind);
                    return false;
                }

                double dQuota;
                double dQuota2;
                double dMin;
                double dMax;

                //Prende il valore massimo e minimo
                GetMinMaxFromEntity(cEntityFaceList, out dMin, out dMax);

                // Together with `dQuota2 = dMax + 1` in automatic mode, the upper bound ends up 2
                // units above the highest vertex. For example, a top vertex at 148.2 gives an
                // upper bound of 150.2.
                dMax++;

                // Equal bounds select the automatic range. The start is the truncated multiple of
                // `interfond` minus one step. Example: `dMin` 103.7 with `interfond` 5 gives
                // 103.7/5 = 20.74, truncated to 20, then (20 - 1) * 5 = 95.
                if (dQuotaMIN == dQuotaMAX)
                {
                    dQuota = ((((int) (dMin/interfond)) - 1)*interfond);
                    dQuota2 = (dMax + 1);
                }
                else
                {
                    // An explicit range is used as given, with no alignment to `interfond`, so the
                    // first level may be an intermediate one.
                    dQuota = dQuotaMIN;
                    dQuota2 = dQuotaMAX;
                }

                double dQuotaCur = dQuota;
                
                var bIsIntercurvaFondo = false;

                // PROGRESSBAR // 
                int nTot = (int)dQuota2 - (int)dQuota;
                int nCount = 0;

                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.ProgressBarChanged("",true,nTot);

                int nCnt = 0;
                //Calcolo del numero di colori in base all'intervallo tra le quote maximo e minimo
                for (double dLev = dQuotaCur; dLev <= dQuota2; dLev += intercurv)
                {
                    nCnt++;
                }

                // An even count is raised by one, so 56 becomes 57. `nDiv` still stays below
                // `nCnt`, because the main loop makes only the original number of passes.
                if (nCnt % 2 == 0) { nCnt++; }
                cContext.CountColor = nCnt;

                var cTestiArray = new List<AcadText>();

                // One colour is produced per counted level, and `cColors[nDiv]` picks the colour
                // for the current level.
                var cColors = ColorUtils.RgbLinearInterpolate(cContext.StartColor, cContext.MidColor, cContext.EndColor, nCnt);

                nCount = 0;
                int nDiv = 0;
                while (dQuotaCur <= dQuota2)
                {
                    // Cancellation is checked once per level, before that level is sliced.
                    if(Program.AnpProgressBar.CancelExecute)
                    {
                        return false;
                    }

                    nCount++;
                    Program.ProgressBarChanged("", false, nCount);

                    // A level counts as fondamental when `quota / interfond` lies within 0.001 of
                    // an integer. Adding 0.0001 before `Floor` absorbs drift just below a whole
                    // number. Example with `interfond` 5: 99.9999999 gives 19.99999998,
                    // floor(20.0000999) = 20, so the difference is tiny and the level is
                    // fondamental. A level of 101 gives 20.2, so the difference is 0.2 and the
                    // level is intermediate.
                    double dDivCur = dQuotaCur/interfond;
                    double dDivFloor = Math.Floor(dDivCur + 0.0001);
                    if (Math.Abs(dDivCur - dDivFloor) < 0.001)
                    {
                        bIsIntercurvaFondo = true;
                    }
                    else
                    {
                        bIsIntercurvaFondo = false;
                    }
                 
                    // Creiamo le curve a quota
                if (bIsIntercurvaFondo)
                    {
                        // `true` marks a fondamental level; `IntersectW` passes this on to
                        // `OrderLines` as `bLabel`.
                        IntersectW(cEntityFaceList, dQuotaCur, csLayer, true, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTestiArray, cColors[nDiv], cContext);
                    }
                    else
                    {
                        //altrimenti facciamo le intercurve..
                        IntersectW(cEntityFaceList, dQuotaCur, csLayer, false, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTestiArray, cColors[nDiv], cContext);
                    }

                    // Levels are reached by repeated addition, which is why the fondamental test
                    // above needs a tolerance.
                    dQuotaCur = dQuotaCur + intercurv;
                    nDiv++;
                }

                Program.AnpProgressBar.Close();

                // Only the face path registers the model. An existing model is saved with its own
                // `ObjectId`; otherwise a new model is created with the three layers.
                string csModelName = AnpCommon.CurveTotModelName;
                List<AnpLayer> cLayers = new List<AnpLayer>();
                cLayers.Add(new AnpLayer(csLayer + "_FOND", cCurve));
                cLayers.Add(new AnpLayer(csLayer + "_INT", cCurveInt));
                cLayers.Add(new AnpLayer(csLayer + "_FOND_TEXT", cCurveText));
                AnpModel cModel;

                if (AnpModelMng.GetModelByName(csModelName, out cModel))
                {
                    AnpModelMng.SaveModel(csModelName, cLayers, cModel.ObjectId, false);
                }
                else
                {
                    AnpModelMng.CreateModel(csModelName, cLayers);
                }
            }
            return true;
        }

        //Versione TRANSACTION
        public bool CreateSurfaceCurveLivelloTransaction(CtxContourLine cContext, double dQuotaMIN, double dQuotaMAX, List<string> csLayersTriangoli, string csLayer, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
                        double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList)
        {
            // Same flow as `CreateSurfaceCurveLivello`, but every layer, image, dictionary, face
            // and model call goes through its `Transaction` variant. The DSM scan below also
            // behaves differently.
            if (cContext == null)
            {
                return false;
            }

            ANGOLOMASSIMO = dArrot;

            //nome del layer delle curve
            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurve;
            AnpLayerMng.CreateTransaction(csLayer + "_FOND", true, null, false, out cCurve);
            AnpLayerMng.ModifyTransaction(csLayer + "_FOND", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveInt;
            AnpLayerMng.CreateTransaction(csLayer + "_INT", true, null, false, out cCurveInt);
            AnpLayerMng.ModifyTransaction(csLayer + "_INT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);

            Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveText;
            AnpLayerMng.CreateTransaction(csLayer + "_FOND_TEXT", true, null, false, out cCurveText);
            AnpLayerMng.ModifyTransaction(csLayer + "_FOND_TEXT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);

            AnpLayerMng.ClearTr(csLayer + "_FOND", true);
            AnpLayerMng.ClearTr(csLayer + "_INT", true);
            AnpLayerMng.ClearTr(csLayer + "_FOND_TEXT", true);

            // se presente la dsm allora creo le curve su di essa!!!!

            bool bDsmFound = false;
            ObjectId[] cImagesIds;
            AnpRasterImage cImage;
            ObjectId imgId = ObjectId.Null;
            string csLayerCur = String.Empty;
            string strDsmPath = String.Empty;

            //guardo se il file selezionato Ë una dsm o no!

            foreach (string csLayer1 in csLayersTriangoli)
            {
                //selezioniamo il layer
                AnpLayerMng.GetEntIdArrayFromLayerTransaction(csLayerCur = csLayer1, "IMAGE", out cImagesIds);

                // `csLayerCur` has already been assigned inside the call above, even for layers
                // with no images.
                if (cImagesIds.Length == 0)
                {
                    continue;
                }

                //Prendiamo il percorso dell immagine (Bisogna controllare anche il percorso da cui Ë stato generato)
                string fileToSearch = String.Empty;

                // There is no break out of the layer loop after a match. Later layers are still
                // scanned, and they can overwrite `imgId`, `strDsmPath` and `bDsmFound`;
                // `csLayerCur` always ends on the last layer in the list.
                foreach (ObjectId objId in cImagesIds)
                {
                    AnpPromptMng.GetRasteImageByIdTransaction(imgId = objId, out cImage);
                    AnpPromptMng.ReadFromDbDictionaryTransaction("DSM_IMAGE_PATH", ref strDsmPath);

                    if (string.IsNullOrEmpty(strDsmPath))
                    {
                        // Because scanning continues across layers, an empty stored path read
                        // while examining a later layer clears a match found earlier.
                        bDsmFound = false;
                        break;
                    }

                    fileToSearch = System.IO.Path.GetFileNameWithoutExtension(strDsmPath);
                    var finalPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strDsmPath), fileToSearch);
                    if (cImage.Path.Contains(fileToSearch))
                    {
                        bDsmFound = true;
                        break;
                    }
                }

            }

            // ==== AVVIO WINDOW DI ANALYST ====
            Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazContours, AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
            Program.AnpProgressBar.Show(Program.MainPalette);

            if (bDsmFound)
            {
                string strError;

                // Any status other than `Ok` returns false; the arguments are the values left by
                // the scan above.
                if (CreateCurveLivellobyDSM(strDsmPath, csLayerCur, csLayer, imgId, interfond, intercurv, nColorFOND, nColorINT,
                                        dSmooth, dArrot, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D,
                                        ref cEntitiesList, out strError) != AnpCommon.Status.Ok)
                {
                    return false;
                }
            }
            else
            {
                // Matrice del sistema di riferimento corrente.
                var cMtxUcsInv = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor.CurrentUserCoordinateSystem.Inverse();

                var cEntityFaceList = new List<AnpEntity>();

                //Prendiamo tutte le faces di tutti i layer selezionati.
                foreach (string csLayer1 in csLayersTriangoli)
                {
                    //Prendiamo la lista contente l'entity.
                    List<AnpEntity> cEntitiesLst;
                    AnpFacesMng.GetFaces3DFromLayerTransaction(csLayer1, out cEntitiesLst, true);
                    cEntityFaceList.AddRange( cEntitiesLst );
                }

                //eseguo la trasformazione dal sistema di riferimento corrente al mondo per tutti i punti delle faccie selezionate
                foreach (AnpEntity cFaceList in cEntityFaceList)
                {
                    // Same transform as in the non-transaction variant, using the inverse of the
                    // current UCS matrix.
                    cFaceList.TransformBy(cMtxUcsInv);
                }

                if (cEntityFaceList.Count == 0)
                {
                    Program.AnpProgressBar.Close();
                    MessageBox.Show(AnpCustomResource.msgNoTriangleFind);
                    return false;
                }

                double dQuota;
                double dQuota2;
                double dMin;
                double dMax;

                //Prende il valore massimo e minimo
                GetMinMaxFromEntity(cEntityFaceList, out dMin, out dMax);

                dMax++;

                // Same range rules as `CreateSurfaceCurveLivello`: equal bounds select the
                // automatic range starting one `interfond` step below the truncated minimum.
                if (dQuotaMIN == dQuotaMAX)
                {
                    dQuota = ((((int)(dMin / interfond)) - 1) * interfond);
                    dQuota2 = (dMax + 1);
                }
                else
                {
                    dQuota = dQuotaMIN;
                    dQuota2 = dQuotaMAX;
                }

                double dQuotaCur = dQuota;
                
                var bIsIntercurvaFondo = false;

                // PROGRESSBAR // 
                int nTot = (int)dQuota2 - (int)dQuota;
                int nCount = 0;

                Program.AnpProgressBar.SetProgressBarPrincValue(1);
                Program.ProgressBarChanged("", true, nTot);

                int nCnt = 0;
                //Calcolo del numero di colori in base all'intervallo tra le quote maximo e minimo
                for (double dLev = dQuotaCur; dLev <= dQuota2; dLev += intercurv)
                {
                    nCnt++;
                }

                // The count is made odd before building the palette, as in the non-transaction
                // variant.
                if (nCnt % 2 == 0) { nCnt++; }
                cContext.CountColor = nCnt;

                var cTestiArray = new List<AcadText>();

                var cColors = ColorUtils.RgbLinearInterpolate(cContext.StartColor, cContext.MidColor, cContext.EndColor, nCnt);

                nCount = 0;
                int nDiv = 0;
                while (dQuotaCur <= dQuota2)
                {
                    if (Program.AnpProgressBar.CancelExecute)
                    {
                        return false;
                    }

                    nCount++;
                    Program.ProgressBarChanged("", false, nCount);

                    // Same tolerance test for fondamental levels as the non-transaction variant.
                    double dDivCur = dQuotaCur / interfond;
                    double dDivFloor = Math.Floor(dDivCur + 0.0001);
                    if (Math.Abs(dDivCur - dDivFloor) < 0.001)
                    {
                        bIsIntercurvaFondo = true;
                    }
                    else
                    {
                        bIsIntercurvaFondo = false;
                    }

                    // Creiamo le curve a quota
                    if (bIsIntercurvaFondo)
                    {
                        IntersectW(cEntityFaceList, dQuotaCur, csLayer, true, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTestiArray, cColors[nDiv], cContext);
                    }
                    else
                    {
                        //altrimenti facciamo le intercurve..
                        IntersectW(cEntityFaceList, dQuotaCur, csLayer, false, dSmooth, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D, ref cEntitiesList, ref cTestiArray, cColors[nDiv], cContext);
                    }

                    dQuotaCur = dQuotaCur + intercurv;
                    nDiv++;
                }

                Program.AnpProgressBar.Close();

                string csModelName = AnpCommon.CurveTotModelName;
                List<AnpLayer> cLayers = new List<AnpLayer>();
                cLayers.Add(new AnpLayer(csLayer + "_FOND", cCurve));
                cLayers.Add(new AnpLayer(csLayer + "_INT", cCurveInt));
                cLayers.Add(new AnpLayer(csLayer + "_FOND_TEXT", cCurveText));
                AnpModel cModel;

                // Existing models are saved with their `ObjectId`; missing ones are created with
                // `CreateModelTransaction`.
                if (AnpModelMng.GetModelByNameTransaction(csModelName, out cModel))
                {
                    AnpModelMng.SaveModelTransaction(csModelName, cLayers, cModel.ObjectId, false);
                }
                else
                {
                    AnpModelMng.CreateModelTransaction(csModelName, cLayers);
                }
            }
            return true;
        }

        /// <summary>
        /// Wraps everything in a try/catch that returns false on any exception. On the non-DSM path
        /// it does not slice faces itself; it passes `cContext.Surface` to `SurfaceContourEx`,
        /// which fills `cEntitiesList` (a list of `ObjectId`s). On that path the intervals come
        /// from `cContext`, not from `interfond` and `intercurv`. `dQuotaMIN` and `dQuotaMAX` are
        /// passed straight through as `Start` and `End`, with no automatic-range step here.
        /// </summary>
        public bool CreateSurfaceCurveLivelloFade(CtxContourLine cContext, double dQuotaMIN, double dQuotaMAX, List<string> csLayersTriangoli, string csLayer, double interfond, double intercurv, short nColorFOND, short nColorINT, double dSmooth, double dArrot,
                       double dIntTesti, bool bIsExtremeText, double dHeight, int nCifre, bool bCurve2D, double dQuota2D, ref List<ObjectId> cEntitiesList, ref List<Entity> cCurveEntitiesList)
        {
            try
            {
                if (cContext == null)
                {
                    return false;
                }

                ANGOLOMASSIMO = dArrot;

                //nome del layer delle curve
                Autodesk.AutoCAD.DatabaseServices.ObjectId cCurve = ObjectId.Null;
                Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveInt = ObjectId.Null;
                Autodesk.AutoCAD.DatabaseServices.ObjectId cCurveText = ObjectId.Null;

                // Layers are only created when missing. For existing layers the ids are read
                // from the layer table.
                if (AnpLayerMng.ExistTr(csLayer + "_FOND") == false)
                {
                    // A layer created here is new and has no contents. Only the branch for an
                    // existing layer reads its id and empties it.
                    AnpLayerMng.CreateTransaction(csLayer + "_FOND", true, null, false, out cCurve);
                    AnpLayerMng.ModifyTransaction(csLayer + "_FOND", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);
                }
                else
                {
                    AnpLayerMng.GetLayerObjectIdTransaction(csLayer + "_FOND", out cCurve);
                    // `_FOND` is emptied with `ClearExTr`, while `_INT` and `_FOND_TEXT` use
                    // `ClearTr(name, true)`. Either way, `cCurve` holds a valid layer id for the
                    // model.
                    AnpLayerMng.ClearExTr(csLayer + "_FOND");
                }
                
                if (AnpLayerMng.ExistTr(csLayer + "_INT") == false)
                {
                    AnpLayerMng.CreateTransaction(csLayer + "_INT", true, null, false, out cCurveInt);
                    AnpLayerMng.ModifyTransaction(csLayer + "_INT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorINT), false);
                }
                else
                {
                    AnpLayerMng.GetLayerObjectIdTransaction(csLayer + "_INT", out cCurveInt);
                    AnpLayerMng.ClearTr(csLayer + "_INT", true);
                }

                if (AnpLayerMng.ExistTr(csLayer + "_FOND_TEXT") == false)
                {
                    AnpLayerMng.CreateTransaction(csLayer + "_FOND_TEXT", true, null, false, out cCurveText);
                    AnpLayerMng.ModifyTransaction(csLayer + "_FOND_TEXT", false, false, Color.FromColorIndex(ColorMethod.ByLayer, nColorFOND), false);
                }
                else
                {
                    AnpLayerMng.GetLayerObjectIdTransaction(csLayer + "_FOND_TEXT", out cCurveText);
                    AnpLayerMng.ClearTr(csLayer + "_FOND_TEXT", true);
                }

                // se presente la Surface allora creo le curve su di essa!!!!

                bool bSurfaceFound = false;
                ObjectId[] cImagesIds;
                AnpRasterImage cImage;
                ObjectId imgId = ObjectId.Null;
                string csLayerCur = String.Empty;
                string strSurfacePath = String.Empty;

                //guardo se il file selezionato Ë una Surface o no!

                foreach (string csLayer1 in csLayersTriangoli)
                {
                    //selezioniamo il layer
                    AnpLayerMng.GetEntIdArrayFromLayerTransaction(csLayerCur = csLayer1, "IMAGE", out cImagesIds);

                    // The DSM scan matches the one in `CreateSurfaceCurveLivello`, including the
                    // break out of the layer loop on the first match.
                    if (cImagesIds.Length == 0)
                    {
                        continue;
                    }

                    //Prendiamo il percorso dell immagine (Bisogna controllare anche il percorso da cui Ë stato generato)
                    string fileToSearch = String.Empty;

                    foreach (ObjectId objId in cImagesIds)
                    {
                        AnpPromptMng.GetRasteImageByIdTransaction(imgId = objId, out cImage);
                        AnpPromptMng.ReadFromDbDictionaryTransaction("DSM_IMAGE_PATH", ref strSurfacePath);

                        if (string.IsNullOrEmpty(strSurfacePath))
                        {
                            break;
                        }

                        fileToSearch = System.IO.Path.GetFileNameWithoutExtension(strSurfacePath);
                        var finalPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(strSurfacePath), fileToSearch);
                        if (cImage.Path.Contains(fileToSearch))
                        {
                            bSurfaceFound = true;
                            break;
                        }
                    }

                    if (bSurfaceFound)
                    {
                        break;
                    }
                }

                // ==== AVVIO WINDOW DI ANALYST ====
                Program.AnpProgressBar = new AnpProgressBar(AnpCustomResource.msgCreazContours, AnpCustomResource.msgCreazContoursInProgr, true, 2, 0);
                Program.AnpProgressBar.Show(Program.MainPalette);

                if (bSurfaceFound)
                {
                    // The DSM routine fills a local list of `AcadEntity`, because this method's
                    // `cEntitiesList` holds `ObjectId`s. That local list is not copied back to the
                    // caller.
                    var cDsmEntitiesList = new List<AcadEntity>();
                    string strError = String.Empty;

                    if (CreateCurveLivellobyDSM(strSurfacePath, csLayerCur, csLayer, imgId, interfond, intercurv, nColorFOND, nColorINT,
                                            dSmooth, dArrot, dIntTesti, bIsExtremeText, dHeight, nCifre, bCurve2D, dQuota2D,
                                            ref cDsmEntitiesList, out strError) != AnpCommon.Status.Ok)
                    {
                        return false;
                    }
                }
                else
                {
                    SurfaceMngr.AnpSurfaceCtx sSurfaceContextEx = new SurfaceMngr.AnpSurfaceCtx();
                    sSurfaceContextEx.LyrFondName = csLayer + "_FOND";
                    sSurfaceContextEx.LyrIntName = csLayer + "_INT";
                    sSurfaceContextEx.LyrFondTextName = csLayer + "_FOND_TEXT";

                    // `Interval` takes `cContext.IntercurveInt` unchanged. `Internal` takes
                    // `IntercurveFond` truncated to `int`, so 2.5 becomes 2.
                    sSurfaceContextEx.Interval = cContext.IntercurveInt;
                    sSurfaceContextEx.Internal = (int)cContext.IntercurveFond;

                    sSurfaceContextEx.TextHeight = dHeight;
                    sSurfaceContextEx.TextDecimal = nCifre;
                    sSurfaceContextEx.Start = dQuotaMIN;
                    sSurfaceContextEx.End = dQuotaMAX;
                    sSurfaceContextEx.IsExtremeText = bIsExtremeText;
                    sSurfaceContextEx.IntDistanceText = dIntTesti;
                    // The layer for extracted points is set only when `ExtractCurvePoint` is on.
                    if (cContext.ExtractCurvePoint)
                        sSurfaceContextEx.LyrPointExtracted = cContext.LayerPointExtracted;

                    // If `SurfaceContourEx` fails, the method returns false before any model is
                    // saved.
                    if (!SurfaceMngr.AnpSurfaceMngr.SurfaceContourEx(cContext.Surface, sSurfaceContextEx, out cEntitiesList)) return false;

                    var csModelName = AnpCommon.CurveTotModelName;
                    var cLayers = new List<AnpLayer>();
                    cLayers.Add(new AnpLayer(csLayer + "_FOND", cCurve));
                    cLayers.Add(new AnpLayer(csLayer + "_INT", cCurveInt));
                    cLayers.Add(new AnpLayer(csLayer + "_FOND_TEXT", cCurveText));
                    AnpModel cModel;

                    if (AnpModelMng.GetModelByNameTransaction(csModelName, out cModel))
                    {
                        AnpModelMng.SaveModelTransaction(csModelName, cLayers, cModel.ObjectId, false);
                    }
                    else
                    {
                        // After a new model is created, it is fetched and saved again. Both
                        // branches therefore end with the layer list written through
                        // `SaveModelTransaction`.
                        AnpModelMng.CreateModelTransaction(csModelName, cLayers);
                        if (AnpModelMng.GetModelByNameTransaction(csModelName, out cModel))
                        {
                           AnpModelMng.SaveModelTransaction(csModelName, cLayers, cModel.ObjectId, false);
                        }
                    }
                }
                   
                return true;
            }
            catch (Exception)
            {
                // Any exception in the steps above, including one from the layer or model helpers,
                // makes the method return false.
                return false;
            }
        }

        #endregion

        #endregion

        #region Private

        /// <summary>
        /// Trova una coordinata dentro una collezione di punti.
        /// </summary>
        /// <param name="cPointsList">Collezione di punti</param>
        /// <param name="cPoint">Coordinata da trovare</param>
        /// <returns>Numero certo in cui la coordinata è stata trovata.</returns>
        private int FindIndex(List<Point3d> cPointsList, Point3d cPoint)
        {
            // The comparison uses X and Y only, each within 0.001; Z is ignored. The first match
            // wins. Example: searching `(1.0005, 0.9995, 9)` in `[(0,0,5), (1,1,0)]` matches
            // element 1 and returns 2.
            int nSize = cPointsList.Count, nIndex = -1;
            var curPoint = new Point3d();
            for (int nCnt = 0; nCnt < nSize; nCnt++)
            {
                curPoint = cPointsList[nCnt];
                if ((Math.Abs(curPoint.X - cPoint.X) < 0.001) && (Math.Abs(curPoint.Y - cPoint.Y) < 0.001))
                {
                    nIndex = nCnt;
                    break;
                }
            }
            if (nIndex != -1)
            {
                // The result is 1-based; -1 means no point matched.
                return nIndex + 1;
            }
            return -1;
        }


        /// <summary>
        /// Searches by full 3D distance and returns the 1-based index of the closest point nearer
        /// than 0.001, or -1 if there is none. Unlike `FindIndex`, it checks the whole list rather
        /// than stopping at the first hit.
        /// </summary>
        private int AN_FindIndex(List<Point3d> cPointsList, Point3d cPoint)
        {
            int nSize = cPointsList.Count, nIndex = -1;
            double dist = 0;
            double min = 0.001;
            for (int nCnt = 0; nCnt < nSize; nCnt++)
            {
                dist = cPointsList[nCnt].DistanceTo(cPoint);
                if(dist < min)
                {
                    nIndex = nCnt;
                    // Lowering `min` means a later point replaces the current one only if it is
                    // closer. Example: distances 0.0008 then 0.0002 give the second point, so the
                    // method returns 2.
                    min = dist;
                }
            }
            if (nIndex != -1)
            {
                return nIndex + 1;
            }
            return -1;
        }

        /// <summary>
        /// Prende il minimo e il massimo del 3D della lista delle faces
        /// </summary>
        /// <param name="cFacesList">Lista delle faces.</param>
        /// <param name="dMin">Out minimo</param>
        /// <param name="dMax">Out massimo</param>
        public void GetMinMaxFromEntity(List<AnpEntity> cFacesList, out double dMin, out double dMax)
        {
            // These are sentinel starting values. With an empty list they stay as they are,
            // leaving `dMin` greater than `dMax`; both callers in this file return early on an
            // empty list before reaching this.
            dMin = 1000000000;
            dMax = -1000000000;
            foreach (AnpEntity cFaceList in cFacesList)
            {
                foreach (Point3d p in cFaceList.Points)
                {
                    if (dMin > p.Z)
                    {
                        dMin = p.Z;
                    }
                    if (dMax < p.Z)
                    {
                        dMax = p.Z;
                    }
                }
            }
        }

        /// <summary>
        /// Genera le intercurve o curve di intercettazione con la quota passata
        /// </summary>
        /// <param name="cEntitiesList">Lista dell entity ids delle curve generate</param>
        private void IntersectW(List<AnpEntity> cFaces3D, double quota, string csLayer,
           bool bLabel, double dSmooth, double dIntTesti, bool bIsExtremeText, double dHeighText, int nCifre,
           bool bCurve2D, double dQuota2D, ref List<AcadEntity> cEntitiesList, ref List<AcadText> cTesxtsList, System.Drawing.Color cColorBand,
           CtxContourLine cContext,bool isTransaction = false)
        {
            // Slices every face that spans `quota` with a horizontal plane and turns each crossing
            // into one `AnpLine` segment. The collected segments are then handed to `OrderLines`.
            // In this file `isTransaction` is never passed, so it is always false.
            var cCollectLines = new List<AnpLine> ();

            // Variabili A riciclo.
            var cPlane1 = new Plane(new Point3d(0, 0, (quota + m_dCurveToll)), m_cNormal);
            // The plane sits `m_dCurveToll` above `quota`. The Z of each cut point is reduced by
            // the same amount below, so when `bCurve2D` is false the curves end up at `quota`.
            LineSegment3d lineSeg1 = new LineSegment3d();
            LineSegment3d lineSeg2 = new LineSegment3d();
            LineSegment3d lineSeg3 = new LineSegment3d();
            double maxz, minz;

            foreach (AnpEntity cElem in cFaces3D)
            {
                maxz = cElem.MaxZ;
                minz = cElem.MinZ;

                // The span test is inclusive and uses `quota` itself, not the offset plane. Faces
                // lying wholly above or below the level are skipped.
                if ((quota <= maxz) && (quota >= minz))
                {
                    // The array has three slots, one per edge of the triangle, and each edge
                    // contributes at most its first intersection point. The code reads `Points[0]`
                    // to `Points[2]`, so each face needs at least three points.
                    Point3d[] intersPointsCollection = new Point3d[3];
                    int count = 0;
                    // Set all line segments of drawn face
                    lineSeg1.Set(cElem.Points[0], cElem.Points[1]);
                    lineSeg2.Set(cElem.Points[1], cElem.Points[2]);
                    lineSeg3.Set(cElem.Points[2], cElem.Points[0]);

                    // Get intersection points for current line segment
                    Point3d[] pArr = lineSeg1.IntersectWith(cPlane1, m_cTollerance);
                    // A null or empty result means this edge does not cross the plane.
                    if ((pArr != null) && (pArr.Length > 0))
                    {
                        intersPointsCollection[count] = pArr[0];
                        count++;
                    }

                    pArr = lineSeg2.IntersectWith(cPlane1, m_cTollerance);
                    if ((pArr != null) && (pArr.Length > 0))
                    {
                        intersPointsCollection[count] = pArr[0];
                        count++;
                    }

                    pArr = lineSeg3.IntersectWith(cPlane1, m_cTollerance);
                    if ((pArr != null) && (pArr.Length > 0))
                    {
                        intersPointsCollection[count] = pArr[0];
                        count++;
                    }

                    // In the usual case the plane crosses two edges, and their two points form one
                    // segment.
                    if (count == 2)
                    {
                        double z1 = intersPointsCollection[0].Z - m_dCurveToll;
                        double z2 = intersPointsCollection[1].Z - m_dCurveToll;
                        if (bCurve2D) //se la curva deve andare a quota 0 quindi 2d
                        {
                            z1 = z2 = dQuota2D;
                        }


                        AnpLine line = new AnpLine(
                            new Point3d(intersPointsCollection[0].X, intersPointsCollection[0].Y, z1),
                            new Point3d(intersPointsCollection[1].X, intersPointsCollection[1].Y, z2));

                        cCollectLines.Add(line);
                    }
                    else if (count == 3)
                    {
                        // Three points arise when the plane passes through a vertex, because the
                        // two edges meeting there both return that vertex. Edges are ordered 0–1,
                        // 1–2, 2–0. Through vertex 1 the points are `[V1, V1, X]`, so points 0 and
                        // 1 coincide. Through vertex 2 they are `[X, V2, V2]`, so points 1 and 2
                        // coincide. Both cases keep the segment from point 0 to point 2.
                        if (intersPointsCollection[0].DistanceTo(intersPointsCollection[1]) <= m_dSamePoint)
                        {
                            var pt0 = intersPointsCollection[0];
                            var pt2 = intersPointsCollection[2];

                            double z1 = pt0.Z - m_dCurveToll;
                            double z2 = pt2.Z - m_dCurveToll;
                            if (bCurve2D) //se la curva deve andare a quota 0 quindi 2d
                            {
                                z1 = z2 = dQuota2D;
                            }

                            var line = new AnpLine(
                                new Point3d(pt0.X, pt0.Y, z1),
                                new Point3d(pt2.X, pt2.Y, z2));

                            cCollectLines.Add(line);
                        }
                        else if (intersPointsCollection[1].DistanceTo(intersPointsCollection[2]) <= m_dSamePoint)
                        {
                            var pt0 = intersPointsCollection[0];
                            var pt2 = intersPointsCollection[2];

                            double z1 = pt0.Z - m_dCurveToll;
                            double z2 = pt2.Z - m_dCurveToll;
                            if (bCurve2D) //se la curva deve andare a quota 0 quindi 2d
                            {
                                z1 = z2 = dQuota2D;
                            }

                            var line = new AnpLine(
                                new Point3d(pt0.X, pt0.Y, z1),
                                new Point3d(pt2.X, pt2.Y, z2));

                            cCollectLines.Add(line);
                        }

                        #region CHIUDINI BUCO !!!
//Provo a vedere se il primo punto è uguale al terzo
                        if (intersPointsCollection[0].DistanceTo(intersPointsCollection[2]) <= m_dSamePoint)
                        {
                            // This case is reached through vertex 0, where the points are `[V0, X,
                            // V0]`, so point 0 equals point 2 and the segment runs from point 1 to
                            // point 2. The check is separate from the `if`/`else if` above, so it
                            // runs whatever those branches did.
                            var pt1 = intersPointsCollection[1];
                            var pt2 = intersPointsCollection[2];

                            double z1 = pt1.Z - m_dCurveToll;
                            double z2 = pt2.Z - m_dCurveToll;
                            if (bCurve2D) //se la curva deve andare a quota 0 quindi 2d
                            {
                                z1 = z2 = dQuota2D;
                            }

                            var line = new AnpLine(
                                new Point3d(pt1.X, pt1.Y, z1),
                                new Point3d(pt2.X, pt2.Y, z2));

                            cCollectLines.Add(line);
                        }
                        #endregion
                    }
                }
            }

            #region Create le lines ordinate
            // The do-while calls `OrderLines` at least once, even when no face crossed the level.
            // The loop ends only once `cCollectLines`, passed by `ref`, is empty.
            do
            {
                OrderLines(ref cCollectLines, csLayer, bLabel, dSmooth, dIntTesti, bIsExtremeText, dHeighText, nCifre, bCurve2D,
                   dQuota2D, ref cEntitiesList, ref cTesxtsList, cColorBand, cContext, isTransaction);
            } while (cCollectLines.Count != 0);
            #endregion

            // The three segments are reused for every face via `Set` and are disposed only after
            // all faces and `OrderLines` are done.
            lineSeg1.Dispose();
            lineSeg2.Dispose();
            lineSeg3.Dispose();
        }

        #endregion
    }
}
