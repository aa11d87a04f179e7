using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Xunit;

namespace ZenriTra.Tests
{
    // Geometria di AnpUtil e AnpFacesMng: poligoni, perpendicolari, facce.
    public class AnpGeometryTests
    {
        private static List<Point3d> Square(double x0, double y0, double size) => new List<Point3d>
        {
            new Point3d(x0, y0, 0), new Point3d(x0 + size, y0, 0), new Point3d(x0 + size, y0 + size, 0), new Point3d(x0, y0 + size, 0)
        };

        [Fact]
        public void PointInPolygonAI_handles_a_concave_polygon()
        {
            // a "U": the notch between the arms is outside
            var u = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(9, 0, 0), new Point3d(9, 9, 0), new Point3d(6, 9, 0),
                                        new Point3d(6, 3, 0), new Point3d(3, 3, 0), new Point3d(3, 9, 0), new Point3d(0, 9, 0) };
            Assert.True(AnpUtil.PointInPolygonAI(new Point3d(1, 8, 0), u));
            Assert.False(AnpUtil.PointInPolygonAI(new Point3d(4.5, 6, 0), u));
            Assert.True(AnpUtil.PointInPolygon2(new Point3d(9, 5, 0), u));
        }

        [Fact]
        public void GetPerpendicolare_puts_left_and_right_lengths_on_their_sides()
        {
            Assert.True(AnpUtil.GetPerpendicolare(new Point3d(0, 0, 0), new Point3d(5, 0, 0), new Point3d(10, 0, 0), 2, 3, out Point3d p1, out Point3d p2));
            Assert.Equal(new Point3d(5, 2, 0), p1);
            Assert.Equal(new Point3d(5, -3, 0), p2);
            Assert.False(AnpUtil.GetPerpendicolare(new Point3d(1, 1, 0), new Point3d(1, 1, 0), new Point3d(1, 1, 0), 2, 2, out _, out _));
        }

        [Fact]
        public void UnionPolygon_merges_overlapping_squares_and_keeps_apart_ones()
        {
            AnpUtil.UnionPolygon(Square(0, 0, 10), Square(5, 5, 10), out List<List<Point3d>> merged);
            Assert.Single(merged);
            Assert.Equal(175, AnpFacesMng.GetArea2D(new List<AnpEntity> { new AnpEntity { Points = merged[0] } }), 6);

            AnpUtil.UnionPolygon(Square(0, 0, 1), Square(5, 5, 1), out List<List<Point3d>> apart);
            Assert.Equal(2, apart.Count);
        }

        [Fact]
        public void FindElevation2_interpolates_on_the_face_plane_and_misses_outside()
        {
            var face = new AnpEntity { Points = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(10, 0, 10), new Point3d(0, 10, 0) } };
            Assert.Equal(3, AnpFacesMng.FindElevation2(new List<AnpEntity> { face }, new Point3d(3, 3, 0)), 9);
            Assert.Equal(-9999, AnpFacesMng.FindElevation2(new List<AnpEntity> { face }, new Point3d(9, 9, 0)));
        }

        [Fact]
        public void ExtractContourn_keeps_only_edges_of_one_face()
        {
            Point3d a = new Point3d(0, 0, 0), b = new Point3d(1, 0, 0), c = new Point3d(1, 1, 0), d = new Point3d(0, 1, 0);
            var faces = new List<AnpEntity>
            {
                new AnpEntity { Points = new List<Point3d> { a, b, c } },
                new AnpEntity { Points = new List<Point3d> { a, c, d } }
            };
            AnpFacesMng.ExtractContourn(faces, false, out List<AnpLine> lines);
            Assert.Equal(4, lines.Count);
            Assert.DoesNotContain(lines, l => (l.PointStart == a && l.PointEnd == c) || (l.PointStart == c && l.PointEnd == a));
            Assert.Equal(1.0, AnpFacesMng.GetArea3D(faces), 9);
        }
    }
}
