using CalneDor.Base.Pictures;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Imaging.Commands
{
    /// <summary>
    /// Represents the base class for all picture jobs.
    /// </summary>
    public abstract partial class PictureJob : SimpleJob
    {
        /// <summary>
        /// Represents the default input and output picture disposing policy by value of type <see cref="OutputImageDisposing"/>.
        /// </summary>
        private const OutputImageDisposing DefaultOutputImageDisposing = OutputImageDisposing.DisposeDifferent;

        #region [Events and event raising methods]

        /// <summary>
        /// The method is called to return the size of preffered output image.
        /// </summary>
        public event GetPreviewSizeDelegate GetPreviewSize;
        #endregion

        /// <summary>
        /// The disposing policy for the input and output job pictures.
        /// </summary>
        private readonly OutputImageDisposing outputImageDisposing;

		/// <summary>
		/// Initializes a new instance of the <see cref="PictureJob"/> class.
		/// </summary>
		/// <param name="outputImageDisposing">The output image disposing.</param>
		protected PictureJob(OutputImageDisposing outputImageDisposing = OutputImageDisposing.DisposeDifferent)
        {
            // Fixed for the job's lifetime; Run reads it to decide whether old outputs are
            // disposed.
            this.outputImageDisposing = outputImageDisposing;
        }

        /// <summary>
        /// The method is called to process the job.
        /// </summary>
        /// <param name="data">The input data.</param>
        protected abstract void RunProcessing(object data);

        /// <summary>
        /// Disposes the input and output pictures.
        /// </summary>
        /// <param name="processingOptions">The processing options.</param>
        public void Dispose(ProcessingOptions processingOptions)
        {
            // Disposes and clears both lists, including pictures shared with other jobs, with the
            // given options passed to each picture.
            ClearInputItems(true, processingOptions);
            ClearOutputItems(true, processingOptions);
        }

        /// <summary>
        /// Releases the job and its pictures.
        /// </summary>
        public override void Dispose()
        {
            // The base job is released first, then the pictures, without processing options.
            base.Dispose();
            Dispose(null);
        }
    }
}
