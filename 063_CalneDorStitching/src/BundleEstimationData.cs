using System;
using System.Collections.Generic;
using MathNet.Numerics.LinearAlgebra;
using CalneDor.Core;
using CalneDor.Licensing;
using Checks = CalneDor.Core.Checks;
using Point = CalneDor.Stitching.Point;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Represents a same point pair (column correspondence) to be used by the bundle estimation algorithm.
	/// </summary>
	/// <seealso cref="BundleEstimationModel"/>
	/// <seealso cref="BundleEstimationSolver"/>
	public sealed class BundleEstimationPair
	{
		/// <summary>
		/// Index indicating that the pair of points is undefined.
		/// </summary>
		/// <remarks>This is used to represent anchor points.</remarks>
		public const Int32 IndexColumnUndefined = -1;

		/// <summary>
		/// Initializes a new instance of the <see cref="BundleEstimationPair"/> class.
		/// </summary>
		public BundleEstimationPair(Point pSource, Point pTarget, Int32 indexNodeSource, Int32 indexNodeTarget, Int32 indexColumnSource, Int32 indexColumnTarget)
		{
			// An all-zero point is rejected, and each column index is either IndexColumnUndefined
			// or non-negative.
			Checks.CheckFalse(pSource.IsZero);
			Checks.CheckFalse(pTarget.IsZero);
			Checks.CheckTrue(indexNodeSource >= 0);
			Checks.CheckTrue(indexNodeTarget >= 0);
			Checks.CheckTrue(indexColumnSource == IndexColumnUndefined || indexColumnSource >= 0);
			Checks.CheckTrue(indexColumnTarget == IndexColumnUndefined || indexColumnTarget >= 0);
			// The two column indexes must differ, so at most one side of a pair can be the
			// undefined anchor marker, and a column is never paired with itself.
			Checks.CheckNotEqual(indexColumnSource, indexColumnTarget);

			PointSource = pSource;
			PointTarget = pTarget;
			IndexNodeSource = indexNodeSource;
			IndexNodeTarget = indexNodeTarget;
			IndexColumnSource = indexColumnSource;
			IndexColumnTarget = indexColumnTarget;
		}

		/// <summary>
		/// Gets the column index of the pair's image on the mosaic's source node. (Not yet transformed.)
		/// </summary>
		/// <remarks>A <see cref="IndexColumnUndefined">special value</see> indicates that the pair of points is undefined.</remarks>
		public Int32 IndexColumnSource { get; private set; }

		/// <summary>
		/// Gets the column index of the pair's image on the mosaic's target node. (Not yet transformed.)
		/// </summary>
		/// <remarks>A <see cref="IndexColumnUndefined">special value</see> indicates that the pair of points is undefined.</remarks>
		public Int32 IndexColumnTarget { get; private set; }

		/// <summary>
		/// Gets the mosaic's source node that the pair belongs to.
		/// </summary>
		public Int32 IndexNodeSource { get; private set; }

		/// <summary>
		/// Gets the mosaic's target node that the pair belongs to.
		/// </summary>
		public Int32 IndexNodeTarget { get; private set; }

		/// <summary>
		/// Gets the position of the pair's image on the mosaic's source node. (Not yet transformed.)
		/// </summary>
		public Point PointSource { get; private set; }

		/// <summary>
		/// Gets the position of the pair's image on the mosaic's target node. (Not yet transformed.)
		/// </summary>
		public Point PointTarget { get; private set; }
	}

	/// <summary>
	/// Non-linear estimation model used by the bundle estimator.
	/// </summary>
	/// <seealso cref="BundleEstimationPair"/>
	/// <seealso cref="BundleEstimationSolver"/>
	/// <seealso cref="ErrorMetric"/>
	public abstract class EstimationModel<T> : CalneDor.Base.Math.Solvers.INonlinearModel<T>
	{
		/// <summary>
		/// Initializes the <see cref="EstimationModel{T}"/> type.
		/// </summary>
		static EstimationModel()
		{
			CalneDor.Licensing.Checks.CheckLicense(LicenseLevel.Free);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="EstimationModel{T}"/> class.
		/// </summary>
		/// <param name="errorMetric">Error metric to use.</param>
		protected EstimationModel(ErrorMetric errorMetric)
		{
			this.errorMetric = errorMetric;
		}

		/// <summary>
		/// <see cref="CalneDor.Base.Math.Solvers.INonlinearModel{T}"/> implementation.
		/// </summary>
		Int32 CalneDor.Base.Math.Solvers.INonlinearModel<T>.GetVectorSize(IList<T> data)
		{
			// Each pair gives two residual components per direction. Example: with 10 pairs,
			// Transfer gives 20 entries and SymmetricTransfer, which measures both directions,
			// gives 40.
			switch (errorMetric)
			{
				case ErrorMetric.SymmetricTransfer:
				{
					return data.Count * 4;
				}
				case ErrorMetric.Transfer:
				{
					return data.Count * 2;
				}
				default:
					// Any other metric is rejected here at sizing time rather than when the model
					// is constructed.
					throw new ApplicationException(String.Format(Messages.InternalError, errorMetric));
			}
		}

		/// <summary>
		/// <see cref="CalneDor.Base.Math.Solvers.INonlinearModel{T}"/> implementation.
		/// </summary>
		public abstract void GetJacobian(IList<T> data, Vector<Double> parameters, ref Matrix<Double> jacobian);

		/// <summary>
		/// <see cref="CalneDor.Base.Math.Solvers.INonlinearModel{T}"/> implementation.
		/// </summary>
		public abstract void GetHessianGradient(IList<T> data, Vector<Double> parameters, Vector<Double> residual, ref Matrix<Double> hessian, ref Vector<Double> gradient);

		/// <summary>
		/// <see cref="CalneDor.Base.Math.Solvers.INonlinearModel{T}"/> implementation.
		/// </summary>
		public abstract void GetResidual(IList<T> data, Vector<Double> parameters, ref Vector<Double> residual);

		/// <summary>
		/// <see cref="CalneDor.Base.Math.Solvers.INonlinearModel{T}"/> implementation.
		/// </summary>
		public abstract void GetWeights(Vector<Double> parameters, ref Vector<Double> weights);

		/// <summary>
		/// Gets the error metric used by the estimation.
		/// </summary>
		protected ErrorMetric ErrorMetric
		{
			get { return errorMetric; }
		}

		private readonly ErrorMetric errorMetric;
	}
}
