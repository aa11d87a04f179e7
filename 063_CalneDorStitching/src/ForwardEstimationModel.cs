/*
 * Fits one transform and one lens model to matched point pairs between two images. The parameter
 * vector holds the transform parameters first and the lens parameters after them. GetResidual and
 * GetJacobian both load these values into working copies held by the instance. They then apply
 * Transfer, which carries source to target with two rows per pair, or SymmetricTransfer, which
 * also carries target back by the inverse, with four rows per pair; any other metric throws. Calls
 * on one instance must not overlap, since each overwrites those copies, and GetHessianGradient
 * always throws.
 */
using System;
using System.Collections.Generic;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
	public sealed class ForwardEstimationModel : EstimationModel<ForwardEstimationPair>
	{
		/// <summary>
		/// Working transform; each call overwrites its parameters with the first
		/// transformParameterCount entries of the candidate vector.
		/// </summary>
		private readonly Transform transform;

		private readonly LensModel lensModel;

		private readonly LensModelEstimation lensModelEstimation;

		private readonly int transformParameterCount;

		private readonly int lensParameterCount;

		private readonly int parameterCount;

		/// <summary>
		/// Counts are fixed here, so every parameter vector passed later must have
		/// transformParameterCount + lensParameterCount entries.
		/// </summary>
		public ForwardEstimationModel(Transform transform, LensModel lensModel, ErrorMetric errorMetric, LensModelEstimation lensModelEstimation) : base(errorMetric)
		{
			Checks.CheckNotNull(transform);
			Checks.CheckNotNull(lensModel);
			this.transform = (Transform)transform.Clone();
			this.lensModel = (LensModel)lensModel.Clone();
			this.lensModelEstimation = lensModelEstimation;
			this.transformParameterCount = transform.Parameters.Length;
			this.lensParameterCount = lensModel.GetParameterCount(lensModelEstimation);
			// Example: 6 transform and 3 lens parameters give 9, with the lens slice starting at
			// index 6.
			this.parameterCount = this.transformParameterCount + this.lensParameterCount;
		}

		public override void GetResidual(IList<ForwardEstimationPair> data, Vector<double> parameters, ref Vector<double> residual)
		{
			// The transform block is loaded before any point is mapped, and the lens slice right
			// after, only when lens parameters are estimated.
			double[] transformValues = parameters.SubVector(0, this.transformParameterCount).ToArray();
			double[] transformParameters = this.transform.Parameters;
			transformValues.CopyTo(transformParameters, 0);
			if(this.lensParameterCount != 0)
			{
				this.lensModel.SetParameters(this.lensModelEstimation, parameters.SubVector(this.parameterCount - this.lensParameterCount, this.lensParameterCount).ToArray());
			}
			int row = 0;
			switch(this.ErrorMetric)
			{
			// Each pair adds four rows: the forward error at the target (x, y), then the inverse
			// transform's error at the source (x, y). The inverse is built once, after the
			// parameters are loaded.
			case ErrorMetric.SymmetricTransfer:
				{
					Transform inverse = this.transform.GetInverse();
					foreach(ForwardEstimationPair pair in data)
					{
						Point point = this.lensModel.TransformPointInverse(pair.PointSource);
						point = this.transform.TransformPoint(point);
						point = this.lensModel.TransformPointForward(point);
						residual[row++] = point.X - pair.PointTarget.X;
						residual[row++] = point.Y - pair.PointTarget.Y;
						point = this.lensModel.TransformPointInverse(pair.PointTarget);
						point = inverse.TransformPoint(point);
						point = this.lensModel.TransformPointForward(point);
						residual[row++] = point.X - pair.PointSource.X;
						residual[row++] = point.Y - pair.PointSource.Y;
					}
					return;
				}
			// Two rows per pair, forward error only.
			case ErrorMetric.Transfer:
				foreach(ForwardEstimationPair pair in data)
				{
					Point point = this.lensModel.TransformPointInverse(pair.PointSource);
					point = this.transform.TransformPoint(point);
					point = this.lensModel.TransformPointForward(point);
					residual[row++] = point.X - pair.PointTarget.X;
					residual[row++] = point.Y - pair.PointTarget.Y;
				}
				return;
			default:
				// Metrics other than the two above are rejected.
				throw new NotSupportedException(string.Format(ResourceStrings.GetString(31746), this.ErrorMetric));
			}
		}

		/// <summary>
		/// Every transform and lens column is written for each row, so jacobian needs no clearing;
		/// row order matches GetResidual for the same metric.
		/// </summary>
		public override void GetJacobian(IList<ForwardEstimationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
		{
			double[] transformValues = parameters.SubVector(0, this.transformParameterCount).ToArray();
			double[] transformParameters = this.transform.Parameters;
			transformValues.CopyTo(transformParameters, 0);
			if(this.lensParameterCount != 0)
			{
				this.lensModel.SetParameters(this.lensModelEstimation, parameters.SubVector(this.parameterCount - this.lensParameterCount, this.lensParameterCount).ToArray());
			}
			// Gradients are taken after the parameters are loaded because they depend on them; one
			// set serves all pairs.
			Matrix[] gradients = new Matrix[this.transformParameterCount];
			this.transform.GetGradient(ref gradients);
			int row = 0;
			switch(this.ErrorMetric)
			{
			case ErrorMetric.SymmetricTransfer:
				{
					Transform inverse = this.transform.GetInverse();
					Matrix[] gradientsInverse = new Matrix[this.transformParameterCount];
					this.transform.GetGradientInverse(ref gradientsInverse);
					foreach(ForwardEstimationPair pair in data)
					{
						Point pSource = pair.PointSource;
						Point sourceUndistorted = this.lensModel.TransformPointInverse(pSource);
						Point sourceTransformed = this.transform.TransformPoint(sourceUndistorted);
						Point pTarget = pair.PointTarget;
						Point targetUndistorted = this.lensModel.TransformPointInverse(pTarget);
						Point targetTransformed = inverse.TransformPoint(targetUndistorted);
						Matrix jacobianForward = this.lensModel.GetJacobianForward(sourceTransformed);
						// The backward rows use the lens Jacobian at the target point carried back
						// by the inverse, mirroring the backward residual, together with the
						// inverse transform's gradients.
						Matrix jacobianBackward = this.lensModel.GetJacobianForward(targetTransformed);
						for(int index = 0; index < this.transformParameterCount; index++)
						{
							Point transformDerivativeForward = jacobianForward.Multiply(gradients[index].Multiply(sourceUndistorted));
							Point transformDerivativeBackward = jacobianBackward.Multiply(gradientsInverse[index].Multiply(targetUndistorted));
							jacobian[row, index] = transformDerivativeForward.X;
							jacobian[row + 1, index] = transformDerivativeForward.Y;
							jacobian[row + 2, index] = transformDerivativeBackward.X;
							jacobian[row + 3, index] = transformDerivativeBackward.Y;
						}
						if(this.lensParameterCount != 0)
						{
							Point[] lensDerivativesForward = new Point[this.lensParameterCount];
							Point[] lensDerivativesBackward = new Point[this.lensParameterCount];
							// Lens chain: derivatives of the inverse lens mapping at each raw
							// point are carried by the transform, or its inverse for the backward
							// rows, then completed by GetDerivativesForward at the mapped point.
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pSource, ref lensDerivativesForward, false);
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pTarget, ref lensDerivativesBackward, false);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								lensDerivativesForward[index] = this.transform.TransformPoint(lensDerivativesForward[index]);
								lensDerivativesBackward[index] = inverse.TransformPoint(lensDerivativesBackward[index]);
							}
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, sourceTransformed, ref lensDerivativesForward, true);
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, targetTransformed, ref lensDerivativesBackward, true);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								Point lensDerivativeForward = lensDerivativesForward[index];
								Point lensDerivativeBackward = lensDerivativesBackward[index];
								jacobian[row, this.transformParameterCount + index] = lensDerivativeForward.X;
								jacobian[row + 1, this.transformParameterCount + index] = lensDerivativeForward.Y;
								jacobian[row + 2, this.transformParameterCount + index] = lensDerivativeBackward.X;
								jacobian[row + 3, this.transformParameterCount + index] = lensDerivativeBackward.Y;
							}
						}
						// Four rows per pair, matching the symmetric residual layout.
						row += 4;
					}
					break;
				}
			case ErrorMetric.Transfer:
				{
					foreach(ForwardEstimationPair pair in data)
					{
						Point pSource = pair.PointSource;
						Point sourceUndistorted = this.lensModel.TransformPointInverse(pSource);
						Point sourceTransformed = this.transform.TransformPoint(sourceUndistorted);
						Matrix jacobianForward = this.lensModel.GetJacobianForward(sourceTransformed);
						for(int index = 0; index < this.transformParameterCount; index++)
						{
							Point transformDerivativeForward = jacobianForward.Multiply(gradients[index].Multiply(sourceUndistorted));
							jacobian[row, index] = transformDerivativeForward.X;
							jacobian[row + 1, index] = transformDerivativeForward.Y;
						}
						if(this.lensParameterCount != 0)
						{
							Point[] lensDerivativesForward = new Point[this.lensParameterCount];
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pSource, ref lensDerivativesForward, false);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								lensDerivativesForward[index] = this.transform.TransformPoint(lensDerivativesForward[index]);
							}
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, sourceTransformed, ref lensDerivativesForward, true);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								Point lensDerivativeForward = lensDerivativesForward[index];
								jacobian[row, this.transformParameterCount + index] = lensDerivativeForward.X;
								jacobian[row + 1, this.transformParameterCount + index] = lensDerivativeForward.Y;
							}
						}
						row += 2;
					}
					break;
				}
			default:
				throw new NotSupportedException(string.Format(ResourceStrings.GetString(31746), this.ErrorMetric));
			}
		}

		public override void GetHessianGradient(IList<ForwardEstimationPair> data, Vector<double> parameters, Vector<double> residual, ref Matrix<double> hessian, ref Vector<double> gradient)
		{
			// Solvers using this model have to work from GetJacobian instead.
			throw new NotSupportedException(ResourceStrings.GetString(32739));
		}

		/// <summary>
		/// Weights follow the parameter layout: transform weights first, lens weights right after
		/// them.
		/// </summary>
		public override void GetWeights(Vector<double> parameters, ref Vector<double> weights)
		{
			Vector<double> transformWeights = new DenseVector(this.transformParameterCount);
			this.transform.GetWeights(ref transformWeights);
			transformWeights.CopySubVectorTo(weights, 0, 0, this.transformParameterCount);
			if(this.lensParameterCount != 0)
			{
				Vector<double> lensWeights = new DenseVector(this.lensParameterCount);
				this.lensModel.GetWeights(this.lensModelEstimation, ref lensWeights);
				lensWeights.CopySubVectorTo(weights, 0, this.transformParameterCount, this.lensParameterCount);
			}
		}
	}
}
