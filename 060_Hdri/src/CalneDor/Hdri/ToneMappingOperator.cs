/*
 * Tone-maps one spatial RGB picture of 32 bits per pixel into a 32-bit RGB output that matches it
 * in everything except location. FromType picks a concrete operator by enum value. RunProcessing
 * checks the job data and input, gets the output picture, and hands both to the subclass's
 * Tonemap. When the operator data asks for a pre-gamma other than 1, the input first goes through
 * a Postprocessor with that gamma and auto contrast off, and the adjusted copy is what gets
 * tonemapped.
 */
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Pictures;
using System;
using System.Linq;
using MathNet.Numerics;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;
using CalneDor.Core.Jobs;

namespace CalneDor.Hdri
{
    /// <summary>
    /// Represents a tone-mapping operator.
    /// </summary>
    public abstract class ToneMappingOperator : PictureJob
    {
        #region Private constructors

        static ToneMappingOperator()
        {
            // Runs once, before the type is first used, so any use of a tone-mapping operator
            // passes through the HDR license check first.
            CalneDor.Licensing.Checks.CheckLicense(CalneDor.Licensing.LicensedProduct.HighDynamicRange);
        }

        #endregion

        #region Protected constructors

        protected ToneMappingOperator()
            : base(OutputImageDisposing.DisposeNone)
        {
        }

        #endregion

        #region Protected properties

        protected abstract Type OperatorDataType { get; }

        #endregion

        #region Public and protected methods

        /// <summary>
        /// Creates an instance of the specified tone-mapping operator type.
        /// </summary>
        /// <param name="type">One of the tone-mapping operator types.</param>
        public static ToneMappingOperator FromType(ToneMappingOperatorType type)
        {
            // Only Fattal and Reinhard05 are mapped. Any other value, including enum members added
            // later, throws ApplicationException.
            switch (type)
            {
                case ToneMappingOperatorType.Fattal: return new FattalToneMapper();
                case ToneMappingOperatorType.Reinhard05: return new Reinhard05ToneMappingOperator();

                default: throw new ApplicationException(String.Format(Resources.UnknownTonemappingOperatorType, type));
            }
        }

        /// <summary>
        /// Output is passed by ref, so an implementation may fill the given picture or put another
        /// one in its place.
        /// </summary>
        protected abstract void Tonemap(ToneMappingOperatorData data, Picture pictureInpt, ref SpatialPicture pictureOutput);

        protected override void RunProcessing(Object data)
        {
            Checks.CheckType(data, typeof(ToneMappingOperatorData));

            // Checking the format and getting the input picture.
            CheckInputs(1, 1, 0, 1, PictureDomain.Spatial);
            SpatialPicture input = (SpatialPicture)InputPicture;

            // Getting the output picture.
            SpatialPicture output = (SpatialPicture)GetOutputPicture(ColorSpace.Rgb, BitDepth.Bpp32);

            // The following two checks must pass or else something is wrong with the code implemented in this function.
            CalneDor.Base.Checks.CheckPicture(input, ColorSpace.Rgb, BitDepth.Bpp32);
            Checks.CheckTrue(input.IsCompatibleWith(output, PictureComparisons.All & ~PictureComparisons.Location));

            ToneMappingOperatorData operatorData = (ToneMappingOperatorData)data;
            // AlmostEqual compares within a tolerance, so a PreGamma of 1.0, or one differing only
            // by rounding, skips the extra pass. Any other value, such as 2.2, takes the
            // postprocessor path.
            if (operatorData.PreGamma.AlmostEqual(1.0))
            {
                Tonemap(operatorData, input, ref output);
            }
            else
            {
                PostprocessorData preGammaData = new PostprocessorData { AutoContrast = false, Gamma = operatorData.PreGamma };
                Postprocessor preGammaProcessor = new Postprocessor();

                preGammaProcessor.SetInputPictures(input);

                JobStatusInfo info = preGammaProcessor.Start(preGammaData);
                // On failure the postprocessor's status is passed on and no output picture is set.
                if (info.Status != JobStatus.Successful)
                {
                    UpdateStatus(info, false);
                    return;
                }
                Picture pictureInput = preGammaProcessor.OutputPictures.First();

                // The processor's lists are cleared before it is disposed. The gamma-adjusted
                // picture is still needed and is disposed below, once Tonemap is done with it.
                preGammaProcessor.ClearInputItems(false);
                preGammaProcessor.ClearOutputItems(false);
                preGammaProcessor.Dispose();

                Tonemap(operatorData, pictureInput, ref output);
                pictureInput.Dispose();
            }

            // Publishes whatever output holds after Tonemap, which may be a picture the subclass
            // put in place through the ref parameter.
            SetOutputPictures(output);
        }

        #endregion
    }
}
