/*
 * Bit flags, one per stitching phase in pipeline order, so a set of phases can be chosen by
 * combining them.
 */
using System;

namespace CalneDor.Stitching
{
    [Flags]
    public enum StitchingPhases
    {
        None = 0x00000000,
        Setup = 0x00000001,
        Detection = 0x00000002,
        Recognition = 0x00000004,
        PathFinding = 0x00000008,
        Optimization = 0x00000010,
        Straightening = 0x00000020,
        Calibration = 0x00000040,
        Measurement = 0x00000080,
        Rendering = 0x00000100,
        /// <summary>
        /// All leaves out Straightening and Calibration, so a caller who wants them must OR them
        /// in.
        /// </summary>
        All = Setup | Detection | Recognition | PathFinding | Optimization | Measurement | Rendering,
    }
}
