using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcadEntity = Autodesk.AutoCAD.Interop.Common.AcadEntity;

namespace ZenriTra
{
    /// <summary>
    /// Importazione di nuvole di punti LAS e PLY, esportazione delle differenze di quota.
    /// </summary>
    internal partial class AnpPointsMng
    {
        #region Esportazione

        /// <summary>
        /// Salva i punti come SaveFileXYZ, con la differenza di quota (DiffQuota) al posto della quota.
        /// </summary>
        internal static void SaveFileXYZPerQuota(List<AnpPoint> cPointsList, string csFilePath, bool bWGS = false)
        {
            List<AnpPoint> cDiffList = new List<AnpPoint>();
            foreach (AnpPoint cPoint in cPointsList)
            {
                AnpPoint cDiff = new AnpPoint(cPoint.Name, new Point3d(cPoint.Point.X, cPoint.Point.Y, cPoint.DiffQuota), AnpPointType.MODELPOINT);
                cDiff.Commento = cPoint.Commento;
                cDiff.Codice = cPoint.Codice;
                cDiffList.Add(cDiff);
            }
            SaveFileXYZ(cDiffList, csFilePath, bWGS);
        }

        #endregion

        #region LAS

        /// <summary>
        /// Legge l'intestazione e i punti di un file LAS (formati di punto 0-10): coordinate intere per
        /// scala più offset dell'intestazione.
        /// </summary>
        private static bool ReadLasPoints(string csFilePath, bool bReadPoints, out long nCount, out List<Point3d> cPoints, out string csError)
        {
            nCount = 0;
            cPoints = new List<Point3d>();
            csError = string.Empty;
            if (!File.Exists(csFilePath))
            {
                csError = "File not found " + csFilePath;
                return false;
            }
            using (BinaryReader br = new BinaryReader(File.OpenRead(csFilePath)))
            {
                if (br.BaseStream.Length < 227 || Encoding.ASCII.GetString(br.ReadBytes(4)) != "LASF")
                {
                    csError = "Invalid LAS file " + csFilePath;
                    return false;
                }
                br.BaseStream.Position = 25;
                byte nMinor = br.ReadByte();
                br.BaseStream.Position = 96;
                uint nOffsetToPoints = br.ReadUInt32();
                br.ReadUInt32();                       // numero dei record a lunghezza variabile
                br.ReadByte();                         // formato del punto
                ushort nRecordLength = br.ReadUInt16();
                nCount = br.ReadUInt32();              // numero dei punti (campo storico)
                br.BaseStream.Position = 131;
                double dScaleX = br.ReadDouble(), dScaleY = br.ReadDouble(), dScaleZ = br.ReadDouble();
                double dOffX = br.ReadDouble(), dOffY = br.ReadDouble(), dOffZ = br.ReadDouble();
                // dalla 1.4 il numero dei punti sta nel campo a 64 bit
                if (nMinor >= 4 && br.BaseStream.Length >= 255)
                {
                    br.BaseStream.Position = 247;
                    ulong nCount64 = br.ReadUInt64();
                    if (nCount64 > 0) nCount = (long)nCount64;
                }
                if (!bReadPoints) return true;

                for (long i = 0; i < nCount; i++)
                {
                    long nPos = nOffsetToPoints + i * (long)nRecordLength;
                    if (nPos + 12 > br.BaseStream.Length) break;
                    br.BaseStream.Position = nPos;
                    int x = br.ReadInt32(), y = br.ReadInt32(), z = br.ReadInt32();
                    cPoints.Add(new Point3d(x * dScaleX + dOffX, y * dScaleY + dOffY, z * dScaleZ + dOffZ));
                }
            }
            return true;
        }

        /// <summary>
        /// Numero dei punti del file LAS; con un bordo, quelli che cadono nel bordo.
        /// </summary>
        public int GetFileLASNumPoints(string csFilePath, List<Point3d> cPointsBorder)
        {
            bool bWithBorder = cPointsBorder != null && cPointsBorder.Count > 2;
            if (!ReadLasPoints(csFilePath, bWithBorder, out long nCount, out List<Point3d> cPoints, out string _))
                return 0;
            if (!bWithBorder) return (int)nCount;
            return cPoints.Count(p => AnpUtil.PointInPolygon(p, cPointsBorder));
        }

