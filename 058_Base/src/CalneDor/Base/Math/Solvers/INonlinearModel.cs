/*
 * Contract for a model over a list of items of type T. Results come back through ref matrices and
 * vectors, so an implementation may fill the caller's objects or replace them.
 */
using MathNet.Numerics.LinearAlgebra;
using System;
using System.Collections.Generic;

namespace CalneDor.Base.Math.Solvers
{
    public interface INonlinearModel<T>
    {
        void GetHessianGradient(IList<T> data, Vector<double> parameters, 
            Vector<double> residual, ref Matrix<double> hessian, ref Vector<double> gradient);

        void GetJacobian(IList<T> data, Vector<double> parameters, ref Matrix<double> jacobian);

        void GetResidual(IList<T> data, Vector<double> parameters, ref Vector<double> residual);

        int GetVectorSize(IList<T> data);

        /// <summary>
        /// Weights depend only on parameters; no data list is passed.
        /// </summary>
        void GetWeights(Vector<double> parameters, ref Vector<double> weights);
    }
}
