/*
 * Four outcome codes; the zero default is MaximumIterationsReached, not Undefined.
 */
using System;

namespace CalneDor.Base.Math.Solvers
{
    public enum EstimationResult
    {
        MaximumIterationsReached = 0,
        NotPositiveDefinite = 1,
        Success = 2,
        Undefined = 3
    }
}
