using CalneDor.Core;
using System;

namespace CalneDor.Base.Math.Geometry
{
    /// <summary>
    /// Triangle represented as three points.
    /// </summary>
    public struct Triangle : IEquatable<Triangle>
    {
        #region Static Fields

        /// <summary>
        /// A (0, 0), (0, 0), (0, 0) Points (Triangle).
        /// </summary>
        public static readonly Triangle Zero = new Triangle(FloatingPoint.Zero,
            FloatingPoint.Zero, FloatingPoint.Zero);

        #endregion Static Fields

        #region Fields
        private FloatingPoint a, b, c;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Triangle"/> struct.
        /// </summary>
        /// <param name="a">The first vertex.</param>
        /// <param name="b">The second vertex.</param>
        /// <param name="c">The third vertex.</param>
        public Triangle(FloatingPoint a, FloatingPoint b, FloatingPoint c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the vertex A.
        /// </summary>
        /// <value>
        /// The vertex A.
        /// </value>
        public FloatingPoint VertexA
        {
            get { return a; }
            set { a = value; }
        }

        /// <summary>
        /// Gets the area.
        /// </summary>
        public double Area => GetArea(VertexA, VertexB, VertexC);

        /// <summary>
        /// Gets or sets the vertex B.
        /// </summary>
        /// <value>
        /// The vertex B.
        /// </value>
        public FloatingPoint VertexB
        {
            get { return b; }
            set { b = value; }
        }

        /// <summary>
        /// Gets or sets the vertex C.
        /// </summary>
        /// <value>
        /// The vertex C.
        /// </value>
        public FloatingPoint VertexC
        {
            get { return c; }
            set { c = value; }
        }

        /// <summary>
        /// Exact comparison with all three vertices equal to FloatingPoint.Zero.
        /// </summary>
        public bool IsZero => Equals(Zero);

        /// <summary>
        /// Winding = 1, 0 or -1 depending on direction.
        /// </summary>
        public int Winding => GetWinding(VertexA, VertexB, VertexC);

        #endregion Properties
        #region Methods

        /// <summary>
        /// Almosts the equal.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        /// The result of the operation
        /// </returns>
        public bool AlmostEqual(Triangle other)
        {
            // Vertices are compared in order, so the same triangle listed from another vertex, or
            // reversed, is not almost equal.
            return a.AlmostEqual(other.a)
                    && b.AlmostEqual(other.b)
                    && c.AlmostEqual(other.c);
        }

        /// <summary>
        /// Almosts the equal.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="epsilon">The epsilon.</param>
        /// <returns>
        /// The result of the operation
        /// </returns>
        public bool AlmostEqual(Triangle other, double epsilon)
        {
            return a.AlmostEqual(other.a, epsilon)
                    && b.AlmostEqual(other.b, epsilon)
                    && c.AlmostEqual(other.c, epsilon);
        }

        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            return obj is Triangle && Equals((Triangle) obj);
        }

        /// <summary>
        /// Gets the area.
        /// </summary>
        /// <param name="pointA">The point a.</param>
        /// <param name="pointB">The point b.</param>
        /// <param name="pointC">The point c.</param>
        /// <returns>
        /// Area of the triangle
        /// </returns>
        public static double GetArea(FloatingPoint pointA, FloatingPoint pointB, FloatingPoint pointC)
        {
            // Heron's formula on the side lengths; the result is unsigned and does not depend on
            // vertex order. Example: sides 3, 4, 5 give s = 6 and sqrt(6*3*2*1) = 6.
            var a = pointA.GetDistanceTo(pointB);
            var b = pointB.GetDistanceTo(pointC);
            var c = pointC.GetDistanceTo(pointA);
            var s = (a + b + c)/2;
            return System.Math.Sqrt(s*(s - a)*(s - b)*(s - c));
        }

        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // XOR ignores vertex order, so permuted triangles share a hash while Equals still
            // tells them apart.
            return a.GetHashCode() ^ b.GetHashCode() ^ c.GetHashCode();
        }

        /// <param name="pointA">The point a.</param>
        /// <param name="pointB">The point b.</param>
        /// <param name="pointC">The point c.</param>
        /// <returns>
        /// The result of the operation
        /// </returns>
        public static int GetWinding(FloatingPoint pointA, FloatingPoint pointB, FloatingPoint pointC)
        {
            // Sign of the cross product of AB and AC, which is twice the signed area. Example:
            // A(0,0), B(1,0), C(0,1) gives product 1 and so 1; swapping B and C gives -1.
            var dxAB = pointB.X - pointA.X;
            var dyAB = pointB.Y - pointA.Y;
            var dxAC = pointC.X - pointA.X;
            var dyAC = pointC.Y - pointA.Y;
            var product = dxAB*dyAC - dyAB*dxAC;
            // The 1e-9 band is absolute and not scaled to the triangle's size. Any triangle whose
            // doubled area lies within 1e-9 of zero counts as collinear and gives 0.
            return product > 1e-9 ? 1 : (product < -1e-9 ? -1 : 0);
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format("{0}({1},{2},{3})", GetType().Name, a, b, c);
        }

        #endregion Methods
        #region IEquatable<Triangle> Members

        public bool Equals(Triangle other)
        {
            // Exact comparison per vertex and in order; rotated or reversed vertex lists are not
            // equal.
            return a.Equals(other.a) && b.Equals(other.b) && c.Equals(other.c);
        }

        #endregion IEquatable<Triangle> Members
    }
}
