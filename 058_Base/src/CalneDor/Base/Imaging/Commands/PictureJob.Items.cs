using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using CalneDor.Licensing;

namespace CalneDor.Base.Imaging.Commands
{
    /// <summary>
    /// Represents the base class for all picture jobs.
    /// </summary>
    public abstract partial class PictureJob
    {
        /// <summary>
        /// Static constructor preventing running in trial mode
        /// </summary>
#pragma warning disable S1118
		static PictureJob()
        {
            // Runs once per process before any picture job is used; an unlicensed feature stops
            // every derived job from being created.
            CalneDor.Licensing.Checks.CheckLicense(LicenseFeature.AdvancedImaging);
        }

        /// <summary>
        /// Represents an input image collection.
        /// </summary>
        private readonly List<Picture> inputPictures = new List<Picture>();
                    
        /// <summary>
        /// Represents an output image collection.
        /// </summary>
        private readonly List<Picture> outputPictures = new List<Picture>();

        /// <summary>
        /// Gets the input picture.
        /// </summary>
        public Picture InputPicture
        {
            // Null when no input is set, rather than throwing.
            get { return InputPictures.FirstOrDefault(); }
        }

        /// <summary>
        /// Gets the input pictures.
        /// </summary>
        public List<Picture> InputPictures
        {
            get
            {
                return this.inputPictures;
            }
        }

        /// <summary>
        /// Gets the output picture.
        /// </summary>
        public Picture OutputPicture
        {
            get { return OutputPictures.FirstOrDefault(); }
        }

        /// <summary>
        /// Gets the output pictures.
        /// </summary>
        public List<Picture> OutputPictures
        {
            get
            {
                return this.outputPictures;
            }
        }

        /// <summary>
        /// Clears the input items.
        /// </summary>
        /// <param name="dispose">TRUE to dispose the items; otherwise, FALSE.</param>
        public void ClearInputItems(bool dispose = false, ProcessingOptions processingOptions = null)
        {
			// This function must be used with caution. There exist image used together by many commands at the same time!
            if (dispose)
            {
                // Disposing shared pictures can break other jobs that still hold them, so pass
                // false when the pictures are owned elsewhere.
                foreach (Picture picture in InputPictures)
                {
                    picture.Dispose(processingOptions);
                }
            }

            InputPictures.Clear();
        }

        /// <summary>
        /// Clears the output items.
        /// </summary>
        /// <param name="dispose">TRUE to dispose the items; otherwise, FALSE.</param>
        public void ClearOutputItems(bool dispose = false, ProcessingOptions processingOptions = null)
        {
            // This function must be used with caution. There exist image used together by many commands at the moment!
            if (dispose)
            {
                foreach (Picture picture in OutputPictures)
                {
                    picture.Dispose(processingOptions);
                }
            }

            OutputPictures.Clear();
        }

        /// <summary>
        /// Sets the input images.
        /// </summary>
        /// <param name="pictures">The images.</param>
        /// <remarks>This method can only be called when job is not in running state.</remarks>
        public void SetInputPictures(params Picture[] pictures)
        {
            // Inputs are locked while the job runs; outputs are not checked, so a result can be
            // set from another thread.
            CalneDor.Core.Checks.CheckNotEqual(Status, JobStatus.Running);
            SetItems(InputPictures, pictures);
        }

        /// <summary>
        /// Sets the output images.
        /// </summary>
        /// <param name="pictures">The images.</param>
        public void SetOutputPictures(params Picture[] pictures)
        {
            // Use carefully as it does not check the status to allow updating result in different thread
            // Use it only from a main thread to avoid any problems!
            SetItems(OutputPictures, pictures);
        }

        /// <summary>
        /// Checks inputs.
        /// </summary>
        /// <param name="minInputItemCount">The minimum input item count.</param>
        /// <param name="maxInputItemCount">The maximum input item count.</param>
        /// <param name="minOutputItemCount">The minimum output item count.</param>
        /// <param name="maxOutputItemCount">The maximum output item count.</param>
        /// <param name="allowedDomains">The allowed domains.</param>
        protected void CheckInputs(int minInputItemCount, int maxInputItemCount, int minOutputItemCount, int maxOutputItemCount, params PictureDomain[] allowedDomains)
        {
            int pictureCount = this.inputPictures.Count;
            // Throws when the input count is outside the given minimum and maximum.
            CalneDor.Core.Checks.CheckBounds(pictureCount, minInputItemCount, maxInputItemCount);

            // No allowed domains means spatial pictures only.
            if (!allowedDomains.Any()) 
                allowedDomains = new[] { PictureDomain.Spatial };

            CalneDor.Core.Checks.CheckTrue(this.inputPictures.All(picture => allowedDomains.Any(domain => domain == picture.Domain)));

            CalneDor.Core.Checks.CheckBounds(this.outputPictures.Count, minOutputItemCount, maxOutputItemCount);
        }

