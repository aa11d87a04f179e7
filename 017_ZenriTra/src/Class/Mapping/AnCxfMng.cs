/*
 * Reads CXF text files record by record and turns each recognised record into AutoCAD entities on
 * fixed or sheet-prefixed layers. The entities are collected in one list, which is published in a
 * single transaction at the end or rolled back on any exception. The file name supplies province,
 * suffix and sheet codes, which are used for layer prefixes and fiducial names. Fiducial records
 * also yield AnFidPoint objects, which are added to the caller's list. Separately, the static
 * mFiducials list is created or cleared by InitFiducials, written to JSON by Serialize (keeping a
 * .bak copy) and replaced by Deserialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System.IO;
using System.Text.Json;
using Newtonsoft.Json;
using System.Windows;
namespace ZenriTra.Class.Mapping
{
    internal class AnCxfMng
    {
        /// <summary>
        /// Shared static list used by Fiducials, Serialize and Deserialize. It stays null until
        /// InitFiducials or Deserialize sets it. ImportCxfFile fills the list passed to it rather
        /// than this one.
        /// </summary>
        public static List<AnFidPoint> mFiducials;
        static int Fiducials()
        {
            // Throws if mFiducials is still null, so InitFiducials or Deserialize must run first.
            return mFiducials.Count;
        }
        public static void InitFiducials()
        {
            // The list is created once and afterwards only emptied, so existing references to it
            // see the cleared contents.
            if (mFiducials == null)
            {
                mFiducials = new List<AnFidPoint>();
            }
            mFiducials.Clear();
        }
        public static bool ImportCxfFile(string csFilePath, bool bFormatLayer, List<AnFidPoint> cFiducials)
        {
            try
            {
                // A missing file, or a name not ending in QU in any case, returns false before any
                // transaction is started.
                if (!File.Exists(csFilePath))
                {
                    return false;
                }
                string sigla = System.IO.Path.GetFileNameWithoutExtension(csFilePath);
                if (!sigla.EndsWith("QU", StringComparison.OrdinalIgnoreCase))
                {
                    return false;

                }
                // The codes come from fixed positions in the name. For ABCD_E012QU, prov is ABCD,
                // suff is the underscore at index 4 and csSheet is 012. A name shorter than nine
                // characters makes Substring throw, which ends in the catch below.
                string prov = sigla.Substring(0, 4);
                string csSheet = sigla.Substring(6, 3);
                string suff = sigla.Substring(4, 1);
                string axPrefix = string.Empty;
                if (bFormatLayer)
                {
                    // With layer formatting on, an underscore suffix becomes 0, so the example
                    // gives the prefix CC_ABCD_0_012_.
                    if (suff == "_")
                    {
                        suff = "0";
                    }
                    axPrefix = string.Format("CC_{0}_{1}_{2}_", prov, suff, csSheet);
                }
                // csSheet gains a trailing 0 (012 becomes 0120) only after the prefix is built,
                // and this longer form is used in fiducial names.
                csSheet += "0";

                // All entities are collected in axEntities and handed over together by
                // PublishTransaction. An exception leads instead to RollbackTransaction, and
                // StopTransaction runs in finally on every exit.
                AnpTransactionMng.StartTransaction();
                List<Entity> axEntities = new List<Entity>();
                bool bJonction = false;
                string csLine;
                using StreamReader sr = new StreamReader(csFilePath);

                // These values carry over between records. The scale from MAPPA rescales later
                // text heights, and FIDUCIALE labels reuse the last height and angle read by BORDO
                // or TESTO. Before any such record, all three are 0.
                double dMapScale = 0;
                double dHeight = 0;
                double dAngle = 0;
                // Each pass reads one keyword line. Reading stops at a line that is exactly EOF
                // after trimming, or at the end of the stream; lines that match no keyword are
                // skipped.
                while ((csLine = sr.ReadLine()?.Trim()) != "EOF")
                {
                    if (csLine == null)
                    {
                        break;
                    }

                    if (csLine == "MAPPA")
                    {
                        // MAPPA is followed by one line that is skipped and then by the map scale.
                        string csSkipped = sr.ReadLine().Trim();
                        csLine = sr.ReadLine().Trim();
                        dMapScale = AnpUtil.ConvertToDouble(csLine);
                        continue;
                    }
                    else
                    {
                        double x, y, xInsert, yInsert;
                        if (csLine == "BORDO" | csLine == "BORDO\\")
                        {
                            List<Point3d> cPoints = new List<Point3d>();
                            // A BORDO whose description equals the file name without extension is
                            // flagged, so that with layer formatting on it goes to the UNIONE
                            // layer.
                            string axDescr = sr.ReadLine().Trim();
                            if (axDescr == sigla)
                            {
                                bJonction = true;
                            }
                            else
                            {
                                bJonction = false;
                            }
                            csLine = sr.ReadLine().Trim();
                            dHeight = AnpUtil.ConvertToDouble(csLine);
                            if (dMapScale != 0)
                            {
                                // Heights are multiplied by dMapScale/10000. With a scale of 2000
                                // the divisor is 5, so a height of 10 becomes 2; with no MAPPA
                                // seen, the height is kept.
                                dHeight = dHeight / (10000 / dMapScale);
                            }
                            csLine = sr.ReadLine().Trim();
                            dAngle = AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            // These two fields must be consumed to keep the reader on the
                            // insert-point lines that follow.
                            double dlarg = AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            double axW = AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            xInsert = AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            yInsert = AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            // Counts are parsed as doubles and truncated, so 3.0 and 3.9 both give
                            // 3.
                            long iNumAttr = (long)AnpUtil.ConvertToDouble(csLine);

                            csLine = sr.ReadLine().Trim();
                            long iNumPoints = (long)AnpUtil.ConvertToDouble(csLine);

                            // Attribute lines are read and discarded.
                            for (long i = 0; i < iNumAttr; i++)
                            {
                                csLine = sr.ReadLine().Trim();
                            }

                            for (long i = 0; i < iNumPoints; i++)
                            {
                                csLine = sr.ReadLine().Trim();
                                double _x = AnpUtil.ConvertToDouble(csLine);
                                csLine = sr.ReadLine().Trim();
                                double _y = AnpUtil.ConvertToDouble(csLine);
                                cPoints.Add(new Point3d(_x, _y, 0));

                                // Reading stops as soon as a later vertex exactly repeats the
                                // first one, giving a closed ring such as A, B, C, A with the
                                // repeat included.
                                if (i > 0)
                                {
                                    if (cPoints[0].X == _x && cPoints[0].Y == _y)
                                    {
                                        break;
                                    }
                                }
                            }
                            // Layers are tested in this order, so a description containing both +
                            // and STRADA goes to FABBRICATO. Only FABBRICATO polylines are created
                            // closed.
                            if (axDescr.Contains("+"))
                            {
                                AnpLayerMng.Create("FABBRICATO", 1, out ObjectId ObjOid);
                                axEntities.Add(AnpPolylineMng.CreatePolyFromArrays(cPoints, "FABBRICATO", true));
                            }
                            else if (axDescr.Contains("STRADA"))
                            {
                                AnpLayerMng.Create("STRADA", 2, out ObjectId ObjOid);
                                axEntities.Add(AnpPolylineMng.CreatePolyFromArrays(cPoints, "STRADA", false));
                            }
                            else
                            {
                                // Without formatting, outlines and their labels go to the shared
                                // BORDO and BORDO_TESTO layers. With formatting, both go to one
                                // per-sheet layer such as CC_ABCD_0_012_BORDO, or to UNIONE in the
                                // flagged case.
                                if (!bFormatLayer)
                                {
                                    AnpLayerMng.Create("BORDO", -1, out ObjectId ObjOid);
                                    AnpLayerMng.Create("BORDO_TESTO", 4, out ObjOid);
                                    axEntities.Add(AnpPolylineMng.CreatePolyFromArrays(cPoints, "BORDO", false));
                                    axEntities.Add(AnpPromptMng.AddText(axDescr, new Point3d(xInsert, yInsert, 0), dHeight, dAngle, "BORDO_TESTO"));
                                }
                                else
                                {
                                    string csLayer = axPrefix + "BORDO";
                                    if (bJonction)
                                    {
                                        csLayer = "UNIONE";
                                    }
                                    AnpLayerMng.Create(csLayer, -1, out ObjectId ObjOid);
                                    axEntities.Add(AnpPolylineMng.CreatePolyFromArrays(cPoints, csLayer, false));
                                    axEntities.Add(AnpPromptMng.AddText(axDescr, new Point3d(xInsert, yInsert, 0), dHeight, dAngle, csLayer));
                                }
                            }


                            continue;
                        }
                        // Record layout: a line weight, the vertex count, then the X and Y of
                        // each vertex; consecutive vertices are joined by lines.
                        if (csLine == "LINEA\\" | csLine == "LINEA")
                        {
                            csLine = sr.ReadLine().Trim();
                            int ilargeWeight = (int)AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            long iNumPoints = (long)AnpUtil.ConvertToDouble(csLine);

                            AnpLayerMng.Create("LINEA", 7, out ObjectId ObjOid);

                            double axX1 = 0;
                            double axY1 = 0;
                            double axX2 = 0;
                            double axY2 = 0;
                            for (long i = 0; i < iNumPoints; i++)
                            {
                                csLine = sr.ReadLine().Trim();
                                axX2 = AnpUtil.ConvertToDouble(csLine);

                                csLine = sr.ReadLine().Trim();
                                axY2 = AnpUtil.ConvertToDouble(csLine);

                                // The first vertex only seeds the previous point, so n vertices
                                // give n-1 separate line entities, each carrying the record's
                                // weight.
                                if (i > 0)
                                    axEntities.Add(AnpPromptMng.AddLine(new Point3d(axX1, axY1, 0), new Point3d(axX2, axY2, 0), "LINEA", ilargeWeight));
                                axX1 = axX2;
                                axY1 = axY2;
                            }
                            continue;
                        }
                        if (csLine == "DIVIDENTI\\" | csLine == "DIVIDENTI")
                        {
                            List<Point3d> cPoints = new List<Point3d>();
                            csLine = sr.ReadLine().Trim();
                            // DIVIDENTI has no weight field, just the count and the coordinate
                            // pairs, which are drawn as one open polyline.
                            long iNumPoints = (long)AnpUtil.ConvertToDouble(csLine);

                            for (long i = 0; i < iNumPoints; i++)
                            {
                                csLine = sr.ReadLine().Trim();
                                double _x = AnpUtil.ConvertToDouble(csLine);

                                csLine = sr.ReadLine().Trim();
                                double _y = AnpUtil.ConvertToDouble(csLine);

                                cPoints.Add(new Point3d(_x, _y, 0));

                            }
                            AnpLayerMng.Create("DIVIDENTI", 7, out ObjectId ObjOid);
                            axEntities.Add(AnpPolylineMng.CreatePolyFromArrays(cPoints, "DIVIDENTI", false));
                            continue;
                        }
                        if (csLine == "TESTO\\" || csLine == "TESTO")
                        {
                            string cs = sr.ReadLine().Trim();
                            cs = cs.TrimEnd();
                            csLine = sr.ReadLine().Trim();
                            dHeight = AnpUtil.ConvertToDouble(csLine);
                            if (dMapScale != 0)
                            {
                                dHeight = dHeight / (10000 / dMapScale);
                            }
                            csLine = sr.ReadLine().Trim();
                            dAngle = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            x = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            y = AnpUtil.ConvertToDouble(csLine);
                            // The insertion point is shifted by one text height: x gains
                            // sin(angle)·h and y loses cos(angle)·h, with the angle in radians as
                            // Math expects. At angle 0 and height 2 the point moves 2 down; at π/2
                            // it moves 2 to the right.
                            double ddA = -Math.Cos(dAngle) * dHeight;
                            double ddO = Math.Sin(dAngle) * dHeight;
                            x = x + ddO;
                            y = y + ddA;

                            AnpLayerMng.Create("TESTO", 7, out ObjectId ObjOid);
                            axEntities.Add(AnpPromptMng.AddText(cs, new Point3d(x, y, 0), dHeight, dAngle, "TESTO"));
                            continue;
                        }
                        if (csLine == "FIDUCIALE" || csLine == "FIDUCIALE\\")
                        {
                            string csFidu = sr.ReadLine().Trim();
                            // Single-character numbers are zero-padded, so 7 becomes 07 and, for
                            // the example file, the name becomes PF07/0120/ABCD.
                            if (csFidu.Length < 2)
                            {
                                csFidu = "0" + csFidu;
                            }
                            csFidu = string.Format("PF{0}/{1}/{2}", csFidu, csSheet, prov);

                            AnFidPoint fiudica = new AnFidPoint();
                            // The point is added before its fields are set. Because the list holds
                            // the same object, the later assignments still show up in it. A null
                            // list simply skips collection.
                            if (cFiducials != null)
                            {
                                cFiducials.Add(fiudica);
                            }

                            fiudica.Name = csFidu;
                            csLine = sr.ReadLine().Trim();
                            // These fields are consumed in file order to keep the reader aligned,
                            // and only the name and coordinates are stored on the point.
                            string axIdCompagna = csLine;
                            csLine = sr.ReadLine().Trim();
                            double dX = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double dY = AnpUtil.ConvertToDouble(csLine);
                            fiudica.Est = dX;
                            fiudica.Nord = dY;
                            csLine = sr.ReadLine().Trim();
                            string axInclinazione = csLine;
                            csLine = sr.ReadLine().Trim();
                            string axFlagStazione = csLine;
                            AnpLayerMng.Create("FIDUCIALE", 3, out ObjectId ObjOid);
                            axEntities.Add(AnpPromptMng.AddText(csFidu, new Point3d(dX, dY, 0), dHeight, dAngle, "FIDUCIALE"));
                            continue;
                        }
                        if (csLine == "SIMBOLO" | csLine == "SIMBOLO\\")
                        {

                            // A SIMBOLO record is passed over by reading its four following lines.
                            for (long i = 0; i < 4; i++)
                            {
                                csLine = sr.ReadLine().Trim();
                            }
                            continue;
                        }
                        // Only the exact keyword without a trailing backslash is recognised here.
                        // The record's first line is skipped, seven values are read and the layer
                        // is created, but no entity is added.
                        if (csLine == "RIFERIMENTO_RASTER")
                        {
                            csLine = sr.ReadLine().Trim();
                            csLine = sr.ReadLine().Trim();
                            double xx = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double yy = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double Angl = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double scX = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double scY = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double iDPI = AnpUtil.ConvertToDouble(csLine);
                            csLine = sr.ReadLine().Trim();
                            double iMapScale = AnpUtil.ConvertToDouble(csLine);
                            Point3d insertPoint = new Point3d(xx, yy, 0);
                            AnpLayerMng.Create("RIFERIMENTO_RASTER", 7, out ObjectId ObjOid);
                            continue;
                        }
                    }
                }
                sr.Close();

                // This is reached only after a complete read, so entities from a file that fails
                // midway are never published.
                AnpTransactionMng.PublishTransaction(axEntities);
                return true;
            }
            catch (System.Exception ex)
            {
                // The exception is not reported, and the caller only sees false.
                string exString = ex.Message;
                string exStack = ex.StackTrace;
                AnpTransactionMng.RollbackTransaction();
            }
            finally
            {
                AnpTransactionMng.StopTransaction();
            }
            return false;
        }

        public static void ImportCxfFolder(string fileName, List<AnFidPoint> cFiducials)
        {
            // Only the directory of fileName is used, and every .cxf file there is imported,
            // including fileName itself.
            List<String> cListFile = new List<string>(System.IO.Directory.EnumerateFiles(Path.GetDirectoryName(fileName), "*.cxf"));
            for (int i = 0; i < cListFile.Count; i++)
            {
                // File names that start with a dot are skipped.
                if (Path.GetFileName(cListFile[i])[0] == '.')
                {
                    continue;
                }
                // Each file is imported with layer formatting on, into the same fiducial list, in
                // its own transaction. A false result from one file does not stop the rest.
                ImportCxfFile(cListFile[i], true, cFiducials);
            }
        }

        public static bool GetFiducialInfo(string csName, out double dLongitudine, out double dLatitudine, out double dEst, out double dNord)
        {
            dLongitudine = 0;
            dLatitudine = 0;
            dEst = 0;
            dNord = 0;
            // The outputs are zeroed first, so a null or empty name or a failed lookup returns
            // false with all four values at 0.
            if (!string.IsNullOrEmpty(csName))
            {
                string csLatitudine = string.Empty;
                string csLongitudine = string.Empty;
                string csEst = string.Empty;
                string csNord = string.Empty;
                // The service fills the four values as strings, and they are converted only when
                // it reports a match.
                bool bFind = AnIntertafService.GetLocationByNameJson(csName, ref csLatitudine, ref csLongitudine, ref csEst, ref csNord);
                if (!bFind)
                {
                    return bFind;
                }

                dLongitudine = AnpUtil.ConvertToDouble(csLongitudine);
                dLatitudine = AnpUtil.ConvertToDouble(csLatitudine);
                dEst = AnpUtil.ConvertToDouble(csEst);
                dNord = AnpUtil.ConvertToDouble(csNord);
                return bFind;
            }
            return false;
        }
        internal static bool Serialize(string csFileName)
        {
            if (string.IsNullOrEmpty(csFileName))
            {
                return false;
            }
            try
            {
                if (mFiducials == null)
                {
                    throw new Exception("Init system, please");
                }
                // The previous file is kept beside it as a backup: data.json is copied to data.bak
                // after any older .bak is deleted, since File.Copy without overwrite fails on an
                // existing target.
                string filepath = Path.ChangeExtension(csFileName, "bak");
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                if (File.Exists(csFileName))
                {
                    File.Copy(csFileName, filepath);
                }
                // TypeNameHandling.Auto writes $type only where the runtime type differs from the
                // declared one, and null properties are left out.
                var settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.Auto,
                    NullValueHandling = NullValueHandling.Ignore
                };

                string rootStr = JsonConvert.SerializeObject(mFiducials, settings);
                File.WriteAllText(csFileName, rootStr);
                return true;
            }
            catch (Exception eq)
            {
                // Errors, including the uninitialised-list exception above, are printed to the
                // prompt and reported as false.
                AnpPromptMng.WriteMessage(eq.Message + "\n");
                return false;
            }
        }
        internal static bool Deserialize(string csFileName)
        {
            try
            {
                if (!File.Exists(csFileName))
                {
                    return false;
                }
                if (mFiducials == null)
                {
                    // The list is created here only to be replaced by the deserialized one below.
                    InitFiducials();
                }

                string json = File.ReadAllText(csFileName);
                var settings = new JsonSerializerSettings
                {
                    TypeNameHandling = TypeNameHandling.None,
                    NullValueHandling = NullValueHandling.Ignore
                };
                mFiducials = JsonConvert.DeserializeObject<List<AnFidPoint>>(json, settings);
                return true;
            }
            catch (Exception eq)
            {
                AnpPromptMng.WriteMessage(eq.Message + "\n");
                return false;
            }
        }
        public static bool LoadEmp(string fileName)
        {
            try
            {
                AnEmpMng cEmpMng = new AnEmpMng();
                // A failed parse returns before anything is drawn. Exceptions from either step
                // print their message and return false.
                if (!cEmpMng.Parse(fileName))
                {
                    return false;
                }
                cEmpMng.Draw();
                return true;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage(ex.Message);
                return false;
            }
        }
    }
}
