using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Geometry;
using CalneDor.Base.Math.Solvers;
using CalneDor.Core;
using CalneDor.Stitching;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

#region LensCalibrationModel

/// <summary>
/// ArcGroupedModel
/// </summary>
sealed class ArcGroupedModel: INonlinearModel<LensCalibrationPair>
{
	#region Construction

	/// <summary>
	/// Initializes a new instance of the ArcGroupedModel class.
	/// </summary>
	public ArcGroupedModel(CameraMatrix cameraMatrix, LensDistortion lensDistortion)
	{
		// Every arc group is fitted by this one shared model, so all groups see the same camera
		// matrix and distortion copies.
		_model = new LensCalibrationModel(cameraMatrix, lensDistortion);
	}

	/// <summary>
	/// Returns the size of the vector of the free variables.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <returns>The size of the vector.</returns>
	public int GetVectorSize(IList<LensCalibrationPair> data)
	{
		// One residual row per pair, matching the rows that GetResidual and GetJacobian fill
		// across all groups.
		return data.Count;
	}

	#endregion

	#region Private implementation

	/// <summary>
	/// Groups keep the order in which each arc index first appears, and pairs keep their input
	/// order within a group.
	/// </summary>
	Dictionary<int, List<LensCalibrationPair>> GetPairGroups(IEnumerable<LensCalibrationPair> data)
	{
		var pairGroups = new Dictionary<int, List<LensCalibrationPair>>();
		foreach (var pair in data)
		{
			if (!pairGroups.TryGetValue(pair.IndexArc, out var indexArcPairs))
			{
				indexArcPairs = new List<LensCalibrationPair>();
				pairGroups.Add(pair.IndexArc, indexArcPairs);
			}
			indexArcPairs.Add(pair);
		}
		return pairGroups;
	}

	#endregion

	#region INonlinearModel<LensCalibrationPair> Members

	/// <summary>
	/// Calculate residual vector.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <param name="parameters">
	/// The free variables.
	/// </param>
	/// <param name="residual">
	/// The residual vector.
	/// </param>
	public void GetResidual(IList<LensCalibrationPair> data, Vector<double> parameters, ref Vector<double> residual)
	{
		int start = 0;
		// Each group gets its own line fit, and its residuals are packed into consecutive rows.
		// For groups of 3 and 5 pairs, rows 0 to 2 and 3 to 7 are filled.
		foreach (var pairGroup in GetPairGroups(data).Values)
		{
			// A group needs enough points for Line.Estimate to fit a line; a group with one point
			// will still be passed on.
			int length = pairGroup.Count();
			Vector<double> residualSub = new DenseVector(length);
			_model.GetResidual(pairGroup.ToList(), parameters, ref residualSub);
			residualSub.CopySubVectorTo(residual, 0, start, length);
			start += length;
		}
	}

	/// <summary>
	/// Calculate jacobian and place in lower part of the jacobian matrix.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <param name="parameters">
	/// The free variables to optimize.
	/// </param>
	/// <param name="jacobian">
	/// The address of jacobian matrix.
	/// </param>
	public void GetJacobian(IList<LensCalibrationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
	{
		int columns = parameters.Count;
		int start = 0;
		foreach (var pairGroup in GetPairGroups(data).Values)
		{
			int length = pairGroup.Count();
			Matrix<double> jacobianSub = new DenseMatrix(length, columns);

			// The rows of each group are filled in the same group order as GetResidual, so
			// residual rows and Jacobian rows line up.
			_model.GetJacobian(pairGroup.ToList(), parameters, ref jacobianSub);

			for (var i = 0; i < length; ++i)
			{
				for (var j = 0; j < columns; ++j)
				{
					jacobian[start + i, j] = jacobianSub[i, j];
				}
			}

			start += length;
		}
	}

	/// <summary>
	/// Calculate lower part of Hessian and gradient vectors.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <param name="parameters">
	/// The free variables.
	/// </param>
	/// <param name="residual">
	/// The residual vector.
	/// </param>
	/// <param name="hessian">
	/// The address of Hessian matrix.
	/// </param>
	/// <param name="gradient">
	/// The gradient vector.
	/// </param>
	public void GetHessianGradient(
		IList<LensCalibrationPair> data,
		Vector<double> parameters,
		Vector<double> residual,
		ref Matrix<double> hessian,
		ref Vector<double> gradient)
	{
		throw new NotSupportedException("GetHessianGradient is not supported.");
	}

	/// <summary>
	/// Gets the weights.
	/// </summary>
	/// <param name="parameters">
	/// The parameters.
	/// </param>
	/// <param name="weights">
	/// The weights.
	/// </param>
	public void GetWeights(Vector<double> parameters, ref Vector<double> weights)
	{

		// Weights depend only on the parameters, so grouping does not change them.
		_model.GetWeights(parameters, ref weights);
	}
	#endregion

	#region Fields

	readonly LensCalibrationModel _model;

	#endregion
}

/// <summary>
/// Represents the lens calibration model
/// </summary>
sealed partial class LensCalibrationModel: INonlinearModel<LensCalibrationPair>
{
	readonly CameraMatrix _cameraMatrix;
	readonly LensDistortion _distortion;
	readonly int _parameterCount;

