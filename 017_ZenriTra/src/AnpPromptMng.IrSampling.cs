using ApplicationServices = Autodesk.AutoCAD.ApplicationServices.Application;
using Ed = Autodesk.AutoCAD.EditorInput;
using StatusI = ZenriTra.AnpCommon.Status;

namespace ZenriTra
{
    using Autodesk.AutoCAD.ApplicationServices;
    using Autodesk.AutoCAD.Colors;
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;
    using Autodesk.AutoCAD.Interop.Common;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public partial class AnpPromptMng
    {
        /// <summary>
        /// Read Temperature of a Selected Point
        /// </summary>
        /// <param name="cCurRectarray">The current rectangle array manager instance</param>
        /// <param name="csCurZone">Current zone context (will be updated if different from the selected point)</param>
        /// <returns>
        /// Status code indicating the result:
        /// - StatusI.Ok: Operation completed successfully
        /// - StatusI.Error: An error occurred during processing
        /// </returns>
        public static AnpCommon.Status SampleIrReflectanceEx(
            ZenriTra.Class.AnpManagement.IrRectArrayMngr cCurRectarray,
            ref string csCurZone)
        {
            // Filled by SelectPoint; every later step, from the zone lookup to the hot spot
            // drawings, works on this one drawing point.
            Point3d cPointPlot;

            // Multiplier for raw pixel values: it stays 1.0 unless the camera setting is H20T,
            // where 0.1 is used, e.g. a raw 352 becomes 35.2 before the projection index is
            // applied.
            double dscaleCorrection = 1.0;
            // Passed as an out argument to GetIEC62446ProjectionIndex, so this starting value is
            // always replaced by that call before any use.
            double dSignal = 1.0;

            try
            {
                int status = SelectPoint
                    (
                      out cPointPlot
                     , "\n Select a point to measure:"
                    );

                // A nonzero result means no point was obtained; the method then stops with Error
                // and an empty LastError.
                if (status != 0)
                {
                    LastError = string.Empty;
                    return StatusI.Error;
                }



                // The camera setting drives two separate corrections: H20T scales the raw value,
                // and Autel converts the value after scaling. Both test the same string, so at
                // most one of them applies.
                string csCurDrone = Settings.Default.g_csDJI_CAM;
                if (csCurDrone == "H20T")
                {
                    dscaleCorrection = 0.1;//h20T Drone
                }


                GetIEC62446ProjectionIndex(out dSignal);

                // Finds which zone of the rectangle array contains the picked point; the zone name
                // decides below whether the array must be reloaded.
                StatusI StResRa = cCurRectarray.IdentifyZone(cPointPlot, out string csZona);
                if (StResRa != StatusI.Ok)
                {
                    LastError = "Unable to identify zone from the current model";
                    return StatusI.Ok;
                }

                // CASE: change zone
                if (csZona != csCurZone || cCurRectarray.Count() == 0)
                {
                    // The reload happens when the point lies in a zone other than the caller's
                    // current one, or when nothing is loaded yet. The caller's ref zone is then
                    // updated, so a later pick in the same zone skips the reload.
                    StatusI Stres = cCurRectarray.LoadArrayFromZone(csZona);
                    csCurZone = csZona;
                }


                // Locates the raster image under the picked point; its pixel grid is used later by
                // GetPixelCoord, and a non-Ok status is returned to the caller unchanged.
                var StResImg = AnpUtil.GetImageFromPoint
                (
                  cPointPlot,
                  out RasterImage cImage
                );
                if (StResImg != StatusI.Ok)
                {
                    return StResImg;
                }




                // Runs before the map path lookup; a failure here ends the sample with that
                // status.
                StResImg = ImageWriteReflectanceToDictionary(cImage);
                if (StResImg != StatusI.Ok)
                {
                    return StResImg;
                }

                // When no map path is stored, a TIFF is inserted with the configured palette and
                // csFileName is read again.
                string csFileName = GetIRReflectanceMap();

                if (string.IsNullOrEmpty(csFileName))
                {
                    StResImg = InserisciIRtif(Settings.Default.g_cInfraProColorPalette);
                    if (StResImg != StatusI.Ok)
                    {
                        return StResImg;
                    }
                    csFileName = GetIRReflectanceMap();
                }



                // The path is still empty after the insert attempt, so the user is told and the
                // sample ends with Error.
                if (string.IsNullOrEmpty(csFileName))
                {
                    MessageBox.Show("Image not found");

                    return StatusI.Error;
                }

                // m_bDataSetOpen and GDalCurDataSetFileName are shared by all sampling methods, so
                // the file is opened only when none is open or a different path is needed.
                // Repeated picks on the same map reuse the open dataset.
                if (m_bDataSetOpen == false || GDalCurDataSetFileName != csFileName)
                {
                    if (m_bDataSetOpen)
                    {
                        // Only one dataset is held at a time, so the previous one is closed before
                        // another is opened.
                        AnGdalNet.AnGdalNet.DataSetClose();
                    }

                    if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                    {
                        LastError = AnGdalNet.AnGdalNet.LastError;
                        return StatusI.Error;
                    }

                    GDalCurDataSetFileName = csFileName;
                    m_bDataSetOpen = true;
                    // Origin acts as a not-loaded marker for the image parameters: resetting it
                    // here makes the block below read them again for the newly opened file.
                    gAnImageParameters.Position = Point3d.Origin;
                }

                Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
                var cCurEditor = cCurDoc.Editor;

                // The document lock covers the parameter read and every drawing and xdata write
                // that follows inside this block.
                using (DocumentLock docLock = cCurDoc.LockDocument())
                {
                    if (gAnImageParameters.Position == Point3d.Origin)
                    {
                        gAnImageParameters.ReadFromDictionary();
                    }
                    // Makes the pick relative to the image parameters' position and shifts Y down
                    // by the image height, e.g. a pick at (105, 210) with Position (100, 200) and
                    // Height 20 gives (5, -10, 0).
                    Point3d cPt = new(
                        cPointPlot.X - gAnImageParameters.Position.X,
                        cPointPlot.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                        0);

                    // Turns the relative point into a column and row of cImage; only on Ok is a
                    // value read and anything drawn.
                    StResImg = gAnImageParameters.GetPixelCoord(cImage, cPt, out int iCol, out int iRow);
                    if (StResImg == StatusI.Ok)
                    {
                        double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);

                        // A sample equal to -10000 is treated as having no value. Since -10000 is
                        // exact as a float, comparing the double against it is exact. The user is
                        // informed and the pick ends without drawing.
                        if (dValue == -10000f)
                        {
                            MessageBox.Show("No Temperature here!");
                            return StatusI.Ok;
                        }


                        // Example: a raw 352 on H20T with a projection index of 1.0 gives 35.2; on
                        // Autel a raw 3000 with index 1.0 gives 3000 * 0.1 - 273.15 = 26.85.
                        double dRet = (Convert.ToDouble(dValue) * dscaleCorrection) * dSignal;
                        if (csCurDrone == "Autel")
                        {
                            dRet = ((dRet * 0.1) - 273.15);
                        }

                        ObjectId cLayerId;

                        // Makes sure the ANP_IR_TEMP layer exists before the circle and text are
                        // placed on it.
                        AnpLayerMng.Create("ANP_IR_TEMP", out cLayerId);

                        // The panel rectangle under the point receives the hot spot xdata; without
                        // one the pick ends with Error and a message naming the current zone.
                        StatusI StResArRe = cCurRectarray.GetRectangle(cPointPlot, out ObjectId cId);
                        if (StResArRe != StatusI.Ok)
                        {
                            MessageBox.Show("Panel not found in Zone:" + cCurRectarray.CurZone);
                            return StatusI.Error;

                        }


                        // Radius for the hot spot circle: 0.03 by default, or one sixth of the
                        // configured text height when that is positive, e.g. a height of 0.6 gives
                        // 0.1.
                        double dTagSize = 0.03;
                        if (Settings.Default.g_cInfraProTextHeight > 0)
                        {
                            dTagSize = Convert.ToDouble(Settings.Default.g_cInfraProTextHeight) / 6.0;
                        }
                        // Rounding is followed by "F1" formatting to one decimal, which writes no
                        // group separator, so values such as 1234.5 parse back as numbers and the
                        // decimal mark is kept.
                        string csTemp = Math.Round(dRet, 3).ToString("F1");
                        // Read before any drawing; the same counter value is written to the
                        // circle's xdata further down.
                        int iTagCount = TagHSGet();
                        // Label text, e.g. a temperature of 36.7349 rounds to 36.735, formats as
                        // "36.7" and gives the tag "HS:[36.7]".
                        string csTag = string.Format("HS:[{0}]", csTemp);
                        double dTextSize = (double)Settings.Default.g_cInfraProTextHeight;
                        // The hot spot value must be on the rectangle before
                        // ClassifyIrReflectanceEx runs, because that method reads
                        // AUTO_REFLECTANCE_HOTSPOT back to compute the delta.
                        Program.AnpDocument.Database.SetXData(cId, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT", csTemp);
                        // draw hot spot
                        ObjectId cHotSpotId;
                        DrawPoint(cPointPlot, "ANP_IR_HOTSPOT", out cHotSpotId);

                        string csTInfo;
                        // Classification, the circle, the tag text and their links are made only
                        // when the panel has no stored average yet. A later pick on an already
                        // classified panel only updates its hot spot value and adds a point.
                        if (Program.AnpDocument.Database.GetXData(cId, "INFRAPRO", "AUTO_REFLECTANCE_AVG", out csTInfo) == false)
                        {
                            // if not other report avg exist
                            StResImg = ClassifyIrReflectanceEx(cId, cPointPlot, true);

                            // The xdata written below links the circle to the panel's handle, its
                            // tag number and its text's id, tying these drawing objects together.
                            AcadCircle cCirclePtr = DrawIRCircleErasedEvent(cPointPlot, dTagSize, "ANP_IR_TEMP");
                            GetHandleByObjectId(cId, out long lValHA);
                            Program.AnpDocument.Database.SetXData(cCirclePtr.ObjectID, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_CIRCLE", lValHA.ToString());
                            Program.AnpDocument.Database.SetXData(cCirclePtr.ObjectID, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_TAG", iTagCount.ToString());
                            // draw id of hotspot 
                            AcadText cCurText = DrawText(csTag, cPointPlot, dTextSize, "ANP_IR_TEMP");
                            // write id of text belonging to circle
                            Program.AnpDocument.Database.SetXData(cCirclePtr.ObjectID, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT_TEXT", cCurText.ObjectID.ToString());
                        }
                    }
                }
            }
            catch (System.Exception Err)
            {
                // Any exception from the steps above, including those thrown inside
                // ClassifyIrReflectanceEx, ends here with its message in LastError.
                LastError = Err.Message;
                return StatusI.Error;
            }

            return StatusI.Ok;
        }
        /// <summary>
        /// Sample Temperature of a Selected Point
        /// </summary>
        /// <param name="dTemp">Out Temperature</param>
        /// <param name="bDraw">If set true draw circle temperature marker</param>
        public static AnpCommon.Status SampleIrReflectanceEx(out double dTemp, bool bDraw, out Point3d cPointPlot)
        {
            // Out values are set first so every return path, the catch included, leaves them
            // defined: no point and a temperature of 0 unless a sample succeeds.
            cPointPlot = default;
            dTemp = 0;

            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            try
            {
                // Unlike the zone-based overload, this one uses no rectangle array; it only
                // measures and, on request, draws.
                int status = SelectPoint(out cPointPlot, "\n Select a point to measure:");

                if (status != 0)
                {
                    LastError = "Error on select a point";
                    return StatusI.Error;
                }



                string csCurDrone = Settings.Default.g_csDJI_CAM;
                if (csCurDrone == "H20T")
                {
                    dscaleCorrection = 0.1;//h20T Drone
                }


                // The correction order matches the other samplers: camera scale, then projection
                // index, then the Autel conversion.
                GetIEC62446ProjectionIndex(out dSignal);

                

                var StResImg = AnpUtil.GetImageFromPoint
                (
                  cPointPlot,
                  out RasterImage cImage
                );
                if (StResImg != StatusI.Ok)
                {
                    LastError = "Error on get image from point";
                    return StResImg;
                }




                StResImg = ImageWriteReflectanceToDictionary(cImage);
                if (StResImg != StatusI.Ok)
                {
                    LastError = "Error on image write reflectance to dictionary";
                    return StResImg;
                }

                string csFileName = GetIRReflectanceMap();

                if (string.IsNullOrEmpty(csFileName))
                {
                    // As in the overload above, csFileName is read again after the TIFF is
                    // inserted.
                    StResImg = InserisciIRtif(Settings.Default.g_cInfraProColorPalette);
                    if (StResImg != StatusI.Ok)
                    {
                        return StResImg;
                    }
                    csFileName = GetIRReflectanceMap();
                }



                if (string.IsNullOrEmpty(csFileName))
                {
                    LastError = "Image not found";

                    return StatusI.Error;
                }

                // Shares the open-dataset cache with the other samplers, so a measure taken on the
                // same file as an earlier sample reuses the open dataset.
                if (m_bDataSetOpen == false || GDalCurDataSetFileName != csFileName)
                {
                    if (m_bDataSetOpen)
                    {
                        AnGdalNet.AnGdalNet.DataSetClose();
                    }

                    if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                    {
                        LastError = AnGdalNet.AnGdalNet.LastError;
                        return StatusI.Error;
                    }

                    GDalCurDataSetFileName = csFileName;
                    m_bDataSetOpen = true;
                    gAnImageParameters.Position = Point3d.Origin;
                }

                Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
                Ed.Editor editor = cCurDoc.Editor;

                using (DocumentLock docLock = cCurDoc.LockDocument())
                {
                    // LOAD IF IS NECESSARY
                    if (gAnImageParameters.Position == Point3d.Origin)
                    {
                        // Here a failed parameter read stops the sample with Error, and the call
                        // name goes to LastError.
                        if (gAnImageParameters.ReadFromDictionary() == false)
                        {
                            LastError = "gAnImageParameters.ReadFromDictionary()";

                            return StatusI.Error;
                        }
                    }
                    Point3d cPt = new(
                        cPointPlot.X - gAnImageParameters.Position.X,
                        cPointPlot.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                        0);

                    StResImg = gAnImageParameters.GetPixelCoord(cImage, cPt, out int iCol, out int iRow);
                    if (StResImg == StatusI.Ok)
                    {
                        double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);

                        // For a no-data pixel the message goes to LastError rather than to a
                        // dialog, and dTemp remains 0.
                        if (dValue == -10000f)
                        {
                            LastError = "No Temperature here!";
                            return StatusI.Ok;
                        }


                        double dRet = (Convert.ToDouble(dValue) * dscaleCorrection) * dSignal;
                        if (csCurDrone == "Autel")
                        {
                            dRet = ((dRet * 0.1) - 273.15);
                        }

                        // dTemp holds the converted value from here on, whether or not drawing is
                        // requested or succeeds.
                        dTemp = dRet;

                        if (bDraw)
                        {
                            // Markers go on their own layer; failure to create it returns Error,
                            // although dTemp already holds the value.
                            string csLayName = "ANP_IR_TEMP_MEASURE";
                            ObjectId cLayerId;
                            if (!AnpLayerMng.Create(csLayName, out cLayerId))
                            {
                                LastError = "Error on Create Layer " + csLayName;
                                return StatusI.Error;
                            }

                            // The text height sets both sizes: the circle radius is half of it and
                            // the label uses it directly. A non-positive setting is replaced by
                            // 0.1, giving a 0.05 radius.
                            double dRefTxtH = Convert.ToDouble(Settings.Default.g_cInfraProTextHeight);
                            if (dRefTxtH <= 0)
                            {
                                dRefTxtH = 0.1;
                            }
                            DrawCircle(cPointPlot, dRefTxtH / 2.0, csLayName);
                            // One-decimal label, e.g. 41.2345 rounds to 41.235 and formats as
                            // "41.2".
                            string csTempToString = Math
                              .Round(dRet, 3)
                              .ToString
                              (
                                 "F1"
                              );
                            DrawText(csTempToString, cPointPlot, dRefTxtH, csLayName);

                            ObjectId cidLayer;
                            // When the ANP_IR_MEASURE layer can be created, it is tied to the
                            // INFRAPRO_IR_MEASURE model. Either a new model is created with it and
                            // the palette's model tree is rebuilt, or the layer is added to the
                            // existing model.
                            if (AnpLayerMng.Create
                            (
                              "ANP_IR_MEASURE", 5, out cidLayer
                            ))
                            {
                                if (AnpModelMng.ExistModel("INFRAPRO_IR_MEASURE") == false)
                                {
                                    AnpModelMng.CreateModel("INFRAPRO_IR_MEASURE", "ANP_IR_MEASURE");
                                    Program.MainPalette.InitializeModelsNode();
                                }
                                else
                                {
                                    AnpModel cModel;
                                    AnpModelMng.GetModelByName("INFRAPRO_IR_MEASURE", out cModel);
                                    AnpModelMng.AddLayerToModel("ANP_IR_MEASURE", cModel);
                                }
                            }
                            ObjectId cHotSpotId;
                            // A point is added on ANP_IR_MEASURE at the pick, separate from the
                            // circle and text on ANP_IR_TEMP_MEASURE.
                            DrawPoint(cPointPlot, "ANP_IR_MEASURE", out cHotSpotId);
                        }


                        return StatusI.Ok;
                    }
                    LastError = "Error on GetPixelCoord";
                    return StatusI.Ok;
                }
            }
            catch (System.Exception err)
            {
                LastError = err.Message;
                return StatusI.Error;
            }
        }
        /// <summary>
        /// Process of Detection 
        /// </summary>
        public static AnpCommon.Status SampleIrReflectancePoint(Point3d cPointPlot, out double dTemp)
        {
            // Takes the point from the caller instead of prompting, and shows no dialog itself:
            // problems go to LastError or to the returned status.
            dTemp = 0;

            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            try
            {

                var StResImg = AnpUtil.GetImageFromPoint
                (
                  cPointPlot,
                  out RasterImage cImage
                );
                if (StResImg != StatusI.Ok)
                {
                    return StResImg;
                }




                StResImg = ImageWriteReflectanceToDictionary(cImage);
                if (StResImg != StatusI.Ok)
                {
                    return StResImg;
                }

                string csCurDrone = Settings.Default.g_csDJI_CAM;
                if (csCurDrone == "H20T")
                {
                    dscaleCorrection = 0.1;//h20T Drone
                }


                GetIEC62446ProjectionIndex(out dSignal);

                string csFileName = GetIRReflectanceMap();

                if (string.IsNullOrEmpty(csFileName))
                {
                    StResImg = InserisciIRtif(Settings.Default.g_cInfraProColorPalette);
                    if (StResImg != StatusI.Ok)
                    {
                        return StResImg;
                    }
                    csFileName = GetIRReflectanceMap();
                }



                if (string.IsNullOrEmpty(csFileName))
                {
                    LastError = "Image not found";

                    return StatusI.Error;
                }

                if (m_bDataSetOpen == false || GDalCurDataSetFileName != csFileName)
                {
                    if (m_bDataSetOpen)
                    {
                        AnGdalNet.AnGdalNet.DataSetClose();
                    }

                    if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                    {
                        LastError = AnGdalNet.AnGdalNet.LastError;
                        return StatusI.Error;
                    }

                    GDalCurDataSetFileName = csFileName;
                    m_bDataSetOpen = true;
                    gAnImageParameters.Position = Point3d.Origin;
                }

                Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
                Ed.Editor editor = cCurDoc.Editor;

                using (DocumentLock docLock = cCurDoc.LockDocument())
                {
                    if (gAnImageParameters.Position == Point3d.Origin)
                    {
                        gAnImageParameters.ReadFromDictionary();
                    }
                    Point3d cPt = new(
                        cPointPlot.X - cImage.Position.X,
                        cPointPlot.Y - cImage.Position.Y - gAnImageParameters.Height,
                        0);

                    StResImg = gAnImageParameters.GetPixelCoord(cImage, cPt, out int iCol, out int iRow);
                    if (StResImg == StatusI.Ok)
                    {
                        double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);

                        // A no-data pixel here returns Error with dTemp left at 0, which lets a
                        // caller tell it apart from a real reading of 0.
                        if (dValue == -10000f)
                        {
                            LastError = "No Temperature here!";
                            return StatusI.Error;
                        }


                        double dRet = (Convert.ToDouble(dValue) * dscaleCorrection) * dSignal;

                        if (csCurDrone == "Autel")
                        {
                            dRet = ((dRet * 0.1) - 273.15);
                        }

                        // Set only on success; every other path leaves the 0 assigned at the
                        // start.
                        dTemp = dRet;

                        return StatusI.Ok;
                    }
                }
            }
            catch (System.Exception err)
            {
                LastError = err.Message;
                return StatusI.Error;
            }

            // Reached when GetPixelCoord fails: Error is returned with dTemp still 0.
            LastError = "Error on GetPixelCoord";
            return StatusI.Error;
        }

        /// <summary>
        /// Samples the raster under a given point much like SampleIrReflectancePoint. It falls back
        /// to the path stored in the image's DSM_IMAGE_PATH xdata and loads parameters through
        /// ReadDSMFromDictionary. No projection index is read, so dSignal stays 1.0.
        /// </summary>
        public static AnpCommon.Status SampleIrDSMPoint(Point3d cPointPlot, out double dTemp)
        {
            dTemp = 0;

            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            // The camera setting is read before the try here; the H20T scale and the Autel
            // conversion still apply to these values.
            string csCurDrone = Settings.Default.g_csDJI_CAM;
            if (csCurDrone == "H20T")
            {
                dscaleCorrection = 0.1;//h20T Drone
            }

            try
            {

                var StResImg = AnpUtil.GetImageFromPoint
                (
                  cPointPlot,
                  out RasterImage cImage
                );
                if (StResImg != StatusI.Ok)
                {
                    return StResImg;
                }

                // A recorded reflectance map takes precedence over the DSM path. The image's xdata
                // is consulted only when the map path is empty, and a missing entry ends with
                // Error.
                string csFileName = GetIRReflectanceMap();
                if (string.IsNullOrEmpty(csFileName))
                {
                    if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_PATH", out csFileName)) 
                    {
                        LastError = "Image not found";

                        return StatusI.Error;
                    }
                    
                }

                

                if (m_bDataSetOpen == false || GDalCurDataSetFileName != csFileName)
                {
                    if (m_bDataSetOpen)
                    {
                        AnGdalNet.AnGdalNet.DataSetClose();
                    }

                    if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                    {
                        LastError = AnGdalNet.AnGdalNet.LastError;
                        return StatusI.Error;
                    }

                    GDalCurDataSetFileName = csFileName;
                    m_bDataSetOpen = true;
                    gAnImageParameters.Position = Point3d.Origin;
                }

                Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
                Ed.Editor editor = cCurDoc.Editor;

                using (DocumentLock docLock = cCurDoc.LockDocument())
                {
                    if (gAnImageParameters.Position == Point3d.Origin)
                    {
                        // Parameters are read for this specific image, unlike the parameterless
                        // read used by the reflectance samplers.
                        gAnImageParameters.ReadDSMFromDictionary(cImage);
                    }
                    Point3d cPt = new(
                        cPointPlot.X - gAnImageParameters.Position.X,
                        cPointPlot.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                        0);

                    StResImg = gAnImageParameters.GetPixelCoord(cImage, cPt, out int iCol, out int iRow);
                    if (StResImg == StatusI.Ok)
                    {
                        double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);

                        // A no-data pixel returns Error with dTemp still 0.
                        if (dValue == -10000f)
                        {
                            LastError = "No Temperature here!";
                            return StatusI.Error;
                        }


                        double dRet = (Convert.ToDouble(dValue) * dscaleCorrection) * dSignal;
                        if (csCurDrone == "Autel")
                        {
                            dRet = ((dRet * 0.1) - 273.15);
                        }
                        dTemp = dRet;

                        return StatusI.Ok;
                    }
                }
            }
            catch (System.Exception err)
            {
                LastError = err.Message;
                return StatusI.Error;
            }

            return StatusI.Ok;
        }

        /// <summary>
        /// Variant for a caller that already holds the image. It does no lookup under the point,
        /// reads no reflectance map and takes no document lock; the file path comes only from the
        /// image's DSM_IMAGE_PATH xdata.
        /// </summary>
        public static AnpCommon.Status SampleIrDSMPoint(RasterImage cImage, Point3d cPointPlot, out double dTemp)
        {
            dTemp = 0;

            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            string csCurDrone = Settings.Default.g_csDJI_CAM;
            if (csCurDrone == "H20T")
            {
                dscaleCorrection = 0.1;//h20T Drone
            }

            try
            {
                // A null image or missing DSM path xdata returns InvalidInput, while an empty
                // stored path returns Error with a message.
                if (cImage == null) return StatusI.InvalidInput;


                if (!Program.AnpDocument.Database.GetXData(cImage.ObjectId, "DSM", "DSM_IMAGE_PATH", out string csFileName)) return StatusI.InvalidInput;

                if (string.IsNullOrEmpty(csFileName))
                {
                    LastError = "Image not found";

                    return StatusI.Error;
                }

                if (m_bDataSetOpen == false || GDalCurDataSetFileName != csFileName)
                {
                    if (m_bDataSetOpen)
                    {
                        AnGdalNet.AnGdalNet.DataSetClose();
                    }

                    if (AnGdalNet.AnGdalNet.DataSetOpen(csFileName, AnGdalNet.GBand.One) != AnGdalNet.Status.Ok)
                    {
                        LastError = AnGdalNet.AnGdalNet.LastError;
                        return StatusI.Error;
                    }

                    GDalCurDataSetFileName = csFileName;
                    m_bDataSetOpen = true;
                    gAnImageParameters.Position = Point3d.Origin;
                }

                // LOAD IF IS NECESSARY
                if (gAnImageParameters.Position == Point3d.Origin)
                {
                    // Reloads the parameters only when a dataset switch has reset Position to the
                    // origin; on repeated calls for the same file the values already held are
                    // reused.
                    gAnImageParameters.ReadDSMFromDictionary(cImage);
                }
                Point3d cPt = new(
                    cPointPlot.X - gAnImageParameters.Position.X,
                    cPointPlot.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                    0);

                var StResImg = gAnImageParameters.GetPixelCoord(cImage, cPt, out int iCol, out int iRow);
                if (StResImg == StatusI.Ok)
                {
                    double dValue = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);

                    if (dValue == -10000f)
                    {
                        LastError = "No Temperature here!";
                        return StatusI.Error;
                    }


                    // Same conversion as the other samplers with the projection index fixed at
                    // 1.0, e.g. a raw 352 on H20T gives 35.2.
                    double dRet = (Convert.ToDouble(dValue) * dscaleCorrection) * dSignal;
                    if (csCurDrone == "Autel")
                    {
                        dRet = ((dRet * 0.1) - 273.15);
                    }

                    dTemp = dRet;

                    return StatusI.Ok;
                }
            }
            catch (System.Exception err)
            {
                LastError = err.Message;
                return StatusI.Error;
            }

            return StatusI.Ok;
        }

