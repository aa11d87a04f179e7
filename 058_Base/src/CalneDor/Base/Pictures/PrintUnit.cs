using System.Xml.Serialization;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Physical units for print sizes. Undefined is the last value, so a default field means
    /// inches. Inch100 means hundredths of an inch, so 100 equals one inch.
    /// </summary>
    public enum PrintUnit
    {
        /// <summary>
        /// Values interpreted as if in inches.
        /// </summary>
        Inch = 0,

        /// <summary>
        /// Values interpreted as if in centimeters.
        /// </summary>
        Centimeter = 1,

        /// <summary>
        /// Values interpreted as if in millimeters.
        /// </summary>
        Millimeter = 2,

        /// <summary>
        /// Values interpreted as if in micrometers.
        /// </summary>
        Micrometer = 3,

        /// <summary>
        /// Values interpreted as if in meters.
        /// </summary>
        Meter = 4,

        /// <summary>
        /// Values interpreted as if in hundredths of inches.
        /// </summary>
        Inch100 = 5,

        /// <summary>
        /// Undefined.
        /// </summary>
        Undefined = 6
    }
}
