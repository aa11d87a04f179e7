/*
 * Rescales the intensities of a spatial picture into the range 0 to 1 and can then apply a gamma
 * curve, writing the result into a three-plane 16-bit RGB output picture. PostprocessorData holds
 * four settings and moves them to and from a preset property collection as XML strings.
 * Postprocessor.RunProcessing receives such a data object and derives an offset and a divisor,
 * either from the input's own minimum and maximum or from the shadow and highlight settings. It
 * then makes one pass over every plane, row and column, reporting progress and honouring stop
 * requests along the way.
 */
#region Using Directives

using System;

using MathNet.Numerics;

using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Presets;

#endregion // Using Directives

namespace CalneDor.Hdri
  {
    #region PostprocessorData Class

    /////////////////////////////////////////////////////////////////////////////
    // PostprocessorData Class
    /////////////////////////////////////////////////////////////////////////////

    public sealed class PostprocessorData:
        PresetData
        {
        #region Public Constants

        /// <summary>
        /// Limits enforced by the property setters; preset loading goes through the same setters,
        /// so stored values are checked against these ranges as well.
        /// </summary>
        public const double MinimumGamma                        = 0.2;
        public const double MaximumGamma                        = 5.0;
        public const int    MinimumEnhanceShadows               = 0;
        public const int    MaximumEnhanceShadows               = 100;
        public const int    MinimumEnhanceHighlights            = 0;
        public const int    MaximumEnhanceHighlights            = 100;

        #endregion // Public Constants

        #region Private Constants

        /// <summary>
        /// Defaults written by GetDefaultPresetProperties; with these the processor stretches the
        /// input's own range and leaves gamma unchanged.
        /// </summary>
        private const double DefaultGamma                       = 1.0;
        private const bool   DefaultAutoContrast                = true;
        private const int    DefaultEnhanceShadows              = 0;
        private const int    DefaultEnhanceHighlights           = 0;

        #endregion // Private Constants

        #region Private Fields

        private bool                 autoContrast;
        private double               gamma;
        private int                  enhanceShadows;
        private int                  enhanceHighlights;
        /// <summary>
        /// Free-form object carried along with the settings; it is neither written to nor read from
        /// presets.
        /// </summary>
        private object               tag;

        #endregion // Private Fields

        #region Preset Constants

        /// <summary>
        /// Property-collection keys; GetCurrentPresetProperties and SetPresetProperties use the
        /// same key for each setting, so a saved preset restores the same values.
        /// </summary>
        private const string KeyAutoContrast                    = "AutoContrast";
        private const string KeyGamma                           = "Gamma";
        private const string KeyEnhanceHighlights               = "EnhanceHighlights";
        private const string KeyEnhanceShadows                  = "EnhanceShadows";

        #endregion // Preset Constants

        #region Public Properties

        /// <summary>
        /// When true, RunProcessing ignores EnhanceShadows and EnhanceHighlights and stretches
        /// between the input's measured minimum and maximum.
        /// </summary>
        public bool AutoContrast
            {
            get
                {
                return autoContrast;
                }

            set
                {
                autoContrast = value;
                }
            }

        /// <summary>
        /// Percentage from 0 to 100; RunProcessing halves it to get the black point, so 100 raises
        /// the black point to 0.5 of the input scale.
        /// </summary>
        public int EnhanceShadows
            {
            get
                {
                return enhanceShadows;
                }

            set
                {
                Checks.CheckBounds(value,
                                   MinimumEnhanceShadows,
                                   MaximumEnhanceShadows,
                                   false);

                enhanceShadows = value;
                }
            }

        /// <summary>
        /// Percentage from 0 to 100; RunProcessing sets the white point to 1 minus half of it, so
        /// 100 lowers the white point to 0.5.
        /// </summary>
        public int EnhanceHighlights
            {
            get
                {
                return enhanceHighlights;
                }

            set
                {
                Checks.CheckBounds(value,
                                   MinimumEnhanceHighlights,
                                   MaximumEnhanceHighlights,
                                   false);

                enhanceHighlights = value;
                }
            }

        /// <summary>
        /// Gamma from 0.2 to 5.0; RunProcessing raises each normalised value to 1/Gamma, so values
        /// above 1 brighten mid-tones and values below 1 darken them.
        /// </summary>
        public double Gamma
            {
            get
                {
                return gamma;
                }

            set
                {
                Checks.CheckDouble(value,
                                   MinimumGamma,
                                   MaximumGamma,
                                   false);

                gamma = value;
                }
            }

        public object Tag
            {
            get
                {
                return tag;
                }

            set
                {
                tag = value;
                }
            }

        #endregion // Public Properties

        #region Protected Methods

        /// <summary>
        /// Fills the collection with the default value for each key, converted to XML text.
        /// </summary>
        protected override void GetDefaultPresetProperties
            (ref PresetPropertyCollection properties)
            {
            properties.Add(KeyAutoContrast,
                XmlConversions.ToXmlString(DefaultAutoContrast));

            properties.Add(KeyGamma,
                XmlConversions.ToXmlString(DefaultGamma));

            properties.Add(KeyEnhanceHighlights,
                XmlConversions.ToXmlString(DefaultEnhanceShadows));

            properties.Add(KeyEnhanceShadows,
                XmlConversions.ToXmlString(DefaultEnhanceHighlights));
            }

        /// <summary>
        /// Writes the current values under the same keys, for saving as a preset.
        /// </summary>
        protected override void GetCurrentPresetProperties
            (ref PresetPropertyCollection properties)
            {
            properties.Add(KeyAutoContrast,
                XmlConversions.ToXmlString(AutoContrast));

            properties.Add(KeyGamma,
                XmlConversions.ToXmlString(Gamma));

            properties.Add(KeyEnhanceHighlights,
                XmlConversions.ToXmlString(EnhanceHighlights));

            properties.Add(KeyEnhanceShadows,
                XmlConversions.ToXmlString(EnhanceShadows));
            }

        /// <summary>
        /// Assigns through the public setters rather than the fields, so each loaded value passes
        /// the same range check as a value set in code.
        /// </summary>
        protected override void SetPresetProperties
            (PresetPropertyCollection properties)
            {
            AutoContrast =
                XmlConversions.ToBoolean(properties
                    .GetValue(KeyAutoContrast));

            Gamma =
                XmlConversions.ToDouble(properties
                    .GetValue(KeyGamma));

            EnhanceHighlights =
                XmlConversions.ToInt32(properties
                    .GetValue(KeyEnhanceHighlights));

            EnhanceShadows =
                XmlConversions.ToInt32(properties
                    .GetValue(KeyEnhanceShadows));
            }

        #endregion // Protected Methods
        }

    #endregion // PostprocessorData Class

    #region Postprocessor Class

    /////////////////////////////////////////////////////////////////////////////
    // Postprocessor Class
    /////////////////////////////////////////////////////////////////////////////

    public sealed class Postprocessor:
        PictureJob
        {
        #region Protected Methods

        /// <summary>
        /// Validates the inputs and the settings, obtains the output picture, and maps each sample
        /// with (input - minimum) / (maximum - minimum). The result is clamped to 0 to 1 and, when
        /// Gamma is not about 1, raised to 1/Gamma. The two loops below share that formula and
        /// differ only in the exponentiation and in the precision of the intermediate value.
        /// </summary>
        protected override void RunProcessing
            (Object data)
            {
            // Check the inputs.

            CheckInputs(1,
                        1,
                        0,
                        1,
                        PictureDomain.Spatial);

            // Check the type of the preset data.

            Checks.CheckType(data,
                             typeof(PostprocessorData),
                             false);

            // Get the input and checks the output pictures.

            SpatialPicture pictureInput =
                (SpatialPicture) InputPicture;

            // Requests a three-plane RGB picture at 16 bits per sample, with size and resolution
            // chosen by PreferredSize.First and PreferredResolution.First.
            var pictureOutput =
                (SpatialPicture) GetOutputPicture
                    (ColorSpace.Rgb,
                     BitDepth.Bpp16,
                     PreferredSize.First,
                     PreferredResolution.First,
                     3);

            // The loops below index the input with the output's planes, height and width, so the
            // two pictures must agree before any sample is read.
            Checks.CheckTrue
                (pictureInput.IsCompatibleWith(pictureOutput));

            // Get the data.

            var pd = (PostprocessorData) data;

            // Apply the postprocessing.

            long current = 0;

            // Progress counts one step per output sample across all planes. For 3 planes of 100 by
            // 100, total is 30000 and delta is 3000, so stop and status checks run about ten
            // times.
            long total = pictureOutput.Planes *
                         pictureOutput.Size.Area;

            // Math.Max keeps delta at least 1, so the modulo in the loops never divides by zero
            // for pictures with fewer than ten samples.
            long delta = Math.Max(total / 10, 1);

            int plane = 0;

            var dataInput =
                (float[,,]) pictureInput.Data;

            var dataOutput =
                (float[,,]) pictureOutput.Data;

            // Start values chosen so that the first sample scanned replaces both of them.
            float minimum = float.MaxValue;
            float maximum = float.MinValue;

            // Auto contrast measures the real range of the input over all planes, so the darkest
            // sample maps to 0 and the brightest to 1.
            if (pd.AutoContrast)
                {
                // Determine the minimum and maximum input values.

                for (plane = 0;
                     plane < pictureOutput.Planes;
                     plane++)
                    {
                    for (int row = 0;
                        row < pictureOutput.Height;
                        row++)
                        {
                        for (int column = 0;
                            column < pictureOutput.Width;
                            column++)
                            {
                            float pixel =
                                dataInput[plane,
                                          row,
                                          column];

                            if (pixel < minimum)
                                {
                                minimum = pixel;
                                }

                            if (pixel > maximum)
                                {
                                maximum = pixel;
                                }
                            }
                        }
                    }
                }
            else
                {
                // Manual mode derives a fixed black point and white point from the percentages;
                // with EnhanceShadows 20 and EnhanceHighlights 40, minimum becomes 0.1 and maximum
                // becomes 0.8.
                minimum =
                    pd.EnhanceShadows / 100f;

                maximum =
                    pd.EnhanceHighlights / 100f;

                minimum *= 0.5f;

                maximum =
                    1 - maximum * 0.5f;
                }

            // The per-sample mapping (pixel + scale1) / scale2 equals (pixel - minimum) / (maximum
            // - minimum); continuing the example, an input of 0.45 becomes (0.45 - 0.1) / 0.7 =
            // 0.5.
            float scale1 =
                -minimum;

            float scale2 =
                (maximum - minimum);


            // Precision.AlmostEqual compares within a small tolerance, so a gamma of about 1 takes
            // the branch without Math.Pow.
            if (!Precision.AlmostEqual(pd.Gamma, 1.0))
                {
                // Gamma correction required.

                double gamma =
                    1.0 / pd.Gamma;

                for (plane = 0;
                     plane < pictureOutput.Planes;
                     plane++)
                    {
                    for (int row = 0;
                        row < pictureOutput.Height;
                        row++)
                        {
                        for (int column = 0;
                            column < pictureOutput.Width;
                            column++)
                            {
                            // Each value is normalised, clamped and then raised to the exponent;
                            // clamping first keeps the base non-negative for Math.Pow. With Gamma
                            // 2 the exponent is 0.5, so 0.5 becomes about 0.707.
                            float pixel =
                                dataInput[plane,
                                          row,
                                          column];

                            // Apply the intensity change.

                            pixel = (pixel + scale1) / scale2;

                            // Make sure that the color is in the valid range.

                            pixel = Math.Min(Math.Max(pixel, 0), 1);

                            // Apply the gamma change.

                            pixel = (float) Math.Pow(pixel, gamma);

                            dataOutput[plane,
                                       row,
                                       column] = pixel;

                            // Update the status.

                            if (current % delta == 0)
                                {
                                // A stop request still publishes the output picture before
                                // returning, so the caller receives a partly processed picture.
                                if (CheckStop())
                                    {
                                    SetOutputPictures(pictureOutput);

                                    return;
                                    }

                                UpdateStatus(current,
                                             total);
                                }

                            current++;
                            }
                        }
                    }
                }
            else
                {
                // No gamma correction required.

                for (plane = 0;
                     plane < pictureOutput.Planes;
                     plane++)
                    {
                    for (int row = 0;
                        row < pictureOutput.Height;
                        row++)
                        {
                        for (int column = 0;
                            column < pictureOutput.Width;
                            column++)
                            {
                            // Applies the same mapping as the gamma branch, computed in double and
                            // narrowed to float when written.
                            double pixel =
                                dataInput[plane,
                                          row,
                                          column];

                            // Apply the postprocessing.

                            pixel = (pixel + scale1) / scale2;

                            // Make sure that the color is in the valid range.

                            pixel = Math.Min(Math.Max(pixel, 0), 1);

                            dataOutput[plane,
                                       row,
                                       column] = (float) pixel;

                            // Update the status.

                            if (current % delta == 0)
                                {
                                if (CheckStop())
                                    {
                                    SetOutputPictures(pictureOutput);

                                    return;
                                    }

                                UpdateStatus(current,
                                             total);
                                }

                            current++;
                            }
                        }
                    }
                }

            // Declare the output pictures.

            SetOutputPictures(pictureOutput);
            }

        #endregion // Protected Methods

        #region Public Constructors

        /// <summary>
        /// Passes an output-image disposal policy to the base job; nothing else needs setting up,
        /// because all settings arrive through the data argument of RunProcessing.
        /// </summary>
        public Postprocessor():
            base(OutputImageDisposing.DisposeDifferent)
            {
            // nop
            }

        #endregion // Public Constructors
        }

    #endregion // Postprocessor Class
    }