	/// <summary>
	/// Gets the parameter count.
	/// </summary>
	public int ParameterCount
	{
		get
		{
			return _parameterCount;
		}
	}

	/// <summary>
	/// Constructs LensCalibrationModel class.
	/// </summary>
	public LensCalibrationModel(CameraMatrix cameraMatrix, LensDistortion distortion)
	{
		Checks.CheckNotNull(cameraMatrix);
		Checks.CheckTrue(cameraMatrix.IsValid);
		Checks.CheckNotNull(distortion);
		Checks.CheckTrue(distortion.IsValid());

		// The model works on clones because each evaluation writes trial parameters into the
		// distortion; the caller's objects stay unchanged.
		_cameraMatrix = (CameraMatrix) cameraMatrix.Clone();
		_distortion = (LensDistortion) distortion.Clone();
		_parameterCount = LensCalibrationModel.GetParameterCount(distortion);
	}

	/// <summary>
	/// Returns the parameter count.
	/// </summary>
	/// <param name="lensDistortion"> Lens distortion.</param>
	/// <returns>The parameter count.</returns>
	public static int GetParameterCount(LensDistortion lensDistortion)
	{
		Checks.CheckNotNull(lensDistortion);
		return lensDistortion.ParameterCount;
	}

	/// <summary>
	/// Copies the lens distortion parameters to the parameter vector.
	/// </summary>
	public static void ReadParameters(CameraMatrix cameraMatrix, LensDistortion lensDistortion,
	                                  Vector<double> parameters)
	{
		Checks.CheckNotNull(cameraMatrix);
		Checks.CheckNotNull(lensDistortion);
		Checks.CheckNotNull(parameters);
		int count = LensCalibrationModel.GetParameterCount(lensDistortion);
		Checks.CheckEqual(parameters.Count, count);

		// Only the first count values are copied into the parameter vector.
		double[] p = lensDistortion.GetParameteters();
		for (int i = 0; i < count; ++i)
		{
			parameters[i] = p[i];
		}
	}

	/// <summary>
	/// Copies parameters to the lens distortion.
	/// </summary>
	/// <param name="parameters">
	/// The parameters.
	/// </param>
	/// <param name="cameraMatrix">
	/// The camera matrix.
	/// </param>
	/// <param name="lensDistortion">
	/// The lens distortion.
	/// </param>
	public static void WriteParameters(Vector<double> parameters, CameraMatrix cameraMatrix, LensDistortion lensDistortion)
	{
		Checks.CheckNotNull(parameters);
		Checks.CheckNotNull(cameraMatrix);
		Checks.CheckNotNull(lensDistortion);
		int count = GetParameterCount(lensDistortion);
		Checks.CheckEqual(parameters.Count, count);

		var p = new double[count];
		for (var i = 0; i < count; ++i)
		{
			p[i] = parameters[i];
		}

		lensDistortion.SetParameters(p);
	}

