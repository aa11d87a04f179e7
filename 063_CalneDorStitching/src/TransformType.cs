/*
 * Lists transform models, from pure translations through similarity, affine and projective to
 * rotation variants and Custom.
 */
using CalneDor.Base;
using CalneDor.Core;

using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public enum TransformType
    {
        /// <summary>
        /// Undefined comes first, so it is the zero value that an unset field holds.
        /// </summary>
        Undefined,
        HorizontalTranslation,
        VerticalTranslation,
        Translation,
        Scaling1,
        Scaling1Translation,
        Scaling2,
        Isometric,
        Similarity,
        Affine,
        Projective,
        Rotation,
        RotationEuler,
        RotationPan,
        RotationPanTilt,
        Custom
    };
}
