using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Segmento fra due punti.
    /// </summary>
    public class VelsabexLine
    {
        private Point3d m_cPointStart;
        private Point3d m_cPointEnd;

        public Point3d PointStart { get { return m_cPointStart; } set { m_cPointStart = value; } }
        public Point3d PointEnd { get { return m_cPointEnd; } set { m_cPointEnd = value; } }
        public double Length { get { return m_cPointStart.DistanceTo(m_cPointEnd); } }

        public VelsabexLine(Point3d cPointStart, Point3d cPointEnd)
        {
            m_cPointStart = cPointStart;
            m_cPointEnd = cPointEnd;
        }
    }
}