	/// <summary>
	/// Returns the size of the vector of the free variables.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <returns>The size of the vector.</returns>
	public int GetVectorSize(IList<LensCalibrationPair> data)
	{
		Checks.CheckCollection(data);
		return data.Count;
	}

	/// <summary>
	/// Calculate lower part of Hessian and gradient vectors.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <param name="parameters">
	/// The free variables.
	/// </param>
	/// <param name="residual">
	/// The residual vector.
	/// </param>
	/// <param name="hessian">
	/// The address of Hessian matrix.
	/// </param>
	/// <param name="gradient">
	/// The gradient vector.
	/// </param>
	public void GetHessianGradient(
		IList<LensCalibrationPair> data,
		Vector<double> parameters,
		Vector<double> residual,
		ref Matrix<double> hessian,
		ref Vector<double> gradient)
	{
		throw new NotSupportedException("GetHessianGradient is not supported.");
	}

	/// <summary>
	/// Calculate jacobian and place in lower part of the jacobian matrix.
	/// </summary>
	/// <param name="data">
	/// The sample data.
	/// </param>
	/// <param name="parameters">
	/// The free variables to optimize.
	/// </param>
	/// <param name="jacobian">
	/// The address of jacobian matrix.
	/// </param>
	public void GetJacobian(IList<LensCalibrationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
	{
		Checks.CheckCollection(data);
		Checks.CheckCollection(parameters);
		int dataSize = data.Count;

		int paramSize = _parameterCount;
		Checks.CheckEqual(parameters.Count, paramSize);
		Checks.CheckNotNull(jacobian);
		Checks.CheckEqual(jacobian.ColumnCount, paramSize);
		Checks.CheckEqual(jacobian.RowCount, dataSize);

		// The trial parameters must be written into the distortion before any projection, or
		// points would be projected with the previous evaluation's values.
		WriteParameters(parameters, _cameraMatrix, _distortion);

		// Calculate 2D points.
		var residual = new FloatingPoint[dataSize];
		// For each point i and parameter j, this holds the derivative of the projected point with
		// respect to parameter j.
		var point2D = new FloatingPoint[dataSize,paramSize];
		var point2DDerivative = new Point[paramSize];
		for (var i = 0; i < dataSize; ++i)
		{
			Point point = data[i].Point;
			// GetProjection must run before ComputeDistortionDerivatives for the same point,
			// because both read the state just written by WriteParameters.
			Point point2DLine = GetProjection(point);
			ComputeDistortionDerivatives(point, ref point2DDerivative);
			residual[i] = point2DLine.ToFloatingPoint(false);
			for (var j = 0; j < paramSize; ++j)
			{
				point2D[i, j] = point2DDerivative[j].ToFloatingPoint(false);
			}
		}

		double nx, ny, d;
		double[] nxDerivative, nyDerivative, dDerivative;
		// The line normal and offset depend on every projected point, so their derivatives come
		// from the whole set, not from one point at a time.
		Line.GetDerivatives(residual, point2D, out nx, out ny, out d, out nxDerivative,
		                    out nyDerivative, out dDerivative);

		// Calculate the jacobian.
		for (var i = 0; i < dataSize; ++i)
		{
			FloatingPoint p1 = residual[i];
			for (var j = 0; j < paramSize; ++j)
			{
				FloatingPoint p2D = point2D[i, j];
				// Each entry is the derivative of nx*x + ny*y - d with respect to parameter j,
				// applying the product rule to both terms. The line's own dependence on the
				// parameters is part of it.
				jacobian[i, j] = MathUtils.ProductD(nx, p1.X, nxDerivative[j], p2D.X) +
								 MathUtils.ProductD(ny, p1.Y, nyDerivative[j], p2D.Y) -
								 dDerivative[j];
			}
		}
	}

	/// <summary>
	/// Determines the percentage of points inliers for 
	/// line estimated with the specified distortion
	/// parameters.
	/// </summary>
	/// <param name="pointResidual">Point residual maximum in pixels.</param>
	public double EstimateInlierRatio(
		IList<LensCalibrationPair> data,
		Vector<double> parameters,
		double pointResidual)
	{
		Checks.CheckCollection(data);
		Checks.CheckCollection(parameters);
		int total = data.Count;
		int paramSize = _parameterCount;
		Checks.CheckEqual(parameters.Count, paramSize);
		Checks.CheckDouble(pointResidual);
		Checks.CheckTrue(pointResidual > 0);

		WriteParameters(parameters, _cameraMatrix, _distortion);
		// All points are taken as one line, so this ratio is meaningful for data from a single arc
		// only.
		FloatingPoint[] pointSet = data.Select(point => GetProjection(point.Point).ToFloatingPoint(false)).ToArray();
		Line line = Line.Estimate(pointSet);
		// The strict comparison leaves a point exactly pointResidual away counted as an outlier.
		int inliers = pointSet.Count(floatingPoint => Geometry.GetDistance(floatingPoint, line) < pointResidual);

		// With 8 of 10 points within range, the result is 0.8. It is a fraction between 0 and 1,
		// not a percentage.
		return (double) inliers / total;
	}

	/// <summary>
	/// Calculate residual vector.
	/// </summary>
	/// <param name="data"> The sample data. </param>
	/// <param name="parameters"> The free variables. </param>
	/// <param name="residual"> The address of residual vector. </param>
	public void GetResidual(IList<LensCalibrationPair> data, Vector<double> parameters, ref Vector<double> residual)
	{
		Checks.CheckCollection(data);
		Checks.CheckCollection(parameters);
		Checks.CheckNotNull(residual);
		int dataSize = data.Count;
		int paramSize = _parameterCount;
		Checks.CheckEqual(residual.Count, dataSize);
		Checks.CheckEqual(parameters.Count, paramSize);

		WriteParameters(parameters, _cameraMatrix, _distortion);

		// Calculate 2D points.
		FloatingPoint[] pointsSet = data.Select(point => GetProjection(point.Point).ToFloatingPoint(false)).ToArray();
		Line line = Line.Estimate(pointsSet);
		for (int i = 0; i < data.Count; ++i)
		{
			FloatingPoint point = pointsSet[i];
			// This is the signed distance of the point from the fitted line, assuming the normal
			// from Line.Estimate has unit length. Its sign shows which side of the line the point
			// lies on.
			residual[i] = line.Nx * point.X + line.Ny * point.Y - line.Distance;
		}
	}

	/// <summary>
	/// Calculate weights.
	/// </summary>
	/// <param name="parameters">
	/// The free variables.
	/// </param>
	/// <param name="weights">
	/// The address of weigths.
	/// </param>
	public void GetWeights(Vector<double> parameters, ref Vector<double> weights)
	{
		Checks.CheckNotNull(parameters);
		Checks.CheckNotNull(weights);
		Checks.CheckEqual(parameters.Count, _parameterCount);
		Checks.CheckEqual(weights.Count, _parameterCount);

		// Weights are read from the distortion, so the parameters are written first.
		WriteParameters(parameters, _cameraMatrix, _distortion);

		_distortion.GetWeights(ref weights);
	}

	/// <summary>
	/// Removes the lens distortion from a pixel: into normalized coordinates by the inverse camera
	/// matrix, undistorted, and back into pixels by the forward camera matrix.
	/// </summary>
	Point GetProjection(Point point)
	{
		Point point2DNoDist = _cameraMatrix.MultiplyPointInverse(point);
		return _cameraMatrix.MultiplyPointForward(_distortion.DistortPointInverse(point2DNoDist));
	}

	void ComputeDistortionDerivatives(Point point, ref Point[] point2D)
	{
		// The point is mapped through the inverse camera matrix into normalized coordinates,
		// because the distortion derivatives are defined there.
		Point point2DNoDist = _cameraMatrix.MultiplyPointInverse(point);
		_distortion.GetDerivativesInverse(point2DNoDist, ref point2D, false);
		for (int i = 0; i < _parameterCount; ++i)
		{
			// Each derivative is mapped back through the forward camera matrix, so it is in the
			// same pixel space as GetProjection's output.
			point2D[i] = _cameraMatrix.MultiplyPointForward(point2D[i]);
		}
	}
}
#endregion
