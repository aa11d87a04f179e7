/*
 * Declares the handler signature for progress events that carry ShowProgressEventArgs.
 */
using System;

namespace CalneDor.Base.Math.Graphs
{
    public delegate void ShowProgressEventHandler(object sender, ShowProgressEventArgs eventArgs);
}