        /// <summary>
        /// Importa i punti del file LAS (uno ogni nFiltro, dentro il bordo se c'è) con nomi e quote a richiesta.
        /// </summary>
        public bool InportFileLAS(string csLayer, string csFilePath, List<Point3d> cPointsBorder, bool bDrawNomi, bool bDrawQuote,
            double dHeightText, short nColorIndex, out long nPointsIns, ref List<AcadEntity> cEntitiesList, int nFiltro,
            ref List<AnpPoint> cPointsList, bool bFeedBack, out string csMessage)
        {
            nPointsIns = 0;
            if (!ReadLasPoints(csFilePath, true, out long _, out List<Point3d> cPoints, out csMessage))
                return false;
            return InsertCloudPoints(csLayer, csFilePath, cPoints, cPointsBorder, bDrawNomi, bDrawQuote, dHeightText, nColorIndex,
                                     out nPointsIns, ref cEntitiesList, nFiltro, ref cPointsList, bFeedBack);
        }

        #endregion

        #region PLY

        /// <summary>
        /// Legge i vertici (x, y, z) di un file PLY ascii o binario (little/big endian).
        /// </summary>
        private static bool ReadPlyPoints(string csFilePath, out List<Point3d> cPoints, out string csError)
        {
            cPoints = new List<Point3d>();
            csError = string.Empty;
            if (!File.Exists(csFilePath))
            {
                csError = "File not found " + csFilePath;
                return false;
            }
            using (FileStream fs = File.OpenRead(csFilePath))
            {
                // intestazione: righe di testo fino a end_header
                string csFormat = "";
                long nVertex = 0;
                bool bInVertex = false;
                List<string> cPropTypes = new List<string>();
                List<string> cPropNames = new List<string>();
                StringBuilder sbLine = new StringBuilder();
                bool bFirst = true;
                while (true)
                {
                    int c = fs.ReadByte();
                    if (c < 0) { csError = "Invalid PLY header"; return false; }
                    if (c != '\n') { if (c != '\r') sbLine.Append((char)c); continue; }
                    string csLine = sbLine.ToString().Trim();
                    sbLine.Clear();
                    if (bFirst)
                    {
                        bFirst = false;
                        if (csLine != "ply") { csError = "Invalid PLY file " + csFilePath; return false; }
                        continue;
                    }
                    string[] t = csLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length == 0) continue;
                    if (t[0] == "format" && t.Length > 1) csFormat = t[1];
                    else if (t[0] == "element" && t.Length > 2)
                    {
                        bInVertex = t[1] == "vertex";
                        if (bInVertex) nVertex = long.Parse(t[2], CultureInfo.InvariantCulture);
                    }
                    else if (t[0] == "property" && bInVertex && t.Length > 2 && t[1] != "list")
                    {
                        cPropTypes.Add(t[1]);
                        cPropNames.Add(t[2]);
                    }
                    else if (t[0] == "end_header") break;
                }

                int ix = cPropNames.IndexOf("x"), iy = cPropNames.IndexOf("y"), iz = cPropNames.IndexOf("z");
                if (ix < 0 || iy < 0 || iz < 0) { csError = "PLY without x, y, z"; return false; }

                if (csFormat == "ascii")
                {
                    StreamReader sr = new StreamReader(fs);
                    for (long i = 0; i < nVertex && sr.Peek() >= 0; i++)
                    {
                        string[] t = sr.ReadLine().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (t.Length <= Math.Max(ix, Math.Max(iy, iz))) continue;
                        cPoints.Add(new Point3d(double.Parse(t[ix], CultureInfo.InvariantCulture),
                                                double.Parse(t[iy], CultureInfo.InvariantCulture),
                                                double.Parse(t[iz], CultureInfo.InvariantCulture)));
                    }
                    return true;
                }

                bool bBigEndian = csFormat == "binary_big_endian";
                if (!bBigEndian && csFormat != "binary_little_endian") { csError = "Unknown PLY format " + csFormat; return false; }
                BinaryReader br = new BinaryReader(fs);
                double[] v = new double[cPropTypes.Count];
                for (long i = 0; i < nVertex; i++)
                {
                    for (int p = 0; p < cPropTypes.Count; p++)
                        v[p] = ReadPlyValue(br, cPropTypes[p], bBigEndian);
                    cPoints.Add(new Point3d(v[ix], v[iy], v[iz]));
                }
            }
            return true;
        }

