using System;
using System.Linq;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Base.Imaging.Jobs
{
    /// <summary>
    /// Defines the data to be processed by <see cref="FastBlurJob"/>.
    /// </summary>
    public sealed class FastBlurJobData : PresetData
    {
        /// <summary>
        /// The minimum standard deviation of the blur operator.
        /// </summary>
        public const double MinimumSigma = 2;
        #region Instance Fields
        // Specifies the default value for AdjustInput.
        private const bool DefaultAdjustInput = true;
        // Specifies the default value for Masked.
        private const bool DefaultMasked = false;
        // Specifies the default value for Sigma.
        private const double DefaultSigma = 3;
        // Specifies the default value for UseTranspose.
        private const bool DefaultUseTranspose = false;
        // Specifies the AdjustInput property name.
        private const string PropertyAdjustInput = "AdjustInput";
        // Specifies the Masked property name.
        private const string PropertyMasked = "Masked";
        // Specifies the Sigma property name.
        private const string PropertySigma = "Sigma";
        // Specifies the UseTranspose property name.
        private const string PropertyUseTranspose = "UseTranspose";
        // Backing field for AdjustInput.
        private bool adjustInput;
        // Backing field for Masked.
        private bool masked;
        // Backing field for Sigma.
        private double sigma;
        // Backing for UseTranspose.
        private bool useTranspose;
        #endregion // Instance Fields

        #region Instance Properties
        /// <summary>
        /// Gets or sets the value of whether the input image is made to correspond to the adjacent source 
        /// levels in neighbouring image pyramid levels or the output image is extended from the source one.
        /// </summary>
        /// <value>
        /// <c>true</c> if the input image is made to corresponds to the adjacent source levels, <c>false</c> if
        /// the input image is extended.
        /// </value>
        public bool AdjustInput
        {
            // This is stored and saved with presets. Nothing in this data class reads it.
            get
            {
                return this.adjustInput;
            }
            set
            {
                this.adjustInput = value;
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
                return masked;
            }
            set
            {
                masked = value;
            }
        }

        /// <summary>
        /// Gets or sets the standard deviation of the blur operator.
        /// </summary>
        /// <value>The standard deviation in the range from <see cref="MinimumSigma" /> to ∞.</value>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <b>Set:</b> <paramref name="value" /> is less than <see cref="MinimumSigma" /> or is not a valid number.
        /// </exception>
        public double Sigma
        {
            get
            {
                return this.sigma;
            }
            set
            {
                Checks.CheckDouble(value);
                // The lower bound is inclusive, so exactly 2 is accepted. DecompositionJob's
                // smallest value, 1.5^2 = 2.25, always passes.
                Checks.CheckTrue(value >= MinimumSigma);
                this.sigma = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of whether the kernel transposing is to be used.
        /// </summary>
        /// <value>
        /// <c>true</c> if the kernel transposing is to be performed, <c>false</c> otherwise.
        /// </value>
        public bool UseTranspose
        {
            get
            {
                return this.useTranspose;
            }
            set
            {
                this.useTranspose = value;
            }
        }

        #endregion // Instance Properties

        #region Instance Methods
        /// <summary>
        /// Gets default preset properties to be saved into the preset.
        /// </summary>
        /// <param name="properties">The collection of properties to which the new properties shall be added.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PropertyAdjustInput, DefaultAdjustInput.ToXmlString());
            properties.Add(PropertyMasked, DefaultMasked.ToXmlString());
            // The default of 3 is at or above MinimumSigma, so a default preset loads without
            // error.
            properties.Add(PropertySigma, DefaultSigma.ToXmlString());
            properties.Add(PropertyUseTranspose, DefaultUseTranspose.ToXmlString());
        }

        /// <summary>
        /// Gets current preset properties to be saved into the preset.
        /// </summary>
        /// <param name="properties">The collection of properties to which the new properties shall be added.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            properties.Add(PropertyAdjustInput, AdjustInput.ToXmlString());
            properties.Add(PropertyMasked, Masked.ToXmlString());
            properties.Add(PropertySigma, Sigma.ToXmlString());
            properties.Add(PropertyUseTranspose, UseTranspose.ToXmlString());
        }

        /// <summary>
        /// Sets the specified preset properties.
        /// </summary>
        /// <param name="properties">The collection of properties to be set.</param>
        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            AdjustInput = properties.GetValue(PropertyAdjustInput).ToBoolean();
            Masked = properties.GetValue(PropertyMasked).ToBoolean();
            // Loading goes through the Sigma setter, so a stored value below 2 or one that is not
            // a number throws.
            Sigma = properties.GetValue(PropertySigma).ToDouble();
            UseTranspose = properties.GetValue(PropertyUseTranspose).ToBoolean();
        }

        #endregion // Instance Methods
    }
}
