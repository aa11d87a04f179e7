/*
 * Builds the import record for a map image shown in a browser control, and loads province and
 * municipality lists from text files beside the assembly. ImportWMSImage asks the page script for
 * two coordinates and converts them to Cartesian points to get the distance spanned by the image
 * width. It then saves a JPEG screenshot of the control and writes the size, location, scaled
 * distances and image path into an XML file at a fixed temporary path. GetProvince and GetComuni
 * read semicolon-separated lines, and each puts an empty entry first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Interop;
using Exception = System.Exception;
using Analist.Class.Utilities;

namespace Analist.Class
{
    public class AnpWMSImageMng
    {
        /*******************************************************************************
        * Function: ImportWMSImage
        *
        * Description: import WMS image
        *
        * Parameters: web document, image size and location, control to capture
        * Return Code/Output: N/A
        * 
        * Warning:
        *******************************************************************************/
        public void ImportWMSImage(int numCampioni, bool bImportImage, bool bTriangle, HtmlDocument cWebDocument,
                                   int nWidth, int nHeight, int nLocationX, int nLocationY, IntPtr cWbHandle, Control cWebCtrl,
                                   int nLeft, int nTop, String GoogleKey)
        {
            // With no document, a message box is shown and nothing is written, so any earlier
            // import file is left as it was.
            if (cWebDocument == (HtmlDocument)null)
            {
                MessageBox.Show("Mappa non trovato!");
                return;
            }
            XmlDocument XmlDoc = new XmlDocument();
            //XML declaration
            XmlDeclaration XmlDeclar = XmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            //GOOGLE IMPORT ELEMENT
            XmlElement XmlElem = XmlDoc.CreateElement("GOOGLEIMPORT");
            //Insert XML declaration before root element
            XmlDoc.InsertBefore(XmlDeclar, XmlDoc.DocumentElement);
            // The declaration was inserted while DocumentElement was still null, so InsertBefore
            // appended it and the root element lands after it.
            XmlDoc.AppendChild(XmlElem);
            //Add attribute
            XmlElem.SetAttribute("import", "OK");

            //get first and second coordinates
            String csLatLonP1 = cWebDocument.InvokeScript("getCoordPixel", new Object[] { 0, 1 }).ToString();//2348
            double lat1;
            double lon1;
            // The script result is expected as "lat|lon"; anything that does not split into
            // exactly two parts leaves both values at 0.
            GetLatLong(csLatLonP1, out lat1, out lon1);
            String csLatLonP2 = cWebDocument.InvokeScript("getCoordPixel", new Object[] { 1, 1 }).ToString();//2348
            double lat2;
            double lon2;
            GetLatLong(csLatLonP2, out lat2, out lon2);

            double dXtemp1 = 0, dXtemp2 = 0;
            double dYTemp1 = 0, dYTemp2 = 0;
            double dZtemp1 = 0, dZtemp2 = 0;

            // Longitude goes before latitude, both in radians, with height 0, so both points lie
            // on the reference surface.
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(lon1), AnUtil.GetRadianti(lat1), 0, out dXtemp1, out dYTemp1, out dZtemp1);
            AnConvertAngle.ConvertWGS84ToCartesiane(AnUtil.GetRadianti(lon2), AnUtil.GetRadianti(lat2), 0, out dXtemp2, out dYTemp2, out dZtemp2);
            // The straight-line (chord) distance between the two Cartesian points, not a distance
            // along the surface.
            double dDist = Math.Sqrt(Math.Pow(dXtemp1 - dXtemp2, 2) + Math.Pow(dYTemp1 - dYTemp2, 2) + Math.Pow(dZtemp1 - dZtemp2, 2));
            int iTexW = nWidth;
            int iTexH = nHeight;
            // The ratio is pixels per distance unit. With width 800, height 600 and dDist 400, the
            // ratio is 2, dXDist is 400 and dYDist is 300. So dXDist equals dDist, and dYDist
            // scales it by height/width. If both points coincide, dDist is 0, the ratio is
            // infinite, and both distances become 0.
            double dRatioX = (iTexW / dDist);
            double dYDist = iTexH / dRatioX;
            double dXDist = iTexW / dRatioX;

            XmlElement nodeParent = XmlDoc.CreateElement("IMAGE");
            XmlDoc.DocumentElement.PrependChild(nodeParent);

            // The id from AnCommon numbers the screenshot file, and the same path is stored as the
            // IMAGE node text.
            int iScreenShotNumIncrement = AnCommon.GetImageGoogleId();
            string csImageFilePath = Melbelix.AnCommon.LocalFolderPathGEImage + "\\AN_GOOGLE_EARTH_IMG_" + iScreenShotNumIncrement.ToString() + ".jpg";
            // Captures the whole window behind the control's handle, frame included, through
            // Utilities.CaptureWindow.
            SaveAsJpeg(cWebCtrl, csImageFilePath, nLeft, nTop);

            nodeParent.SetAttribute("import", "OK");
            nodeParent.SetAttribute("nWidth", nWidth.ToString());
            nodeParent.SetAttribute("nHeight", nHeight.ToString());

            nodeParent.SetAttribute("nLocationX", nLocationX.ToString());
            nodeParent.SetAttribute("nLocationY", nLocationY.ToString());

            //x pixel distance
            nodeParent.SetAttribute("dXDist", dXDist.ToString());
            //y pixel distance
            nodeParent.SetAttribute("dYDist", dYDist.ToString());

            XmlText SubsubNodeValue = XmlDoc.CreateTextNode(csImageFilePath);
            nodeParent.AppendChild(SubsubNodeValue);
            string csImportFilePath = Melbelix.AnCommon.FileXmlImportTmpPath;
            // Every import overwrites the same temporary file.
            XmlDoc.Save(csImportFilePath);
        }

        /// <summary>
        /// CaptureWindow copies the window's device context with BitBlt into a bitmap, and Save
        /// encodes that bitmap as JPEG to fileName.
        /// </summary>
        public static void SaveAsJpeg(System.Windows.Forms.Control cControl, string fileName, int nLeft, int nTop)
        {
            Utilities.Utilities.CaptureWindow(cControl.Handle).Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
        }

        /*******************************************************************************
        * Function: GetLatLong
        *
        * Description: Get latitude and longitude
        *
        * Parameters: string che rappresenta latitudine e longitudine
        * Return Code/Output: double latitudine e longitudine
        * 
        * Warning:
        *******************************************************************************/
        private void GetLatLong(String csCoordinate, out double dLatitude, out double dLong)
        {
            dLatitude = 0;
            dLong = 0;
            // "45.1|9.2" yields 45.1 and 9.2; "45.1" or "1|2|3" leave both at 0, and the number
            // parsing is left to AnCommon.ConvertToDouble.
            string[] csSplits = csCoordinate.Split('|');
            if (csSplits.Length != 2)
                return;
            dLatitude = AnCommon.ConvertToDouble(csSplits[0]);
            dLong = AnCommon.ConvertToDouble(csSplits[1]);
        }

        /*******************************************************************************
        * Function: GetProvince
        *
        * Description: Get Province
        *
        * Parameters: out dictionary of provinces
        * Return Code/Output: true : done, false : Error
        * 
        * Warning:
        *******************************************************************************/
        public static bool GetProvince(out Dictionary<String, String> cProvince)
        {
            StreamReader sr = null;
            // The dictionary is assigned before the try, so callers get a non-null dictionary even
            // when false is returned.
            cProvince = new Dictionary<string, string>();
            Dictionary<String, String> cProvTemp = new Dictionary<string, string>();
            try
            {
                // The file is looked up under Resources next to the executing assembly, not the
                // working directory.
                sr = new StreamReader(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources\\province.txt"));

                //---Add empty field---
                cProvince.Add("", "");
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] data = line.Split(';');
                    // Lines without exactly two fields are skipped. A repeated code makes Add
                    // throw, and because sorting happens afterwards, cProvince then holds only the
                    // empty entry.
                    if (data.Length == 2)
                        cProvTemp.Add(data[0], data[1]);
                }

                // Entries are added in key order using the default string comparer, after the
                // empty entry added above.
                foreach (KeyValuePair<string, string> pair in cProvTemp.OrderBy(pair => pair.Key))//2059
                {
                    cProvince.Add(pair.Key, pair.Value);
                }
            }
            catch (Exception ex)
            {
                // A missing file, a read error or a duplicate key all end here, and finally still
                // closes the reader.
                return false;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
            return true;
        }

        /*******************************************************************************
        * Function: GetComuni
        *
        * Description: Select Comuni
        *
        * Parameters: province code (empty for all), out dictionary of comuni
        * Return Code/Output: true : done, false : Error
        * 
        * Warning:
        *******************************************************************************/
        public static bool GetComuni(String csSiglaProv, out Dictionary<String, String> cComuni)
        {
            StreamReader sr = null;
            cComuni = new Dictionary<string, string>();
            try
            {
                // Each line holds province code, key and value, separated by semicolons.
                sr = new StreamReader(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Resources\\comuni.txt"));
                //--- Add empty field ---
                cComuni.Add("", "");
                String line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] data = line.Split(';');
                    // Lines are kept when no province is given or the code matches exactly and
                    // case-sensitively: "MI;X;Y" is added as X→Y for "MI" but skipped for "mi".
                    // Entries stay in file order, and a repeated key throws, returning false with
                    // the entries read so far.
                    if (data.Length == 3)
                        if (string.IsNullOrEmpty(csSiglaProv) || csSiglaProv == data[0])
                            cComuni.Add(data[1], data[2]);
                }
            }
            catch (Exception ex)
            {
                return false;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
            return true;
        }
    }
}
