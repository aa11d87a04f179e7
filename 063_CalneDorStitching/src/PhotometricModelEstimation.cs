/*
 * Bit flags that choose which photometric effects to estimate; the flags combine, and All sets all
 * four.
 */
using System;

namespace CalneDor.Stitching
{
    [Flags]
    public enum PhotometricModelEstimation
    {
        None = 0x00000000,
        Exposure = 0x00000001,
        Vignetting = 0x00000002,
        Response = 0x00000004,
        WhiteBalance = 0x00000008,
        All = Exposure | Vignetting | Response | WhiteBalance
    }
}