        /// <summary>
        /// Classify a Temperature Reflectance
        /// </summary>
        public static AnpCommon.Status ClassifyIrReflectance()
        {
            // Lets the user drag a rectangle, samples a grid inside it and records the average,
            // delta and class in the drawing dictionary. It opens no dataset itself, so it reads
            // whatever dataset and gAnImageParameters an earlier sampling call left loaded.
            Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
            Ed.Editor editor = cCurDoc.Editor;
            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            using (DocumentLock docLock = cCurDoc.LockDocument())
            {
                // TEST RECTANGLE
                if (ZenriTra.JigClasses.AnJigRectangle.JiggerRectangleDraw_Method() == false)
                {
                    // Jig and grid failures are thrown rather than returned; nothing in this
                    // method catches them, so they reach the caller.
                    throw new System.Exception("Error on drawing Area");
                }
                Point3dCollection cCol = new Point3dCollection();
                // Grid points are built over the dragged rectangle with both step arguments at
                // 0.1; an empty result returns InvalidInput.
                if (ZenriTra.JigClasses.AnJigRectangle.GridCalculate(0.1, 0.1, out cCol) != StatusI.Ok)
                {
                    throw new System.Exception("Error on Area calculate");
                }


                if (cCol == null || cCol.Count <= 0)
                {
                    return StatusI.InvalidInput;
                }

                string csCurDrone = Settings.Default.g_csDJI_CAM;
                if (csCurDrone == "H20T")
                {
                    dscaleCorrection = 0.1;//h20T Drone
                }


                GetIEC62446ProjectionIndex(out dSignal);

                // Running statistics count only pixels whose value is not the -10000 marker. Min
                // and max start from the first such value rather than from 0, so sets that are all
                // negative or all positive are tracked from real samples.
                float fVal = 0.0f;
                double dAvg = 0.0;
                double dMax = 0.0;
                double dMin = 0.0;
                double dTotal = 0.0;
                double dCurVal = 0.0;
                int iCount = 0;

                foreach (Point3d cCurPoint in cCol)
                {
                    Point3d cPt = new(
                        cCurPoint.X - gAnImageParameters.Position.X,
                        cCurPoint.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                        0);

                    // The image-free GetPixelCoord overload is used, so the pixel mapping comes
                    // entirely from gAnImageParameters.
                    var StResImg = gAnImageParameters.GetPixelCoord(cPt, out int iCol, out int iRow);
                    if (StResImg == StatusI.Ok)
                    {
                        fVal = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);
                        if (fVal != -10000f)
                        {
                            iCount++;
                            dCurVal = (Convert.ToDouble(fVal) * dscaleCorrection) * dSignal;
                            if (csCurDrone == "Autel")
                            {
                                dCurVal = ((dCurVal * 0.1) - 273.15);
                            }
                            if (iCount == 1)
                            {
                                dMax = dCurVal;
                                dMin = dCurVal;
                            }
                            else
                            {
                                if (dCurVal > dMax) { dMax = dCurVal; }
                                if (dCurVal < dMin) { dMin = dCurVal; }
                            }
                            dTotal += dCurVal;
                        }
                    }
                }
                // Mean of the valid samples, e.g. values 30.0, 31.0 and 32.0 give 93.0 / 3 = 31.0.
                dAvg = dTotal / iCount;

                string csTemp = Math.Round(dAvg, 3).ToString("F1");
                WriteToDbDictionary("CUR_REFLECTANCE_AVG", csTemp);
                string csTInfo = string.Empty;
                // The delta compares the mean with the value stored under
                // CUR_REFLECTANCE_TEMPERATURE, e.g. 45.2 against 31.0 gives 14.2. If that entry is
                // empty or unparsable, TryParse leaves dVal at 0 and the delta is the mean's
                // absolute value.
                ReadFromDbDictionary("CUR_REFLECTANCE_TEMPERATURE", ref csTInfo);
                double dVal = 0;
                double.TryParse(csTInfo, out dVal);
                double dVal2 = Math.Abs(dVal - dAvg);
                string csDelta = Math.Round(dVal2, 3).ToString("F1");
                WriteToDbDictionary("CUR_REFLECTANCE_DELTA", csDelta);
                string csTemperature = string.Empty;
                int nClass = -1;
                string csMsg = string.Empty;
                // The class text is stored only when ClassifyByDeltaTemp accepts the delta;
                // otherwise no CUR_REFLECTANCE_CLASS write happens in this call.
                if (ClassifyByDeltaTemp(dVal2, ref csTemperature, ref nClass, ref csMsg) == true)
                {
                    WriteToDbDictionary("CUR_REFLECTANCE_CLASS", csMsg);
                }
                // DRAW THE RECTANGLE ON ZONE
                Point3dCollection cColVertex = ZenriTra.JigClasses.AnJigRectangle.Vertexes();
                // The jig's vertices are copied into a list for DrawPolyline3D, which outlines the
                // sampled area.
                List<Point3d> vLst = new List<Point3d>();
                foreach (Point3d CurItem in cColVertex)
                    vLst.Add(CurItem);
                String csLayerName;
                csLayerName = "ANP_IR_TEMP_MID";
                ObjectId cLayerId;
                Color cColor = Color.FromColor(System.Drawing.Color.Yellow);
                // Ensures the yellow ANP_IR_TEMP_MID layer exists for the outline and the average
                // text.
                AnpLayerMng.Create(csLayerName, true, cColor, false, out cLayerId);
                var cCurPol = DrawPolyline3D(vLst, csLayerName, false, true);
                // The object ids of the outline and of the text are saved as strings under fixed
                // dictionary keys.
                WriteToDbDictionary("CUR_REFLECTANCE_RECTANGLE_ID", cCurPol.ObjectID.ToString());
                // The average label sits 0.2 to the right of and 0.1 above the first vertex, at
                // that vertex's Z.
                Point3d cPointTxt = new(cColVertex[0].X + 0.2, cColVertex[0].Y + 0.1, cColVertex[0].Z);
                double dTextSize = (double)Settings.Default.g_cInfraProTextHeight;
                AcadText cCurText = DrawText(csTemp, cPointTxt, dTextSize, csLayerName);
                WriteToDbDictionary("CUR_REFLECTANCE_AVG_TEXT_ID", cCurText.ObjectID.ToString());
            }
            return StatusI.Ok;


        }
        /// <summary>
        /// Classify a Temperature Reflectance
        /// </summary>
        public static AnpCommon.Status ClassifyIrReflectanceEx
        (
          ObjectId cRectId
        , Point3d cPointPlot
        , bool bRecalc = true
        )
        {
            // Classifies one panel rectangle through its xdata. With bRecalc it samples a grid
            // inside cRectId and stores the mean; otherwise it reuses the stored mean. It then
            // compares the mean with the rectangle's stored hot spot, stores the delta and level,
            // fills the rectangle and draws a label near cPointPlot.
            Document cCurDoc = ApplicationServices.DocumentManager.MdiActiveDocument;
            Ed.Editor editor = cCurDoc.Editor;
            double dscaleCorrection = 1.0;
            double dSignal = 1.0;

            double dAvg = 0.0;
            string csTemp;

            using (DocumentLock docLock = cCurDoc.LockDocument())
            {
                // RECALCOLO
                // Dati cambiati
                if (bRecalc == true)
                {
                    Point3dCollection cCol = new Point3dCollection();
                    // As in ClassifyIrReflectance, sampling reads whichever dataset is open; when
                    // called from SampleIrReflectanceEx, that is the map just opened for the pick.
                    if (GridCalculate(cRectId, 0.1, 0.1, out cCol) != StatusI.Ok)
                    {
                        throw new System.Exception("Error on Area calculate");
                    }


                    if (cCol == null || cCol.Count <= 0)
                    {
                        return StatusI.InvalidInput;
                    }

                    string csCurDrone = Settings.Default.g_csDJI_CAM;
                    if (csCurDrone == "H20T")
                    {
                        dscaleCorrection = 0.1;//h20T Drone
                    }


                    GetIEC62446ProjectionIndex(out dSignal);

                    float fVal = 0.0f;
                    double dMax = 0.0;
                    double dMin = 0.0;
                    double dTotal = 0.0;
                    double dCurVal = 0.0;
                    int iCount = 0;

                    foreach (Point3d cCurPoint in cCol)
                    {
                        Point3d cPt = new(
                            cCurPoint.X - gAnImageParameters.Position.X,
                            cCurPoint.Y - gAnImageParameters.Position.Y - gAnImageParameters.Height,
                            0);

                        var StResImg = gAnImageParameters.GetPixelCoord(cPt, out int iCol, out int iRow);
                        if (StResImg == StatusI.Ok)
                        {
                            fVal = AnGdalNet.AnGdalNet.DataSetGetValue(iCol + 1, iRow + 1);
                            if (fVal != -10000f)
                            {
                                iCount++;
                                dCurVal = (Convert.ToDouble(fVal) * dscaleCorrection) * dSignal;
                                if (csCurDrone == "Autel")
                                {
                                    dCurVal = ((dCurVal * 0.1) - 273.15);
                                }
                                if (iCount == 1)
                                {
                                    dMax = dCurVal;
                                    dMin = dCurVal;
                                }
                                else
                                {
                                    if (dCurVal > dMax) { dMax = dCurVal; }
                                    if (dCurVal < dMin) { dMin = dCurVal; }
                                }
                                dTotal += dCurVal;
                            }
                        }
                    }
                    dAvg = dTotal / iCount;

                    csTemp = Math.Round(dAvg, 3).ToString("F1");

                    // The new mean is stored on the rectangle, which also makes
                    // SampleIrReflectanceEx skip classification on later picks of this panel.
                    Program.AnpDocument.Database.SetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_AVG", csTemp);
                }  
                // CASE: not recomput
                else
                {
                    // Without recalculation the stored mean is required: a missing or unparsable
                    // value throws, and nothing is filled or drawn.
                    if (Program.AnpDocument.Database.GetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_AVG", out csTemp) == true)
                    {
                        if(Double.TryParse(csTemp,out dAvg)==false)
                            throw new System.Exception("\nFailed to process Mean Temp");
                    }
                    else
                        throw new System.Exception("\nFailed to retrieve Mean Temp");
                }


                // HOT SPOT TEMPERATURE
                string csTInfo = string.Empty;
                // Hot spot value written by SampleIrReflectanceEx; if it is absent or unparsable,
                // dVal stays 0. Example: a hot spot of 45.2 and a mean of 31.0 give a delta of
                // 14.2.
                Program.AnpDocument.Database.GetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_HOTSPOT", out csTInfo);
                double dVal = 0;
                double.TryParse(csTInfo, out dVal);

                double dVal2 = Math.Abs(dVal - dAvg);

                // DELTA TEMPERATURE
                string csTemp2 = Math.Round(dVal2, 3).ToString("F1");

                Program.AnpDocument.Database.SetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_DELTA", csTemp2);


                string csTemperature = string.Empty;
                int nClass = -1;
                string csMsg = string.Empty;
                // The level is stored only when ClassifyByDeltaTemp succeeds, but csMsg feeds the
                // fill and the label in both cases.
                if (ClassifyByDeltaTemp(dVal2, ref csTemperature, ref nClass, ref csMsg) == true)
                {
                    Program.AnpDocument.Database.SetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_LEVEL", csMsg);
                }


                String csLayerName;
                csLayerName = "ANP_IR_TEMP_MID";
                ObjectId cLayerId;
                Color cColor = Color.FromColor(System.Drawing.Color.Yellow);
                AnpLayerMng.Create(csLayerName, true, cColor, false, out cLayerId);


                // APPLY FILL TO RECTANGLE
                StatusI StSetFil = ZenriTra.Class.AnpManagement.IrRectArrayMngr.FillRectangle(cRectId, csMsg);
                // The fill depends on the class text; a failed fill returns before the label is
                // drawn.
                if (StSetFil != StatusI.Ok)
                {
                    return StSetFil;
                }



                // Label layout, e.g. "AVG:31.0° D:14.2° A:" followed by the class text.
                string csTempAvg = "AVG:" + csTemp + "°" + " D:" + csTemp2 + "°" + " A:" + csMsg;
                // The label height is two thirds of the configured text height, e.g. 0.6 gives
                // 0.4; it goes on ANP_IR_TEMP_MID with cPointPlot as its reference point.
                StatusI StavgTemp = ZenriTra.Class.AnpManagement.IrRectArrayMngr.DrawAVGTemp
                (
                  cRectId
                , csTempAvg
                , Convert.ToDouble(Settings.Default.g_cInfraProTextHeight) / 1.5, csLayerName
                , cPointPlot
                , out AcadText cCurText
                );
                if (StavgTemp != StatusI.Ok)
                {
                    return StavgTemp;
                }


                // Stores the label's id on the rectangle alongside its average, delta and level
                // entries.
                Program.AnpDocument.Database.SetXData(cRectId, "INFRAPRO", "AUTO_REFLECTANCE_AVG_TEXT", cCurText.ObjectID.ToString());
            }
            return StatusI.Ok;


        }
    }
}
