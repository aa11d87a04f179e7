using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    //Esportazioni: coordinate UV e FBX dei modelli OBJ, DSM ritagliato con GDAL, immagini e riferimenti esterni
    public static partial class AnpUtil
    {
        #region OBJ / FBX

        /// <summary>
        /// Scrive in csObjOut il file OBJ csObjIn con le coordinate di texture generate: ogni faccia è proiettata
        /// sul piano coordinato più vicino alla sua giacitura (mappatura a cubo), una ripetizione della texture
        /// ogni nSize unità. Ritorna 0 se riuscito, 1 senza file di partenza, 2 senza facce, 3 per un errore.
        /// </summary>
        public static int GenerateUV(string csObjIn, string csObjOut, int nSize)
        {
            if (!File.Exists(csObjIn)) return 1;
            try
            {
                CultureInfo ic = CultureInfo.InvariantCulture;
                double dSize = nSize > 0 ? nSize : 1;
                List<double[]> cVertices = new List<double[]>();
                StringBuilder sb = new StringBuilder();
                int nVt = 0, nFaces = 0;
                foreach (string csLine in File.ReadLines(csObjIn))
                {
                    string csTrim = csLine.Trim();
                    string[] t = csTrim.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (t.Length == 0) { sb.AppendLine(csLine); continue; }
                    if (t[0] == "v" && t.Length >= 4)
                    {
                        cVertices.Add(new[] { double.Parse(t[1], ic), double.Parse(t[2], ic), double.Parse(t[3], ic) });
                        sb.AppendLine(csLine);
                    }
                    else if (t[0] == "vt")
                        continue;   //le coordinate di partenza sono sostituite
                    else if (t[0] == "f" && t.Length >= 4)
                    {
                        int[] v = new int[t.Length - 1];
                        string[] vn = new string[t.Length - 1];
                        for (int i = 1; i < t.Length; i++)
                        {
                            string[] parts = t[i].Split('/');
                            int n = int.Parse(parts[0], ic);
                            v[i - 1] = n < 0 ? cVertices.Count + n : n - 1;
                            vn[i - 1] = parts.Length > 2 ? parts[2] : "";
                        }
                        //normale della faccia (Newell): l'asse dominante sceglie il piano di proiezione
                        double nx = 0, ny = 0, nz = 0;
                        for (int i = 0; i < v.Length; i++)
                        {
                            double[] a = cVertices[v[i]], b = cVertices[v[(i + 1) % v.Length]];
                            nx += (a[1] - b[1]) * (a[2] + b[2]);
                            ny += (a[2] - b[2]) * (a[0] + b[0]);
                            nz += (a[0] - b[0]) * (a[1] + b[1]);
                        }
                        int nU = 0, nV = 1;
                        if (Math.Abs(nx) >= Math.Abs(ny) && Math.Abs(nx) >= Math.Abs(nz)) { nU = 1; nV = 2; }
                        else if (Math.Abs(ny) >= Math.Abs(nz)) { nU = 0; nV = 2; }

                        StringBuilder sbFace = new StringBuilder("f");
                        for (int i = 0; i < v.Length; i++)
                        {
                            double[] p = cVertices[v[i]];
                            sb.AppendLine(string.Format(ic, "vt {0} {1}", p[nU] / dSize, p[nV] / dSize));
                            nVt++;
                            sbFace.Append(' ').Append(v[i] + 1).Append('/').Append(nVt);
                            if (vn[i].Length > 0) sbFace.Append('/').Append(vn[i]);
                        }
                        sb.AppendLine(sbFace.ToString());
                        nFaces++;
                    }
                    else
                        sb.AppendLine(csLine);
                }
                if (nFaces == 0) return 2;
                File.WriteAllText(csObjOut, sb.ToString());
                return 0;
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
                return 3;
            }
        }

        /// <summary>
        /// FBX accanto al file OBJ (stesso nome), scritto dall'esportatore di Assimp; false se l'esportatore
        /// non c'è o non scrive il formato.
        /// </summary>
        public static bool ExportFbx(string csObjFile)
        {
            try
            {
                if (!File.Exists(csObjFile)) return false;
                string csFbxFile = Path.ChangeExtension(csObjFile, ".fbx");
                using (Assimp.AssimpContext cContext = new Assimp.AssimpContext())
                {
                    Assimp.Scene cScene = cContext.ImportFile(csObjFile);
                    if (cScene == null || !cContext.ExportFile(cScene, csFbxFile, "fbx")) return false;
                }
                return File.Exists(csFbxFile);
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
                return false;
            }
        }

        #endregion

        #region GDAL

        /// <summary>
        /// DSM ritagliato sul poligono del KML: batch di gdalwarp (-cutline) nella cartella dei convertitori,
        /// eseguito; il risultato è "<tif>_DSM.tif" accanto al tif.
        /// </summary>
        public static void CreateGDalBatch(string csTifFile, string csKmlFile)
        {
            string csOutFile = Path.Combine(Path.GetDirectoryName(csTifFile), Path.GetFileNameWithoutExtension(csTifFile) + "_DSM.tif");
            try
            {
                string csGdalPath = AnpCommon.ConverterFolder;
                Directory.CreateDirectory(csGdalPath);
                string csBatFile = Path.Combine(csGdalPath, "gdalcutline.bat");
                using (StreamWriter w = new StreamWriter(csBatFile))
                {
                    w.WriteLine("setlocal");
                    w.WriteLine("set PROJ_LIB={0}\\gdal\\proj9\\share", csGdalPath);
                    w.WriteLine("\"{0}\\gdal\\gdalwarp.exe\" --config GDAL_CACHEMAX 512 -wo NUM_THREADS=ALL_CPUS -overwrite -of GTiff -co TFW=YES -dstalpha -cutline \"{1}\" -crop_to_cutline \"{2}\" \"{3}\"",
                                csGdalPath, csKmlFile.Replace("%", "%%"), csTifFile.Replace("%", "%%"), csOutFile.Replace("%", "%%"));
                    w.WriteLine("endlocal");
                }
                if (File.Exists(csOutFile)) File.Delete(csOutFile);
                LaunchProcessWait(csBatFile, "", true);
            }
            catch (Exception ex)
            {
                AnpPromptMng.WriteMessage("\n" + ex.Message);
            }
            AnpPromptMng.WriteMessage(File.Exists(csOutFile) ? "\nDSM: " + csOutFile : "\nFailed to generate DSM from " + csTifFile);
        }

        #endregion

        #region Immagini e riferimenti esterni

        //Cartella accanto al disegno in cui si copiano le immagini e i riferimenti esterni
        private static string GetXRefFolder()
        {
            if (!AnpPromptMng.IsDocSaved())
            {
                AnpPromptMng.WriteMessage("\nSave the drawing first.");
                return null;
            }
            string csFolder = AnpPromptMng.GetDocPath(true) + "_XRef";
            Directory.CreateDirectory(csFolder);
            return csFolder;
        }

        /// <summary>
        /// Copia nella cartella "<disegno>_XRef" i file delle immagini raster del disegno.
        /// </summary>
        public static int ExportImage()
        {
            string csFolder = GetXRefFolder();
            if (csFolder == null) return 0;
            List<string> cFiles = new List<string>();
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                BlockTableRecord ms = (BlockTableRecord)ta.GetObject(bt[BlockTableRecord.ModelSpace], OpenMode.ForRead);
                foreach (ObjectId id in ms)
                {
                    RasterImage cImage = ta.GetObject(id, OpenMode.ForRead) as RasterImage;
                    if (cImage == null || !cImage.ImageDefId.IsValid) continue;
                    RasterImageDef cDef = (RasterImageDef)ta.GetObject(cImage.ImageDefId, OpenMode.ForRead);
                    string csFile = string.IsNullOrEmpty(cDef.ActiveFileName) ? cDef.SourceFileName : cDef.ActiveFileName;
                    if (!string.IsNullOrEmpty(csFile) && !cFiles.Contains(csFile)) cFiles.Add(csFile);
                }
                ta.Commit();
            }
            return CopyFiles(cFiles, csFolder);
        }

        /// <summary>
        /// Copia nella cartella "<disegno>_XRef" i disegni collegati come riferimenti esterni.
        /// </summary>
        public static int ExportXRef()
        {
            string csFolder = GetXRefFolder();
            if (csFolder == null) return 0;
            List<string> cFiles = new List<string>();
            Database db = Program.AnpDocument.ActiveDatabase;
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            using (Transaction ta = db.TransactionManager.StartTransaction())
            {
                BlockTable bt = (BlockTable)ta.GetObject(db.BlockTableId, OpenMode.ForRead);
                foreach (ObjectId id in bt)
                {
                    BlockTableRecord btr = (BlockTableRecord)ta.GetObject(id, OpenMode.ForRead);
                    if (btr.IsFromExternalReference && !string.IsNullOrEmpty(btr.PathName) && !cFiles.Contains(btr.PathName))
                        cFiles.Add(btr.PathName);
                }
                ta.Commit();
            }
            return CopyFiles(cFiles, csFolder);
        }

        //Copia i file (relativi alla cartella del disegno se non assoluti); ritorna quanti ne ha copiati
        private static int CopyFiles(List<string> cFiles, string csFolder)
        {
            string csDocFolder = Path.GetDirectoryName(AnpPromptMng.GetDocPath(false));
            int nCopied = 0;
            foreach (string csFile in cFiles)
            {
                string csSource = Path.IsPathRooted(csFile) ? csFile : Path.GetFullPath(Path.Combine(csDocFolder, csFile));
                if (!File.Exists(csSource))
                {
                    AnpPromptMng.WriteMessage("\nFile not found: " + csSource);
                    continue;
                }
                File.Copy(csSource, Path.Combine(csFolder, Path.GetFileName(csSource)), true);
                nCopied++;
            }
            AnpPromptMng.WriteMessage("\n" + nCopied + " file -> " + csFolder);
            return nCopied;
        }

        #endregion
    }
}