        private static double ReadPlyValue(BinaryReader br, string csType, bool bBigEndian)
        {
            int nSize;
            switch (csType)
            {
                case "char": case "int8": case "uchar": case "uint8": nSize = 1; break;
                case "short": case "int16": case "ushort": case "uint16": nSize = 2; break;
                case "double": case "float64": nSize = 8; break;
                default: nSize = 4; break;
            }
            byte[] b = br.ReadBytes(nSize);
            if (b.Length < nSize) throw new EndOfStreamException();
            if (bBigEndian == BitConverter.IsLittleEndian) Array.Reverse(b);
            switch (csType)
            {
                case "char": case "int8": return (sbyte)b[0];
                case "uchar": case "uint8": return b[0];
                case "short": case "int16": return BitConverter.ToInt16(b, 0);
                case "ushort": case "uint16": return BitConverter.ToUInt16(b, 0);
                case "int": case "int32": return BitConverter.ToInt32(b, 0);
                case "uint": case "uint32": return BitConverter.ToUInt32(b, 0);
                case "double": case "float64": return BitConverter.ToDouble(b, 0);
                default: return BitConverter.ToSingle(b, 0);
            }
        }

        /// <summary>
        /// Importa i vertici del file PLY (uno ogni nFiltro, dentro il bordo se c'è) con nomi e quote a richiesta.
        /// </summary>
        public bool ImportFilePLY(string csLayer, string csFilePath, List<Point3d> cPointsBorder, bool bDrawNomi, bool bDrawQuote,
            double dHeightText, short nColorIndex, out long nPointsIns, ref List<AcadEntity> cEntitiesList, int nFiltro,
            ref List<AnpPoint> cPointsList, bool bFeedBack, out string csMessage)
        {
            nPointsIns = 0;
            try
            {
                if (!ReadPlyPoints(csFilePath, out List<Point3d> cPoints, out csMessage))
                    return false;
                return InsertCloudPoints(csLayer, csFilePath, cPoints, cPointsBorder, bDrawNomi, bDrawQuote, dHeightText, nColorIndex,
                                         out nPointsIns, ref cEntitiesList, nFiltro, ref cPointsList, bFeedBack);
            }
            catch (Exception ex)
            {
                csMessage = ex.Message;
                return false;
            }
        }

        #endregion

        #region Ingombro

