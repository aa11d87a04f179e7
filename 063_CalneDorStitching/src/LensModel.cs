using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra;

namespace CalneDor.Stitching
{
	/// <summary>
	/// The model of a camera lens: a <see cref="Projection" /> of viewing rays onto the image
	/// plane at unit focal length, a <see cref="LensDistortion" /> of that plane, and the
	/// <see cref="CameraMatrix" /> that scales and shifts it into pixels.
	/// TransformPointForward maps a ray to a pixel, TransformPointInverse a pixel back to a ray.
	/// The estimated parameters are those of the camera matrix (focal length), then those of the
	/// lens distortion, as <see cref="LensModelEstimation" /> selects.
	/// </summary>
	public sealed class LensModel : ICloneable
	{
		public const string XmlName = "LensModel";

		public LensModel(CameraMatrix cameraMatrix, LensDistortion lensDistortion, Projection projection)
		{
			Checks.CheckNotNull(cameraMatrix);
			Checks.CheckNotNull(lensDistortion);
			Checks.CheckNotNull(projection);

			CameraMatrix = cameraMatrix;
			LensDistortion = lensDistortion;
			Projection = projection;
		}

		public CameraMatrix CameraMatrix { get; private set; }

		public LensDistortion LensDistortion { get; private set; }

		public Projection Projection { get; private set; }

		#region Mapping

		public Point TransformPointForward(Point pSpace)
		{
			var p = Projection.ProjectPointForward(pSpace);
			p = LensDistortion.DistortPointForward(p);
			return CameraMatrix.MultiplyPointForward(p);
		}

		public Point TransformPointInverse(Point pImage)
		{
			var p = CameraMatrix.MultiplyPointInverse(pImage);
			p = LensDistortion.DistortPointInverse(p);
			return Projection.ProjectPointInverse(p);
		}

		/// <summary>
		/// The Jacobian of TransformPointForward at a ray: camera * distortion * projection.
		/// </summary>
		public Matrix GetJacobianForward(Point pSpace)
		{
			var pProjected = Projection.ProjectPointForward(pSpace);
			return CameraMatrix.GetMatrixForward()
				.Multiply(LensDistortion.GetJacobianForward(pProjected))
				.Multiply(Projection.GetJacobianForward(pSpace));
		}

		/// <summary>
		/// The Jacobian of TransformPointInverse at a pixel.
		/// </summary>
		public Matrix GetJacobianInverse(Point pImage)
		{
			var pPlane = CameraMatrix.MultiplyPointInverse(pImage);
			var pUndistorted = LensDistortion.DistortPointInverse(pPlane);
			return Projection.GetJacobianInverse(pUndistorted)
				.Multiply(LensDistortion.GetJacobianInverse(pPlane))
				.Multiply(CameraMatrix.GetMatrixInverse());
		}

		#endregion

		#region Parameters

		bool EstimatesDistortion(LensModelEstimation estimation)
		{
			return (estimation & LensModelEstimation.LensDistortion) == LensModelEstimation.LensDistortion;
		}

		public int GetParameterCount(LensModelEstimation estimation)
		{
			return CameraMatrix.GetParameterCount(estimation) + (EstimatesDistortion(estimation) ? LensDistortion.ParameterCount : 0);
		}

		/// <summary>
		/// The number of point correspondences the lens parameters need beyond the transform's.
		/// </summary>
		public int GetMinimumSupport(LensModelEstimation estimation)
		{
			return (GetParameterCount(estimation) + 1) / 2;
		}

		public double[] GetParameters(LensModelEstimation estimation)
		{
			var result = CameraMatrix.GetParameters(estimation);
			if (EstimatesDistortion(estimation))
				result = result.Concat(LensDistortion.GetParameteters()).ToArray();
			return result;
		}

		public void SetParameters(LensModelEstimation estimation, double[] parameters)
		{
			Checks.CheckNotNull(parameters);
			Checks.CheckEqual(parameters.Length, GetParameterCount(estimation));

			int cameraCount = CameraMatrix.GetParameterCount(estimation);
			CameraMatrix.SetParameters(estimation, parameters.Take(cameraCount).ToArray());
			if (EstimatesDistortion(estimation))
				LensDistortion.SetParameters(parameters.Skip(cameraCount).ToArray());
		}

		public void GetWeights(LensModelEstimation estimation, ref Vector<double> weights)
		{
			Checks.CheckNotNull(weights);

			int cameraCount = CameraMatrix.GetParameterCount(estimation);
			CameraMatrix.GetWeights(estimation, ref weights);
			if (EstimatesDistortion(estimation) && LensDistortion.ParameterCount > 0)
			{
				Vector<double> distortionWeights = Vector<double>.Build.Dense(LensDistortion.ParameterCount);
				LensDistortion.GetWeights(ref distortionWeights);
				distortionWeights.CopySubVectorTo(weights, 0, cameraCount, LensDistortion.ParameterCount);
			}
		}

