using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Autodesk.AutoCAD.Geometry;

namespace ZenriTra.Class
{
    /// <summary>
    /// Geometrie di un file KML come liste di punti: polilinee, poligoni e punti (letti da
    /// APGEKmlAI, trasformati nel fuso UTM se dato), e la richiesta web dei servizi di quota.
    /// </summary>
    public class APGEKml
    {
        public List<List<Point3d>> Polyline { get; private set; } = new List<List<Point3d>>();
        public List<List<Point3d>> Polygon { get; private set; } = new List<List<Point3d>>();
        public List<Point3d> Points { get; private set; } = new List<Point3d>();

        /// <summary>
        /// Legge il file KML (vedi APGEKmlAI.Process).
        /// </summary>
        public AnpCommon.Status Process(string csFile, int nUtmZone)
        {
            var cReader = new APGEKmlAI();
            AnpCommon.Status eRes = cReader.Process(csFile, nUtmZone);
            Polyline = cReader.Polylines.Select(p => p.Points.ToList()).ToList();
            Polygon = cReader.Polygons.Select(p => p.Points.ToList()).ToList();
            Points = cReader.Points.Select(p => p.Point).ToList();
            return eRes;
        }

        /// <summary>
        /// GET della richiesta; la risposta in csWebResponse. Error se la richiesta fallisce.
        /// </summary>
        public static AnpCommon.Status ProcessWebRequest(string csRequest, ref string csWebResponse)
        {
            try
            {
                using (var cClient = new WebClient())
                {
                    cClient.Encoding = System.Text.Encoding.UTF8;
                    csWebResponse = cClient.DownloadString(csRequest);
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception ex)
            {
                csWebResponse = ex.Message;
                return AnpCommon.Status.Error;
            }
        }
    }
}
