using System.Xml.Serialization;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Resolution unit; zero is DotsPerInch. The members have no Undefined value, so every value
    /// maps to a real unit.
    /// </summary>
    public enum ResolutionUnit
    {
        /// <summary>
        /// Resolution in dots per inch.
        /// </summary>
        DotsPerInch = 0,

        /// <summary>
        /// Resolution in dots per centimeter.
        /// </summary>
        DotsPerCentimeter = 1,

        /// <summary>
        /// Resolution in dots per millimeter.
        /// </summary>
        DotsPerMillimeter = 2,

        /// <summary>
        /// Resolution in dots per micrometer.
        /// </summary>
        DotsPerMicrometer = 3,

        /// <summary>
        /// Resolution in dots per meter.
        /// </summary>
        DotsPerMeter = 4
    }
}
