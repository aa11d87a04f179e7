using System.Collections.Generic;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace ZenriTra.Tests
{
    // Geometria in pianta di AnpUtil, su cui poggiano bordi, sezioni e superfici.
    public class AnpUtilTests
    {
        private static readonly List<Point3d> Square = new List<Point3d>
        {
            new Point3d(0, 0, 1), new Point3d(10, 0, 2), new Point3d(10, 10, 3), new Point3d(0, 10, 4)
        };

        [Fact]
        public void PointInPolygon_and_PointOnPolygon_tell_inside_border_and_outside()
        {
            Assert.True(AnpUtil.PointInPolygon(new Point3d(5, 5, 0), Square));
            Assert.False(AnpUtil.PointInPolygon(new Point3d(15, 5, 0), Square));
            Assert.True(AnpUtil.PointOnPolygon(new Point3d(10, 5, 0), Square));
            Assert.False(AnpUtil.PointOnPolygon(new Point3d(5, 5, 0), Square));
        }

        [Fact]
        public void PointInTriangle_returns_edge_inside_or_outside()
        {
            Point3d a = new Point3d(0, 0, 0), b = new Point3d(4, 0, 0), c = new Point3d(0, 4, 0);
            Assert.Equal(1, AnpUtil.PointInTriangle(a, b, c, new Point3d(1, 1, 0)));
            Assert.Equal(2, AnpUtil.PointInTriangle(a, b, c, new Point3d(2, 2, 0)));
            Assert.Equal(0, AnpUtil.PointInTriangle(a, b, c, new Point3d(3, 3, 0)));
        }

        [Fact]
        public void LineIntersection_respects_the_segment_limits()
        {
            Point3d i;
            Assert.True(AnpUtil.LineIntersection(new Point3d(0, 0, 0), new Point3d(4, 4, 8), new Point3d(0, 4, 0), new Point3d(4, 0, 0), true, out i));
            Assert.Equal(new Point3d(2, 2, 4), i);
            Assert.False(AnpUtil.LineIntersection(new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 4, 0), new Point3d(4, 0, 0), true, out i));
            Assert.True(AnpUtil.LineIntersection(new Point3d(0, 0, 0), new Point3d(1, 1, 0), new Point3d(0, 4, 0), new Point3d(4, 0, 0), false, out i));
        }

        [Fact]
        public void Extremes_and_quota_are_read_from_the_points()
        {
            Assert.Equal(new Point3d(0, 0, 1), AnpUtil.GetMinPointX(Square));
            Assert.Equal(1, AnpUtil.GetQuotaMin(Square));
            Assert.Equal(4, AnpUtil.GetQuotaMax(Square));
            Assert.Equal(new Point3d(5, 5, 2.5), AnpUtil.GetBaricentro(Square));
        }
    }
}
