/*
 * Builds a cut-and-fill report for a terrain volume, together with the triangle data and image
 * behind it. CreateReport writes an XML file of placeholder values, a per-triangle table and image
 * paths, then launches an external executable with that file. CreateReportEx instead copies a Word
 * template and replaces its {{...}} placeholders through OpenXML. Triangle details come from a
 * '<volume>_triangles.dat' file of 'v' vertex lines and 't' triangle lines, parsed by
 * CFTrianglesDetailsTr, which also draws each accepted triangle and its number into the drawing.
 * The area image is made by filtering '<volume>.ps', rendering it to PNG with an external process,
 * and stretching and rotating the bitmap.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Xml;
using static ZenriTra.AnpUtil;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Exception = System.Exception;
using PersistentLayerMng = ZenriTra.AnpLayerMng;
using Process = System.Diagnostics.Process;

namespace ZenriTra.Class.Spianamenti
{
    /// <summary>
    /// The only state is LastError. The Status-returning methods wrap their main work in try blocks
    /// that turn an exception into Status.Error and put its message in LastError.
    /// </summary>
    public static class CPVReportMng
    {
        /// <summary>
        /// Holds the message of the latest failure from any method here. Nothing in this class
        /// clears it on success, and some Error paths (a missing .dat or .ps file) leave it
        /// unchanged, so read it only right after a Status.Error.
        /// </summary>
        public static string LastError;
        /// <summary>
        /// Returns Ok as soon as the external executable has been launched and does not wait for
        /// it, so Ok does not mean the document was produced. Error comes from a missing executable
        /// or any exception, with the reason in LastError.
        /// </summary>
        public static AnpCommon.Status CreateReport(CPVReport cReportData)
        {
            try
            {
                var csWordPath = "";

                // The executable path depends on whether the host is the OEM build of AutoCAD
                // (ANTextWordPath) or full AutoCAD (ANTextWordPathAcad). Nothing else is built if
                // that file is missing.
                if (!Program.AnpDocument.IsAutocadOEMApplication)
                {
                    csWordPath = AnpCommon.ANTextWordPathAcad;
                }
                else
                {
                    csWordPath = AnpCommon.ANTextWordPath;
                }

                //Construisco XML
                if (!File.Exists(csWordPath))
                {
                    LastError = Properties.AnpCustomResource.msgANWordNotFind + " in " + csWordPath;
                    return AnpCommon.Status.Error;
                }

                // Document shape: an ISO-8859-1 declaration, then ANLSXML > DOC. DOC holds the
                // template path in value and pagebreak 0, followed by a params list of NAME
                // placeholders, an optional TABLES block and an images list, appended in that
                // order.
                var xmlDoc = new XmlDocument();
                var newChild = xmlDoc.CreateXmlDeclaration("1.0", "ISO-8859-1", null);
                var root = xmlDoc.CreateElement("ANLSXML");
                // InsertBefore with a null reference node (there is no root yet) makes the
                // declaration the first child, so the root appended next follows it.
                xmlDoc.InsertBefore(newChild, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(root);

                var document = xmlDoc.CreateElement("DOC");
                var strTemplate = AnpCommon.PileVolumeTemplatePath;
                // The light template is chosen when CompletePrinting is false. The same flag
                // decides below whether the triangle table and the Detail totals are written.
                if (!cReportData.CompletePrinting)
                {
                    strTemplate = AnpCommon.PileVolumeTemplatePathLight;
                }

                document.SetAttribute("value", strTemplate);
                document.SetAttribute("pagebreak", "0");
                root.AppendChild(document);

                var orderOfData = xmlDoc.CreateElement("params");
                document.AppendChild(orderOfData);

                // Each NAME element pairs a placeholder key, in its value attribute, with the
                // replacement text as its text node. The header label is upper-cased with the
                // current culture.
                var chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@PileVolumeReport$");
                orderOfData.AppendChild(chield);
                var textnode =
                    xmlDoc.CreateTextNode(Properties.AnpCustomResource.lblPilevolumeReport.ToUpper());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@Description$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(cReportData.Description);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@VolumeName$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(cReportData.Volume.Name.ToString());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@FillVolume$");
                orderOfData.AppendChild(chield);
                // Zero fill is written as an empty string rather than 0. Otherwise the value is
                // rounded to three decimals and formatted with the current culture: 12.34567
                // becomes 12.346, using the culture's decimal separator.
                textnode = xmlDoc.CreateTextNode(cReportData.Volume.Riporto == 0.00 ? "" : Math.Round(cReportData.Volume.Riporto, 3).ToString());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@CutVolume$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(cReportData.Volume.Scavo == 0.00 ? "" : Math.Round(cReportData.Volume.Scavo, 3).ToString());
                chield.AppendChild(textnode);

                // The net balance is fill minus cut and is always written, even when it is zero:
                // fill 120.5 and cut 80.25 give 40.25, while fill 10 and cut 30 give -20.
                double dTotalLavoro = cReportData.Volume.Riporto - cReportData.Volume.Scavo;
                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@TotalVolume$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Math.Round(dTotalLavoro, 3).ToString());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@Area$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Math.Round(cReportData.Volume.Area, 3).ToString());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@FillVolumelbl$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Properties.AnpCustomResource.msgVolumeRiporto2);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@CutVolumelbl$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Properties.AnpCustomResource.msgVolumeScavo2);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@TerrainModelLabel$");
                orderOfData.AppendChild(chield);
                textnode =
                    xmlDoc.CreateTextNode(Properties.AnpCustomResource.lblTerrainModel);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@TerrainModel$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(cReportData.ModelloTerreno);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@TerrainArea$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Math.Round(cReportData.AreaTerreno, 3).ToString());
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@ProjectModelLabel$");
                orderOfData.AppendChild(chield);
                textnode =
                    xmlDoc.CreateTextNode(Properties.AnpCustomResource.lblProjectModel);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@ProjectModel$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(cReportData.ModelloProgetto);
                chield.AppendChild(textnode);

                chield = xmlDoc.CreateElement("NAME");
                chield.SetAttribute("value", "@ProjectArea$");
                orderOfData.AppendChild(chield);
                textnode = xmlDoc.CreateTextNode(Math.Round(cReportData.AreaProgetto, 3).ToString());
                chield.AppendChild(textnode); ;

                // The triangle table is produced only when a details file name is set and
                // CompletePrinting is true. In every other case DOC gets no TABLES element and no
                // Detail placeholders.
                if (!string.IsNullOrEmpty(cReportData.DetailsFileName))
                {
                    var tables = xmlDoc.CreateElement("TABLES");
                    XmlElement? tableRow = null;

                    if (cReportData.CompletePrinting)
                    {
                        // This overload passes CompletePrinting on as the draw flag, and the flag
                        // is true here. Reading the details therefore also resets the volume's _TR
                        // and _TESTI layers through AnpLayerMng and draws the outline and number
                        // of each triangle. The returned Status is not checked, so on failure
                        // cDetails may hold fewer rows or none.
                        CFTrianglesDetails(cReportData, out List<CFTriangleDetailRow> cDetails);

                        tables = xmlDoc.CreateElement("TABLES");
                        tables.SetAttribute("value", "@Tables2$");
                        document.AppendChild(tables);

                        // nRow counts only the rows that pass the height filter, so the written
                        // row numbers stay contiguous from 0 even when triangles are skipped.
                        var nRow = 0;
                        var nRowIteration = 0;

                        double dDislivello = 0;

                        double dVolumeSterro = 0;
                        double dVolumeRiporto = 0;
                        double dEccedenzaRecord = 0;

                        foreach (var cItem in cDetails)
                        {
                            nRowIteration++;

                            dVolumeSterro += Math.Abs(cItem.VolumeSterro);
                            dVolumeRiporto += Math.Abs(cItem.VolumeRiporto);

                            // A triangle is listed only if the absolute difference between its cut
                            // and fill values reaches DislivelloMinimo. With VolumeSterro -0.02,
                            // VolumeRiporto 0 and a minimum of 0.05, the difference is 0.02 and
                            // the row is skipped. Skipped triangles still add to the running sums
                            // above.
                            dDislivello = Math.Abs(cItem.VolumeSterro - cItem.VolumeRiporto);
                            if (dDislivello < cReportData.DislivelloMinimo)
                                continue;

                            // Each table cell is its own TABLEROW element tagged with row and col.
                            // Each accepted triangle emits thirteen cells, col 0 to 12, and col 0
                            // is left empty.
                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "0");
                            textnode = xmlDoc.CreateTextNode("");
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "1");
                            var idTriangolo = cItem.Id.ToString();
                            textnode = xmlDoc.CreateTextNode(idTriangolo);
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "2");
                            // Coordinates, area and mean height use the invariant culture with
                            // exactly three decimals, so 1234.5 becomes 1234.500 with a dot
                            // whatever the user's locale.
                            textnode = xmlDoc.CreateTextNode(cItem.V1.X.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "3");
                            textnode = xmlDoc.CreateTextNode(cItem.V1.Y.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "4");
                            textnode = xmlDoc.CreateTextNode(cItem.V2.X.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "5");
                            textnode = xmlDoc.CreateTextNode(cItem.V2.Y.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "6");
                            textnode = xmlDoc.CreateTextNode(cItem.V3.X.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "7");
                            textnode = xmlDoc.CreateTextNode(cItem.V3.Y.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "8");
                            textnode = xmlDoc.CreateTextNode(cItem.Area.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "9");
                            textnode = xmlDoc.CreateTextNode(cItem.DislivelloMedio.ToString("0.000", CultureInfo.InvariantCulture));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "10");
                            // A cut of exactly zero gives an empty cell. Tiny negative values such
                            // as -0.0002 format as -0.000 and are rewritten to 0.000, so no minus
                            // sign shows on a zero.
                            string strTr_Sterro = cItem.VolumeSterro == 0 ? "" : cItem.VolumeSterro.ToString("0.000", CultureInfo.InvariantCulture);
                            if (
                                strTr_Sterro.Equals("-0.000") ||
                                strTr_Sterro.Equals("-0")
                            )
                                strTr_Sterro = "0.000";
                            textnode = xmlDoc.CreateTextNode(strTr_Sterro);
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "11");
                            string strTr_Riporto = cItem.VolumeRiporto == 0 ? "" : cItem.VolumeRiporto.ToString("0.000", CultureInfo.InvariantCulture);
                            if (
                                strTr_Riporto.Equals("-0.000") ||
                                strTr_Riporto.Equals("-0")
                            )
                                strTr_Riporto = "0.000";
                            textnode = xmlDoc.CreateTextNode(strTr_Riporto);
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            // The per-row excess is fill minus cut: fill 0 and cut -0.4 give 0.4.
                            dEccedenzaRecord = cItem.VolumeRiporto - cItem.VolumeSterro;
                            tableRow = xmlDoc.CreateElement("TABLEROW");
                            tableRow.SetAttribute("row", nRow + "");
                            tableRow.SetAttribute("col", "12");
                            // Unlike the other cells, this one uses N3 with the current culture,
                            // which adds group separators: 1234.5 becomes 1,234.500 under an
                            // English culture.
                            textnode = xmlDoc.CreateTextNode(dEccedenzaRecord.ToString("N3"));
                            tableRow.AppendChild(textnode);
                            tables.AppendChild(tableRow);

                            nRow++;
                        }

                        // The Detail totals come from the report's overall Volume values and
                        // replace the sums accumulated in the loop. The summary therefore matches
                        // the header figures rather than the listed rows.
                        dVolumeRiporto = cReportData.Volume.Riporto;
                        dVolumeSterro = cReportData.Volume.Scavo;
                        var dRiepilogoEccedenza = dVolumeRiporto - dVolumeSterro;

                        chield = xmlDoc.CreateElement("NAME");
                        chield.SetAttribute("value", "@DetailCut$");
                        orderOfData.AppendChild(chield);
                        var csTotaleLavoro = string.Format("{0:N3}", dVolumeSterro);
                        textnode = xmlDoc.CreateTextNode(csTotaleLavoro);
                        chield.AppendChild(textnode);

                        chield = xmlDoc.CreateElement("NAME");
                        chield.SetAttribute("value", "@DetailFill$");
                        orderOfData.AppendChild(chield);
                        var csTotaleRiporto = string.Format("{0:N3}", dVolumeRiporto);
                        textnode = xmlDoc.CreateTextNode(csTotaleRiporto);
                        chield.AppendChild(textnode);

                        chield = xmlDoc.CreateElement("NAME");
                        chield.SetAttribute("value", "@DetailEccedenza$");
                        orderOfData.AppendChild(chield);
                        var csTotaleEccedenza = string.Format("{0:N3}", dRiepilogoEccedenza);
                        textnode = xmlDoc.CreateTextNode(csTotaleEccedenza);
                        chield.AppendChild(textnode);
                    }
                }

                // Images are referenced by file path. The logo and the volume image are always
                // added, even if their paths are empty. The area image is added only when its file
                // exists.
                var images = xmlDoc.CreateElement("images");
                document.AppendChild(images);
                XmlElement image;

                //Immagine Logo
                image = xmlDoc.CreateElement("image");
                image.SetAttribute("value", "@CompanyLogo$");
                image.SetAttribute("scaled", "0");
                textnode = xmlDoc.CreateTextNode(cReportData.Logo);
                image.AppendChild(textnode);
                images.AppendChild(image);

                //Immagine Volume
                image = xmlDoc.CreateElement("image");
                image.SetAttribute("value", "@PileImage$");
                image.SetAttribute("scaled", "0");
                textnode = xmlDoc.CreateTextNode(cReportData.VolumeImage);
                image.AppendChild(textnode);
                images.AppendChild(image);

                //Immagine Area Carico Scarico
                GetFillAndCutReportImage(cReportData, out var csImagePath);
                // GetFillAndCutReportImage leaves the path empty when the .ps file is missing, and
                // its Status is ignored here. This existence check is what keeps a failed render
                // out of the XML.
                if (!string.IsNullOrEmpty(csImagePath) && File.Exists(csImagePath))
                {
                    image = xmlDoc.CreateElement("image");
                    image.SetAttribute("value", "@AreaImage$");
                    image.SetAttribute("scaled", "0");
                    textnode = xmlDoc.CreateTextNode(csImagePath);
                    image.AppendChild(textnode);
                    images.AppendChild(image);
                }

                // The XML goes to values.xml in a fixed subfolder of LocalFolderPath, so each run
                // overwrites the previous file. The folder is created on first use.
                var strXMLFile = $"{AnpCommon.LocalFolderPath}\\BeldaLio\\values.xml";
                var dir = Path.GetDirectoryName(strXMLFile);
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                xmlDoc.Save(strXMLFile);

                // Lets pending Windows Forms messages be processed before the external process is
                // started.
                System.Windows.Forms.Application.DoEvents();
                // The executable receives M and the quoted XML path as arguments. Process.Start
                // returns without waiting for it to finish.
                System.Diagnostics.Process.Start(csWordPath, $"M \"{strXMLFile}\"");

                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Fills a Word template through OpenXML instead of the external executable. The template
        /// is copied to the document folder, and its placeholders are replaced in the copy, which
        /// is saved in place. Returns Ok without opening the result. Any exception, such as a
        /// failed copy, becomes Error with the message in LastError.
        /// </summary>
        public static AnpCommon.Status CreateReportEx(CPVReport cReportData)
        {
            try
            {
                var csDocumentPath = AnpCommon.PileVolumeTemplatePathEx;
                // The output name carries the current day as ddMMyyyy, and File.Copy overwrites,
                // so a second run on the same day replaces the earlier report.
                var strOutputOperation = System.IO.Path.Combine(AnpPromptMng.GetDocPath(false), $"Report_Calcolo_Volumi_{DateTime.Now.ToString("ddMMyyyy")}.docx");
                var dInfo = new CultureInfo("it-IT");

                System.IO.File.Copy(csDocumentPath, strOutputOperation, true);

                var dTotalLavoro = cReportData.Volume.Riporto - cReportData.Volume.Scavo;
                // The wording follows the sign of fill minus cut. A balance of 0 or more selects
                // the fill label, while fill 50 and cut 70 (balance -20) selects the cut label.
                var msgDiff = (dTotalLavoro >= 0)
                    ? Properties.AnpCustomResource.msgVolumeRiporto2
                    : Properties.AnpCustomResource.msgVolumeScavo2;

                List<TriangoloVolume> triangles = new List<TriangoloVolume>();

                using (WordprocessingDocument wordDoc = BrireLix.Docx.DocxEditor.OpenForEditing(strOutputOperation))
                {
                    // Keys must match the placeholder text in the template exactly, braces
                    // included. Dates use the it-IT culture, while the rounded volumes use the
                    // current culture. Blank header fields are replaced with empty strings.
                    Dictionary<string, string> testData = new Dictionary<string, string>
                    {
                        { "{{Opera}}", string.Empty },
                        { "{{Cod_documento}}", "REP-VOL-" + DateTime.Now.ToString("yyyy-MM-dd", dInfo) },
                        { "{{Committente}}", string.Empty },
                        { "{{Impresa}}", string.Empty },
                        { "{{Tecnico}}", string.Empty },
                        { "{{Data}}", DateTime.Now.ToString("dd/MM/yyyy", dInfo) },
                        { "{{Luogo}}", string.Empty },
                        { "{{Tot_sterro}}", cReportData.Volume.Scavo == 0.00 ? "" : Math.Round(cReportData.Volume.Scavo, 3).ToString() },
                        { "{{Tot_riporto}}", cReportData.Volume.Riporto == 0.00 ? "" : Math.Round(cReportData.Volume.Riporto, 3).ToString() },
                        { "{{Tot_eccedenza}}", Math.Round(dTotalLavoro, 3).ToString() },
                        { "{{Prevalenza_di}}", msgDiff },
                        { "{{Num_punti_terreno}}", "2000" },
                        { "{{Num_triangoli_terreno}}", "2001" },
                        { "{{Quota_min_terreno}}", "2002" },
                        { "{{Quota_max_terreno}}", "2003" },
                        { "{{Num_punti_progetto}}", "3000" },
                        { "{{Num_triangoli_progetto}}", "3001" },
                        { "{{Quota_min_progetto}}", "3002" },
                        { "{{Quota_max_progetto}}", "3003" },
                    };

                    // The replacement is applied to the opened copy, and the main part is saved
                    // explicitly before the using block disposes the package.
                    BrireLix.Docx.DocxEditor.ReplaceAllOccurrences(wordDoc, testData);
                    wordDoc.MainDocumentPart!.Document!.Save();
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Adapter used by CreateReport. It takes the volume name and CompletePrinting from the
        /// report, calls CFTrianglesDetailsTr and discards the cut and fill totals. When
        /// CompletePrinting is false, the Tr method returns Ok at once with an empty list.
        /// </summary>
        public static AnpCommon.Status CFTrianglesDetails(CPVReport cReportData, out List<CFTriangleDetailRow> cDetails)
        {
            double dCut = 0;
            double dFill = 0;
            return CFTrianglesDetailsTr(cReportData.Volume.Name, out dCut, out dFill, out cDetails, cReportData.CompletePrinting);
        }

        /// <summary>
        /// Signed volume of the tetrahedron formed by the three points and the origin, that is one
        /// sixth of the determinant with p1, p2 and p3 as rows. The sign follows the winding: for
        /// p1=(1,0,0), p2=(0,1,0), p3=(0,0,1) only v123 is non-zero and the result is 1/6; swapping
        /// p1 and p2 makes v213 the only term and gives -1/6.
        /// </summary>
        public static double SignedVolumeOfTriangle(Point3d p1, Point3d p2, Point3d p3)
        {
            var v321 = p3.X * p2.Y * p1.Z;
            var v231 = p2.X * p3.Y * p1.Z;
            var v312 = p3.X * p1.Y * p2.Z;
            var v132 = p1.X * p3.Y * p2.Z;
            var v213 = p2.X * p1.Y * p3.Z;
            var v123 = p1.X * p2.Y * p3.Z;
            return 1.0 / 6.0 * (-v321 + v231 + v312 - v132 - v213 + v123);
        }

        /// <summary>
        /// Alternative parsing path for the same .dat file. It splits strings, parses numbers with
        /// the current culture, scans a list for each vertex lookup, and opens a separate document
        /// lock and transaction for every triangle it draws. With bDrawNumTriangle false it returns
        /// Ok with an empty list and does not read the file.
        /// </summary>
        public static AnpCommon.Status CFTrianglesDetails(string csVolumeName, out double dCut, out double dFill, out List<CFTriangleDetailRow> cDetails, bool bDrawNumTriangle = false)
        {
            cDetails = new List<CFTriangleDetailRow>();
            dCut = 0;
            dFill = 0;

            // The totals are taken from Fade25DNet first, so they are set even when the file is
            // not read.
            dCut = Fade25DNet.Fade25DNet.CFGetCut();
            dFill = Fade25DNet.Fade25DNet.CFGetFill();

            if (!bDrawNumTriangle)
            {
                return AnpCommon.Status.Ok;
            }

            try
            {
                // The details file is looked up in the drawing's folder as <volume>_triangles.dat.
                // A missing file returns Error without touching LastError.
                var csFile = Path.Combine(AnpPromptMng.GetDwgPath(), csVolumeName + "_triangles.dat");
                if (!File.Exists(csFile))
                {
                    return AnpCommon.Status.Error;
                }

                // The whole file is loaded into memory, and the progress bar is sized by its line
                // count.
                var cLines = File.ReadAllLines(csFile);
                string[] parts;

                var nVertexPreviousIndex = 0;
                double dVertexPreviousZ = 0;
                double dVertexCurrentZ = 0;
                double dVertexMeshZ = 0;
                double dMeshZ = 0;

                var lstVertex = new List<CFVertexDetailRow>();

                int nIndex1 = 0;
                int nIndex2 = 0;
                int nIndex3 = 0;

                CFVertexDetailRow row;

                double dDeltaZ = 0;

                Program.ProgressBarChanged(Properties.AnpCustomResource.m_msgReadEntitiesProgr, true, cLines.Length);

                var nVertexCount = 0;
                var nTriangleCount = 0;

                // matView is applied to every point drawn below. matXRef is fetched but not used
                // in this method.
                Matrix3d matView, matXRef;
                AnpUtil.GetViewPortMatrix(out matView, out matXRef);

                var csTextLayer = csVolumeName.ToUpper() + "_TESTI";
                var csTriangleLayer = csVolumeName.ToUpper() + "_TR";
                if (bDrawNumTriangle)
                {
                    AnpLayerMng.Create(csTextLayer, out ObjectId _);
                    AnpLayerMng.Clear(csTextLayer, true);
                    AnpLayerMng.Create(csTriangleLayer, out ObjectId _);
                    AnpLayerMng.Clear(csTriangleLayer, true);
                }

                // Fields are separated by '|'. The first field is 'v' for a vertex (at least six
                // fields) or 't' for a triangle (at least five). The tag match is case-sensitive
                // here, and any other line is ignored.
                foreach (var csLine in cLines)
                {
                    if (string.IsNullOrEmpty(csLine))
                        continue;

                    parts = csLine.Split('|');
                    if (parts.Length == 0)
                        continue;

                    //Vertici
                    if (parts.Length >= 6 && parts[0] == "v")
                    {
                        nVertexCount++;
                        Program.ProgressBarChanged($"{Properties.AnpCustomResource.m_msgReadEntitiesProgr} {Properties.AnpCustomResource.msgVertex}", false, nVertexCount);

                        // A vertex line with any unparsable field is skipped. The numbers are
                        // parsed with the current culture's separators, unlike
                        // CFTrianglesDetailsTr, and the five values go to CFVertexDetailRow in
                        // file order.
                        if (!Int32.TryParse(
                                parts[1],
                                out nVertexPreviousIndex) ||
                            !Double.TryParse(
                                parts[2],
                                out var dVertexOriginalZ) ||
                            !Double.TryParse(
                                parts[3],
                                out dVertexPreviousZ) ||

                            !Double.TryParse(
                                parts[4],
                                out dVertexCurrentZ) ||
                            !Double.TryParse(
                                parts[5],
                                out dVertexMeshZ)
                        )
                            continue;

                        row = new CFVertexDetailRow(
                            nVertexPreviousIndex,
                            dVertexOriginalZ,
                            dVertexPreviousZ,
                            dVertexCurrentZ,
                            dVertexMeshZ
                            );

                        // Vertices are kept in file order, and the lookups below take the first
                        // entry with a matching index. A vertex must therefore appear before the
                        // triangles that use it, and a repeated index keeps its first occurrence.
                        lstVertex.Add(row);
                    }

                    //Triangoli
                    if (parts.Length >= 5 && parts[0] == "t")
                    {
                        nTriangleCount++;
                        Program.ProgressBarChanged($"{Properties.AnpCustomResource.m_msgReadEntitiesProgr} triangle ", false, nTriangleCount);

                        if (
                            Int32.TryParse(parts[1], out nIndex1) &&
                            Int32.TryParse(parts[2], out nIndex2) &&
                            Int32.TryParse(parts[3], out nIndex3) &&
                            Double.TryParse(parts[4], out dDeltaZ))
                        {
                            // Triangles whose fourth field is zero are dropped from the details
                            // entirely.
                            if (dDeltaZ == 0) continue;

                            //V1
                            var v1 = lstVertex.FirstOrDefault(q => q.Index == nIndex1);
                            // A triangle that refers to a vertex index not yet read is skipped.
                            if (v1 == null) continue;
                            // dVertexPreviousZ is reused here to accumulate the mean of the three
                            // ZAfter - ZBefore differences: differences 0.3, 0.6 and 0.9 give 0.6.
                            // The triangle's points carry these differences as their Z.
                            dVertexPreviousZ = v1.ZAfter - v1.ZBefore;
                            var vP1 = new Point3d(v1.X, v1.Y, v1.ZAfter - v1.ZBefore);

                            //V2
                            var v2 = lstVertex.FirstOrDefault(q => q.Index == nIndex2);
                            if (v2 == null) continue;
                            dVertexPreviousZ += (v2.ZAfter - v2.ZBefore);
                            var vP2 = new Point3d(v2.X, v2.Y, v2.ZAfter - v2.ZBefore);

                            //V3
                            var v3 = lstVertex.FirstOrDefault(q => q.Index == nIndex3);
                            if (v3 == null) continue;
                            dVertexPreviousZ += (v3.ZAfter - v3.ZBefore);
                            dVertexPreviousZ /= 3.00; //Dislivello medio
                            var vP3 = new Point3d(v3.X, v3.Y, v3.ZAfter - v3.ZBefore);

                            var detRow = new CFTriangleDetailRow(dDeltaZ, vP1, vP2, vP3);

                            //Aggiungo numerazione triangoli
                            detRow.Id = nTriangleCount;

                            //Aggiungo dislivello
                            detRow.DislivelloMedio = dVertexPreviousZ;

                            // The volume is the fourth field times the mean difference, divided by
                            // the fixed constant: a field of 2 and a mean of 0.6 give 1.2 /
                            // 2.23606798 ≈ 0.537. A negative result counts as cut; zero or
                            // positive counts as fill. Only the matching property of the row is
                            // set.
                            var dVolume = dDeltaZ * detRow.DislivelloMedio / 2.23606798;
                            if (dVolume < 0)
                            {
                                detRow.VolumeSterro = dVolume;
                                dCut = dCut + dVolume;
                            }
                            else
                            {
                                detRow.VolumeRiporto = dVolume;
                                dFill = dFill + dVolume;
                            }

                            //Test di disegno per associare il triangolo con i calcoli (test)
                            if (bDrawNumTriangle)
                            {
                                // Get the current document and database, and start a transaction
                                var acDoc = Application.DocumentManager.MdiActiveDocument;
                                // Each drawn triangle locks the active document and runs its own
                                // transaction, which is committed after the polyline and the label
                                // are added.
                                var acCurDb = acDoc.Database;

                                // Lock the new document
                                using (var acLckDoc = acDoc.LockDocument())
                                {
                                    using (var acTrans = acCurDb.TransactionManager.StartTransaction())
                                    {
                                        using (var acBlkTbl = (BlockTable)acTrans.GetObject(acDoc.Database.BlockTableId, OpenMode.ForWrite))
                                        {
                                            using (var acBlkTblRec = (BlockTableRecord)acTrans.GetObject(acBlkTbl[BlockTableRecord.ModelSpace], OpenMode.ForWrite))
                                            {
                                                var ctxtPoint = new Point3d(v1.X, v1.Y, 0.0f);
                                                var ctxtTr1 = new Point3d(v2.X, v2.Y, 0.0f);
                                                var ctxtTr2 = new Point3d(v3.X, v3.Y, 0.0f);

                                                // The outline is drawn flat at Z 0 through the view
                                                // matrix. It is then closed by setting Closed on its
                                                // COM polyline interface.
                                                var line = AnpPromptMng.DrawPolyline(
                                                    new List<Point3d>()
                                                    {
                                                        ctxtPoint.TransformBy(matView),
                                                        ctxtTr1.TransformBy(matView),
                                                        ctxtTr2.TransformBy(matView)
                                                    },
                                                    csTriangleLayer,
                                                    false,
                                                    0.0
                                                );
                                                ((Autodesk.AutoCAD.Interop.Common.IAcadPolyline)line).Closed = true;

                                                //Disegno testo
                                                var cBaricentro = GetBaricentro(ctxtPoint.TransformBy(matView), ctxtTr1.TransformBy(matView), ctxtTr2.TransformBy(matView));
                                                // The label point is shifted by 0.30 in X and Y from
                                                // the centroid of the transformed corners, then
                                                // placed as 0.3-high text on the _TESTI layer.
                                                cBaricentro = new Point3d(cBaricentro.X - 0.30, cBaricentro.Y - 0.30, 0);
                                                AnpPromptMng.DrawText($"{nTriangleCount}", cBaricentro.TransformBy(matView), 0.3, csTextLayer);
                                            }
                                        }

                                        acTrans.Commit();
                                    }
                                }
                            }

                            // Only triangles that reach this point are added. Id is the count of
                            // 't' lines seen so far, skipped ones included, so Ids can have gaps.
                            cDetails.Add(detRow);
                        }
                    }
                }

                // The running sums built in the loop are replaced by Fade25DNet's values, so
                // callers always receive those. The error path does the same.
                dCut = Fade25DNet.Fade25DNet.CFGetCut();
                dFill = Fade25DNet.Fade25DNet.CFGetFill();
                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;

                dCut = Fade25DNet.Fade25DNet.CFGetCut();
                dFill = Fade25DNet.Fade25DNet.CFGetFill();
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Streaming reader used by CreateReport. It reads the .dat file line by line, keeps
        /// vertices in a dictionary keyed by index, and parses fields as spans with the invariant
        /// culture. Every accepted triangle is drawn with its number inside one transaction handled
        /// by AnpTransactionMng, and cDetails keeps file order. With bDrawNumTriangle false it
        /// returns Ok and an empty list without opening the file.
        /// </summary>
        public static AnpCommon.Status CFTrianglesDetailsTr(
            string csVolumeName, out double dCut, out double dFill,
            out List<CFTriangleDetailRow> cDetails, bool bDrawNumTriangle = false)
        {
            // The capacities 262144 here and 1 << 20 (1,048,576) below only presize the
            // collections; larger inputs still make them grow.
            cDetails = new List<CFTriangleDetailRow>(262144);
            var ci = CultureInfo.InvariantCulture;
            // Cut and fill are read from Fade25DNet here and again on both exits, so the sums
            // built in the loop never reach the caller.
            dCut = Fade25DNet.Fade25DNet.CFGetCut();
            dFill = Fade25DNet.Fade25DNet.CFGetFill();

            if (!bDrawNumTriangle)
                return AnpCommon.Status.Ok;

            try
            {
                var csFile = System.IO.Path.Combine(AnpPromptMng.GetDwgPath(), csVolumeName + "_triangles.dat");
                // A missing file returns Error before any layer is touched and without setting
                // LastError. Otherwise both the _TESTI and _TR layers are created if needed and
                // passed to AnpLayerMng.Clear once, before any drawing.
                if (!File.Exists(csFile))
                    return AnpCommon.Status.Error;

                // Layer creati UNA SOLA VOLTA qui, non ad ogni iterazione
                AnpLayerMng.Create(csVolumeName.ToUpper() + "_TESTI", out ObjectId _);
                AnpLayerMng.Clear(csVolumeName.ToUpper() + "_TESTI", true);
                AnpLayerMng.Create(csVolumeName.ToUpper() + "_TR", out ObjectId _);
                AnpLayerMng.Clear(csVolumeName.ToUpper() + "_TR", true);

                AnpUtil.GetViewPortMatrix(out Matrix3d matView, out Matrix3d _);

                var dictVertices = new Dictionary<int, CFVertexDetailRow>(1 << 20);

                // Both the stream and the reader use 1 MB buffers. The reader assumes UTF-8 but
                // switches encoding if the file starts with a byte order mark.
                using var fileStream = new FileStream(csFile, FileMode.Open, FileAccess.Read,
                    FileShare.Read, 1024 * 1024);
                using var reader = new StreamReader(fileStream, System.Text.Encoding.UTF8, true,
                    bufferSize: 1024 * 1024);

                // nLine counts every line read, nVertices the stored vertices and nTriangoli the
                // drawn triangles. nVertNextReport starts at 0, so the first vertex reports
                // progress.
                int nLine = 0, nVertices = 0, nTriangoli = 0, nVertNextReport = 0;

                // The transaction started here spans the whole loop. It is stopped after the last
                // line, and RollbackTransaction is called in the catch if anything throws.
                AnpTransactionMng.StartTransaction();

                string? csLine;
                while ((csLine = reader.ReadLine()) != null)
                {
                    nLine++;
                    if (string.IsNullOrEmpty(csLine)) continue;

                    ReadOnlySpan<char> lineSpan = csLine.AsSpan();
                    // The tag is the text before the first '|', or the whole line if there is
                    // none. Only the single letters v/V and t/T are accepted, so a tag such as
                    // 'vx' is ignored.
                    int firstPipe = lineSpan.IndexOf('|');
                    ReadOnlySpan<char> tag = firstPipe >= 0 ? lineSpan[..firstPipe] : lineSpan;

                    bool isVertex = tag.Length == 1 && (tag[0] == 'v' || tag[0] == 'V');
                    bool isTri = tag.Length == 1 && (tag[0] == 't' || tag[0] == 'T');
                    if (!isVertex && !isTri) continue;

                    // ReadOnlySpan<char> non è ammesso come target in un tuple literal (C# rule),
                    // quindi i token vengono estratti prima con out-param e validati dopo.
                    ReadOnlySpan<char> tokRest = firstPipe >= 0 ? lineSpan[(firstPipe + 1)..] : ReadOnlySpan<char>.Empty;

                    // Vertex line: v|index|X|Y|Z0|Z1, passed to CFVertexDetailRow in that order.
                    // Tokens after the fifth are ignored, and an empty or unparsable token skips
                    // the line.
                    if (isVertex)
                    {
                        if (!CPVReportMng.NextToken(ref tokRest, out var t1) ||
                            !CPVReportMng.NextToken(ref tokRest, out var t2) ||
                            !CPVReportMng.NextToken(ref tokRest, out var t3) ||
                            !CPVReportMng.NextToken(ref tokRest, out var t4) ||
                            !CPVReportMng.NextToken(ref tokRest, out var t5) ||
                            !int.TryParse(t1, NumberStyles.Integer, ci, out int vIdx) ||
                            !double.TryParse(t2, NumberStyles.Float, ci, out double vX) ||
                            !double.TryParse(t3, NumberStyles.Float, ci, out double vY) ||
                            !double.TryParse(t4, NumberStyles.Float, ci, out double vZ0) ||
                            !double.TryParse(t5, NumberStyles.Float, ci, out double vZ1))
                            continue;

                        // Assigning by index overwrites, so when an index repeats, the last vertex
                        // read wins. Triangles see only the vertices read before them.
                        dictVertices[vIdx] = new CFVertexDetailRow(vIdx, vX, vY, vZ0, vZ1);
                        // Progress is reported at vertex 1, 5001, 10001 and so on, once every 5000
                        // stored vertices.
                        if (++nVertices >= nVertNextReport)
                        {
                            Program.ProgressBarChanged($"{Properties.AnpCustomResource.m_msgReadEntitiesProgr} {Properties.AnpCustomResource.msgVertex}", false, nVertices);
                            nVertNextReport = nVertices + 5000;
                        }
                        continue;
                    }

                    // Triangle line: t|i1|i2|i3|value. A zero value drops the triangle, just as a
                    // parse failure does.
                    if (!CPVReportMng.NextToken(ref tokRest, out var nt1) ||
                        !CPVReportMng.NextToken(ref tokRest, out var nt2) ||
                        !CPVReportMng.NextToken(ref tokRest, out var nt3) ||
                        !CPVReportMng.NextToken(ref tokRest, out var ntdz) ||
                        !int.TryParse(nt1, NumberStyles.Integer, ci, out int i1) ||
                        !int.TryParse(nt2, NumberStyles.Integer, ci, out int i2) ||
                        !int.TryParse(nt3, NumberStyles.Integer, ci, out int i3) ||
                        !double.TryParse(ntdz, NumberStyles.Float, ci, out double deltaZ) ||
                        deltaZ == 0)
                        continue;

                    // A triangle is skipped if any of its three indices has no stored vertex.
                    if (!dictVertices.TryGetValue(i1, out CFVertexDetailRow? v1) ||
                        !dictVertices.TryGetValue(i2, out CFVertexDetailRow? v2) ||
                        !dictVertices.TryGetValue(i3, out CFVertexDetailRow? v3))
                        continue;

                    // vPrev is the mean of the three ZAfter - ZBefore differences, which also
                    // become the Z of p1, p2 and p3: differences 0.3, 0.6 and 0.9 give 0.6.
                    var vPrev = (v1.ZAfter - v1.ZBefore + (v2.ZAfter - v2.ZBefore) + (v3.ZAfter - v3.ZBefore)) / 3.0;
                    var p1 = new Point3d(v1.X, v1.Y, v1.ZAfter - v1.ZBefore);
                    var p2 = new Point3d(v2.X, v2.Y, v2.ZAfter - v2.ZBefore);
                    var p3 = new Point3d(v3.X, v3.Y, v3.ZAfter - v3.ZBefore);

                    var detRow = new CFTriangleDetailRow(deltaZ, p1, p2, p3) { DislivelloMedio = vPrev };
                    // The volume is the fourth field times that mean, with no other factor: 2 ×
                    // 0.6 = 1.2 counts as fill, and -2 × 0.6 = -1.2 as cut. Since the field is
                    // non-zero here, a zero volume arises only from a zero mean and goes to fill.
                    double dVol = deltaZ * vPrev;

                    if (dVol < 0) { detRow.VolumeSterro = dVol; dCut = dCut + dVol; }
                    else { detRow.VolumeRiporto = dVol; dFill = dFill + dVol; }

                    if (bDrawNumTriangle)
                    {
                        // The corners are transformed by the view matrix before the outline is
                        // drawn and before the centroid is taken, so the label follows the same
                        // transform as the outline.
                        var ctxtPoint = new Point3d(p1.X, p1.Y, p1.Z).TransformBy(matView);
                        var ctxtTr1 = new Point3d(p2.X, p2.Y, p2.Z).TransformBy(matView);
                        var ctxtTr2 = new Point3d(p3.X, p3.Y, p2.Z).TransformBy(matView);

                        // Riusa il metodo esistente che gestisce già le transazioni correttamente
                        AnpPromptMng.DrawPolylineTransaction(
                            new List<Point3d>() { ctxtPoint, ctxtTr1, ctxtTr2 },
                            csVolumeName.ToUpper() + "_TR", true, 0.0);

                        Point3d baricentro = AnpUtil.GetBaricentro(ctxtPoint, ctxtTr1, ctxtTr2);
                        // The centroid is moved by 0.30 in X and Y and flattened to Z 0 before the
                        // 0.3-high number is placed there.
                        baricentro = new Point3d(baricentro.X - 0.30, baricentro.Y - 0.30, 0);

                        // Riusa DrawTextTr che gestisce le transazioni correttamente
                        AnpPromptMng.DrawTextTr(
                            (++nTriangoli).ToString(ci),
                            baricentro, 0.3,
                            csVolumeName.ToUpper() + "_TESTI", 0.0);
                    }

                    // nTriangoli grows only when a label is drawn. That always happens at this
                    // point, because the method returned earlier when bDrawNumTriangle is false.
                    // Id therefore equals the drawn number and counts accepted triangles without
                    // gaps.
                    detRow.Id = nTriangoli;
                    cDetails.Add(detRow);

                    // Progress is reported each time the triangle count reaches a multiple of
                    // 4096.
                    if ((nTriangoli & 0xFFF) == 0)
                        Program.ProgressBarChanged($"{Properties.AnpCustomResource.m_msgReadEntitiesProgr} triangle ", false, nTriangoli);
                }

                // Reached only after the file has been read to its end.
                AnpTransactionMng.StopTransaction();

                dCut = Fade25DNet.Fade25DNet.CFGetCut();
                dFill = Fade25DNet.Fade25DNet.CFGetFill();
                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                AnpTransactionMng.RollbackTransaction();
                LastError = exc.Message;
                dCut = Fade25DNet.Fade25DNet.CFGetCut();
                dFill = Fade25DNet.Fade25DNet.CFGetFill();
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Produces the fill/cut area picture. It copies &lt;volume&gt;.ps from the drawing folder
        /// into &lt;volume&gt;_out.ps with some text lines removed or relabelled, renders that to
        /// &lt;volume&gt;.png, then writes a stretched and rotated copy. On success csImageOutput
        /// names the rotated file; it stays empty if the .ps file is missing.
        /// </summary>
        public static AnpCommon.Status GetFillAndCutReportImage(CPVReport cReportData, out string csImageOutput)
        {
            csImageOutput = String.Empty;

            try
            {
                var csPath = AnpPromptMng.GetDwgPath();
                var csInput = Path.Combine(csPath, cReportData.Volume.Name + ".ps");
                if (!File.Exists(csInput))
                {
                    return AnpCommon.Status.Error;
                }

                var strOutput = Path.Combine(csPath, cReportData.Volume.Name + "_out.ps");
                var psContent = new List<String>();
                var cLines = File.ReadAllLines(csInput);
                var csLine = string.Empty;
                foreach (var cCurrentLine in cLines)
                {
                    csLine = cCurrentLine;
                    // Lines that mention the input file path or 'Geom Fade' are dropped. The
                    // x-Range and y-Range lines become legend text for red cut and green fill.
                    if (csLine.Contains(csInput) || csLine.Contains("Geom Fade"))
                        continue;

                    if (csLine.Contains("x-Range"))
                        csLine = "(Rosso: Sterro) show";

                    if (csLine.Contains("y-Range"))
                        csLine = "(Verde: Riporto) show";

                    // Lines starting with '(Volume', '(Component' or '(Type' are removed. This
                    // check runs after the relabelling, and the new legend lines start with
                    // '(Rosso' and '(Verde', so they are kept.
                    if (csLine.StartsWith("(Volume") || csLine.StartsWith("(Component") || csLine.StartsWith("(Type"))
                        continue;

                    psContent.Add(csLine);
                }
                // The filtered copy is written next to the source and overwrites any earlier
                // _out.ps.
                File.WriteAllLines(strOutput, psContent.ToArray());

                // On a render failure, that Status is passed back, and csImageOutput holds
                // whatever path GetVolumeImage had set.
                var strStatus = GetVolumeImage(cReportData, strOutput, out csImageOutput);
                if (strStatus != AnpCommon.Status.Ok)
                    return strStatus;

                // ScaleAndRotateImage returns no status. If it throws, the catch below returns
                // Error with csImageOutput still naming the unrotated PNG.
                ScaleAndRotateImage(csImageOutput, out var csImageScaled);
                csImageOutput = csImageScaled;

                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return AnpCommon.Status.Error;
            }
        }

        /// <summary>
        /// Stretches the bitmap to 708 × 1002 pixels without keeping its aspect ratio, then rotates
        /// it by 270 degrees, so the saved file is 1002 wide and 708 high. The output name is the
        /// input path with _scaled.png appended, so X.png becomes X.png_scaled.png. The source
        /// bitmap is disposed when its using block ends.
        /// </summary>
        private static void ScaleAndRotateImage(string csImageOutput, out string csImageScaledOUtput)
        {
            csImageScaledOUtput = csImageOutput + "_scaled.png";

            using (var img = new System.Drawing.Bitmap(csImageOutput))
            {
                var newWidth = 708;
                var newHeight = 1002;

                using (var result = new System.Drawing.Bitmap(newWidth, newHeight))
                {
                    using (var graphics = System.Drawing.Graphics.FromImage(result))
                    {
                        graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                        graphics.DrawImage(img, new System.Drawing.Rectangle(0, 0, newWidth, newHeight));
                        result.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                        result.Save(csImageScaledOUtput);
                    }
                }
            }
        }

        /// <summary>
        /// Renders the PostScript file to &lt;volume&gt;.png in the drawing folder by running a
        /// console converter with the pngalpha device, and blocks until that process exits. The
        /// output path is assigned before the process starts, so it is set even if the run fails.
        /// Ok is returned once the process has exited, whatever its exit code.
        /// </summary>
        private static AnpCommon.Status GetVolumeImage(CPVReport cReportData, string csPSResultPath, out string csPNGImagePath)
        {
            csPNGImagePath = "";
            try
            {
                // The converter executable and its working directory come from this fixed folder.
                // If the executable is absent, Start throws and the method returns Error.
                var strStartupPath = @"C:\Melbelix Group\Converter\gdal";
                var strGSCExePath = System.IO.Path.Combine(strStartupPath, "gswin64c.exe");

                var strGSCOutputPath = AnpPromptMng.GetDwgPath();
                csPNGImagePath = Path.Combine(strGSCOutputPath, cReportData.Volume.Name + ".png");

                var strArgList = new List<string>();
                strArgList.Add($" -sDEVICE=pngalpha ");
                strArgList.Add($" -o \"{csPNGImagePath}\"");

                strArgList.Add($" -f \"{csPSResultPath}\"");

                // The pieces are joined with no separator because each already carries its own
                // spaces. The paths are quoted, so spaces inside them survive.
                var strArgs = String.Join(null, strArgList);
                var gDALProcess = new Process
                {
                    StartInfo =
                    {
                        WindowStyle = ProcessWindowStyle.Hidden,
                        FileName = strGSCExePath,
                        Arguments = strArgs,
                        RedirectStandardError = false,
                        RedirectStandardOutput = false,
                        WorkingDirectory = strStartupPath,
                        Verb = "runas",
                    },
                };
                gDALProcess.Start();
                // WaitForExit keeps the caller, and so the report build, waiting until rendering
                // finishes, so the PNG exists before it is scaled.
                gDALProcess.WaitForExit();

                return AnpCommon.Status.Ok;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return AnpCommon.Status.Error;
            }
        }


        // Estrae il prossimo token separato da '|' senza allocare stringhe
        internal static bool NextToken(ref ReadOnlySpan<char> src, out ReadOnlySpan<char> tok)
        {
            // On '12|3.5|' the first call yields '12' and leaves '3.5|', the second yields '3.5'
            // and leaves an empty span, and the third returns false. An empty field between two
            // pipes returns true with an empty token, which the caller's TryParse then rejects.
            // Only an empty final field returns false.
            int p = src.IndexOf('|');
            if (p < 0) { tok = src; src = ReadOnlySpan<char>.Empty; return tok.Length > 0; }
            tok = src[..p]; src = src[(p + 1)..]; return true;
        }

        internal sealed record TriangoloVolume(
            string ID_Triangolo,
            string V1_Triangolo,
            string V2_Triangolo,
            string V3_Triangolo,
            string Tr_Area2D,
            string Tr_DeltaZ,
            string Tr_Sterro,
            string Tr_Riporto
        );
    }
}
