/*
 * Holds the two tiled pictures a stitching run produces: an RGB canvas at the caller's bit depth,
 * and a 16-bit gray label picture of the same size in which the value LabelBackground marks
 * background. The constructor creates both pictures with the same tiling, cache directory,
 * loaded-tile limit and optional GPU device. Once the object is disposed, every property except
 * UseGpu throws. Dispose can leave the canvas alive, so a caller can keep the rendered picture and
 * release only the label picture.
 */
namespace CalneDor.Stitching
{
    using System;

    using CalneDor.Base.Imaging;
    using CalneDor.Base.Pictures;
    using CalneDor.Base.ColorManagement;
    using CalneDor.Core.Jobs;
    using CalneDor.Core.Gpu;
    using CalneDor.Licensing;

    /// <summary>
    /// A class the represents the output of the stitching process.
    /// </summary>
    public sealed class CanvasData : IDisposable
    {
        #region Constants

        /// <summary>An id assigned to tiles marking the background of the label picture.</summary>
        public const ushort LabelBackground = 0;

        #endregion

        #region Fields

        /// <summary>
        /// Owned by this object unless Dispose is called with disposeCanvas false; in that case
        /// whoever read it through PictureCanvas keeps it.
        /// </summary>
        private readonly TiledPicture m_pictureCanvas;
        private readonly TiledPicture m_pictureLabel;

        /// <summary>
        /// Set at the end of the three-argument Dispose. It makes the property getters throw and
        /// turns later Dispose calls into no-ops.
        /// </summary>
        private bool m_disposed;

        #endregion

        #region Static Constructors

        static CanvasData()
        {
            // Runs before any instance is created, so the stitching license check gates every
            // construction of this type.
            Checks.CheckLicense(LicensingMarkers.Stitching);
        }

        #endregion

        #region Constructors

        /// <exclude />
        public CanvasData(BitDepth bitDepth, int width, int height, GpuDevice device = null)
            : this(bitDepth, width, height, width, height, string.Empty, 1, device)
        {
        }

        /// <exclude />
        public CanvasData(BitDepth bitDepth, int width, int height, int tileWidth, int tileHeight,
            string cacheDirectory, int maximumLoadedTiles, GpuDevice device = null)
        {
            // The label picture is always single-channel 16-bit gray, whatever bitDepth is
            // requested. It shares size and tiling with the canvas, so one pixel position
            // addresses both. With the short constructor the tile equals the whole picture and one
            // tile is kept loaded: for example, 800×600 gives a single 800×600 tile.
            m_pictureLabel = new TiledPicture(ColorSpace.Gray, BitDepth.Bpp16, width, height,
                tileWidth, tileHeight, cacheDirectory, maximumLoadedTiles, device);
            m_pictureCanvas = new TiledPicture(ColorSpace.Rgb, bitDepth, width, height, tileWidth, tileHeight,
                cacheDirectory, maximumLoadedTiles, device);
        }

        #endregion

        #region IDisposable Members

        /// <exclude />
        public void Dispose()
        {
            Dispose(null);
        }

        /// <exclude />
        public void Dispose(ProcessingOptions processingOptions)
        {
            // Both parameterless and options-only disposal release the canvas as well as the label
            // picture.
            Dispose(true, processingOptions);
        }

        /// <exclude />
        public void Dispose(bool disposeCanvas, ProcessingOptions processingOptions = null)
        {
            // A second dispose is ignored, so the pictures are disposed only once.
            if (m_disposed)
                return;

            // With disposeCanvas false the canvas survives, but the object is still marked
            // disposed, so PictureCanvas can no longer be read; take the picture before calling
            // this.
            if (disposeCanvas)
                m_pictureCanvas.Dispose(processingOptions);

            // The label picture is released in every dispose path.
            m_pictureLabel.Dispose(processingOptions);
            m_disposed = true;
        }

        #endregion

        #region Properties

        /// <exclude />
        public TiledPicture PictureLabel
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                return m_pictureLabel;
            }
        }

        /// <exclude />
        public TiledPicture PictureCanvas
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                return m_pictureCanvas;
            }
        }

        /// <exclude />
        public ColorSpace ColorSpace
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                // ColorSpace, BitDepth, Width and Height all come from the canvas picture. The
                // label picture has the same width and height, but it is always gray at 16 bits.
                return m_pictureCanvas.ColorSpace;
            }
        }

        /// <exclude />
        public BitDepth BitDepth
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                return m_pictureCanvas.BitDepth;
            }
        }

        /// <exclude />
        public int Width
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                return m_pictureCanvas.Width;
            }
        }

        /// <exclude />
        public int Height
        {
            get
            {
                if (m_disposed)
                    throw new ObjectDisposedException(GetType().FullName);
                return m_pictureCanvas.Height;
            }
        }

        /// <exclude />
        public bool UseGpu
        {
            get { return m_pictureCanvas.UseGpu; }
        }

        #endregion
    }
}
