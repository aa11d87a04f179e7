/*
 * Names rotation parameterizations: Euler, Exponential, PanTilt, Custom, or Empty.
 */
using CalneDor.Base;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public enum RotationType
    {
        Empty,
        Euler,
        Exponential,
        PanTilt,
        Custom
    };
}
