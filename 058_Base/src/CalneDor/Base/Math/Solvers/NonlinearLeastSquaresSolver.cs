/*
 * Fits model parameters to data by Levenberg-Marquardt. Each iteration builds a normal matrix,
 * either as J^T J from the model's Jacobian or straight from the model's Hessian and gradient. It
 * adds (1 + lambda) times model-supplied weights to the diagonal, solves for a step by Cholesky
 * and subtracts that step from the parameters. A step is kept only if it lowers half the sum of
 * squared residuals. Lambda is divided by LambdaFactor after a kept step and multiplied by it
 * otherwise. GetCovariance inverts the same matrix without the weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using CalneDor.Core;

/*-----Levenberg-Marquardt algorithm---------------------------------------------------*/

namespace CalneDor.Base.Math.Solvers
{
	public sealed class NonlinearLeastSquaresSolver<T>
	{
		#region Public events

		public event NonlinearLeastSquaresSolverIterationEventHandler<T> Iteration;
		
		#endregion

		#region Static constructor

		static NonlinearLeastSquaresSolver()
		{
			CalneDor.Licensing.Checks.CheckLicense(60);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Uses default settings apart from the mode.
		/// </summary>
		public EstimationResult Estimate(
			INonlinearModel<T> model, IList<T> data, EstimationMode mode, ref Vector<double> parameters)
		{
			EstimationSettings settings = new EstimationSettings()
			{
				Mode = mode
			};

			return Estimate(model, data, settings, ref parameters);
		}

		public EstimationResult Estimate(
			INonlinearModel<T> model, IList<T> data, EstimationSettings settings, ref Vector<double> parameters)
		{
			Checks.CheckNotNull(model);
			Checks.CheckCollection(data);
			Checks.CheckNotNull(settings);
			Checks.CheckNotNull(parameters);

			int vectorSize = model.GetVectorSize(data);
			int parameterCount = parameters.Count;

			double lambda = settings.LambdaInitial;

			int improvements = 0;

			// Works on a copy, so the caller's vector changes only at the end and stays as passed
			// on every early return.
			Vector<double> parametersIterative = new DenseVector(parameters.ToArray());
			Vector<double> parametersNext = new DenseVector(parameterCount);

			Matrix<double> jacobian =
				settings.Mode == EstimationMode.Jacobian ? new DenseMatrix(vectorSize, parameterCount) : null;

			Matrix<double> hessianGradientMatrix = new DenseMatrix(parameterCount, parameterCount);
			Vector<double> hessianGradientVector = new DenseVector(parameterCount);

			Vector<double> residual = new DenseVector(vectorSize);
			Vector<double> weights = new DenseVector(parameterCount);

			double ssqr;

			Vector<double> shift = new DenseVector(parameterCount);

			safeResidualWeightedSumOfSquares(model, data, parametersIterative, ref residual, out ssqr);

			if (Precision.AlmostEqual(ssqr, 0))
				return EstimationResult.Success;

			// Both early exits skip the loop and leave parameters untouched.
			if (ssqr <= settings.EpsilonValueAbsolute && settings.MinimumIterations == 0)
				return EstimationResult.Success;

			// Swapped limits are reordered; minimum 20 with maximum 10 gives 10 and 20.
			int minimumIterations = System.Math.Min(settings.MinimumIterations, settings.MaximumIterations);
			int maximumIterations = System.Math.Max(settings.MinimumIterations, settings.MaximumIterations);
		
			int iterationCount = 0; 
		
			while (iterationCount < maximumIterations)
			{
				// Once enough small improvements are counted, one last undamped (Gauss-Newton)
				// step is taken and the loop then stops.
				if (improvements == settings.MaximumImprovements)
					lambda = 0;

				// Recomputed because evaluating the previous trial point overwrote the residual
				// buffer, possibly with a rejected point's residual.
				model.GetResidual(data, parametersIterative, ref residual);

				switch (settings.Mode)
				{
					case EstimationMode.Jacobian:
						model.GetJacobian(data, parametersIterative, ref jacobian);
						jacobian.Transpose().Multiply(jacobian, hessianGradientMatrix);
						break;
					case EstimationMode.HessianGradient:
						model.GetHessianGradient(data, parametersIterative, residual,
							ref hessianGradientMatrix, ref hessianGradientVector);
						break;
					default:
						throw new ApplicationException(String.Format(Strings.UnknownEnumValue, settings.Mode));
				}

				model.GetWeights(parametersIterative, ref weights);

				double factor = 1 + lambda;

				// Example: lambda 0.001 and weight 2 add 2.002 to that diagonal entry.
				for (int i = 0; i < parameterCount; i++)
					hessianGradientMatrix[i, i] += factor * weights[i];

				try
				{
					switch (settings.Mode)
					{
						case EstimationMode.Jacobian:
							jacobian.Transpose().Multiply(residual, hessianGradientVector);
							// Jacobian mode forms the gradient J^T r, then shares the Cholesky
							// solve.
							goto case EstimationMode.HessianGradient;
						case EstimationMode.HessianGradient:
							hessianGradientMatrix.Cholesky().Solve(hessianGradientVector, shift);
							break;
						default:
							throw new ApplicationException(String.Format(Strings.UnknownEnumValue, settings.Mode));
					}
				}
				catch (ArgumentException)
				{
					// A Cholesky failure is taken to mean the damped matrix is not positive
					// definite; parameters are not written back.
					return EstimationResult.NotPositiveDefinite;
				}

				parametersIterative.Subtract(shift, parametersNext);

				double ssqrNext;

				safeResidualWeightedSumOfSquares(model, data, parametersNext, ref residual, out ssqrNext);

				// Handlers see the lambda used for this step and ssqr before the step was accepted
				// or rejected.
				if (Iteration != null)
				{
					NonlinearLeastSquaresSolverIterationEventArgs<T> args =
						new NonlinearLeastSquaresSolverIterationEventArgs<T>(
							settings, model, iterationCount + 1, jacobian, hessianGradientMatrix,
							parametersIterative, parametersNext, lambda, ssqr, ssqrNext, shift);

					Iteration(this, args);
				}

				if (ssqrNext < ssqr)
				{
					lambda /= settings.LambdaFactor;
					parametersNext.CopyTo(parametersIterative);
				}
				else
				{
					lambda *= settings.LambdaFactor;
				}

				bool done = false;

				if (improvements != settings.MaximumImprovements)
				{
					if (ssqrNext < ssqr)
					{
						// With EpsilonValueRelative 1e-6 and ssqrNext 1000 the threshold is 1e-3;
						// below ssqrNext 1 it is 1e-6 itself.
						if (System.Math.Abs(ssqrNext - ssqr) < System.Math.Max(settings.EpsilonValueRelative, settings.EpsilonValueRelative * ssqrNext))
							improvements++;

						ssqr = ssqrNext;
					}
				
					// iterationCount + 1 counts the step just taken toward the minimum.
					if (Precision.AlmostEqual(ssqrNext, 0) || (ssqrNext <= settings.EpsilonValueAbsolute && iterationCount + 1 >= minimumIterations))
					{
						done = true;
					}
				}
				else
				{
					done = true;
				}
			
				if (done)
					break;

				iterationCount++;
			}

			parametersIterative.CopyTo(parameters);

			// A break happens before the increment, so stopping on the last allowed step still
			// reports Success; with maximum 10, only ten full passes without a break give
			// MaximumIterationsReached.
			return iterationCount == maximumIterations ?
				EstimationResult.MaximumIterationsReached : EstimationResult.Success;
		}

		/// <summary>
		/// Builds the undamped, unweighted normal matrix at the given parameters and returns its
		/// inverse.
		/// </summary>
		public Matrix<double> GetCovariance(
			INonlinearModel<T> model, IList<T> data, EstimationMode estimationMode, Vector<double> parameters)
		{
			Checks.CheckNotNull(model);
			Checks.CheckCollection(data);
			Checks.CheckNotNull(parameters);

			int vectorSize = model.GetVectorSize(data);
			int parameterCount = parameters.Count;
		
			Matrix<double> hessianGradientMatrix = new DenseMatrix(parameterCount, parameterCount);

			switch (estimationMode)
			{
				case EstimationMode.Jacobian:
					Matrix<double> jacobian = new DenseMatrix(vectorSize, parameterCount);
					model.GetJacobian(data, parameters, ref jacobian);
					jacobian.Transpose().Multiply(jacobian, hessianGradientMatrix);
					break;
				case EstimationMode.HessianGradient:
					Vector<double> residual = new DenseVector(vectorSize);
					Vector<double> hessianGradientVector = new DenseVector(parameterCount);
					model.GetResidual(data, parameters, ref residual);
					model.GetHessianGradient(data, parameters, residual, ref hessianGradientMatrix, ref hessianGradientVector);
					break;
				default:
					throw new ApplicationException(String.Format(Strings.UnknownEnumValue, estimationMode));
			}

			return hessianGradientMatrix.Inverse();
		}
		
		#endregion
		
		#region Private methods

		/// <summary>
		/// Stores half the sum of squares: residuals 3 and 4 give 12.5, and every epsilon test
		/// compares against this halved value.
		/// </summary>
		private static void safeResidualWeightedSumOfSquares(
			INonlinearModel<T> model, IList<T> data, Vector<double> parameters, ref Vector<double> residual, out double ssqr)
		{
			model.GetResidual(data, parameters, ref residual);
			ssqr = 0.5 * residual.Sum(n => n * n);
		}

		#endregion
	}
}
