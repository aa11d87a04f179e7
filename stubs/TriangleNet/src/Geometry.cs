// Stand-in for Triangle.NET (TriangleNet.Geometry / TriangleNet.Data): the input geometry and the result
// types 017_ZenriTra uses, written from its callers.
using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    /// <summary>Points (with a boundary mark and one attribute), segments and hole seeds.</summary>
    public class InputGeometry
    {
        internal readonly List<TriangleNet.Data.Vertex> Points = new List<TriangleNet.Data.Vertex>();
        internal readonly List<(int P0, int P1, int Boundary)> Segments = new List<(int, int, int)>();
        internal readonly List<(double X, double Y)> Holes = new List<(double, double)>();

        /// <summary>Number of points added.</summary>
        public int Count => Points.Count;

        public void AddPoint(double x, double y, int boundary, double attribute)
        {
            Points.Add(new TriangleNet.Data.Vertex(x, y, boundary, attribute));
        }

        public void AddPoint(double x, double y)
        {
            AddPoint(x, y, 0, 0);
        }

        public void AddSegment(int p0, int p1, int boundary)
        {
            Segments.Add((p0, p1, boundary));
        }

        public void AddHole(double x, double y)
        {
            Holes.Add((x, y));
        }
    }
}

namespace TriangleNet.Data
{
    /// <summary>A mesh vertex: position, boundary mark and attributes.</summary>
    public class Vertex
    {
        public Vertex(double x, double y, int boundary, double attribute)
        {
            X = x;
            Y = y;
            Boundary = boundary;
            Attributes = new[] { attribute };
        }

        public double X { get; }
        public double Y { get; }
        public int Boundary { get; }
        public double[] Attributes { get; }
    }

    /// <summary>A triangle of the mesh (vertices counter-clockwise).</summary>
    public class Triangle
    {
        private readonly Vertex[] m_aVertices;

        internal Triangle(Vertex a, Vertex b, Vertex c)
        {
            m_aVertices = new[] { a, b, c };
        }

        public Vertex GetVertex(int index)
        {
            return m_aVertices[index];
        }
    }
}
