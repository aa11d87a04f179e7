using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using CalneDor.Core;
using Cudafy;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

[assembly: InternalsVisibleTo("CalneDor.Stitching.Tests")]

namespace CalneDor.Stitching
{
	/// <summary>
	/// A geometric transformation between two pictures of a mosaic, acting on homogeneous points
	/// as a 3x3 matrix built from its parameters. Rotational transforms act on viewing rays
	/// (x, y, w), planar ones on image-plane points (x, y, 1).
	/// </summary>
	public abstract class Transform : ICloneable
	{
		#region Constants and Fields

		public const string XmlName = "Transform";

		const string TypeAttribute = "type";
		const string ParametersAttribute = "parameters";

		/// <summary>The step of the central differences that give the gradients.</summary>
		const double GradientStep = 1e-6;

		double[] parameters;

		#endregion

		#region Constructors

		protected Transform(int parameterCount)
		{
			parameters = new double[parameterCount];
			Reset();
		}

		#endregion

		#region Properties

		public abstract TransformType Type { get; }

		/// <summary>
		/// The parameters; callers write into the array directly (CopyTo), so it is not copied.
		/// </summary>
		public double[] Parameters
		{
			get { return parameters; }
		}

		/// <summary>
		/// Whether the transform is a 3D rotation of viewing rays.
		/// </summary>
		public virtual bool IsRotational
		{
			get
			{
				switch (Type)
				{
					case TransformType.Rotation:
					case TransformType.RotationEuler:
					case TransformType.RotationPan:
					case TransformType.RotationPanTilt:
						return true;
					default:
						return false;
				}
			}
		}

		/// <summary>
		/// The number of point correspondences needed to estimate the parameters (each gives two
		/// equations).
		/// </summary>
		public int MinimumSupport
		{
			get { return Math.Max(1, (parameters.Length + 1) / 2); }
		}

		#endregion

		#region Abstract Methods

		/// <summary>Sets the parameters of the identity transform.</summary>
		public abstract void Reset();

		public abstract Matrix ToMatrix();

		/// <summary>
		/// Sets the parameters from a matrix of this kind of transform (the inverse of ToMatrix).
		/// </summary>
		protected abstract void FromMatrix(Matrix matrix);

		public abstract object Clone();

		#endregion

		#region Methods

		public Point TransformPoint(Point point)
		{
			return ToMatrix().Multiply(point);
		}

		/// <summary>
		/// The transform of the same kind that undoes this one.
		/// </summary>
		public Transform GetInverse()
		{
			var result = (Transform)Clone();
			result.FromMatrix(IsRotational ? ToMatrix().Transpose() : ToMatrix().Inverse());
			return result;
		}

		/// <summary>
		/// Chains the transforms: the result applies this transform first, then
		/// <paramref name="transform" />.
		/// </summary>
		public Transform Add(Transform transform)
		{
			Checks.CheckNotNull(transform);
			var result = (Transform)Clone();
			result.FromMatrix(transform.ToMatrix().Multiply(ToMatrix()));
			return result;
		}

		/// <summary>
		/// The derivatives of ToMatrix by each parameter (central differences).
		/// </summary>
		public void GetGradient(ref Matrix[] gradients)
		{
			if (gradients == null || gradients.Length != parameters.Length)
				gradients = new Matrix[parameters.Length];

			for (int i = 0; i < parameters.Length; i++)
			{
				double value = parameters[i];
				parameters[i] = value + GradientStep;
				var plus = ToMatrix();
				parameters[i] = value - GradientStep;
				var minus = ToMatrix();
				parameters[i] = value;
				gradients[i] = plus.Subtract(minus).Multiply(1.0 / (2 * GradientStep));
			}
		}

		/// <summary>
		/// The derivatives of the inverse matrix by each parameter: -M^-1 (dM) M^-1.
		/// </summary>
		public void GetGradientInverse(ref Matrix[] gradients)
		{
			GetGradient(ref gradients);
			var inverse = ToMatrix().Inverse();
			for (int i = 0; i < gradients.Length; i++)
				gradients[i] = inverse.Multiply(gradients[i]).Multiply(inverse).Multiply(-1.0);
		}

		/// <summary>
		/// The scaling of the parameters for the solvers: all parameters weigh the same.
		/// </summary>
		public void GetWeights(ref Vector<double> weights)
		{
			Checks.CheckNotNull(weights);
			for (int i = 0; i < parameters.Length; i++)
				weights[i] = 1.0;
		}

		public override string ToString()
		{
			return string.Format("# {0}: {1}", Type, string.Join(", ", parameters.Select(p => p.ToString("G6", CultureInfo.InvariantCulture))));
		}

		#endregion

		#region Estimation