		/// <summary>
		/// The derivatives of TransformPointForward at a ray by each estimated parameter. With
		/// <paramref name="composite" /> the entries hold, on entry, the derivatives of the ray by
		/// the same parameters, which are carried through the Jacobian and added.
		/// </summary>
		public void GetDerivativesForward(LensModelEstimation estimation, Point pSpace, ref Point[] pDerivatives, bool composite)
		{
			int count = GetParameterCount(estimation);
			if (pDerivatives == null || pDerivatives.Length < count)
				Array.Resize(ref pDerivatives, count);

			var pProjected = Projection.ProjectPointForward(pSpace);
			var pDistorted = LensDistortion.DistortPointForward(pProjected);
			var jacobian = composite ? GetJacobianForward(pSpace) : null;

			int cameraCount = CameraMatrix.GetParameterCount(estimation);
			var cameraDerivatives = new Point[cameraCount];
			CameraMatrix.GetDerivativesForward(estimation, pDistorted, ref cameraDerivatives, false);

			var direct = new List<Point>(cameraDerivatives);
			if (EstimatesDistortion(estimation) && LensDistortion.ParameterCount > 0)
			{
				var distortionDerivatives = new Point[LensDistortion.ParameterCount];
				LensDistortion.GetDerivativesForward(pProjected, ref distortionDerivatives, false);
				var camera = CameraMatrix.GetMatrixForward();
				direct.AddRange(distortionDerivatives.Select(camera.Multiply));
			}

			for (int i = 0; i < count; i++)
				pDerivatives[i] = composite ? jacobian.Multiply(pDerivatives[i]).Add(direct[i]) : direct[i];
		}

		/// <summary>
		/// The derivatives of TransformPointInverse at a pixel by each estimated parameter, in the
		/// same way as <see cref="GetDerivativesForward" />.
		/// </summary>
		public void GetDerivativesInverse(LensModelEstimation estimation, Point pImage, ref Point[] pDerivatives, bool composite)
		{
			int count = GetParameterCount(estimation);
			if (pDerivatives == null || pDerivatives.Length < count)
				Array.Resize(ref pDerivatives, count);

			var pPlane = CameraMatrix.MultiplyPointInverse(pImage);
			var pUndistorted = LensDistortion.DistortPointInverse(pPlane);
			var jacobianProjection = Projection.GetJacobianInverse(pUndistorted);
			var jacobianDistortion = LensDistortion.GetJacobianInverse(pPlane);
			var jacobian = composite ? GetJacobianInverse(pImage) : null;

			int cameraCount = CameraMatrix.GetParameterCount(estimation);
			var cameraDerivatives = new Point[cameraCount];
			CameraMatrix.GetDerivativesInverse(estimation, pImage, ref cameraDerivatives, false);

			var chain = jacobianProjection.Multiply(jacobianDistortion);
			var direct = new List<Point>(cameraDerivatives.Select(chain.Multiply));
			if (EstimatesDistortion(estimation) && LensDistortion.ParameterCount > 0)
			{
				var distortionDerivatives = new Point[LensDistortion.ParameterCount];
				LensDistortion.GetDerivativesInverse(pPlane, ref distortionDerivatives, false);
				direct.AddRange(distortionDerivatives.Select(jacobianProjection.Multiply));
			}

			for (int i = 0; i < count; i++)
				pDerivatives[i] = composite ? jacobian.Multiply(pDerivatives[i]).Add(direct[i]) : direct[i];
		}

		#endregion

		#region Methods

		/// <summary>
		/// One lens model standing for several: camera matrices and distortions are combined,
		/// the projection is the first model's.
		/// </summary>
		public static LensModel Combine(IEnumerable<LensModel> lensModels)
		{
			Checks.CheckNotNull(lensModels);
			var models = lensModels.ToList();
			Checks.CheckTrue(models.Count > 0);

			var cameraMatrix = CameraMatrix.Combine(models.Select(m => m.CameraMatrix));
			var lensDistortion = models[0].LensDistortion.Combine(models.Select(m => m.LensDistortion));
			return new LensModel(cameraMatrix, lensDistortion, (Projection)models[0].Projection.Clone());
		}

		public object Clone()
		{
			return new LensModel((CameraMatrix)CameraMatrix.Clone(), (LensDistortion)LensDistortion.Clone(), (Projection)Projection.Clone());
		}

		public static LensModel FromXml(XElement element)
		{
			Checks.CheckNotNull(element);
			return new LensModel(
				CameraMatrix.FromXml(element.Element(CameraMatrix.XmlName)),
				LensDistortion.FromXml(element.Element(LensDistortion.XmlName)),
				Projection.FromXml(element.Element(Projection.XmlName)));
		}

		public XElement ToXml()
		{
			return new XElement(XmlName, CameraMatrix.ToXml(), LensDistortion.ToXml(), Projection.ToXml());
		}

		#endregion
	}
}
