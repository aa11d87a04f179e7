/*
 * Mode names that match the INonlinearModel methods GetJacobian and GetHessianGradient.
 */
using System;

namespace CalneDor.Base.Math.Solvers
{
    public enum EstimationMode
    {
        Jacobian = 0,
        HessianGradient = 1
    }
}
