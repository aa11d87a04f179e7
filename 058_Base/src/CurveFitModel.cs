/*
 * Fits a circle to 2D points by nonlinear least squares. The parameters are center x, center y and
 * radius, and each point gives one residual: its distance from the center minus the radius. The
 * solver sizes residuals from the point count and gets only first derivatives through the
 * Jacobian, since the Hessian method throws.
 */
using System;
using System.Collections.Generic;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Base.Math.Solvers;
using MathNet.Numerics.LinearAlgebra;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;

internal sealed class CurveFitModel : INonlinearModel<FloatingPoint>
{
    /// <summary>
    /// Needs non-negative smoothness and at least four neighbors; smoothness 2 and neighborhood 4
    /// give 0.5·4·4 = 8.
    /// </summary>
    public static double ScaledHalfSquare(double smoothness, int neighborhood)
    {
        Checks.CheckDouble(smoothness);
        Checks.CheckTrue(smoothness >= 0);
        Checks.CheckTrue(neighborhood > 3);

        return 0.5*neighborhood*MathUtils.Sqr(smoothness);
    }

    int INonlinearModel<FloatingPoint>.GetVectorSize(IList<FloatingPoint> data)
    {
        return data.Count;
    }

    void INonlinearModel<FloatingPoint>.GetResidual(
        IList<FloatingPoint> data, Vector<double> parameters, ref Vector<double> residual)
    {
        double x0 = parameters[0];
        double y0 = parameters[1];
        double r = parameters[2];

        for (int i = 0; i < data.Count; ++i)
        {
            FloatingPoint fp = data[i];
            double dx = x0 - fp.X;
            double dy = y0 - fp.Y;

            // Center (3, 4), radius 4 and point (0, 0) give 5 - 4 = 1.
            residual[i] = MathUtils.Norm(dx, dy) - r;
        }
    }

    void INonlinearModel<FloatingPoint>.GetJacobian(
        IList<FloatingPoint> data, Vector<double> parameters, ref Matrix<double> jacobian)
    {
        double x0 = parameters[0];
        double y0 = parameters[1];

        for (int i = 0; i < data.Count; ++i)
        {
            FloatingPoint fp = data[i];
            double dx = x0 - fp.X;
            double dy = y0 - fp.Y;
            double d = MathUtils.Norm(dx, dy);

            // The distance's derivatives with respect to the center are dx/d and dy/d, and the
            // radius contributes -1; center (3, 4) and point (0, 0) give the row (0.6, 0.8, -1).
            jacobian[i, 0] = dx/d;
            jacobian[i, 1] = dy/d;
            jacobian[i, 2] = -1;
        } // for
    }

    void INonlinearModel<FloatingPoint>.GetHessianGradient(
        IList<FloatingPoint> data, Vector<double> parameters, Vector<double> residual, 
        ref Matrix<double> hessian, ref Vector<double> gradient)
    {
        throw new NotSupportedException();
    }

    void INonlinearModel<FloatingPoint>.GetWeights(Vector<double> parameters, ref Vector<double> weights)
    {
        // Gives the three parameters equal weight.
        weights[0] = 1; weights[1] = 1; weights[2] = 1;
    }
}
