using System;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra;

namespace CalneDor.Base.Math.Solvers
{
    /// <summary>
    /// This class stores the data of each estimation iteration of the Levenberg-Marquardt estimation algorithm.
    /// </summary>
    /// <typeparam name="T">The element type of the x-vector (function input vector).</typeparam>
    public class NonlinearLeastSquaresSolverIterationEventArgs<T> : EventArgs
    {
        #region variables

        /// <summary>
        /// All fields are readonly and set once in the constructor. The matrices and vectors are
        /// stored as references, not copied, so handlers see the solver's own objects.
        /// </summary>
        private readonly EstimationSettings settings;
        private readonly INonlinearModel<T> nonlinearModel;
        private readonly int iteration;
        /// <summary>
        /// Either jacobian or hessian may be null, depending on the estimation mode, but never
        /// both.
        /// </summary>
        private readonly Matrix<double> jacobian;
        private readonly Matrix<double> hessian;
        private readonly Vector<double> parametersCurrent;
        private readonly Vector<double> parametersNew;
        private readonly double lambda;
        private readonly double valueCurrent;
        private readonly double valueNew;
        /// <summary>
        /// Step is the only reference argument the constructor does not check, so it may be null.
        /// </summary>
        private readonly Vector<double> step;

        #endregion

        #region properties

        /// <summary>
        /// Gets the used estimation settings.
        /// </summary>
        public EstimationSettings Settings
        {
            get { return settings; }
        }

        /// <summary>
        /// Gets the nonlinear model that is approximated.
        /// </summary>
        public INonlinearModel<T> NonlinearModel
        {
            get { return nonlinearModel; }
        }

        /// <summary>
        /// Gets the number of the performed iteration.
        /// </summary>
        public int Iteration
        {
            get { return iteration; }
        }

        /// <summary>
        /// Gets the Jacobian matrix of the current estimation candidate.
        /// </summary>
        public Matrix<double> Jacobian
        {
            get { return jacobian; }
        }

        /// <summary>
        /// Gets the Hessian matrix of the current estimation candidate.
        /// </summary>
        public Matrix<double> Hessian
        {
            get { return hessian; }
        }

        /// <summary>
        /// Gets the parameter vector of the current estimation candidate.
        /// </summary>
        public Vector<double> ParametersCurrent
        {
            get { return parametersCurrent; }
        }

        /// <summary>
        /// Gets the parameter vector of the new estimation candidate.
        /// </summary>
        public Vector<double> ParametersNew
        {
            get { return parametersNew; }
        }

        /// <summary>
        /// Gets the lambda value.
        /// </summary>
        public double Lambda
        {
            get { return lambda; }
        }

        /// <summary>
        /// Gets the absolute approximation value of the current estimation candidate.
        /// </summary>
        public double ValueCurrent
        {
            get { return valueCurrent; }
        }

        /// <summary>
        /// Gets the absolute approximation value of the new estimation candidate.
        /// </summary>
        public double ValueNew
        {
            get { return valueNew; }
        }

        /// <summary>
        /// Gets the parameter change vector.
        /// </summary>
        public Vector<double> Step
        {
            get { return step; }
        }

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the NonlinearLeastSquaresSolverIterationEventArgs class.
        /// </summary>
        /// <param name="settings">The used algorithm settings.</param>
        /// <param name="nonlinearModel">The nonlinear model that is approximated.</param>
        /// <param name="iteration">The number of the performed iteration.</param>
        /// <param name="jacobian">The Jacobian matrix of the current estimation candidate.</param>
        /// <param name="hessian">The Hessian matrix of the current estimation candidate.</param>
        /// <param name="parametersCurrent">The parameter vector of the current estimation candidate.</param>
        /// <param name="parametersNew">The parameter vector of the new estimation candidate.</param>
        /// <param name="lambda">The lambda value.</param>
        /// <param name="valueCurrent">The absolute approximation value of the current estimation candidate.</param>
        /// <param name="valueNew">The absolute approximation value of the new estimation candidate.</param>
        /// <param name="step">The parameter change vector.</param>
        public NonlinearLeastSquaresSolverIterationEventArgs(EstimationSettings settings, INonlinearModel<T> nonlinearModel, int iteration,
            Matrix<double> jacobian, Matrix<double> hessian, Vector<double> parametersCurrent, Vector<double> parametersNew, double lambda,
            double valueCurrent, double valueNew, Vector<double> step)
        {
            // Validation runs before any field is assigned, so a failed check leaves no partly
            // built instance.
            Checks.CheckNotNull(settings);
            Checks.CheckNotNull(nonlinearModel);
            // Iteration numbers start at 0.
            Checks.CheckTrue(iteration >= 0);
            // At least one of the two matrices must be given; the constructor does not check which
            // one matches Settings.Mode.
            Checks.CheckTrue(jacobian != null || hessian != null);
            Checks.CheckNotNull(parametersCurrent);
            Checks.CheckNotNull(parametersNew);
            // Both parameter vectors must have the same length. For example, a 3-parameter model
            // needs Count 3 for each.
            Checks.CheckEqual(parametersCurrent.Count, parametersNew.Count);
            // Lambda must be finite and lie between 0 and double.MaxValue.
            Checks.CheckDouble(lambda, 0, double.MaxValue);
            Checks.CheckDouble(valueCurrent);
            Checks.CheckDouble(valueNew);

            this.settings = settings;
            this.nonlinearModel = nonlinearModel;
            this.iteration = iteration;
            this.jacobian = jacobian;
            this.hessian = hessian;
            this.parametersCurrent = parametersCurrent;
            this.parametersNew = parametersNew;
            this.lambda = lambda;
            this.valueCurrent = valueCurrent;
            this.valueNew = valueNew;
            this.step = step;
        }

        #endregion
    }

}
