using System;
using System.Xml.Linq;
using Xunit;

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The geometry beneath the stitcher that runs without a licence: the 3x3 matrix, the
    /// transforms between pictures, the rotations they use, the mosaic graph nodes and the
    /// correspondences between features.
    /// </summary>
    public class GeometryTests
    {
        static void AssertMatrix(Matrix expected, Matrix actual)
        {
            var e = expected.ToArray();
            var a = actual.ToArray();
            for (int i = 0; i < 9; i++)
                Assert.Equal(e[i], a[i], 9);
        }

        [Fact]
        public void MatrixInverseDeterminantAndXml()
        {
            var m = new Matrix(2, 1, 3, 0, 1, 4, 1, 0, 1);

            Assert.Equal(3, m.GetDeterminant(), 12);
            AssertMatrix(Matrix.Identity, m.Multiply(m.Inverse()));
            AssertMatrix(new Matrix(2, 0, 1, 1, 1, 0, 3, 4, 1), m.Transpose());
            Assert.Equal(m, Matrix.FromXmlString(m.ToXmlString()));
        }

        [Theory]
        [InlineData(TransformType.Translation, new[] { 3.0, -2.0 })]
        [InlineData(TransformType.Similarity, new[] { 0.9, 0.2, 5.0, 1.0 })]
        [InlineData(TransformType.Affine, new[] { 1.1, 0.1, 4.0, -0.2, 0.9, 2.0 })]
        [InlineData(TransformType.Projective, new[] { 1.0, 0.1, 4.0, 0.05, 1.0, 2.0, 0.001, 0.002 })]
        [InlineData(TransformType.RotationEuler, new[] { 0.3, -0.2, 0.1 })]
        [InlineData(TransformType.Rotation, new[] { 0.1, 0.4, -0.2 })]
        public void TransformInverseUndoesTransform(TransformType type, double[] parameters)
        {
            var transform = new TransformInfo(type).CreateTransform();
            parameters.CopyTo(transform.Parameters, 0);

            var inverse = transform.GetInverse();

            Assert.Equal(type, inverse.Type);
            AssertMatrix(Matrix.Identity, transform.Add(inverse).ToMatrix());
            // A projective matrix is kept scaled to a last entry of 1.
            var expected = transform.ToMatrix().Inverse();
            if (type == TransformType.Projective)
                expected = expected.Multiply(1 / expected.M33);
            AssertMatrix(expected, inverse.ToMatrix());
        }

        [Fact]
        public void TransformAddAppliesItselfFirst()
        {
            var scale = new TransformInfo(TransformType.Scaling1).CreateTransform();
            scale.Parameters[0] = 2;
            var shift = new TranslationTransform(10, 0);

            // The chained transform keeps this transform's kind: a scaling followed by a shift,
            // read back as a scaling, keeps only the scale.
            Assert.Equal(2, scale.Add(shift).Parameters[0], 12);
            var chained = new TranslationTransform(1, 2).Add(shift);
            Assert.Equal(11, ((TranslationTransform)chained).Tx, 12);
            Assert.Equal(2, ((TranslationTransform)chained).Ty, 12);
        }

        [Fact]
        public void TransformXmlAndGradients()
        {
            var transform = new TransformInfo(TransformType.Affine).CreateTransform();
            new[] { 1.1, 0.1, 4.0, -0.2, 0.9, 2.0 }.CopyTo(transform.Parameters, 0);

            var copy = Transform.FromXml(XElement.Parse(transform.ToXml().ToString()));
            Assert.Equal(transform.Parameters, copy.Parameters);
            Assert.Equal(3, transform.MinimumSupport);

            Matrix[] gradients = null;
            transform.GetGradient(ref gradients);
            // The affine matrix is linear in its parameters: the derivative by a12 is the unit
            // matrix at row 1, column 2.
            AssertMatrix(new Matrix(0, 1, 0, 0, 0, 0, 0, 0, 0), gradients[1]);
        }

        [Fact]
        public void RotationMatricesRoundTrip()
        {
            var euler = EulerRotation.ToMatrix(0.5, 0, 0);
            // Pan turns the optical axis (third column) toward X.
            Assert.Equal(Math.Sin(0.5), euler.M13, 12);
            Assert.Equal(Math.Cos(0.5), euler.M33, 12);

            var exponential = ExponentialRotation.ToMatrix(0.2, -0.3, 0.4);
            AssertMatrix(Matrix.Identity, exponential.Multiply(exponential.Transpose()));
            ExponentialRotation.FromMatrix(exponential, out var r1, out var r2, out var r3);
            Assert.Equal(0.2, r1, 9);
            Assert.Equal(-0.3, r2, 9);
            Assert.Equal(0.4, r3, 9);
        }

        [Fact]
        public void GraphNodeXmlRoundTrip()
        {
            var node = new MosaicGraphNode(3, new CalneDor.Base.IntegerSize(640, 480));

            var copy = MosaicGraphNode.FromXml(node.ToXml());

            Assert.Equal(3, copy.Index);
            Assert.Equal(640, copy.PictureWidth);
            Assert.Equal(480, copy.PictureHeight);
        }

        [Fact]
        public void CorrespondenceComparedWithNull()
        {
            var correspondence = new Correspondence(1, 2);
            Correspondence none = null;

            Assert.False(correspondence == null);
            Assert.True(correspondence != null);
            Assert.True(none == null);
            Assert.False(((IEquatable<Correspondence>)correspondence).Equals(null));
        }
    }
}

namespace CalneDor.Stitching.Tests
{
    /// <summary>
    /// The damped least-squares solver that Transform.Estimate fits the transform and lens
    /// parameters with (Estimate itself works on points, which need a licence).
    /// </summary>
    public class EstimationTests
    {
        [Fact]
        public void MinimizerFitsANonlinearModel()
        {
            // y = a * exp(b * x) sampled without noise at a = 2, b = -0.5.
            var xs = new[] { 0.0, 0.5, 1, 1.5, 2, 3, 4 };
            Func<double[], double[]> residuals = p =>
                Array.ConvertAll(xs, x => p[0] * Math.Exp(p[1] * x) - 2 * Math.Exp(-0.5 * x));

            var solution = Transform.MinimizeLeastSquares(residuals, new[] { 1.0, 0.0 });

            Assert.Equal(2, solution[0], 6);
            Assert.Equal(-0.5, solution[1], 6);
        }
    }
}