        /// <summary>
        /// Disegna sul layer csGroupName (colore nColorIndex) il rettangolo che racchiude in pianta i punti
        /// del file, allargato di nBorder per lato.
        /// </summary>
        public bool InportBoundingBoxFile(string csGroupName, string csFilePath, string csFormat, char csSep, short nColorIndex, int nBorder)
        {
            if (!File.Exists(csFilePath)) return false;
            if (!GetPointsFromFile(csFilePath, csGroupName, csSep, csFormat, false, null, out List<AnpPoint> cPoints) || cPoints.Count == 0)
                return false;

            double dMinX = cPoints.Min(p => p.Point.X) - nBorder, dMaxX = cPoints.Max(p => p.Point.X) + nBorder;
            double dMinY = cPoints.Min(p => p.Point.Y) - nBorder, dMaxY = cPoints.Max(p => p.Point.Y) + nBorder;

            Autodesk.AutoCAD.Colors.Color cLayerColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nColorIndex);
            AnpLayerMng.Create(csGroupName, true, cLayerColor, false, out ObjectId _);

            Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;
            using (curDoc.LockDocument())
            using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(curDoc.Database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);
                Polyline cBox = new Polyline();
                cBox.AddVertexAt(0, new Point2d(dMinX, dMinY), 0, 0, 0);
                cBox.AddVertexAt(1, new Point2d(dMaxX, dMinY), 0, 0, 0);
                cBox.AddVertexAt(2, new Point2d(dMaxX, dMaxY), 0, 0, 0);
                cBox.AddVertexAt(3, new Point2d(dMinX, dMaxY), 0, 0, 0);
                cBox.Closed = true;
                cBox.Layer = csGroupName;
                btr.AppendEntity(cBox);
                tr.AddNewlyCreatedDBObject(cBox, true);
                tr.Commit();
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Inserisce i punti letti da una nuvola come InportFileAsc: layer del punto, dei nomi (_NOMI) e delle
        /// quote (_QUOTE); uno ogni nFiltro punti (nFiltro minore di 2: tutti), solo quelli nel bordo se c'è.
        /// I punti inseriti si aggiungono a cPointsList; con bFeedBack il numero viene scritto sulla riga di comando.
        /// </summary>
        private bool InsertCloudPoints(string csLayer, string csFilePath, List<Point3d> cPoints, List<Point3d> cPointsBorder, bool bDrawNomi, bool bDrawQuote,
            double dHeightText, short nColorIndex, out long nPointsIns, ref List<AcadEntity> cEntitiesList, int nFiltro,
            ref List<AnpPoint> cPointsList, bool bFeedBack)
        {
            nPointsIns = 0;
            Autodesk.AutoCAD.Colors.Color cLayerColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(Autodesk.AutoCAD.Colors.ColorMethod.ByAci, nColorIndex);
            ObjectId objId;
            AnpLayerMng.Create(csLayer, true, cLayerColor, false, out objId);
            if (bDrawQuote) AnpLayerMng.Create(csLayer + "_QUOTE", true, null, false, out objId);
            if (bDrawNomi) AnpLayerMng.Create(csLayer + "_NOMI", true, cLayerColor, false, out objId);

            bool bWithBorder = cPointsBorder != null && cPointsBorder.Count > 2;
            int nStep = Math.Max(1, nFiltro);
            Point3dCollection cPoints3dColl = new Point3dCollection();

            Autodesk.AutoCAD.ApplicationServices.Document curDoc = Program.AnpDocument.ActiveDocument;
            using (curDoc.LockDocument())
            using (Transaction tr = curDoc.Database.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)tr.GetObject(curDoc.Database.BlockTableId, OpenMode.ForRead);
                BlockTableRecord btr = (BlockTableRecord)tr.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForWrite);

                for (int i = 0; i < cPoints.Count; i += nStep)
                {
                    Point3d cPt = cPoints[i];
                    if (bWithBorder && !AnpUtil.PointInPolygon(cPt, cPointsBorder)) continue;

                    cPoints3dColl.Add(cPt);
                    nPointsIns++;
                    string csName = nPointsIns.ToString();
                    cPointsList.Add(new AnpPoint(csName, cPt, AnpPointType.MODELPOINT));

                    if (bDrawNomi)
                    {
                        DBText acText = new DBText();
                        acText.TextString = csName;
                        acText.Position = new Point3d(cPt.X + (0.3 * dHeightText), cPt.Y + (0.3 * dHeightText), cPt.Z);
                        acText.Height = dHeightText;
                        acText.Layer = csLayer + "_NOMI";
                        btr.AppendEntity(acText);
                        tr.AddNewlyCreatedDBObject(acText, true);
                        if (acText.AcadObject is AcadEntity cEnt) cEntitiesList.Add(cEnt);
                    }
                    if (bDrawQuote)
                    {
                        DBText acText = new DBText();
                        acText.TextString = Math.Round(cPt.Z, 3).ToString("n" + Properties.Settings.Default.g_nNumCifre.ToString());
                        acText.Position = new Point3d(cPt.X + (0.3 * dHeightText), cPt.Y - dHeightText - (0.3 * dHeightText), cPt.Z);
                        acText.Height = dHeightText;
                        acText.Layer = csLayer + "_QUOTE";
                        btr.AppendEntity(acText);
                        tr.AddNewlyCreatedDBObject(acText, true);
                        if (acText.AcadObject is AcadEntity cEnt) cEntitiesList.Add(cEnt);
                    }
                }

