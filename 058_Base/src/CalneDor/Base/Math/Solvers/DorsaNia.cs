/*
 * Declares the handler signature for iteration events that carry
 * MultigridPoissonSolverIterationEventArgs.
 */
using System;

namespace CalneDor.Base.Math.Solvers
{
    public delegate void MultigridPoissonSolverIterationEventHandler(object sender, MultigridPoissonSolverIterationEventArgs eventArgs);
}
