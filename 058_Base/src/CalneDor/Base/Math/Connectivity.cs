using System;

namespace CalneDor.Base.Math
{
    /// <summary>
    /// Specifies the connectivity of pixel neighborhood.
    /// </summary>
    public enum Connectivity
    {
        /// <summary>
        /// FourConnected is zero, so it is the value of an unset field.
        /// </summary>
        FourConnected = 0,
        EightConnected = 1
    }
}
