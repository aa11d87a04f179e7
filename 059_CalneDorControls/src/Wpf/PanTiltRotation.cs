using System;
using System.Globalization;
using System.Windows.Media.Media3D;

namespace CalneDor.Controls.Wpf
{
    /// <summary>
    /// Represents a pair of a pan angle and a tilt angle.
    /// </summary>
    public struct PanTiltRotation
    {
        /// <summary>
        /// Represents an instance of the PanTiltRotation structure whose pan and tilt angles are both zero.
        /// </summary>
        public static readonly PanTiltRotation Zero = new PanTiltRotation(0.0, 0.0);
        /// <summary>
        /// The separator used by Parse; ToString does not use this format, so its output cannot be
        /// parsed back.
        /// </summary>
        private const char Separator = ';';
        private readonly double panAngle;
        private readonly double tiltAngle;

        /// <summary>
        /// Gets the pan angle.
        /// </summary>
        /// <value>The pan angle.</value>
        public double PanAngle
        {
            get { return this.panAngle; }
        }

        /// <summary>
        /// Gets the tilt angle.
        /// </summary>
        /// <value>The tilt angle.</value>
        public double TiltAngle
        {
            get { return this.tiltAngle; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PanTiltRotation" /> structure with specified values of the constituent pan and tilt angle.
        /// </summary>
        /// <param name="panAngle">The pan angle of the new PanTiltRotation.</param>
        /// <param name="tiltAngle">The tilt angle of the new PanTiltRotation.</param>
        public PanTiltRotation(double panAngle, double tiltAngle)
        {
            this.panAngle = panAngle;
            this.tiltAngle = tiltAngle;
        }

        /// <summary>
        /// Parses the specified pan and tilt angles.
        /// </summary>
        /// <param name="strPanTiltRotation">The pan and tilt angles.</param>
        /// <returns>A <see cref="PanTiltRotation" /> value.</returns>
        public static PanTiltRotation Parse(string strPanTiltRotation)
        {
            // Needs at least two parts: a null string throws, and a missing part throws
            // IndexOutOfRangeException. Parts after the second are ignored.
            string[] strPanTiltAngles = strPanTiltRotation.Split(Separator);
            // Invariant culture keeps '.' as the decimal mark whatever the UI culture, so ';'
            // never collides with the culture's decimal separator.
            double panAngle = double.Parse(strPanTiltAngles[0], NumberStyles.Float, CultureInfo.InvariantCulture);
            double tiltAngle = double.Parse(strPanTiltAngles[1], NumberStyles.Float, CultureInfo.InvariantCulture);
            return new PanTiltRotation(panAngle, tiltAngle);
        }

        /// <summary>
        /// Converts the specified pan and tilt angles to a <see cref="Quaternion" /> value.
        /// </summary>
        /// <param name="panAngle">The pan angle.</param>
        /// <param name="tiltAngle">The tilt angle.</param>
        /// <returns>A <see cref="Quaternion" /> value.</returns>
        public static Quaternion ToQuaternion(double panAngle, double tiltAngle)
        {
            // WPF Quaternion takes angles in degrees; pan turns around the Y (up) axis and tilt
            // around the X axis.
            Quaternion panQuaternion = new Quaternion(new Vector3D(0.0, 1.0, 0.0), panAngle);
            Quaternion tiltQuaternion = new Quaternion(new Vector3D(1.0, 0.0, 0.0), tiltAngle);
            // Multiplication order matters: tilt is applied in the frame already panned, so
            // tilting stays relative to the camera's current heading.
            return panQuaternion * tiltQuaternion;
        }

        /// <summary>
        /// Converts the value of the current PanTiltRotation object to a <see cref="Quaternion" /> value.
        /// </summary>
        /// <returns>A <see cref="Quaternion" /> value.</returns>
        public Quaternion ToQuaternion()
        {
            return ToQuaternion(this.PanAngle, this.TiltAngle);
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A <see cref="String" /> with the type name and the pan and tilt angles.</returns>
        public override string ToString()
        {
            return $"{nameof(PanTiltRotation)} {{ PanAngle = {this.PanAngle}, TiltAngle = {this.TiltAngle} }}";
        }
    }
}
