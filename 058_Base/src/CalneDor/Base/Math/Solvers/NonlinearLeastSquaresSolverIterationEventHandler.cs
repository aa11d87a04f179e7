/*
 * Generic handler signature for iteration events whose arguments are typed by T.
 */
using System;

namespace CalneDor.Base.Math.Solvers
{
    public delegate void NonlinearLeastSquaresSolverIterationEventHandler<T>
        (object sender, NonlinearLeastSquaresSolverIterationEventArgs<T> eventArgs);
}