                foreach (Point3d cPt in cPoints3dColl)
                {
                    DBPoint cDbPoint = new DBPoint(cPt);
                    cDbPoint.Layer = csLayer;
                    btr.AppendEntity(cDbPoint);
                    tr.AddNewlyCreatedDBObject(cDbPoint, true);
                }
                tr.Commit();
            }

            if (bFeedBack)
                AnpPromptMng.EditorWriteMessage("\n" + Properties.AnpCustomResource.msgNumPointsInsert + " " + nPointsIns.ToString() + " (" + Path.GetFileName(csFilePath) + ")\n");
            return true;
        }
    }
}

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Converte un file PTS (riga del numero dei punti facoltativa, poi "x y z ...") in un LAS 1.2
        /// (formato di punto 0, scala 0.001, offset alle coordinate minime) accanto al file di partenza.
        /// </summary>
        public static AnpCommon.Status FromPtsToLas(string csFilePts, out string csFileLas, out string csError)
        {
            csFileLas = null;
            csError = string.Empty;
            try
            {
                if (!File.Exists(csFilePts))
                {
                    csError = "File not found " + csFilePts;
                    return AnpCommon.Status.InvalidInput;
                }
                List<Point3d> cPoints = new List<Point3d>();
                foreach (string csLine in File.ReadLines(csFilePts))
                {
                    string[] t = csLine.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length < 3) continue;
                    if (double.TryParse(t[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                        double.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                        double.TryParse(t[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                        cPoints.Add(new Point3d(x, y, z));
                }
                if (cPoints.Count == 0)
                {
                    csError = "No points in " + csFilePts;
                    return AnpCommon.Status.InvalidInput;
                }

                const double dScale = 0.001;
                double minX = cPoints.Min(p => p.X), minY = cPoints.Min(p => p.Y), minZ = cPoints.Min(p => p.Z);
                double maxX = cPoints.Max(p => p.X), maxY = cPoints.Max(p => p.Y), maxZ = cPoints.Max(p => p.Z);
                csFileLas = Path.ChangeExtension(csFilePts, ".las");
                using (BinaryWriter bw = new BinaryWriter(File.Create(csFileLas)))
                {
                    bw.Write(Encoding.ASCII.GetBytes("LASF"));
                    bw.Write((ushort)0);                       // file source id
                    bw.Write((ushort)0);                       // global encoding
                    bw.Write(new byte[16]);                    // project guid
                    bw.Write((byte)1); bw.Write((byte)2);      // versione 1.2
                    bw.Write(FixedAscii("ZenriTra", 32));      // system identifier
                    bw.Write(FixedAscii("FromPtsToLas", 32));  // generating software
                    bw.Write((ushort)DateTime.Now.DayOfYear);
                    bw.Write((ushort)DateTime.Now.Year);
                    bw.Write((ushort)227);                     // header size
                    bw.Write((uint)227);                       // offset to point data
                    bw.Write((uint)0);                         // variable length records
                    bw.Write((byte)0);                         // point data format 0
                    bw.Write((ushort)20);                      // point record length
                    bw.Write((uint)cPoints.Count);
                    bw.Write((uint)cPoints.Count); for (int i = 0; i < 4; i++) bw.Write((uint)0);   // points by return
                    bw.Write(dScale); bw.Write(dScale); bw.Write(dScale);
                    bw.Write(minX); bw.Write(minY); bw.Write(minZ);
                    bw.Write(maxX); bw.Write(minX); bw.Write(maxY); bw.Write(minY); bw.Write(maxZ); bw.Write(minZ);
                    foreach (Point3d p in cPoints)
                    {
                        bw.Write((int)Math.Round((p.X - minX) / dScale));
                        bw.Write((int)Math.Round((p.Y - minY) / dScale));
                        bw.Write((int)Math.Round((p.Z - minZ) / dScale));
                        bw.Write((ushort)0);                   // intensity
                        bw.Write((byte)1);                     // return 1 of 1
                        bw.Write((byte)0);                     // classification
                        bw.Write((sbyte)0);                    // scan angle
                        bw.Write((byte)0);                     // user data
                        bw.Write((ushort)0);                   // point source id
                    }
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                csError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }

        private static byte[] FixedAscii(string cs, int nLen)
        {
            byte[] b = new byte[nLen];
            byte[] s = Encoding.ASCII.GetBytes(cs);
            Array.Copy(s, b, Math.Min(s.Length, nLen));
            return b;
        }
    }
}
