/*
 * Enumerations naming HDR pipeline choices: exposure source, composition method, response curve,
 * tone mapping operator and pixel weighting. Each member has an explicit integer value.
 */
using System;

namespace CalneDor.Hdri
{
    public enum ExposureEstimationMode
    {
        Zero = 0,
        Metadata = 1,
        Estimate = 2,
    }

    public enum HdrComposerType
    {
        Average = 0,
        WeightedAverage = 1,
        ExposureFusion = 2,
    }

    /// <summary>
    /// Members are distinct bits, so stages combine with bitwise OR, e.g. Composition | Tonemapping
    /// is 3.
    /// </summary>
    [Flags]
    public enum HdrProcessingOptions
    {
        None = 0,
        Composition = 1,
        Tonemapping = 2,
        Postprocessing = 4,
    }

    public enum ResponseCurveEstimationMode
    {
        Custom = 0,
    }

    public enum ResponseCurveType
    {
        Linear = 0,
        Gamma = 1,
        Custom = 2,
    }

    public enum ToneMappingOperatorType
    {
        Fattal = 0,
        Reinhard05 = 1,
    }

    public enum WeightingType
    {
        Linear = 0,
        LinearInverse = 1,
        Gaussian = 2,
    }
}
