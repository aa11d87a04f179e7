/*
 * Wraps a WPF WriteableBitmap in 24-bit BGR format at 96 DPI and exposes its back buffer pointer
 * and stride for direct pixel writes. Lock and Unlock share the isLocked flag, so repeated calls
 * are harmless. By default Unlock marks the whole image dirty so that WPF redraws it. Writes
 * through BackBuffer belong between Lock and Unlock.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CalneDor.Base
{
    public sealed class SafeBitmap
    {
        private readonly WriteableBitmap bitmap;

        private readonly int width;

        private readonly int height;

        /// <summary>
        /// Captured once at construction and reused for the bitmap's whole life; the stride is the
        /// byte length of one row, which is at least 3 × width.
        /// </summary>
        private readonly IntPtr backBuffer;

        private readonly int backBufferStride;

        /// <summary>
        /// Covers the full image, so Unlock invalidates every pixel rather than only a changed
        /// region.
        /// </summary>
        private readonly Int32Rect sourceRect;

        private bool isLocked;

        public WriteableBitmap Bitmap
        {
            get
            {
                return this.bitmap;
            }
        }

        public int Width
        {
            get
            {
                return this.width;
            }
        }

        public int Height
        {
            get
            {
                return this.height;
            }
        }

        public IntPtr BackBuffer
        {
            get
            {
                return this.backBuffer;
            }
        }

        public int BackBufferStride
        {
            get
            {
                return this.backBufferStride;
            }
        }

        public bool IsLocked
        {
            get
            {
                return this.isLocked;
            }
        }

        static SafeBitmap()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        /// <summary>
        /// With locked set to true, the bitmap is ready for writes as soon as the constructor
        /// returns.
        /// </summary>
        public SafeBitmap(int width, int height, bool locked)
        {
            this.bitmap = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr24, null);
            this.width = width;
            this.height = height;
            this.backBuffer = this.bitmap.BackBuffer;
            this.backBufferStride = this.bitmap.BackBufferStride;
            this.sourceRect = new Int32Rect(0, 0, width, height);
            if (locked)
            {
                this.Lock();
            }
        }

        public void Lock()
        {
            if (this.isLocked)
            {
                return;
            }

            this.bitmap.Lock();
            this.isLocked = true;
        }

        /// <summary>
        /// Pass setDirty as false when nothing was written, to unlock without forcing a redraw. The
        /// dirty rectangle is added while the bitmap is still locked, as WriteableBitmap requires.
        /// </summary>
        public void Unlock(bool setDirty = true)
        {
            if (!this.isLocked)
            {
                return;
            }

            if (setDirty)
            {
                this.bitmap.AddDirtyRect(this.sourceRect);
            }

            this.bitmap.Unlock();
            this.isLocked = false;
        }
    }
}
