/*
 * Models a pinhole camera's intrinsic matrix: focal length in pixels times a scale on the
 * diagonal, plus a principal point offset. It maps homogeneous points and whole coordinate
 * pictures forward (camera to pixel) or inverse, on the GPU or CPU. For lens model estimation the
 * focal length is the only adjustable parameter, and only when the estimation flags include
 * FocalLength. The get, set, range, weight and derivative methods all follow that same one-slot
 * layout, so an optimizer can drive them together. XML round-trips through FromXml and ToXml.
 */
namespace CalneDor.Stitching
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Base;
    using Base.Math;
    using Base.Pictures;
    using Core;
    using Core.Gpu;
    using Core.Jobs;
    using MathNet.Numerics.LinearAlgebra;
    using Checks = Core.Checks;

    public sealed class CameraMatrix : ICloneable
    {
        /// <summary>
        /// Scale must be a finite, strictly positive number; unlike the FocalLength setter, this
        /// constructor does not check the focal length's unit.
        /// </summary>
        public CameraMatrix(FocalLength focalLength, FloatingPoint principalPointOffset, double scale)
        {
            Checks.CheckDouble(scale);
            Checks.CheckTrue(scale > 0);

            _focalLength = focalLength;
            _principalPointOffset = principalPointOffset;
            _scale = scale;
        }

        public static readonly CameraMatrix Empty = new CameraMatrix(FocalLength.Empty, FloatingPoint.Zero, 1);

        public const string XmlName = "CameraMatrix";

        private const string XmlFocalLength = "FocalLength";
        private const string XmlScale = "scale";
        private const string XmlPrincipalPointOffset = "principalPointOffset";

        private FocalLength _focalLength;
        private FloatingPoint _principalPointOffset;
        private double _scale;

        public FocalLength FocalLength
        {
            get { return _focalLength; }
            set
            {
                // Only pixel-unit focal lengths are accepted, because the matrix multiplies the
                // value directly into pixel coordinates.
                Checks.CheckEqual(value.SizeUnit, SizeUnit.Pixel);

                _focalLength = value;
            }
        }

        public FloatingPoint PrincipalPointOffset
        {
            get { return _principalPointOffset; }
            set { _principalPointOffset = value; }
        }

        public double Scale
        {
            get { return _scale; }
            set
            {
                Checks.CheckDouble(value);
                Checks.CheckTrue(value > 0);

                _scale = value;
            }
        }

        public bool IsValid
        {
            get { return FocalLength.IsValid; }
        }

        /// <summary>
        /// Returns 1 when the FocalLength flag is set and 0 otherwise; the other methods size and
        /// index their arrays from this count.
        /// </summary>
        public int GetParameterCount(LensModelEstimation estimation)
        {
            int result = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
                result++;

            return result;
        }

        public double[] GetParameters(LensModelEstimation estimation)
        {
            // Builds an array of 0 or 1 elements; when present, slot 0 holds the focal length
            // value.
            var result = new double[GetParameterCount(estimation)];

            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
                result[index++] = FocalLength.Value;

            return result;
        }

        public void SetParameters(LensModelEstimation estimation, double[] parameters)
        {
            Checks.CheckNotNull(parameters);
            // The array length must match GetParameterCount for the same flags, so the same flags
            // must be used as for GetParameters.
            Checks.CheckEqual(parameters.Length, GetParameterCount(estimation));

            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
                FocalLength = new FocalLength(parameters[index++], SizeUnit.Pixel);
        }

        public FloatingInterval GetParameterRange(LensModelEstimation estimation, int indexParameter)
        {
            // Any index that does not address the focal length slot gets the zero interval.
            FloatingInterval result = FloatingInterval.Zero;
                
            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
            {
                if (index == indexParameter)
                    result = new FloatingInterval(1, 1000);

                index++;
            }

            return result;
        }

        public void GetWeights(LensModelEstimation estimation, ref Vector<double> weights)
        {
            Checks.CheckNotNull(weights);

            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
                weights[index++] = 10.0 / FocalLength.Value;
        }

        /// <summary>
        /// Needs at least one matrix. The focal length is merged by FocalLength.Combine, and offset
        /// and scale are plain arithmetic means: scales 1 and 2 give 1.5.
        /// </summary>
        public static CameraMatrix Combine(IEnumerable<CameraMatrix> matrices)
        {
            Checks.CheckNotNull(matrices);
            Checks.CheckTrue(matrices.Any());

            var focalLength = FocalLength.Combine(matrices.Select(a => a.FocalLength));

            FloatingPoint principalPointOffset = new FloatingPoint(0, 0);
            double scale = 0;

            foreach (var matrix in matrices)
            {
                principalPointOffset = principalPointOffset.Add(matrix.PrincipalPointOffset);
                scale += matrix.Scale;
            }

            // The sequence is enumerated several times here, so it should yield the same items on
            // each pass.
            double numerator = 1.0 / matrices.Count();

            principalPointOffset = principalPointOffset.Multiply(numerator);
            scale *= numerator;

            return new CameraMatrix(focalLength, principalPointOffset, scale);
        }

        /// <summary>
        /// Returns [[f*s, 0, xp], [0, f*s, yp], [0, 0, 1]].
        /// </summary>
        public Matrix GetMatrixForward()
        {
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            return new Matrix(
                focalLength * scale, 0, xp,
                0, focalLength * scale, yp,
                0, 0, 1);
        }

        /// <summary>
        /// The closed-form inverse of the forward matrix: it divides by f*s and shifts by -xp/(f*s)
        /// and -yp/(f*s).
        /// </summary>
        public Matrix GetMatrixInverse()
        {
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            return new Matrix(
                1 / (focalLength * scale), 0, -xp / (focalLength * scale),
                0, 1 / (focalLength * scale), -yp / (focalLength * scale),
                0, 0, 1);
        }

        /// <summary>
        /// The offset is scaled by W so homogeneous points work. With f = 1000, s = 0.5, xp = 320,
        /// the point (1, 0, 1) maps to (820, yp, 1).
        /// </summary>
        public Point MultiplyPointForward(Point pSource)
        {
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            return new Point(
                focalLength * scale * pSource.X + xp * pSource.W,
                focalLength * scale * pSource.Y + yp * pSource.W,
                pSource.W);
        }

        /// <summary>
        /// This undoes MultiplyPointForward: it subtracts the W-scaled offset, then divides by f*s.
        /// </summary>
        public Point MultiplyPointInverse(Point pSource)
        {
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            return new Point(
                (pSource.X - xp * pSource.W) / (focalLength * scale),
                (pSource.Y - yp * pSource.W) / (focalLength * scale),
                pSource.W);
        }

        /// <summary>
        /// Writes the derivative of the forward mapping with respect to focal length into slot 0.
        /// The array needs that slot whenever the FocalLength flag is set.
        /// </summary>
        public void GetDerivativesForward(LensModelEstimation estimation, Point pSource, ref Point[] pDerivatives, bool composite)
        {
            var x = pSource.X;
            var y = pSource.Y;
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
            {
                // In composite mode the value already in the slot is combined with this stage's
                // own dependence through MathUtils.ProductD, plus the offset times the incoming W
                // derivative, and the stored W derivative is kept.
                if (composite)
                    pDerivatives[index] = new Point(MathUtils.ProductD(x, focalLength * scale, pDerivatives[index].X, scale) + xp * pDerivatives[index].W, MathUtils.ProductD(y, focalLength * scale, pDerivatives[index].Y, scale) + yp * pDerivatives[index].W, pDerivatives[index].W);
                else
                    pDerivatives[index] = new Point(x * scale, y * scale, 0);
            }
        }

        /// <summary>
        /// This is the inverse counterpart: slot 0 receives the derivative of (x - xp*w)/(f*s) with
        /// respect to focal length.
        /// </summary>
        public void GetDerivativesInverse(LensModelEstimation estimation, Point pSource, ref Point[] pDerivatives, bool composite)
        {
            var x = pSource.X;
            var y = pSource.Y;
            var w = pSource.W;
            var focalLength = FocalLength.Value;
            var xp = PrincipalPointOffset.X;
            var yp = PrincipalPointOffset.Y;
            var scale = Scale;

            int index = 0;

            if ((estimation & LensModelEstimation.FocalLength) == LensModelEstimation.FocalLength)
            {
                // The incoming derivative in the slot is shifted by the offset times its W term,
                // then passed as the numerator's derivative next to scale for the f*scale
                // denominator.
                if (composite)
                    pDerivatives[index] = new Point(MathUtils.QuotientD(x - xp * w, focalLength * scale, pDerivatives[index].X - xp * pDerivatives[index].W, scale), MathUtils.QuotientD(y - yp * w, focalLength * scale, pDerivatives[index].Y - yp * pDerivatives[index].W, scale), pDerivatives[index].W);
                else
                    pDerivatives[index] = new Point(MathUtils.QuotientD(x - xp * w, focalLength * scale, 0, scale), MathUtils.QuotientD(y - yp * w, focalLength * scale, 0, scale), 0);
            }
        }

        /// <summary>
        /// Transforms every coordinate of the picture in place with the forward or inverse matrix.
        /// The data is read as float[3, height, width], holding X, Y and W planes.
        /// </summary>
        public void MultiplyCoords(CoordsPicture pictureCoords, bool forward, ProcessingOptions processingOptions = null)
        {
            Base.Checks.CheckPicture(pictureCoords, true);

            GpuProcessingInfo gpuProcessingInfo;
            pictureCoords.GetProcessingInfo(ref processingOptions, out gpuProcessingInfo);

            var matrix = forward ? GetMatrixForward() : GetMatrixInverse();

            // If the matrix is the identity (f*s = 1 and a zero offset), the picture is left
            // untouched.
            if (matrix.AlmostEqual(Matrix.Identity))
                return;

            if (gpuProcessingInfo.UseGpu)
            {
                GpuProvider.Launch(processingOptions, gpuProcessingInfo, () =>
                {
                    var gpu = gpuProcessingInfo.Device.Gpu;

                    var gpuLaunchInfo = gpuProcessingInfo.GetLaunchInfo(pictureCoords.Width, pictureCoords.Height);

                    // The matrix is copied to device memory as single precision for the kernel,
                    // then freed after the launch.
                    var matrixArray = gpu.CopyToDevice(matrix.ToArraySingle());

                    gpu.Launch(gpuLaunchInfo.BlocksPerGrid, gpuLaunchInfo.ThreadsPerBlock, Transform.KernelTransformTransformCoords, (float[, ,])pictureCoords.Data, matrixArray);

                    gpu.Free(matrixArray);
                });
            }
            else
            {
                var data = (float[, ,])pictureCoords.Data;

                int width = pictureCoords.Width;
                int height = pictureCoords.Height;

                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                    {
                        Point point = new Point(data[0, y, x], data[1, y, x], data[2, y, x]);

                        // Undefined coordinates are skipped so they stay undefined instead of
                        // being multiplied.
                        if (!point.IsUndefined)
                        {
                            point = matrix.Multiply(point);

                            data[0, y, x] = (float)point.X;
                            data[1, y, x] = (float)point.Y;
                            data[2, y, x] = (float)point.W;
                        }
                    }
            }
        }

        public static CameraMatrix FromXml(XElement element)
        {
            Checks.CheckNotNull(element);

            // Reads the child named FocalLength and then that child's own FocalLength element,
            // matching the wrapper element that ToXml writes around FocalLength.ToXml().
            var focalLength = FocalLength.FromXml(element.Element(XmlFocalLength).Element(XmlFocalLength));
            var principalPointOffset = FloatingPoint.FromXmlString(element.Attribute(XmlPrincipalPointOffset).Value);
            // The values go through the constructor, so a scale that is not positive is rejected
            // on load too.
            var scale = XmlConversions.ToDouble(element.Attribute(XmlScale).Value);

            return new CameraMatrix(focalLength, principalPointOffset, scale);
        }

        public XElement ToXml()
        {
            return new XElement(XmlName,
                new XAttribute(XmlPrincipalPointOffset, PrincipalPointOffset.ToXmlString()),
                new XAttribute(XmlScale, Scale.ToXmlString()),
                new XElement(XmlFocalLength, FocalLength.ToXml()));
        }
        /// <summary>
        /// Builds a new instance from the current focal length, offset and scale.
        /// </summary>
        public object Clone()
        {
            return new CameraMatrix(FocalLength, PrincipalPointOffset, Scale);
        }
    }
}
