/*
 * Two enumerations set how template matching compares images: on raw pixels or on gradients, and
 * with which score.
 */
using CalneDor.Base;
using CalneDor.Core;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching.DirectAlignment
{
    public enum TemplateMatchingFormat
    {
        Spatial,
        GradientMagnitude,
        GradientVector
    };

    public enum TemplateMatchingType
    {
        NormalizedCrossCorrelation,
        SumSquaredDifferences
    };
}
