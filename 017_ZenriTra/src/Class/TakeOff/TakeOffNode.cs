/*
 * Accumulates per-layer takeoff totals from AutoCAD entities. Points and block references raise
 * Instances, and when polygons are set they count only inside them. Polylines and lines add to
 * Length, and closed polylines also add to Area. TakeOffNodeSAL pairs a name with a list of nodes
 * and supplies one column of the SAL table.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;

namespace ZenriTra.Class.TakeOff
{
    public class TakeOffNode
    {
        public List<TakeOffItem> Items = new List<TakeOffItem>();
        /// <summary>
        /// Kept out of System.Text.Json output.
        /// </summary>
        [JsonIgnore]
        public string LastError { get; set; }
        /// <summary>
        /// Set by TakeOffMngr.AddEntity to the manager's own list; null or empty means every point
        /// and block is counted.
        /// </summary>
        public List<List<Point3d>> m_cPolygons;

        public string Layer { get; set; }

        public int Instances { get; set; }
        public double Length { get; set; }

        public double Area { get; set; }

        public void Process(Entity cEnt)
        {
            try
            {
                // A position lying inside several polygons adds one for each polygon that contains
                // it. Example: two overlapping polygons both holding the point give Instances +2.
                if (cEnt as DBPoint != null)
                {
                    if (m_cPolygons != null && m_cPolygons.Count() > 0)
                    {
                        foreach (var cPoly in m_cPolygons)
                        {
                            if (AnpUtil.PointInPolygon((cEnt as DBPoint).Position, cPoly)) Instances++;
                        }
                    }
                    else
                        Instances++;
                }
                else if (cEnt as BlockReference != null)
                {
                    if (m_cPolygons != null && m_cPolygons.Count() > 0)
                    {
                        foreach (var cPoly in m_cPolygons)
                        {
                            if (AnpUtil.PointInPolygon((cEnt as BlockReference).Position, cPoly)) Instances++;
                        }
                    }
                    else
                        Instances++;
                }
                else if (cEnt as Polyline != null)
                {
                    Polyline cPolyline = cEnt as Polyline;
                    Length += cPolyline.Length;
                    // Area is added when the Closed flag is set or when IsPolylineClosed accepts
                    // the vertex list with tolerance 0.1.
                    bool bPolyClosed = AnpPolylineMng.IsPolylineClosed(AnpPolylineMng.GetPoints3DFromPolyline(cPolyline), 0.1);
                    if (cPolyline.Closed == true || bPolyClosed == true)
                        Area += cPolyline.Area;
                }
                else if (cEnt as Polyline3d != null)
                {
                    Polyline3d cPolyline = cEnt as Polyline3d;
                    Length += cPolyline.Length;
                    var points = AnpPolylineMng.GetPoints3DFromPolyline(cPolyline);
                    bool bPolyClosed = AnpPolylineMng.IsPolylineClosed(points, 0.1);
                    if (cPolyline.Closed == true || bPolyClosed == true)
                        Area +=AnpPolylineMng.GetArea2d(points);
                }
                else if (cEnt as Line != null)
                {
                    Length += (cEnt as Line).Length;
                }
            }
            catch (System.Exception ex)
            {
                // The exception is stored and not rethrown, and any total already added before the
                // failure stays.
                LastError = ex.Message;
            }
        }
    }

    public class TakeOffNodeSAL
    {
        public string Name { get; set; }
        public List<TakeOffNode> Node { get; set; }
    }
}
