using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra
{
    internal partial class AnpPointsMng
    {
        /// <summary>
        /// Mesh (file OBJ accanto alla nuvola, stesso nome) dalla nuvola di punti LAS, PLY o di testo (PTS/XYZ):
        /// i punti sono diradati su una griglia in pianta secondo la qualità scelta (AnpMeshPresetsDlg.Preset:
        /// 0 bassa, 1 media, 2 alta) e triangolati con la triangolazione dei terreni.
        /// </summary>
        public static AnpCommon.Status MeshFromPointCloudCreate(string csCloudFile, out string csError)
        {
            csError = string.Empty;
            try
            {
                if (!File.Exists(csCloudFile))
                {
                    csError = "File not found " + csCloudFile;
                    return AnpCommon.Status.InvalidInput;
                }
                List<Point3d> cPoints;
                string csExt = Path.GetExtension(csCloudFile).ToLowerInvariant();
                if (csExt == ".laz")
                {
                    csError = "Compressed LAZ files are not read: convert to LAS " + csCloudFile;
                    return AnpCommon.Status.InvalidInput;
                }
                if (csExt == ".las")
                {
                    if (!ReadLasPoints(csCloudFile, true, out long _, out cPoints, out csError)) return AnpCommon.Status.InvalidInput;
                }
                else if (csExt == ".ply")
                {
                    if (!ReadPlyPoints(csCloudFile, out cPoints, out csError)) return AnpCommon.Status.InvalidInput;
                }
                else
                {
                    cPoints = new List<Point3d>();
                    foreach (string csLine in File.ReadLines(csCloudFile))
                    {
                        string[] t = csLine.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                        if (t.Length >= 3 &&
                            double.TryParse(t[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) &&
                            double.TryParse(t[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y) &&
                            double.TryParse(t[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double z))
                            cPoints.Add(new Point3d(x, y, z));
                    }
                }
                if (cPoints.Count < 3)
                {
                    csError = "No points in " + csCloudFile;
                    return AnpCommon.Status.InvalidInput;
                }

                //diradamento: un punto (il più alto) per cella della griglia
                int[] nCells = { 100, 300, 1000 };
                int nPreset = Math.Max(0, Math.Min(2, ZenriTra.Dialogs.Punti.AnpMeshPresetsDlg.Preset));
                double minX = cPoints.Min(p => p.X), minY = cPoints.Min(p => p.Y);
                double dSide = Math.Max(cPoints.Max(p => p.X) - minX, cPoints.Max(p => p.Y) - minY);
                double dCell = dSide > 0 ? dSide / nCells[nPreset] : 1;
                List<Point3d> cGrid = cPoints
                    .GroupBy(p => new { i = (long)Math.Floor((p.X - minX) / dCell), j = (long)Math.Floor((p.Y - minY) / dCell) })
                    .Select(g => g.OrderByDescending(p => p.Z).First()).ToList();

                List<AnpEntity> cFaces = new List<AnpEntity>();
                if (!AnpTerrainMng.TriangulateEx(cGrid, null, (List<AnpLine>)null, ref cFaces) || cFaces.Count == 0)
                {
                    csError = "Triangulation failed " + csCloudFile;
                    return AnpCommon.Status.Error;
                }

                //OBJ: vertici condivisi fra le facce
                CultureInfo ic = CultureInfo.InvariantCulture;
                Dictionary<Point3d, int> cIndex = new Dictionary<Point3d, int>();
                StringBuilder sbV = new StringBuilder();
                StringBuilder sbF = new StringBuilder();
                foreach (AnpEntity cFace in cFaces)
                {
                    sbF.Append('f');
                    foreach (Point3d p in cFace.Points.Take(3))
                    {
                        if (!cIndex.TryGetValue(p, out int n))
                        {
                            n = cIndex.Count + 1;
                            cIndex.Add(p, n);
                            sbV.AppendLine(string.Format(ic, "v {0} {1} {2}", p.X, p.Y, p.Z));
                        }
                        sbF.Append(' ').Append(n);
                    }
                    sbF.AppendLine();
                }
                string csObjFile = Path.ChangeExtension(csCloudFile, ".obj");
                File.WriteAllText(csObjFile, "o " + Path.GetFileNameWithoutExtension(csCloudFile) + Environment.NewLine + sbV + sbF);
                AnpPromptMng.WriteMessage("\nOBJ: " + csObjFile);
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                csError = ex.Message;
                return AnpCommon.Status.Error;
            }
        }
    }
}
