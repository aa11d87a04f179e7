using CalneDor.Licensing;

namespace CalneDor.Base.ColorManagement
{
    /// <summary>
    /// Matrix for linear colorspace conversion.
    /// </summary>
    public sealed class ColorMatrix
    {
        /// <summary>
        /// Gets an identity matrix.
        /// </summary>
        public static ColorMatrix Identity = new ColorMatrix(1, 0, 0, 0, 1, 0, 0, 0, 1);

        static ColorMatrix()
        {
            // The licence check runs once, on first use of the type, before Identity or any
            // instance is available.
            Licensing.Checks.CheckLicense(60);
        }

        /// <summary>M11.</summary>
        public double M11;

        /// <summary>M12.</summary>
        public double M12;

        /// <summary>M13.</summary>
        public double M13;

        /// <summary>M21.</summary>
        public double M21;

        /// <summary>M22.</summary>
        public double M22;

        /// <summary>M23.</summary>
        public double M23;

        /// <summary>M31.</summary>
        public double M31;

        /// <summary>M32.</summary>
        public double M32;

        /// <summary>M33.</summary>
        public double M33;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorMatrix"/> class. 
        /// </summary>
        public ColorMatrix()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorMatrix"/> class.
        /// </summary>
        /// <param name="m11">M11.</param>
        /// <param name="m22">M22.</param>
        /// <param name="m33">M33.</param>
        public ColorMatrix(double m11, double m22, double m33)
            : this(m11, 0, 0, 0, m22, 0, 0, 0, m33)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorMatrix"/> class.
        /// </summary>
        /// <param name="m11">M11.</param>
        /// <param name="m12">M12.</param>
        /// <param name="m13">M13.</param>
        /// <param name="m21">M21.</param>
        /// <param name="m22">M22.</param>
        /// <param name="m23">M23.</param>
        /// <param name="m31">M31.</param>
        /// <param name="m32">M32.</param>
        /// <param name="m33">M33.</param>
        public ColorMatrix(
            double m11, double m12, double m13,
            double m21, double m22, double m23,
            double m31, double m32, double m33)
        {
            this.M11 = m11;
            this.M12 = m12;
            this.M13 = m13;
            this.M21 = m21;
            this.M22 = m22;
            this.M23 = m23;
            this.M31 = m31;
            this.M32 = m32;
            this.M33 = m33;
        }

        /// <summary>
        /// Multiplies matrix with color tuple.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <returns>The color.</returns>
        public Color64 Multiply(Color64 color)
        {
            // Plain row-by-column product; the result is marked Undefined because the matrix
            // carries no target colour space.
            return new Color64(
                this.M11 * color.Channel1 + this.M12 * color.Channel2 + this.M13 * color.Channel3,
                this.M21 * color.Channel1 + this.M22 * color.Channel2 + this.M23 * color.Channel3,
                this.M31 * color.Channel1 + this.M32 * color.Channel2 + this.M33 * color.Channel3,
                ColorSpace.Undefined);
        }

        /// <summary>
        /// Mutiplies two matrixes in specified order.
        /// </summary>
        /// <param name="matrix">Specified ColorMatrix object.</param>
        /// <returns>Calculated matrix.</returns>        
        public ColorMatrix Multiply(ColorMatrix matrix)
        {
            // Result is this × matrix, so applied to a colour the argument's transform acts first;
            // for example A.Multiply(B).Multiply(c) equals A·(B·c).
            var result = new ColorMatrix();

            result.M11 = (this.M11 * matrix.M11) + (this.M12 * matrix.M21) + (this.M13 * matrix.M31);
            result.M12 = (this.M11 * matrix.M12) + (this.M12 * matrix.M22) + (this.M13 * matrix.M32);
            result.M13 = (this.M11 * matrix.M13) + (this.M12 * matrix.M23) + (this.M13 * matrix.M33);

            result.M21 = (this.M21 * matrix.M11) + (this.M22 * matrix.M21) + (this.M23 * matrix.M31);
            result.M22 = (this.M21 * matrix.M12) + (this.M22 * matrix.M22) + (this.M23 * matrix.M32);
            result.M23 = (this.M21 * matrix.M13) + (this.M22 * matrix.M23) + (this.M23 * matrix.M33);

            result.M31 = (this.M31 * matrix.M11) + (this.M32 * matrix.M21) + (this.M33 * matrix.M31);
            result.M32 = (this.M31 * matrix.M12) + (this.M32 * matrix.M22) + (this.M33 * matrix.M32);
            result.M33 = (this.M31 * matrix.M13) + (this.M32 * matrix.M23) + (this.M33 * matrix.M33);

            return result;
        }
    }
}
