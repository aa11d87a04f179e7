/*
 * Bit flags that choose what a render draws; each member has its own bit, so they combine.
 */
using System;

namespace CalneDor.Stitching
{
    [Flags]
    public enum RenderingOptions
    {
        None = 0x00000000,
        Borders = 0x00000001,
        Correspondences = 0x00000002,
        Features = 0x00000004,
        Mosaic = 0x00000008,
        Seams = 0x00000010
    }
}