		/// <summary>
		/// Estimates the transform (and, as <paramref name="lensModelEstimation" /> asks, the lens
		/// model) that maps the source points onto the target points (pixel coordinates of two
		/// pictures of the given size) by damped Gauss-Newton (Levenberg-Marquardt) over the
		/// transfer error, or the symmetric transfer error, in pixels. Returns false when there are
		/// too few points or the solution is not finite.
		/// </summary>
		public static bool Estimate(ref Transform transform, ref LensModel lensModel, IList<Point> pointsSource, IList<Point> pointsTarget,
			ErrorMetric errorMetric, LensModelEstimation lensModelEstimation, int width, int height)
		{
			Checks.CheckNotNull(transform);
			Checks.CheckNotNull(lensModel);
			Checks.CheckNotNull(pointsSource);
			Checks.CheckNotNull(pointsTarget);
			Checks.CheckEqual(pointsSource.Count, pointsTarget.Count);

			int lensCount = lensModel.GetParameterCount(lensModelEstimation);
			if (pointsSource.Count < transform.MinimumSupport + lensModel.GetMinimumSupport(lensModelEstimation))
				return false;

			var t = (Transform)transform.Clone();
			var lens = (LensModel)lensModel.Clone();

			t.Initialize(lens, pointsSource, pointsTarget);

			int transformCount = t.Parameters.Length;
			int count = transformCount + lensCount;
			var x = new double[count];

			Func<double[], double[]> residuals = p =>
			{
				Array.Copy(p, t.Parameters, transformCount);
				if (lensCount > 0)
					lens.SetParameters(lensModelEstimation, p.Skip(transformCount).ToArray());
				return GetResiduals(t, lens, pointsSource, pointsTarget, errorMetric);
			};

			Array.Copy(t.Parameters, x, transformCount);
			if (lensCount > 0)
				Array.Copy(lens.GetParameters(lensModelEstimation), 0, x, transformCount, lensCount);

			x = MinimizeLeastSquares(residuals, x);
			residuals(x);

			if (x.Any(v => double.IsNaN(v) || double.IsInfinity(v)))
				return false;

			transform = t;
			lensModel = lens;
			return true;
		}

		/// <summary>
		/// Sets starting parameters for the estimation: rotations from the best rotation between
		/// the viewing rays, projective transforms from the direct linear solution, the others
		/// from the identity.
		/// </summary>
		void Initialize(LensModel lens, IList<Point> pointsSource, IList<Point> pointsTarget)
		{
			Reset();

			var source = pointsSource.Select(p => lens.TransformPointInverse(p)).ToList();
			var target = pointsTarget.Select(p => lens.TransformPointInverse(p)).ToList();

			try
			{
				if (IsRotational)
				{
					var a = DenseMatrix.Create(3, 3, 0.0);
					for (int i = 0; i < source.Count; i++)
					{
						var s = source[i].NormalizeVector();
						var d = target[i].NormalizeVector();
						var sv = new[] { s.X, s.Y, s.W };
						var dv = new[] { d.X, d.Y, d.W };
						for (int r = 0; r < 3; r++)
							for (int c = 0; c < 3; c++)
								a[r, c] += dv[r] * sv[c];
					}

					var svd = a.Svd(true);
					var rotation = svd.U * svd.VT;
					if (rotation.Determinant() < 0)
					{
						var u = svd.U.Clone();
						u.SetColumn(2, u.Column(2) * -1.0);
						rotation = u * svd.VT;
					}

					FromMatrix(new Matrix(rotation[0, 0], rotation[0, 1], rotation[0, 2], rotation[1, 0], rotation[1, 1], rotation[1, 2], rotation[2, 0], rotation[2, 1], rotation[2, 2]));
				}
				else if (Type == TransformType.Projective && source.Count >= 4)
				{
					var a = DenseMatrix.Create(2 * source.Count, 9, 0.0);
					for (int i = 0; i < source.Count; i++)
					{
						var s = source[i].NormalizeHomogeneous();
						var d = target[i].NormalizeHomogeneous();
						a.SetRow(2 * i, new[] { s.X, s.Y, 1, 0, 0, 0, -d.X * s.X, -d.X * s.Y, -d.X });
						a.SetRow(2 * i + 1, new[] { 0, 0, 0, s.X, s.Y, 1, -d.Y * s.X, -d.Y * s.Y, -d.Y });
					}

					var h = a.Svd(true).VT.Row(8);
					FromMatrix(new Matrix(h[0], h[1], h[2], h[3], h[4], h[5], h[6], h[7], h[8]));
				}
			}
			catch (Exception)
			{
				Reset();
			}

			if (Parameters.Any(v => double.IsNaN(v) || double.IsInfinity(v)))
				Reset();
		}

		static double[] GetResiduals(Transform transform, LensModel lens, IList<Point> pointsSource, IList<Point> pointsTarget, ErrorMetric errorMetric)
		{
			bool symmetric = errorMetric == ErrorMetric.SymmetricTransfer;
			var result = new double[pointsSource.Count * (symmetric ? 4 : 2)];
			var inverse = symmetric ? transform.GetInverse() : null;

			int k = 0;
			for (int i = 0; i < pointsSource.Count; i++)
			{
				var p = lens.TransformPointForward(transform.TransformPoint(lens.TransformPointInverse(pointsSource[i]))).NormalizeHomogeneous();
				var q = pointsTarget[i].NormalizeHomogeneous();
				result[k++] = p.X - q.X;
				result[k++] = p.Y - q.Y;

				if (symmetric)
				{
					var p2 = lens.TransformPointForward(inverse.TransformPoint(lens.TransformPointInverse(pointsTarget[i]))).NormalizeHomogeneous();
					var q2 = pointsSource[i].NormalizeHomogeneous();
					result[k++] = p2.X - q2.X;
					result[k++] = p2.Y - q2.Y;
				}
			}

			return result;
		}

