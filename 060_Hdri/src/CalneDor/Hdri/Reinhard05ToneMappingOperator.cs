/*
 * Compresses high-dynamic-range RGB samples into the range 0 to 1 with a tone mapping that blends
 * per-pixel and picture-wide adaptation levels. Reinhard05ToneMappingOperatorData adds adaptation,
 * intensity, colour correction and contrast settings to the base tone-mapping preset data and
 * stores them under string keys. Reinhard05ToneMappingOperator.Tonemap reads those settings and
 * makes a first pass over the input to gather average colour, average and log-average luminance,
 * and the luminance extremes. A second pass then maps every channel of every pixel from those
 * statistics. Stop and progress checks run per row in both passes, and the output picture is
 * declared whether or not the work finished.
 */
#region Using Directives

using System;

using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Presets;
using CalneDor.Hdri;

#endregion // Using Directives

namespace CalneDor.Hdri
  {
    #region Reinhard05ToneMappingOperatorData Class

    /////////////////////////////////////////////////////////////////////////////
    // Reinhard05ToneMappingOperatorData Class
    /////////////////////////////////////////////////////////////////////////////

    public sealed class Reinhard05ToneMappingOperatorData:
        ToneMappingOperatorData
        {
        #region Public Constants

        /// <summary>
        /// Defaults stored in presets; an intensity of 1.0 gives Tonemap a key of exp(-1), about
        /// 0.37, and CustomContrast false lets Tonemap compute the contrast from the picture.
        /// </summary>
        public const double DefaultAdaptation                   = 0.8;
        public const double DefaultColorCorrection              = 0.5;
        public const double DefaultContrast                     = 0.5;
        public const bool   DefaultCustomContrast               = false;
        public const double DefaultIntensity                    = 1.0;

        /// <summary>
        /// Setter ranges; the contrast range 0.3 to 1.0 matches what the automatic contrast formula
        /// in Tonemap yields when its ratio lies between 0 and 1.
        /// </summary>
        public const double MaximumAdaptation                   = 1.0;
        public const double MinimumColorCorrection              = 0.0;
        public const double MaximumContrast                     = 1.0;
        public const double MaximumIntensity                    = 8.0;
        public const double MinimumAdaptation                   = 0.0;
        public const double MaximumColorCorrection              = 1.0;
        public const double MinimumContrast                     = 0.3;
        public const double MinimumIntensity                    = -8.0;

        #endregion // Public Constants

        #region Private Fields

        private double  adaptation;
        private double  intensity;
        private double  colorCorrection;
        private double  contrast;

        private bool    customContrast;

        #endregion // Private Fields

        #region Preset Constants

        private const string KeyAdaptation      = "Adaptation";
        private const string KeyColorCorrection = "ColorCorrection";
        private const string KeyContrast        = "Contrast";
        private const string KeyCustomContrast  = "CustomContrast";
        private const string KeyIntensity       = "Intensity";

        #endregion // Preset Constants

        #region Public Properties

        /// <summary>
        /// Weight in Tonemap between the per-pixel adaptation level (at 1) and the picture-wide
        /// level (at 0).
        /// </summary>
        public double Adaptation
            {
            get
                {
                return adaptation;
                }

            set
                {
                Checks.CheckDouble(value,
                                   MinimumAdaptation,
                                   MaximumAdaptation,
                                   false);

                adaptation = value;
                }
            }

        /// <summary>
        /// Weight in Tonemap between adapting each channel by its own value (at 1) and adapting all
        /// three channels by luminance (at 0).
        /// </summary>
        public double ColorCorrection
            {
            get
                {
                return colorCorrection;
                }

            set
                {
                Checks.CheckDouble(value,
                                   MinimumColorCorrection,
                                   MaximumColorCorrection,
                                   false);

                colorCorrection = value;
                }
            }

        /// <summary>
        /// Exponent applied to the adaptation level in Tonemap; it is only used when CustomContrast
        /// is true.
        /// </summary>
        public double Contrast
            {
            get
                {
                return contrast;
                }

            set
                {
                Checks.CheckDouble(value,
                                   MinimumContrast,
                                   MaximumContrast,
                                   false);

                contrast = value;
                }
            }

        public bool CustomContrast
            {
            get
                {
                return customContrast;
                }

            set
                {
                customContrast = value;
                }
            }

        /// <summary>
        /// Exposure control in Tonemap: the key is exp(-Intensity), so raising Intensity lowers the
        /// key, shrinks the denominator of the mapping and brightens the result.
        /// </summary>
        public double Intensity
            {
            get
                {
                return intensity;
                }

            set
                {
                Checks.CheckDouble(value,
                                   MinimumIntensity,
                                   MaximumIntensity,
                                   false);

                intensity = value;
                }
            }

        public override ToneMappingOperatorType ToneMappingOperatorType
            {
            get
                {
                return ToneMappingOperatorType.Reinhard05;
                }
            }

        #endregion // Public Properties

        #region Protected Methods

        /// <summary>
        /// Calls the base first, so the inherited keys are in the collection before these five are
        /// added.
        /// </summary>
        protected override void GetDefaultPresetProperties
            (ref PresetPropertyCollection properties)
            {
            base.GetDefaultPresetProperties(ref properties);

            properties.Add(KeyAdaptation,
                XmlConversions.ToXmlString(DefaultAdaptation));

            properties.Add(KeyIntensity,
                XmlConversions.ToXmlString(DefaultIntensity));

            properties.Add(KeyColorCorrection,
                XmlConversions.ToXmlString(DefaultColorCorrection));

            properties.Add(KeyContrast,
                XmlConversions.ToXmlString(DefaultContrast));

            properties.Add(KeyCustomContrast,
                XmlConversions.ToXmlString(DefaultCustomContrast));
            }

        protected override void GetCurrentPresetProperties
            (ref PresetPropertyCollection properties)
            {
            base.GetCurrentPresetProperties(ref properties);

            properties.Add(KeyAdaptation,
                XmlConversions.ToXmlString(Adaptation));

            properties.Add(KeyIntensity,
                XmlConversions.ToXmlString(Intensity));

            properties.Add(KeyColorCorrection,
                XmlConversions.ToXmlString(ColorCorrection));

            properties.Add(KeyContrast,
                XmlConversions.ToXmlString(Contrast));

            properties.Add(KeyCustomContrast,
                XmlConversions.ToXmlString(CustomContrast));
            }

        /// <summary>
        /// Loads the inherited settings first, then assigns through the setters so that each value
        /// is range-checked.
        /// </summary>
        protected override void SetPresetProperties
            (PresetPropertyCollection properties)
            {
            base.SetPresetProperties(properties);

            Adaptation =
                XmlConversions.ToDouble(properties
                    .GetValue(KeyAdaptation));

            Intensity =
                XmlConversions.ToDouble(properties
                    .GetValue(KeyIntensity));

            ColorCorrection =
                XmlConversions.ToDouble(properties
                    .GetValue(KeyColorCorrection));

            Contrast =
                XmlConversions.ToDouble(properties
                    .GetValue(KeyContrast));

            CustomContrast =
                XmlConversions.ToBoolean(properties
                    .GetValue(KeyCustomContrast));
            }

        #endregion // Protected Methods
        }

    #endregion // Reinhard05ToneMappingOperatorData Class
    }