        /// <summary>
        /// Runs the job internally. This method must never be called direcly.
        /// </summary>
        /// <param name="data">Any object or null not to use.</param>
        protected sealed override void Run(object data)
        {
            // Nothing is disposed under DisposeNone or when there are no outputs yet. Otherwise,
            // DisposeSame always drops the outputs before the run. The default DisposeDifferent
            // drops them only when they no longer match the input, so a matching output picture
            // can be reused.
            if (outputImageDisposing != OutputImageDisposing.DisposeNone && OutputPictures.Count > 0)
            {
                bool isSame = outputImageDisposing == OutputImageDisposing.DisposeSame;
                // The match test runs only for exactly one input and one output picture. With any
                // other counts, isSame stays false under DisposeDifferent and the outputs are
                // kept.
                if (!isSame && InputPictures.Count == 1 && OutputPictures.Count == 1)
                {
                    bool inputDimensionsChanged = false;

                    for (int i = 0; i < InputPictures.Count; i++)
                    {
                        Picture inputPicture = InputPictures[i];
                        Picture outputPicture = OutputPictures[i];

                        // True when exactly one of the pair is null; a missing partner counts as a
                        // change.
                        if (inputPicture == null ^ outputPicture == null)
                        {
                            inputDimensionsChanged = true;
                            break;
                        }

                        // Bit depth, width and height decide whether the output still fits. For
                        // example, a 640x480 8-bit input against a 640x480 16-bit output counts as
                        // changed and the output is disposed.
                        if (inputPicture.BitDepth != outputPicture.BitDepth ||
                            inputPicture.Width != outputPicture.Width ||
                            inputPicture.Height != outputPicture.Height)
                        {
                            inputDimensionsChanged = true;
                            break;
                        }
                    }

                    // Here isSame means "dispose now". It is true only when the single pair
                    // differs, so under DisposeDifferent an output that still fits survives into
                    // RunProcessing.
                    isSame = inputDimensionsChanged;
                }

                if (isSame)
                {
                    // These outputs are disposed without processing options, unlike
                    // ClearOutputItems.
                    foreach (Picture picture in OutputPictures)
                    {
                        picture.Dispose();
                    }

                    // The list is cleared after disposing so that GetOutputPicture builds a new
                    // picture instead of returning a disposed one.
                    OutputPictures.Clear();
                }
            }

            // Runs only after the output list has been settled, so derived jobs see either
            // reusable outputs or none.
            RunProcessing(data);
        }

        /// <summary>
		/// Gets the preferred output images.
		/// </summary>
		/// <returns>An instance of the <see cref="Picture"/> class.</returns>
		protected Picture GetOutputPicture()
        {
            return GetOutputPicture(ColorSpace.Undefined, BitDepth.Undefined, PreferredSize.First, PreferredResolution.First, 3);
        }

		/// <summary>
		/// Gets the preferred output images.
		/// </summary>
		/// <param name="preferredPlanes">The preferred intensity channels. Does not affect intensity spaces.</param>
		/// <param name="preferredBitDepth">The preffered bit depth.</param>
		/// <param name="preferredSize">The preffered image size type.</param>
		/// <param name="preferredResolution">The preffered resolution type.</param>
		/// <returns>An instance of the <see cref="Picture"/> class.</returns>
		protected Picture GetOutputPicture(int preferredPlanes, BitDepth preferredBitDepth = BitDepth.Undefined, PreferredSize preferredSize = PreferredSize.First, PreferredResolution preferredResolution = PreferredResolution.First)
        {
            return GetOutputPicture(ColorSpace.Custom, preferredBitDepth, preferredSize, preferredResolution, preferredPlanes);
        }

