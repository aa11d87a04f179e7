/*
 * Lists the kinds of mask maker a stitching setup can select.
 */
using CalneDor.Base;

using MathNet.Numerics.LinearAlgebra.Double;

namespace CalneDor.Stitching
{
    public enum MaskMakerType
    {
        Constant,
        Distance,
        PixelCut,
        Seam,
        SegmentCut
    };
}
