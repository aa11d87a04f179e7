using System;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Defines the data to be processed by <see cref="DecompositionJob"/>.
    /// </summary>
    public sealed class DecompositionJobData : PresetData
    {
        /// <summary>
        /// The default minimum number of decomposition levels.
        /// </summary>
        public const int DefaultLevels = 2;
        /// <summary>
        /// The default value of whether the input image decomposition is masked.
        /// </summary>
        public const bool DefaultMasked = false;
        /// <summary>
        /// The default value of whether the input image decomposition is computed precisely by default.
        /// </summary>
        public const bool DefaultPrecise = false;
        /// <summary>
        /// The default standard deviation expansion factor.
        /// </summary>
        public const double DefaultSigmaExpansionFactor = 4.0;
        /// <summary>
        /// The maximum possible standard deviation expansion factor.
        /// </summary>
        public const double MaximumSigmaExpansionFactor = 8.0;
        /// <summary>
        /// The minimum possible standard deviation expansion factor.
        /// </summary>
        public const double MinimumSigmaExpansionFactor = 1.5;

        // Specifies the levels number property name.
        private const string PropertyLevels = "Levels";
        // Specifies the masking flag property name.
        private const string PropertyMasked = "Masked";
        // Specifies the precise flag property name.
        private const string PropertyPrecise = "Precise";
        // Specifies the standard deviation expansion factor property name.
        private const string PropertySigmaExpansionFactor = "SigmaExpansionFactor";

        // Backing field for Levels.
        private int levels;
        // Backing field for Masked.
        private bool masked;
        // Backing field for Precise.
        private bool precise;
        // Backing field for SigmaExpansionFactor.
        private double sigmaExpansionFactor;

        #region Instance Properties

        /// <summary>
        /// Gets or sets the number of consecutive levels in the image pyramid.
        /// </summary>
        /// <value>The number of levels.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b>Set:</b> <paramref name="value" /> is less than 1.
        /// </exception>
        public int Levels
        {
            // The setter rejects values below 1, so a pyramid always contains at least the
            // unblurred level 0.
            get
            {
                return this.levels;
            }
            set
            {
                Checks.CheckTrue(value > 0);
                this.levels = value;
            }
        }

        /// <summary>
        /// Gets or sets the masking flag, <c>true</c> if the masked convolution is to be used, <c>false</c> otherwise.
        /// </summary>
        /// <value>
        /// <c>true</c> if the masked convolution is to be used, <c>false</c> otherwise.
        /// </value>
        public bool Masked
        {
            get
            {
                return this.masked;
            }
            set
            {
                this.masked = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of whether the input image decomposition is to be computed precisely, 
        /// instead of just approximated using a fast algorithm.
        /// </summary>
        /// <value>
        /// <c>true</c> for computing the precise convolution level by level, <c>false</c> in the other case.
        /// </value>
        public bool Precise
        {
            get
            {
                return this.precise;
            }
            set
            {
                this.precise = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard deviation expansion factor.
        /// </summary>
        /// <value>The standard deviation expansion factor.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b>Set:</b> <paramref name="value" /> is less than <see cref="MinimumSigmaExpansionFactor" /> or greater than <see cref="MaximumSigmaExpansionFactor" />.
        /// </exception>
        /// <remarks>
        /// <para><see cref="MinimumSigmaExpansionFactor" /> is the minimum standard deviation expansion factor allowed.</para>
        /// <para><see cref="MaximumSigmaExpansionFactor" /> is the maximum standard deviation expansion factor allowed.</para>
        /// <para /><i>#s(#level) = sigmaExpansionFactor ^ (#level + 1);</i>.
        /// </remarks>
        public double SigmaExpansionFactor
        {
            get
            {
                return this.sigmaExpansionFactor;
            }
            set
            {
                // The range is 1.5 to 8.0. The lower bound keeps every blurred level at or above
                // FastBlurJobData.MinimumSigma, because 1.5^2 = 2.25.
                Checks.CheckDouble(value, MinimumSigmaExpansionFactor, MaximumSigmaExpansionFactor);
                this.sigmaExpansionFactor = value;
            }
        }
        #endregion // Instance Properties

        #region Protected Methods

        /// <summary>
        /// Gets default preset properties to be saved into the preset.
        /// </summary>
        /// <param name="properties">The collection of properties to which the new properties shall be added.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The defaults written here pass the property setters when they are read back: 2
            // levels and factor 4.0.
            properties.Add(PropertyLevels, DefaultLevels.ToXmlString());
            properties.Add(PropertyMasked, DefaultMasked.ToXmlString());
            properties.Add(PropertyPrecise, DefaultPrecise.ToXmlString());
            properties.Add(PropertySigmaExpansionFactor, DefaultSigmaExpansionFactor.ToXmlString());
        }

        /// <summary>
        /// Gets current preset properties to be saved into the preset.
        /// </summary>
        /// <param name="properties">The collection of properties to which the new properties shall be added.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PropertyLevels, Levels.ToXmlString());
            properties.Add(PropertyMasked, Masked.ToXmlString());
            properties.Add(PropertyPrecise, Precise.ToXmlString());
            properties.Add(PropertySigmaExpansionFactor, SigmaExpansionFactor.ToXmlString());
        }

        /// <summary>
        /// Sets the specified preset properties.
        /// </summary>
        /// <param name="properties">The collection of properties to be set.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Values are assigned through the property setters, so a preset with a level count
            // below 1 or a factor outside 1.5..8.0 throws while it is being loaded.
            Levels = properties.GetValue(PropertyLevels).ToInt32();
            Masked = properties.GetValue(PropertyMasked).ToBoolean();
            Precise = properties.GetValue(PropertyPrecise).ToBoolean();
            // SigmaExpansionFactor is range-checked on load. A stored value outside 1.5 to 8.0
            // throws.
            SigmaExpansionFactor = properties.GetValue(PropertySigmaExpansionFactor).ToDouble();
        }

        #endregion // Protected Methods
    }
}
