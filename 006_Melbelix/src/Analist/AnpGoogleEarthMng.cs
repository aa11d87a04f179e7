/*
 * Turns the area shown in an embedded web map into an XML import file. ImportGoogleSurface reads
 * the geographic position of screen locations through the page's getCoordPixel script and parses
 * each reply with GetLatLong. It scales a regular grid of samples into a local planar frame, can
 * save a capture of the control through SaveAsBitmap, and saves the points, image data and option
 * flags to AnCommon.FileXmlImportTmpPath. Two hosts are handled: a CefSharp ChromiumWebBrowser
 * driven through EvaluateScriptAsync, and an HtmlDocument driven through InvokeScript, chosen by
 * the control's exact runtime type. takeSnapshot captures a window region through GDI, and
 * ImportSurfaceFromGoogleEarth samples terrain through the Google Earth COM interface.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using EARTHLib;
using System.ComponentModel;
using USER32c = Melbelix.USER32;
using GDI32c = Analist.GDI32;
using System.Threading;
using System.Drawing;
using System.IO;
using CefSharp;

namespace Analist
{
    internal class AnpGoogleEarthMng
    {
        /*!
        * \brief Method used to Import Google Earth Surface on AutoCAD
        */
        public void ImportGoogleSurface(int numCampioni, bool   bImportImage, bool bTriangle, HtmlDocument cWebDocument, 
                                        int nWidth, int nHeight, int nLocationX, int nLocationY, IntPtr cWbHandle, Control cWebCtrl,
                                        int nLeft, int nTop, string GoogleKey,
                                        bool   bUseUTM = true)
        {
            // The document is built in memory and saved only at the end, so every early return
            // leaves whatever file sits at FileXmlImportTmpPath unchanged.
            XmlDocument xmlDoc = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);

            XmlElement root;
            root = xmlDoc.CreateElement("GOOGLEIMPORT");

            // The declaration is inserted while the document has no root yet, so it comes first
            // and the root appended next follows it.
            xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
            xmlDoc.AppendChild(root);

            root.SetAttribute("import", "OK");

            //Coordinate prelevate sul monitor
            double dX_2 = 0;
            double dX_1 = 0;
            double dY_2 = 0;
            double dY_1 = 0;
            string csRetCoord = string.Empty;

            //Prelevo la coordinata top left
            object[] paramMin = { 0, 1 };
            if (cWebCtrl.GetType() == typeof(CefSharp.WinForms.ChromiumWebBrowser))
            {
                var task = ((CefSharp.WinForms.ChromiumWebBrowser)cWebCtrl).EvaluateScriptAsync("getCoordPixel", paramMin);
                task.Wait();
                CefSharp.JavascriptResponse response = task.Result;
                GetLatLong(response.Result.ToString(), out dX_1, out dY_1);
            }
            else
            {
                // This null check guards only the first InvokeScript; the later HtmlDocument calls
                // run only when this branch was taken, because the control's type cannot change in
                // between.
                if(cWebDocument == null)
                {
                    MessageBox.Show("Google not found Err: GLG001!");
                    return;
                }
                csRetCoord = cWebDocument.InvokeScript("getCoordPixel", paramMin).ToString();
                GetLatLong(csRetCoord, out dX_1, out dY_1);
            }

            object[] paramMax = { 1, 1 };
            if (cWebCtrl.GetType() == typeof(CefSharp.WinForms.ChromiumWebBrowser))
            {
                var task = ((CefSharp.WinForms.ChromiumWebBrowser)cWebCtrl).EvaluateScriptAsync("getCoordPixel", paramMax);
                task.Wait();
                CefSharp.JavascriptResponse response = task.Result;
                GetLatLong(response.Result.ToString(), out dX_2, out dY_2);
            }
            else
            {
                csRetCoord = cWebDocument.InvokeScript("getCoordPixel", paramMax).ToString();
                GetLatLong(csRetCoord, out dX_2, out dY_2);
            }

            //Distanze in km
            double dXDiffVert = 0;
            double dYDiffVert = 0;
            double dZDiffVert = 0;
            double dXDiffOriz = 0;
            double dYDiffOriz = 0;
            double dZDiffOriz = 0;

            // Both points are converted at altitude 0 with the second parsed field first, and the
            // straight chord between the two converted points becomes dDist, the width the view is
            // taken to span.
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dY_1), AnUtil.GetRadianti(dX_1), 0, out dXDiffVert, out dYDiffVert, out dZDiffVert);
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dY_2), AnUtil.GetRadianti(dX_2), 0, out dXDiffOriz, out dYDiffOriz, out dZDiffOriz);


            double dDist = Math.Sqrt(Math.Pow(dXDiffVert - dXDiffOriz, 2) + Math.Pow(dYDiffVert - dYDiffOriz, 2) + Math.Pow(dZDiffVert - dZDiffOriz, 2));

            int nLargAlfa = nWidth;
            int nAlteAlfa = nHeight;
            //Conversione Pixel/Distanza


            double dPixKM = nLargAlfa / dDist;

            // dPixKM is nWidth per unit of dDist, so dLargKM equals dDist and dPixKMA scales
            // nHeight by the same ratio: with nWidth 800, nHeight 600 and dDist 2.0, dPixKM is
            // 400, dLargKM is 2.0 and dPixKMA is 1.5.
            double dPixKMA = nAlteAlfa / dPixKM;

            double dLargKM = nLargAlfa / dPixKM;

            AnpWgsTrasf cWgsTra = new AnpWgsTrasf();

            // A non-zero result from Create ends the import before anything is written; cWgsTra is
            // not consulted again in this method.
            if (cWgsTra.Create(AnUtil.GetRadianti(dX_1), AnUtil.GetRadianti(dY_1), AnUtil.GetRadianti(dX_2), AnUtil.GetRadianti(dY_2), 0, 0, dLargKM, 0, 0, 0)  != 0)
            {
                return;
            }


            int numCampX    = numCampioni;
            int numCampY    = numCampioni;

            double dMounX           = 0;
            double dMounY           = 1;

            double dMaxXMount       = 1;//INVERTITO

            // The grid covers normalised positions 0 to 1 on both axes in numCampioni steps, so
            // (numCampioni + 1) squared samples are taken; for numCampioni 4 both deltas are 0.25
            // and 25 points are read.
            double dDeltaX          = (dMaxXMount - dMounX) / numCampY;
            double dDeltaY          = (dMaxXMount - dMounX) / numCampX;

            double csCurLat, csCurLong;


            double dCurX        = 0;
            double dCurY        = 0;

            // IMAGE is always written: with bImportImage it carries import OK, the control size,
            // location and extents, plus the image path as text; otherwise it carries only import
            // NO.
            XmlElement cXmlImage    = xmlDoc.CreateElement("IMAGE");
            // PrependChild places each new section before the earlier ones, so the final order
            // under GOOGLEIMPORT is UTM, TRIANGLE, POINTS, IMAGE.
            xmlDoc.DocumentElement.PrependChild(cXmlImage);

            if (bImportImage)
            {
                int nImageId        = AnCommon.GetImageGoogleId();
                string  csImageName = AnCommon.LocalFolderPathGEImage + "\\" + "AN_GOOGLE_EARTH_IMG_" + nImageId.ToString() + ".jpg";

                SaveAsBitmap(cWebCtrl, csImageName, nLeft, nTop);


                cXmlImage.SetAttribute("import", "OK");
                cXmlImage.SetAttribute("nWidth", nWidth.ToString());
                cXmlImage.SetAttribute("nHeight", nHeight.ToString());
                cXmlImage.SetAttribute("nLocationX", nLocationX.ToString());
                cXmlImage.SetAttribute("nLocationY", nLocationY.ToString());
                // dXDist and dYDist are dLargKM and dPixKMA, the same extents the sample X and Y
                // values are scaled to, so the image and the points share one frame.
                cXmlImage.SetAttribute("dXDist", dLargKM.ToString());
                cXmlImage.SetAttribute("dYDist", dPixKMA.ToString());

                XmlText cTextNode = xmlDoc.CreateTextNode(csImageName);
                cXmlImage.AppendChild(cTextNode);
            }
            else
            {
                cXmlImage.SetAttribute("import", "NO");
            }

            XmlElement  cXmlPoints = xmlDoc.CreateElement("POINTS");
            xmlDoc.DocumentElement.PrependChild(cXmlPoints);

            List<AnPoint> cListPoint = new List<AnPoint>();

            List<double> cListPixX = new List<double>();
            List<double> cListPixY = new List<double>();

            // Rows run from i = numCampX down to 0, so dCurY rises from 0 to 1, and within each
            // row dCurX steps from 0 to 1.
            for (int i = numCampX; i >= 0; i--)
            {
                dCurY = dMounY - (i * dDeltaY);
                for (int j = 0; j <= numCampY; j++)
                {
                    dCurX = dMounX + (j * dDeltaX);
                    object[] param = { dCurX, dCurY };

                    if (cWebCtrl.GetType() == typeof(CefSharp.WinForms.ChromiumWebBrowser))
                    {
                        var task = ((CefSharp.WinForms.ChromiumWebBrowser)cWebCtrl).EvaluateScriptAsync("getCoordPixel", param);
                        task.Wait();
                        CefSharp.JavascriptResponse response = task.Result;
                        csRetCoord = response.Result.ToString();
                    }
                    else
                    {
                        csRetCoord = cWebDocument.InvokeScript("getCoordPixel", param).ToString();
                    }
                    // The first field of each reply ends up in the point's Latitude and the second
                    // in its Longitude.
                    GetLatLong(csRetCoord, out csCurLong, out csCurLat);

                    // DoEvents processes pending window messages between script calls so the host
                    // window keeps responding during a long sampling run.
                    Application.DoEvents();

                    double dX = 0;
                    double dY = 0;
                    // X grows with dCurX across dLargKM, and Y is flipped so that dCurY 0 maps to
                    // dPixKMA and dCurY 1 maps to 0; with the numbers above, the sample at (0.25,
                    // 0.25) lands at X 0.5, Y 1.125.
                    dX = dLargKM * dCurX;
                    dY = dPixKMA - (dPixKMA * dCurY);

                    cListPixX.Add(dX);
                    cListPixY.Add(dY);
                    AnPoint cPointTemp = new AnPoint();
                    cListPoint.Add(cPointTemp);
                    cPointTemp.X = dX;
                    cPointTemp.Y = dY;
                    cPointTemp.Latitude = csCurLong;
                    cPointTemp.Longitude = csCurLat;

                    // Corner tags follow that flip: TL is the first sample, at dCurY 0 and so at
                    // the highest Y, while BL and BR sit in the last row at Y 0; the TR test
                    // compares i with numCampY, which equals numCampX since both come from
                    // numCampioni.
                    if (i == numCampX && j == 0)
                    {
                        cPointTemp.Commento = "TL";
                    }
                    else if (i == numCampY && j == numCampY)
                    {
                        cPointTemp.Commento = "TR";
                    }
                    else if (i == 0 && j == 0)
                    {
                        cPointTemp.Commento = "BL";
                    }
                    else if (i == 0 && j == numCampY)
                    {
                        cPointTemp.Commento = "BR";
                    }
                }
            }

            // Only the points reachable through cApGeKml.Polyline after Process become POINT
            // elements, list by list and in order; cListPoint is passed in but not written
            // directly, and Rectangle is set only where Commento is non-empty.
            APGEKml cApGeKml = new APGEKml(GoogleKey);
                
            cApGeKml.Process(cListPoint);

            foreach (List<AnPoint> cPoints in cApGeKml.Polyline)
            {
                foreach (AnPoint cPoint in cPoints)
                {
                    XmlElement cXmlPoint = xmlDoc.CreateElement("POINT");
                    cXmlPoints.AppendChild(cXmlPoint);

                    cXmlPoint.SetAttribute("X", cPoint.X.ToString());
                    cXmlPoint.SetAttribute("Y", cPoint.Y.ToString());
                    cXmlPoint.SetAttribute("Z", cPoint.Z.ToString());
                    cXmlPoint.SetAttribute("Latitude", cPoint.Latitude.ToString());
                    cXmlPoint.SetAttribute("Longitude", cPoint.Longitude.ToString());
                    if (!string.IsNullOrEmpty(cPoint.Commento))
                    {
                        cXmlPoint.SetAttribute("Rectangle", cPoint.Commento);
                    }
                }
            }

           
            // TRIANGLE and UTM carry no data, only the bTriangle and bUseUTM choices as OK/NO and
            // TRUE/FALSE attributes.
            XmlElement cXmlTriangle1 = xmlDoc.CreateElement("TRIANGLE");
            xmlDoc.DocumentElement.PrependChild(cXmlTriangle1);
            if (bTriangle)
            {
                cXmlTriangle1.SetAttribute("import", "OK");
            }
            else
            {
                cXmlTriangle1.SetAttribute("import", "NO");
            }

            XmlElement cXmlUTM = xmlDoc.CreateElement("UTM");
            xmlDoc.DocumentElement.PrependChild(cXmlUTM);
            if (bUseUTM)
            {
                cXmlUTM.SetAttribute("use", "TRUE");
            }
            else
            {

                cXmlUTM.SetAttribute("use", "FALSE");
            }
            string  csXML       = AnCommon.FileXmlImportTmpPath;
            xmlDoc.Save(csXML);

            return;
        }

        void bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            return;
        }

        void bgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            return;
        }
        #region PRIVATE METHODS

        /*!
         * \brief Method used for get latitude, longitude and Z from a string
         */
        private void GetLatLongAlt(string csCoordinate, out double dLatitude, out double dLong, out double dAltitude)
        {

            // All three outputs are zeroed first, so a string that does not split on '|' into
            // exactly three fields yields 0, 0, 0; otherwise each field goes through
            // AnCommon.ConvertToDouble in order.
            dLatitude   = 0;
            dLong       = 0;
            dAltitude   = 0;
            string[] aCoord = csCoordinate.Split('|');
            if (aCoord.Length != 3)
            {
                return;
            }

            dLatitude   = AnCommon.ConvertToDouble(aCoord[0]);
            dLong       = AnCommon.ConvertToDouble(aCoord[1]);
            dAltitude   = AnCommon.ConvertToDouble(aCoord[2]);

        }
        /*!
         * \brief Method used for get latitude and longitude from a string
         */
        private void GetLatLong(string csCoordinate, out double dLatitude, out double dLong)
        {

            // A string that does not split into exactly two fields, such as '12.5' or '1|2|3',
            // leaves both outputs at 0; '45.1|9.2' yields its two fields as converted by
            // AnCommon.ConvertToDouble.
            dLatitude   = 0;
            dLong       = 0;
            string[] aCoord = csCoordinate.Split('|');
            if (aCoord.Length != 2)
            {
                return;
            }

            dLatitude   = AnCommon.ConvertToDouble(aCoord[0]);
            dLong       = AnCommon.ConvertToDouble(aCoord[1]);

        }
        public static void SaveAsBitmap(Control cControl, string fileName, int nLeft, int nTop)
        {
            // A ChromiumWebBrowser is captured with Utilities.Snapshot and saved as PNG; any other
            // control has its window captured through its Handle and saved as JPEG.
            if (cControl.GetType() == typeof(CefSharp.WinForms.ChromiumWebBrowser))
            {
                Bitmap bitmap = Analist.Class.Utilities.Utilities.Snapshot(cControl);
                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                return;
            }

            else
            {
                Analist.Class.Utilities.Utilities.CaptureWindow(cControl.Handle).Save
                                    (fileName, System.Drawing.Imaging.ImageFormat.Jpeg);

                return;
            }
        }
        /// <summary>
        /// This function invokes the GDI32.BitBlt by providing the device context in which the bitmap is to be rendered and the bitmap in which it is.
        /// </summary>
        /// <param name="wndHWND">A handle to the window whose client area has to be rendered</param>
        /// <returns>A System.Bitmap object that is the snapshot of the window whose handlerid is supplied. Null in case of an error.</returns>
        public System.Drawing.Bitmap takeSnapshot(IntPtr wndHWND, int x, int y, int width, int height)
        {
            // Copies a width by height block starting at (x, y) of the window's device context
            // into a compatible bitmap held by a memory DC, then wraps it as a managed Bitmap.
            IntPtr hDC = USER32c.GetDC(wndHWND);
            //This creates a compatible device context from the supplied device context.
            IntPtr hMemDC = GDI32c.CreateCompatibleDC(hDC);
            //Actually if you want to do the bit block transfertion, for a source, you have to create the DC with
            //the specific width and height of the screen/device context and then select the destination bitmap into the
            //newly created device context. So, now the destination still has to be created on the same screen/device
            //context from where we need the snapshot. So, before doing this selection operation, we will create the
            //destination device context and select into it the destination bitmap.
            //This creates a compatible destination bitmap from the provided device context in which this bitmap will be
            //rendered. Back to the same issue of compatibility: it has to be compatible from the sourece/s.
            IntPtr hBitmap = GDI32c.CreateCompatibleBitmap(hDC, width, height);
            // If the GDI bitmap cannot be created, the window DC and the memory DC are released
            // before null is returned.
            if (hBitmap == System.IntPtr.Zero)
            {
                USER32c.ReleaseDC(wndHWND, hDC);
                GDI32c.DeleteDC(hMemDC);
                return null;
            }
            //This selects a GDI object into the Device Context produced by GDI32.CreateCompatibleDC. The selection means merely telling the device context that the operations
            //will be done on this object.
            IntPtr hOld = GDI32c.SelectObject(hMemDC, hBitmap);
            GDI32c.BitBlt(hMemDC, 0, 0, width, height, hDC, x, y, GDI32c.SRCCOPY);
            // The previous object is selected back before the memory DC is deleted, and hBitmap is
            // freed only after FromHbitmap has built the managed Bitmap, so each handle obtained
            // here is released on the success path too.
            GDI32c.SelectObject(hMemDC, hOld);
            System.Drawing.Bitmap bmp = System.Drawing.Image.FromHbitmap(hBitmap);
            USER32c.ReleaseDC(wndHWND, hDC);
            GDI32c.DeleteDC(hMemDC);
            GDI32c.DeleteObject(hBitmap);
            return bmp;
        }
        #endregion
        #region OLD
        public void ImportSurfaceFromGoogleEarth(IApplicationGE pGEI, int nCampioni, bool   bImportImage, bool   bTriangle)
        {


            // The current exaggeration is kept in dVerticalExaggeration, and the view is set to
            // 0.001 for the sampling that follows.
            double dVerticalExaggeration = pGEI.ElevationExaggeration;
            
            pGEI.ElevationExaggeration = 0.001; 

            // Spins on the calling thread, with no timeout or pause, until Google Earth reports at
            // least 90 percent streaming progress.
            do { } while (pGEI.StreamingProgressPercentage < 90);

            IntPtr hGEWndRender     = (IntPtr)pGEI.GetRenderHwnd();
            RECT rect               = new RECT();
            rect.top                = rect.left = rect.right = rect.bottom = 0;
            USER32.GetWindowRect(hGEWndRender, ref rect );
            int  nLarghezzaSc       = rect.right - rect.left;
            int  nAltezzaSc         = rect.bottom - rect.top; 

            //Prelevo coordinate monitor
            PointOnTerrainGE hGePoint1      = pGEI.GetPointOnTerrainFromScreenCoords(-1, -1);
            double dLat1                    = hGePoint1.Latitude;
            double dLong1                   = hGePoint1.Longitude;
            double dAlt1                    = hGePoint1.Altitude;

            //Prelevo coordinate monitor
            PointOnTerrainGE hGePoint2      = pGEI.GetPointOnTerrainFromScreenCoords(1, -1);
            double dLat2                    = hGePoint2.Latitude;
            double dLong2                   = hGePoint2.Longitude;
            double dAlt2                    = hGePoint2.Altitude;

            double dXDiffVert   = 0;
            double dYDiffVert   = 0;
            double dZDiffVert   = 0;
            double dXDiffOriz   = 0;
            double dYDiffOriz   = 0;
            double dZDiffOriz   = 0;

            // These conversions use the sampled altitudes and pass longitude before latitude.
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dLong1), AnUtil.GetRadianti(dLat1), dAlt1, out dXDiffVert, out dYDiffVert, out dZDiffVert);
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(dLong2), AnUtil.GetRadianti(dLat2), dAlt2, out dXDiffOriz, out dYDiffOriz, out dZDiffOriz);

            double dDist        = Math.Sqrt(Math.Pow(dXDiffVert - dXDiffOriz, 2) + Math.Pow(dYDiffVert - dYDiffOriz, 2) + Math.Pow(dZDiffVert - dZDiffOriz, 2));
            
            int nLargAlfa   = nLarghezzaSc;
            //Conversione Pixel/Distanza
            
            double dPixKM       = nLargAlfa  / dDist;

            double dLargKM      = nLargAlfa  / dPixKM;

            AnpWgsTrasf cWgsTra     = new AnpWgsTrasf();
            // Create receives latitude before longitude here, together with both altitudes; a
            // non-zero result returns before the screenshot is taken.
            if (0 != cWgsTra.Create(AnUtil.GetRadianti(dLat1), AnUtil.GetRadianti(dLong1), AnUtil.GetRadianti(dLat2), AnUtil.GetRadianti(dLong2), 0, 0, dLargKM, 0, dAlt1, dAlt2))
            {
                return;
            }
            
            int nSideX      = nCampioni;
            int nSideY      = nCampioni;
            double dMinX    = -1;
            double dMinY    = -1;
            double dMaxX    = 1; // INVERTITO

            // With nCampioni 4 both deltas are (1 - (-1)) / 4 = 0.5, so each axis is sampled at
            // -1, -0.5, 0, 0.5 and 1, giving 25 points.
            double  dDeltaX = (dMaxX - dMinX) / nSideY;
            double  dDeltaY = (dMaxX - dMinX) / nSideX;

            //Calcolo Immagine

            int  nImageId       = AnCommon.GetImageGoogleId();
            if (!Directory.Exists(AnCommon.LocalFolderPath + "\\Analist\\GoogleImage"))
            {
                Directory.CreateDirectory(AnCommon.LocalFolderPath + "\\Analist\\GoogleImage");
            }
            pGEI.SaveScreenShot(AnCommon.LocalFolderPath + "\\Analist\\GoogleImage\\AN_GOOGLE_EARTH_IMG_" + nImageId.ToString() + ".jpg", 100);
            Thread.Sleep(1000);

            double dLatCur;
            double dLongCur;
            double dAltCur;
            double dCurX = 0;
            double dCurY = 0;
            for (int i = 0; i <= nSideX; i++)
            {
                dCurY = dMinY + i * dDeltaY;
                for (int j = 0; j <= nSideY; j++)
                {
                    dCurX       = dMinX +j * dDeltaX;

                    PointOnTerrainGE hGePointCur    = pGEI.GetPointOnTerrainFromScreenCoords(dCurX, dCurY);
                    dLatCur                         = hGePointCur.Latitude;
                    dLongCur                        = hGePointCur.Longitude;
                    dAltCur                         = hGePointCur.Altitude;


                    double  dX  = 0;
                    double  dY  = 0;
                    double  dZ  = 0;

                    // Each sampled terrain point is passed, after AnUtil.GetRadianti on latitude
                    // and longitude, to cWgsTra.Wgs2Loc, which fills the local dX, dY and dZ.
                    cWgsTra.Wgs2Loc(AnUtil.GetRadianti(dLatCur), AnUtil.GetRadianti(dLongCur), dAltCur, ref dX, ref dY, ref dZ);         
                }
            }
            
            return;
        }

        #endregion
    }
}
