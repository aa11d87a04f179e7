using System;
using System.Collections.Generic;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
	/// <summary>
	/// Least-squares model for one transform between a pair of images plus optional lens
	/// parameters; the transform occupies the first block of parameters and the lens the rest.
	/// </summary>
	public sealed class ForwardEstimationModel : EstimationModel<ForwardEstimationPair>
	{
		private readonly Transform transform;

		private readonly LensModel lensModel;

		private readonly LensModelEstimation lensModelEstimation;

		private readonly int transformParameterCount;

		private readonly int lensParameterCount;

		private readonly int parameterCount;

		public ForwardEstimationModel(Transform transform, LensModel lensModel, ErrorMetric errorMetric, LensModelEstimation lensModelEstimation) : base(errorMetric)
		{
			Checks.CheckNotNull(transform);
			Checks.CheckNotNull(lensModel);
			// Clones are taken because the parameter arrays are overwritten during every
			// evaluation.
			this.transform = (Transform)transform.Clone();
			this.lensModel = (LensModel)lensModel.Clone();
			this.lensModelEstimation = lensModelEstimation;
			this.transformParameterCount = transform.Parameters.Length;
			this.lensParameterCount = lensModel.GetParameterCount(lensModelEstimation);
			this.parameterCount = this.transformParameterCount + this.lensParameterCount;
		}

		public override void GetResidual(IList<ForwardEstimationPair> data, Vector<double> parameters, ref Vector<double> residual)
		{
			// The parameter values are written into the transform's own parameter array, which
			// makes this instance stateful between calls.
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
			// The symmetric metric adds backward transfer through the inverse, giving four
			// residual rows per pair instead of two.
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
			case ErrorMetric.Transfer:
				foreach(ForwardEstimationPair pair in data)
				{
					Point point2 = this.lensModel.TransformPointInverse(pair.PointSource);
					point2 = this.transform.TransformPoint(point2);
					point2 = this.lensModel.TransformPointForward(point2);
					residual[row++] = point2.X - pair.PointTarget.X;
					residual[row++] = point2.Y - pair.PointTarget.Y;
				}
				return;
			default:
				// Only the transfer and symmetric transfer metrics are handled, and any other
				// metric throws.
				throw new NotSupportedException(string.Format(ResourceStrings.GetString(31746), this.ErrorMetric));
			}
		}

		public override void GetJacobian(IList<ForwardEstimationPair> data, Vector<double> parameters, ref Matrix<double> jacobian)
		{
			double[] transformValues = parameters.SubVector(0, this.transformParameterCount).ToArray();
			double[] transformParameters = this.transform.Parameters;
			transformValues.CopyTo(transformParameters, 0);
			if(this.lensParameterCount != 0)
			{
				this.lensModel.SetParameters(this.lensModelEstimation, parameters.SubVector(this.parameterCount - this.lensParameterCount, this.lensParameterCount).ToArray());
			}
			// Transform gradients do not depend on the point, so they are fetched once per call.
			Matrix[] array2 = new Matrix[this.transformParameterCount];
			this.transform.GetGradient(ref array2);
			int row = 0;
			switch(this.ErrorMetric)
			{
			case ErrorMetric.SymmetricTransfer:
				{
					Transform inverse = this.transform.GetInverse();
					Matrix[] array3 = new Matrix[this.transformParameterCount];
					this.transform.GetGradientInverse(ref array3);
					foreach(ForwardEstimationPair pair in data)
					{
						Point pSource = pair.PointSource;
						Point point = this.lensModel.TransformPointInverse(pSource);
						Point point2 = this.transform.TransformPoint(point);
						Point pTarget = pair.PointTarget;
						Point point3 = this.lensModel.TransformPointInverse(pTarget);
						Point point4 = inverse.TransformPoint(point3);
						Matrix jacobianForward = this.lensModel.GetJacobianForward(point2);
						Matrix jacobianBackward = this.lensModel.GetJacobianForward(point4);
						for(int index = 0; index < this.transformParameterCount; index++)
						{
							Point point5 = jacobianForward.Multiply(array2[index].Multiply(point));
							// The backward rows use the gradient of the inverse transform, applied
							// to the undistorted target point.
							Point point6 = jacobianBackward.Multiply(array3[index].Multiply(point3));
							jacobian[row, index] = point5.X;
							jacobian[row + 1, index] = point5.Y;
							jacobian[row + 2, index] = point6.X;
							jacobian[row + 3, index] = point6.Y;
						}
						if(this.lensParameterCount != 0)
						{
							Point[] array4 = new Point[this.lensParameterCount];
							Point[] array5 = new Point[this.lensParameterCount];
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pSource, ref array4, false);
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pTarget, ref array5, false);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								// Lens derivatives at the source are carried through the transform
								// before the forward lens term is added.
								array4[index] = this.transform.TransformPoint(array4[index]);
								array5[index] = inverse.TransformPoint(array5[index]);
							}
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, point2, ref array4, true);
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, point4, ref array5, true);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								Point point7 = array4[index];
								Point point8 = array5[index];
								jacobian[row, this.transformParameterCount + index] = point7.X;
								jacobian[row + 1, this.transformParameterCount + index] = point7.Y;
								jacobian[row + 2, this.transformParameterCount + index] = point8.X;
								jacobian[row + 3, this.transformParameterCount + index] = point8.Y;
							}
						}
						row += 4;
					}
					break;
				}
			case ErrorMetric.Transfer:
				{
					foreach(ForwardEstimationPair pair in data)
					{
						Point pSource2 = pair.PointSource;
						Point point9 = this.lensModel.TransformPointInverse(pSource2);
						Point point10 = this.transform.TransformPoint(point9);
						Matrix jacobianForward2 = this.lensModel.GetJacobianForward(point10);
						for(int index = 0; index < this.transformParameterCount; index++)
						{
							Point point11 = jacobianForward2.Multiply(array2[index].Multiply(point9));
							jacobian[row, index] = point11.X;
							jacobian[row + 1, index] = point11.Y;
						}
						if(this.lensParameterCount != 0)
						{
							Point[] array6 = new Point[this.lensParameterCount];
							this.lensModel.GetDerivativesInverse(this.lensModelEstimation, pSource2, ref array6, false);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								array6[index] = this.transform.TransformPoint(array6[index]);
							}
							this.lensModel.GetDerivativesForward(this.lensModelEstimation, point10, ref array6, true);
							for(int index = 0; index < this.lensParameterCount; index++)
							{
								Point point7 = array6[index];
								jacobian[row, this.transformParameterCount + index] = point7.X;
								jacobian[row + 1, this.transformParameterCount + index] = point7.Y;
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

		/// <summary>
		/// This model supports only the residual and Jacobian path; the normal-equation form always
		/// throws.
		/// </summary>
		public override void GetHessianGradient(IList<ForwardEstimationPair> data, Vector<double> parameters, Vector<double> residual, ref Matrix<double> hessian, ref Vector<double> gradient)
		{
			throw new NotSupportedException(ResourceStrings.GetString(32739));
		}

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