#region Reinhard05ToneMappingOperator Class

/////////////////////////////////////////////////////////////////////////////
// Reinhard05ToneMappingOperator Class
/////////////////////////////////////////////////////////////////////////////

internal sealed class Reinhard05ToneMappingOperator:
    ToneMappingOperator
    {
    #region Private Constants

    /// <summary>
    /// Added before taking logarithms and to the mapping denominator, so that zero luminance or
    /// zero channel values still give finite results.
    /// </summary>
    private const double Epsilon                                = 1e-06;

    #endregion // Private Constants

    #region Protected Properties

    /// <summary>
    /// Reports the settings type this operator works with; Tonemap casts its data argument to that
    /// type.
    /// </summary>
    protected override Type OperatorDataType
        {
        get
            {
            return typeof(Reinhard05ToneMappingOperatorData);
            }
        }

    #endregion // Protected Properties

    #region Protected Methods

    /// <summary>
    /// Makes two passes over the pixels. The first accumulates statistics. The second computes an
    /// adaptation level for each channel, blends it between local and global, and maps the value v
    /// to v / (v + (key * adapted)^contrast), clamped to 0 to 1.
    /// </summary>
    protected override void Tonemap
        (ToneMappingOperatorData data,
         Picture pictureInput,
         ref SpatialPicture pictureOutput)
        {
        // Get the data and the pictures.

        var operatorData =
            (Reinhard05ToneMappingOperatorData) data;

        var spatialInput =
            (SpatialPicture) pictureInput;

        SpatialPicture spatialOutput = pictureOutput;

        int width  = pictureOutput.Width;
        int height = pictureOutput.Height;
        int area   = width * height;

        long current = 0;

        // Progress counts one step per row in each pass, hence twice the height; delta, at least
        // 1, spaces the stop and status checks about ten times per run.
        long total = height * 2;

        long delta = Math.Max(total / 10, 1);

        // Scratch buffer reused for every pixel; averageColor holds per-channel sums until the
        // first pass ends.
        double[] color        = new double[3];
        double[] averageColor = new double[3];

        double averageLuminance    = 0.0;
        double logAverageLuminance = 0.0;
        double minimumLuminance    = double.MaxValue;
        double maximumLuminance    = double.MinValue;

        // Set when the first pass is stopped, so the mapping pass is skipped but the output is
        // still declared.
        bool stopped = false;

        var dataInput =
            (float[,,]) spatialInput.Data;

        // Gather the statistics of the input picture.

        for (int row = 0;
             row < height;
             row++)
            {
            for (int column = 0;
                 column < width;
                 column++)
                {
                // Planes 0, 1 and 2 are read as red, green and blue, so the input must have at
                // least three planes.
                color[0] = dataInput[0, row, column];
                color[1] = dataInput[1, row, column];
                color[2] = dataInput[2, row, column];

                double luminance = GetLuminance(color);

                averageColor[0] += color[0];
                averageColor[1] += color[1];
                averageColor[2] += color[2];

                maximumLuminance = Math.Max(maximumLuminance, luminance);
                minimumLuminance = Math.Min(minimumLuminance, luminance);

                averageLuminance    += luminance;
                // Sums the logarithms, so after division by the area this holds the log of the
                // geometric mean luminance, which large outliers affect less than the plain mean.
                logAverageLuminance += Math.Log(Epsilon + luminance);
                }

            // Update the status.

            if (current % delta == 0)
                {
                if (CheckStop())
                    {
                    stopped = true;

                    break;
                    }

                UpdateStatus(current,
                             total);
                }

            current++;
            }

        if (!stopped)
            {
            // Turns the sums into means over all width-by-height pixels.
            averageColor[0] = averageColor[0] / area;
            averageColor[1] = averageColor[1] / area;
            averageColor[2] = averageColor[2] / area;

            averageLuminance    /= area;
            logAverageLuminance /= area;

            double key = Math.Exp(-operatorData.Intensity);

            // Automatic contrast depends on where the log-average sits between the log extremes.
            // With log maximum 2, log minimum -2 and log-average 0, the ratio is 0.5, 0.5^1.4 is
            // about 0.379, and contrast is 0.3 + 0.7 * 0.379, about 0.565.
            double contrast =
                operatorData.CustomContrast
                    ? operatorData.Contrast
                    : 0.3 + 0.7 * Math.Pow((Math.Log(Epsilon + maximumLuminance) - logAverageLuminance) /
                                           (Math.Log(Epsilon + maximumLuminance) - Math.Log(Epsilon + minimumLuminance)),
                                           1.4);

            double adaptation      = operatorData.Adaptation;
            double colorCorrection = operatorData.ColorCorrection;

            var dataOutput =
                (float[,,]) spatialOutput.Data;

            // Map the tones.

            for (int row = 0;
                 row < height;
                 row++)
                {
                for (int column = 0;
                     column < width;
                     column++)
                    {
                    color[0] = dataInput[0, row, column];
                    color[1] = dataInput[1, row, column];
                    color[2] = dataInput[2, row, column];

                    double luminance = GetLuminance(color);

                    for (int plane = 0;
                         plane < 3;
                         plane++)
                        {
                        double value = color[plane];

                        // colorCorrection selects between the channel's own value and the pixel
                        // luminance, both for the local level and for the picture-wide level.
                        double localAdaptation =
                            colorCorrection * value +
                            (1.0 - colorCorrection) * luminance;

                        double globalAdaptation =
                            colorCorrection * averageColor[plane] +
                            (1.0 - colorCorrection) * averageLuminance;

                        // Example: value 1, luminance 1, averages 0.5, colorCorrection 0.5 and
                        // adaptation 0.8 give local 1, global 0.5 and adapted 0.9; with key 1 and
                        // contrast 0.5, the output is 1 / (1 + 0.949), about 0.51.
                        double adapted =
                            adaptation * localAdaptation +
                            (1.0 - adaptation) * globalAdaptation;

                        dataOutput[plane,
                                   row,
                                   column] =
                            (float) Math.Min(Math.Max(value / (Epsilon + value + Math.Pow(key * adapted, contrast)), 0.0), 1.0);
                        }
                    }

                // Update the status.

                if (current % delta == 0)
                    {
                    // A stop here leaves the remaining rows unmapped, but the output is still
                    // declared below.
                    if (CheckStop())
                        {
                        break;
                        }

                    UpdateStatus(current,
                                 total);
                    }

                current++;
                }
            }

        // Declare the output pictures.

        SetOutputPictures(pictureOutput);
        }

    #endregion // Protected Methods

    #region Private Methods

    /// <summary>
    /// Weighted sum using the Rec. 709 luminance coefficients, which add up to 1, so a grey pixel
    /// with equal channels has a luminance equal to its channel value.
    /// </summary>
    private static double GetLuminance
        (double[] color)
        {
        return 0.2126 * color[0] + 0.7152 * color[1] + 0.0722 * color[2];
        }

    #endregion // Private Methods
    }

#endregion // Reinhard05ToneMappingOperator Class