        /// <summary>
        /// Gets the preferred output images.
        /// </summary>
        /// <param name="preferredColorSpace">The preffered color space.</param>
        /// <param name="preferredBitDepth">The preffered bit depth.</param>
        /// <param name="preferredSize">The preffered image size type.</param>
        /// <param name="preferredResolution">The preffered resolution type.</param>
		/// <param name="preferredPlanes">The preferred intensity channels. Does not affect intensity spaces.</param>
		/// <returns>An instance of the <see cref="Picture"/> class.</returns>
		protected Picture GetOutputPicture(ColorSpace preferredColorSpace, BitDepth preferredBitDepth = BitDepth.Undefined, PreferredSize preferredSize = PreferredSize.First, PreferredResolution preferredResolution = PreferredResolution.First, int preferredPlanes = 3)
        {
            // Use an existing output picture if there is one
            Picture outputPicture = OutputPictures.FirstOrDefault();
            // A new picture is built only when no output exists. An existing output is returned as
            // is, apart from the conversion below, so size, resolution and planes preferences do
            // not apply to it.
            if (outputPicture == null)
            {
                // Load existing or default image
                Picture inputPicture = InputPictures.First();

                // The image size depends on preferred input size type
                int preferredWidth;
                int preferredHeight;

                // Width and height are chosen independently under Smallest and Largest. For inputs
                // of 100x400 and 300x200, Smallest gives 100x200 and Largest gives 300x400, a size
                // that may match no single input.
                switch (preferredSize)
                {
                    case PreferredSize.First:
                        preferredWidth = inputPicture.Width;
                        preferredHeight = inputPicture.Height;
                        break;

                    case PreferredSize.Smallest:
                        preferredWidth = InputPictures.Min(picture => picture.Width);
                        preferredHeight = InputPictures.Min(picture => picture.Height);
                        break;

                    case PreferredSize.Largest:
                        preferredWidth = InputPictures.Max(picture => picture.Width);
                        preferredHeight = InputPictures.Max(picture => picture.Height);
                        break;

                    default:
                        // Any other size choice is refused rather than falling back to the first
                        // input.
                        throw new ApplicationException(string.Format(CoreStrings.PreferredSizeNotSupportedTemplate, preferredSize));
                }

                double resolution;

                // The resolution follows its own choice, separate from the size. With Highest, the
                // result may take its resolution from a different input than its size.
                switch (preferredResolution)
                {
                    case PreferredResolution.First:
                        resolution = inputPicture.Resolution;
                        break;

                    case PreferredResolution.Lowest:
                        resolution = InputPictures.Min(picture => picture.Resolution);
                        break;

                    case PreferredResolution.Highest:
                        resolution = InputPictures.Max(picture => picture.Resolution);
                        break;

                    default:
                        throw new ApplicationException(string.Format(CoreStrings.PreferredResolutionNotSupportedTemplate, preferredResolution));
                }

                // Create the new image
                PictureProperties properties = inputPicture.GetProperties();

                // Undefined keeps the first input's bit depth.
                properties.BitDepth = preferredBitDepth != BitDepth.Undefined ? preferredBitDepth : inputPicture.BitDepth;

                // Undefined leaves the first input's colour space. Custom sets only a plane count,
                // so preferredPlanes is ignored for every other colour space.
                if (preferredColorSpace != ColorSpace.Undefined)
                {
                    if (preferredColorSpace == ColorSpace.Custom)
                        properties.SetPlanes(preferredPlanes);
                    else
                        properties.SetColorSpace(preferredColorSpace);
                }

                // Size and resolution are set after the colour and bit-depth changes, so those
                // changes cannot override the chosen geometry.
                properties.Height = preferredHeight;
                properties.Resolution = resolution;
                properties.Width = preferredWidth;

                // The new picture takes the first input's domain whatever the size and resolution
                // choices were.
                outputPicture = Picture.Create(inputPicture.Domain, properties, null);
            }

            // Convert picture if necessary
            if ((ColorSpaceTransform.IsContextColorSpace(preferredColorSpace) || preferredBitDepth != BitDepth.Undefined))
            {
                // Conversion happens for existing and new pictures alike, so a reused output is
                // brought to the requested colour space and bit depth too.
                Picture convert = outputPicture.Convert(preferredColorSpace, preferredBitDepth, true);

                // Convert may hand back the same instance. The old picture is disposed only when a
                // different one was produced, so the returned picture is never one that was
                // already disposed.
                if (!ReferenceEquals(outputPicture, convert))
                {
                    outputPicture.Dispose();

                    outputPicture = convert;
                }
            }

			// Return the picture
			return outputPicture;
        }

        /// <summary>
        /// Performs the get preffered size.
        /// </summary>
        /// <param name="originalSize">The original size.</param>
        /// <returns>An instance of the <see cref="PreviewSize"/> class.</returns>
        protected PreviewSize PerformGetPreviewSize(FloatingSize originalSize)
        {
            // A zero size is passed on as is; any other size must have both sides positive.
            if (!originalSize.IsZero)
            {
                CalneDor.Core.Checks.CheckTrue(originalSize.Width > 0 && originalSize.Height > 0);
            }

            if (this.GetPreviewSize != null)
            {
                return this.GetPreviewSize(originalSize);
            }

            // Without a subscriber to GetPreviewSize, the empty preview size is returned.
            return PreviewSize.Empty;
        }

        /// <summary>
        /// Sets the items to the specified pictures.
        /// </summary>
        /// <param name="listForUpdate">The item list.</param>
        /// <param name="pictures">The source images.</param>
        private static void SetItems(List<Picture> listForUpdate, params Picture[] pictures)
        {
            // Every picture is checked before the list changes, so a rejected call leaves the old
            // items in place.
            CalneDor.Core.Checks.CheckCollection(pictures);
            foreach (var picture in pictures)
            {
                Checks.CheckPicture(picture, false);
            }

            // Replaces the contents instead of appending; earlier items are dropped without being
            // disposed.
            listForUpdate.Clear();
            listForUpdate.AddRange(pictures);
        }
    }
}