		/// <summary>
		/// Levenberg-Marquardt with a forward-difference Jacobian.
		/// </summary>
		internal static double[] MinimizeLeastSquares(Func<double[], double[]> residuals, double[] start, int maximumIterations = 100)
		{
			var x = (double[])start.Clone();
			var r = residuals(x);
			double cost = r.Sum(v => v * v);
			double lambda = 1e-3;

			for (int iteration = 0; iteration < maximumIterations && cost > 1e-20; iteration++)
			{
				var jacobian = DenseMatrix.Create(r.Length, x.Length, 0.0);
				for (int j = 0; j < x.Length; j++)
				{
					double h = 1e-7 * Math.Max(1.0, Math.Abs(x[j]));
					var xh = (double[])x.Clone();
					xh[j] += h;
					var rh = residuals(xh);
					for (int i = 0; i < r.Length; i++)
						jacobian[i, j] = (rh[i] - r[i]) / h;
				}

				var jt = jacobian.Transpose();
				var jtj = jt * jacobian;
				var g = jt * DenseVector.OfArray(r);

				bool improved = false;
				while (lambda < 1e12)
				{
					var a = jtj.Clone();
					for (int j = 0; j < x.Length; j++)
						a[j, j] += lambda * Math.Max(jtj[j, j], 1e-12);

					Vector<double> step;
					try { step = a.Solve(-g); }
					catch (Exception) { lambda *= 10; continue; }

					var candidate = x.Zip(step, (v, s) => v + s).ToArray();
					var rc = residuals(candidate);
					double costCandidate = rc.Sum(v => v * v);
					if (!double.IsNaN(costCandidate) && costCandidate < cost)
					{
						bool converged = cost - costCandidate < 1e-12 * (1 + cost);
						x = candidate; r = rc; cost = costCandidate;
						lambda = Math.Max(lambda / 10, 1e-12);
						improved = !converged;
						break;
					}

					lambda *= 10;
				}

				if (!improved)
					break;
			}

			residuals(x);
			return x;
		}

		#endregion

		#region GPU

		/// <summary>
		/// Multiplies the coordinate planes (X, Y, W) of every pixel by a 3x3 matrix given row by
		/// row; undefined (NaN) coordinates are left as they are.
		/// </summary>
		[Cudafy]
		public static void KernelTransformTransformCoords(GThread thread, float[,,] coords, float[] matrix)
		{
			int x = thread.blockIdx.x * thread.blockDim.x + thread.threadIdx.x;
			int y = thread.blockIdx.y * thread.blockDim.y + thread.threadIdx.y;

			if (y < coords.GetLength(1) && x < coords.GetLength(2))
			{
				float px = coords[0, y, x], py = coords[1, y, x], pw = coords[2, y, x];
				if (!float.IsNaN(px))
				{
					coords[0, y, x] = matrix[0] * px + matrix[1] * py + matrix[2] * pw;
					coords[1, y, x] = matrix[3] * px + matrix[4] * py + matrix[5] * pw;
					coords[2, y, x] = matrix[6] * px + matrix[7] * py + matrix[8] * pw;
				}
			}
		}

		#endregion

		#region XML

		public static Transform FromXml(XElement element)
		{
			Checks.CheckNotNull(element);

			var value = element.Attribute(TypeAttribute).Value;
			Transform transform;
			if (Enum.IsDefined(typeof(TransformType), value))
				transform = new TransformInfo(XmlConversions.ToEnum<TransformType>(value)).CreateTransform();
			else
				transform = new TransformInfo(System.Type.GetType(value)).CreateTransform();

			var values = element.Attribute(ParametersAttribute).Value
				.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(XmlConversions.ToDouble).ToArray();
			Checks.CheckEqual(values.Length, transform.Parameters.Length);
			values.CopyTo(transform.Parameters, 0);

			return transform;
		}

		public XElement ToXml()
		{
			return new XElement(XmlName,
				new XAttribute(TypeAttribute, Type == TransformType.Custom ? GetType().AssemblyQualifiedName : Type.ToString()),
				new XAttribute(ParametersAttribute, string.Join(" ", parameters.Select(p => XmlConversions.ToXmlString(p)))));
		}

		#endregion
	}

	/// <summary>
	/// The base of transforms that are not one of the <see cref="TransformType" /> kinds; they are
	/// created by type through a parameterless constructor.
	/// </summary>
	public abstract class CustomTransform : Transform
	{
		protected CustomTransform(int parameterCount)
			: base(parameterCount)
		{
		}

		public override TransformType Type
		{
			get { return TransformType.Custom; }
		}
	}
}
