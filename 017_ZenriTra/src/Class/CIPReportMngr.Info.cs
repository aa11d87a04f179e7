using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Geometry;
using Flir.Atlas.Image;
using ZenriTra.Class.InfraPro;

namespace ZenriTra.Class
{
    public static partial class CIPReportMngr
    {
        /// <summary>
        /// Dati di una registrazione IRPHOTO ("X;Y;immagine[;Lat;Long]", X eventualmente
        /// preceduto dal percorso del disegno): nome dell'immagine, distanza dall'hot spot e
        /// coordinate; Lat/Long dai campi 3/4 o, se mancano, dal GPS EXIF dell'immagine.
        /// </summary>
        public static bool GetInfoFile(string csFolder, string csRecord, Point3d cHotSpot, ref string csImage, ref double dRadius,
                                       ref double X, ref double Y, ref double Lat, ref double Long)
        {
            string[] aFields = csRecord.Split(';');
            if (aFields.Length < 3)
                return false;
            X = AnpCommon.ConvertToDouble(Path.GetFileName(aFields[0]));
            Y = AnpCommon.ConvertToDouble(aFields[1]);
            csImage = aFields[2];
            dRadius = Math.Sqrt(Math.Pow(X - cHotSpot.X, 2) + Math.Pow(Y - cHotSpot.Y, 2));
            if (aFields.Length >= 5)
            {
                Lat = AnpCommon.ConvertToDouble(aFields[3]);
                Long = AnpCommon.ConvertToDouble(aFields[4]);
                return true;
            }
            string csFile = (csFolder ?? string.Empty) + csImage;
            if (File.Exists(csFile))
            {
                using (Image cImg = Image.FromFile(csFile))
                {
                    double? dLat = ReadGpsCoord(cImg, 0x0001, 0x0002);
                    double? dLong = ReadGpsCoord(cImg, 0x0003, 0x0004);
                    if (dLat.HasValue) Lat = dLat.Value;
                    if (dLong.HasValue) Long = dLong.Value;
                }
            }
            return true;
        }

        /// <summary>
        /// Gradi decimali del tag GPS EXIF (tre razionali gradi/primi/secondi), negativi per
        /// S/W; null se il tag manca.
        /// </summary>
        private static double? ReadGpsCoord(Image cImg, int nRefTag, int nValueTag)
        {
            if (!cImg.PropertyIdList.Contains(nValueTag))
                return null;
            byte[] aVal = cImg.GetPropertyItem(nValueTag).Value;
            if (aVal.Length < 24)
                return null;
            double Rational(int i) => BitConverter.ToUInt32(aVal, i) / (double)BitConverter.ToUInt32(aVal, i + 4);
            double dDeg = Rational(0) + Rational(8) / 60.0 + Rational(16) / 3600.0;
            if (cImg.PropertyIdList.Contains(nRefTag))
            {
                string csRef = Encoding.ASCII.GetString(cImg.GetPropertyItem(nRefTag).Value).TrimEnd('\0');
                if (csRef == "S" || csRef == "W") dDeg = -dDeg;
            }
            return dDeg;
        }

        /// <summary>
        /// Report (HTML nella cartella delle immagini) delle misure salvate per le immagini
        /// delle registrazioni: per ogni spot la temperatura, per ogni area media, minima e
        /// massima. Il report è poi aperto.
        /// </summary>
        public static AnpCommon.Status CreateReport(List<string> cRecords)
        {
            try
            {
                var ic = CultureInfo.InvariantCulture;
                var sb = new StringBuilder();
                sb.AppendLine("<html><head><meta charset=\"utf-8\"><title>InfraPro report</title></head><body>");
                sb.AppendLine("<h1>InfraPro - hot spot report</h1>");
                string csFolder = CInfraPro.ForceImgPath ?? string.Empty;
                foreach (string csRecord in cRecords)
                {
                    string[] aFields = csRecord.Split(';');
                    if (aFields.Length < 3)
                        continue;
                    string csImage = csFolder + aFields[2];
                    sb.AppendLine($"<h2>{System.Net.WebUtility.HtmlEncode(Path.GetFileName(csImage))}</h2>");
                    List<Point> cSpots = null;
                    List<Rectangle> cAreas = null;
                    if (!File.Exists(csImage) || !LoadMeasure(csImage, ref cSpots, ref cAreas))
                    {
                        sb.AppendLine("<p>No measure.</p>");
                        continue;
                    }
                    using (var cThermal = new ThermalImageFile(csImage))
                    {
                        foreach (Point pt in cSpots)
                            cThermal.Measurements.Add(pt);
                        foreach (Rectangle rc in cAreas)
                            cThermal.Measurements.Add(rc);
                        sb.AppendLine("<table border=\"1\"><tr><th>Measure</th><th>X</th><th>Y</th><th>T avg (°C)</th><th>T min (°C)</th><th>T max (°C)</th></tr>");
                        int n = 1;
                        foreach (var s in cThermal.Measurements.MeasurementSpots)
                            sb.AppendLine(string.Format(ic, "<tr><td>Spot {0}</td><td>{1}</td><td>{2}</td><td>{3:F2}</td><td></td><td></td></tr>", n++, s.X, s.Y, s.Value.Value));
                        n = 1;
                        foreach (var r in cThermal.Measurements.MeasurementRectangles)
                            sb.AppendLine(string.Format(ic, "<tr><td>Area {0}</td><td>{1}</td><td>{2}</td><td>{3:F2}</td><td>{4:F2}</td><td>{5:F2}</td></tr>",
                                n++, r.Location.X, r.Location.Y, r.Average.Value, r.Min.Value, r.Max.Value));
                        sb.AppendLine("</table>");
                    }
                }
                sb.AppendLine("</body></html>");
                string csReportFolder = Directory.Exists(csFolder) ? csFolder : Path.GetTempPath();
                string csReport = Path.Combine(csReportFolder, "InfraPro_Report.html");
                File.WriteAllText(csReport, sb.ToString());
                Process.Start(new ProcessStartInfo(csReport) { UseShellExecute = true });
                return AnpCommon.Status.Ok;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return AnpCommon.Status.Error;
            }
        }
    }
}
