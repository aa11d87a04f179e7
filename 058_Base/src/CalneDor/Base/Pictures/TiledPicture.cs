using System;
using System.Collections.Generic;
using System.IO;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Math;
using CalneDor.Core;
using CalneDor.Core.Gpu;
using CalneDor.Core.Jobs;

namespace CalneDor.Base.Pictures
{
    /// <summary>
    /// Represents a <see cref="Picture"/> which is paged to disk and only loaded to memory as necessary.
    /// </summary>

    public sealed class TiledPicture : Picture
    {
        #region Constructor & Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TiledPicture"/> class.
        /// </summary>
        /// <param name="planes">The number of color model component planes that the new instance manages.</param>
        /// <param name="bitDepth">The number of bits per plane per pixel.</param>
        /// <param name="width">The horizontal dimension, expressed in pixels, of the picture.</param>
        /// <param name="height">The vertical dimension, expressed in pixels, of the picture.</param>
        /// <param name="tileWidth">The horizontal dimension, expressed in pixels, of each of the tiles of the picture.</param>
        /// <param name="tileHeight">The vertical dimension, expressed in pixels, of each of the tiles of the picture.</param>
        /// <param name="cacheDirectory">The directory where tile files over the configured limit must be stored to free memory.</param>
        /// <param name="maximumLoadedTiles">The maximum number of tiles simultaneously loaded to memory.</param>
        /// <param name="device">The <see cref="GpuDevice"/> where the new instance is to be located. If <c>null</c>, then the location is the host.</param>

        public TiledPicture(int planes, BitDepth bitDepth, int width, int height, int tileWidth, int tileHeight, string cacheDirectory, int maximumLoadedTiles = 10, GpuDevice device = null)
        {
            // A null device means the picture is on the host, recorded as device id -1.
            this.properties = new TiledPictureProperties

                            {
                                BitDepth            = bitDepth,
                                CacheDirectory      = cacheDirectory,
                                DeviceId            = device?.Id ?? -1,
                                Height              = height,
                                Location            = device != null ? PictureLocation.Gpu : PictureLocation.Memory,
                                MaximumLoadedTiles  = maximumLoadedTiles,
                                TileWidth           = tileWidth,
                                TileHeight          = tileHeight,
                                Width               = width,
                            };

            this.properties.SetPlanes(planes);

            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiledPicture"/> class.
        /// </summary>
        /// <param name="colorSpace">The name of an registered color space under which the new instance is to operate.</param>
        /// <param name="bitDepth">The number of bits per plane per pixel.</param>
        /// <param name="width">The horizontal dimension, expressed in pixels, of the picture.</param>
        /// <param name="height">The vertical dimension, expressed in pixels, of the picture.</param>
        /// <param name="tileWidth">The horizontal dimension, expressed in pixels, of each of the tiles of the picture.</param>
        /// <param name="tileHeight">The vertical dimension, expressed in pixels, of each of the tiles of the picture.</param>
        /// <param name="cacheDirectory">The directory where tile files over the configured limit must be stored to free memory.</param>
        /// <param name="maximumLoadedTiles">The maximum number of tiles simultaneously loaded to memory.</param>
        /// <param name="device">The <see cref="GpuDevice"/> where the new instance is to be located. If <c>null</c>, then the location is the host.</param>

        public TiledPicture(ColorSpace colorSpace, BitDepth bitDepth, int width, int height, int tileWidth, int tileHeight, string cacheDirectory, int maximumLoadedTiles = 10, GpuDevice device = null)
        {
            this.properties = new TiledPictureProperties

                            {
                                BitDepth            = bitDepth,
                                CacheDirectory      = cacheDirectory,
                                DeviceId            = device?.Id ?? -1,
                                Height              = height,
                                Location            = device != null ? PictureLocation.Gpu : PictureLocation.Memory,
                                MaximumLoadedTiles  = maximumLoadedTiles,
                                TileWidth           = tileWidth,
                                TileHeight          = tileHeight,
                                Width               = width,
                            };

            this.properties.SetColorSpace(colorSpace);

            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiledPicture"/> class.
        /// </summary>
        /// <param name="properties">The properties of the new instance.</param>
        /// <exception cref="ArgumentNullException"><paramref name="properties"/> is <c>null</c>.</exception>

        public TiledPicture(TiledPictureProperties properties)
        {
            CalneDor.Core.Checks.CheckNotNull(properties);

            this.properties = properties;

            this.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TiledPicture"/> class.
        /// </summary>
        /// <param name="properties">The properties of the new instance.</param>
        /// <param name="tileCountHorizontal">The number of tiles located laterally in this picture.</param>
        /// <param name="tileCountVertical">The number of tiles located vertically in this picture.</param>
        /// <param name="tiles">The array of tiles that comprise this picture.</param>
        /// <param name="filesToInvalidate">The queue of cached tiles that are being loaded to memory, sorted by loading order.</param>

        private TiledPicture(TiledPictureProperties properties, int tileCountHorizontal, int tileCountVertical, PictureTile[,] tiles, Queue<PictureTile> filesToInvalidate)
        {
            this.properties = properties;

            this.tileCountHorizontal = tileCountHorizontal;
            this.tileCountVertical   = tileCountVertical;

            this.tiles       = tiles;
            this.loadedTiles = filesToInvalidate;
        }

        /// <summary>
        /// Releases the tiles of this instance and marks it as disposed of.
        /// </summary>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public override void Dispose(ProcessingOptions processingOptions)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);

            // Every tile is disposed and its slot cleared. The loaded queue is emptied too, since
            // it only holds references to these same tiles.
            for (var tileY = 0; tileY < this.TileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.TileCountHorizontal; tileX++)
                {
                    var tile = this.tiles[tileY, tileX];

                    tile.Dispose();

                    this.tiles[tileY, tileX] = null;
                }
            }

            this.loadedTiles.Clear();

            this.isDisposed = true;
        }

        #endregion

        #region IRepresentativeBitmap Interface

        /// <summary>
        /// Converts this picture to a regular <see cref="SpatialPicture"/> in such way that the resulting picture visually represents this instance.
        /// This is particularly important for <see cref="LimitedPalettePicture"/>s, which need to be converted to a <see cref="SpatialPicture"/> (without palette) in order to display properly.
        /// </summary>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <returns>The converted <see cref="SpatialPicture"/>.</returns>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public override SpatialPicture ToRepresentativePicture(ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);

            return this.ToSpatialPicture(processingOptions);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Creates a new <see cref="TiledPicture"/> with the same attributes and content as a specified non-tiled picture.
        /// </summary>
        /// <param name="pictureSource">The source of picture attributes and content.</param>
        /// <param name="properties">The properties of the new <see cref="TiledPicture"/>.</param>
        /// <param name="processingOptions">The options to be used when processing the picture.</param>
        /// <returns>An <see cref="Picture"/> with the same format and content as the specified <see cref="SpatialPicture"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="pictureSource"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="properties"/> and <paramref name="pictureSource"/> are not compatible.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="pictureSource"/> is not a valid, non-tiled <see cref="Picture"/>.</exception>

        internal static Picture Create2(SpatialPicture pictureSource, TiledPictureProperties properties, ProcessingOptions processingOptions)
        {
            Checks.CheckPicture(pictureSource, true);
            CalneDor.Core.Checks.CheckNotNull(properties);
            CalneDor.Core.Checks.CheckTrue(pictureSource.IsCompatibleWith(properties, PictureComparisons.Spatial));

            var result = new TiledPicture(properties);

            // Content is copied with SetViewport over the full picture bounds, so every tile is
            // loaded and marked dirty once.
            result.SetViewport(pictureSource, new IntegerBounds(properties.Size), processingOptions);

            return result;
        }

        #endregion

        #region Protected Methods
        /// <summary>
        /// Converts this instance to a <see cref="SpatialPicture"/>, using the specified properties.
        /// </summary>
        /// <param name="properties">The properties of the new picture that will be created.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <returns>The new <see cref="SpatialPicture"/>.</returns>

        protected override SpatialPicture ToSpatialPicture(SpatialPictureProperties properties, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(properties);
            CalneDor.Core.Checks.CheckTrue(this.IsCompatibleWith(properties, PictureComparisons.Spatial));

            var resultPicture = new SpatialPicture(properties);

            var tileWidth  = this.TileWidth;
            var tileHeight = this.TileHeight;

            for (var tileY = 0; tileY < this.tileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.tileCountHorizontal; tileX++)
                {
                    // This may evict earlier tiles, so the full copy works within the loading
                    // limit.
                    var tile = this.GetTile_(tileX, tileY);

                    var tilePicture = tile.Picture;

                    tilePicture.CopyTo(resultPicture, IntegerPoint.Zero, new IntegerPoint(tileX * tileWidth, tileY * tileHeight), this.GetTileSize(tileX, tileY), processingOptions);
                }
            }

            return resultPicture;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a <see cref="PictureDomain"/> value that defines the domain of this instance.
        /// </summary>

        public override PictureDomain Domain => PictureDomain.Tiled;

        /// <summary>
        /// Gets a flag indicating whether the object is cached, e.g. paged to disk or compressed.
        /// </summary>
        /// <value><c>true</c> if the object is cached, <c>false</c> if it's immediately accessible.</value>

        public override bool IsCached => true;

        /// <summary>
        /// Gets a value indicating whether this instance has been disposed of.
        /// </summary>
        /// <value><c>true</c> if this instance has been disposed of; otherwise, <c>false</c>.</value>

        public override bool IsDisposed => this.isDisposed;

        /// <summary>
        /// Gets the number of horizontal tiles that form this picture.
        /// </summary>
        /// <value>The number of horizontal tiles that form this picture.</value>

        public int TileCountHorizontal => this.tileCountHorizontal;

        /// <summary>
        /// Gets the number of vertical tiles that form this picture.
        /// </summary>
        /// <value>The number of vertical tiles that form this picture.</value>

        public int TileCountVertical => this.tileCountVertical;

        /// <summary>
        /// Gets a value indicating whether the image data is allocated on the GPU.
        /// </summary>
        /// <value><c>true</c> if this instance is located in the GPU; otherwise, <c>false</c> if it is located on the Host.</value>

        public bool UseGpu => this.Properties.Location == PictureLocation.Gpu;

        #endregion

        #region Public Properties, Redefined

        /// <summary>
        /// Gets the path of the directory where tiles over the configured limit are to be cached in order to free memory.
        /// </summary>

        public string CacheDirectory => ((TiledPictureProperties) this.Properties).CacheDirectory;

        /// <summary>
        /// Gets the maximum number of tiles simulteneously loaded to memory in order to free memory.
        /// Tiles over this limit are cached to disk and are moved to memory as referenced in order to create other tiles.
        /// </summary>

        public int MaximumLoadedTiles =>((TiledPictureProperties) this.Properties).MaximumLoadedTiles;

        /// <summary>
        /// Gets the horizontal dimension, expressed in pixels, of the tiles that this instance is composed of.
        /// </summary>

        public int TileWidth => ((TiledPictureProperties) this.Properties).TileWidth;

        /// <summary>
        /// Gets the vertical dimension, expressed in pixels, of the tiles that this instance is composed of.
        /// </summary>

        public int TileHeight => ((TiledPictureProperties) this.Properties).TileHeight;

        #endregion

        #region Protected Properties, Redefined

        /// <summary>
        /// Gets the properties of this picture.
        /// </summary>

        protected override PictureProperties Properties => this.properties;

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets an array that contains the states of all tiles that comprise this pictures at the instant of the call.
        /// </summary>
        /// <returns>An array that contains the states of all tiles that comprise this pictures at the instant of the call.</returns>

        public TileState[,] GetTileStates()
        {
            var result = new TileState[this.tileCountVertical, this.tileCountHorizontal];

            for (var tileY = 0; tileY < this.tileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.tileCountHorizontal; tileX++)
                {
                    result[tileY, tileX] = this.tiles[tileY, tileX].State;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets a <see cref="SpatialPicture"/> that contains the image data of the tile identified with the specified horizontal and vertical indices.
        /// </summary>
        /// <param name="tileX">The 0-based horizontal index of the tile.</param>
        /// <param name="tileY">The 0-based vertical index of the tile.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <returns>A <see cref="SpatialPicture"/> that contains the image data of the tile identified with the specified horizontal and vertical indices.</returns>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="tileX"/> or <paramref name="tileY"/> is out of range.</exception>

        public SpatialPicture GetTile(int tileX, int tileY, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            CalneDor.Core.Checks.CheckBounds(tileX, 0, this.tileCountHorizontal - 1);
            CalneDor.Core.Checks.CheckBounds(tileY, 0, this.tileCountVertical - 1);

            var tile = this.GetTile_(tileX, tileY, processingOptions);
            
            // The tile is marked dirty because the caller receives the live tile picture and may
            // change it.
            tile.MarkDirty();

            return tile.Picture;
        }

        /// <summary>
        /// Copies a viewport of this picture, denoted by its canvas coordinates and dimensions, to a specified target picture.
        /// </summary>
        /// <param name="viewport">The target viewport <see cref="SpatialPicture"/>.</param>
        /// <param name="canvasBounds">The bounds, in canvas coordinates, of the region to be copied.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="viewport"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="viewport">Viewport</paramref> is a disposed <b>Picture</b>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="canvasBounds">Canvas Bounds</paramref> is an invalid rectangle.</exception>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public void GetViewport(SpatialPicture viewport, IntegerBounds canvasBounds, ProcessingOptions processingOptions = null)
        {
            this.GetViewport(viewport, canvasBounds, IntegerPoint.Zero, processingOptions);
        }

        /// <summary>
        /// Copies a viewport of this picture, denoted by its canvas coordinates and dimensions, to a specified target picture starting at a source picture location specified with integer coordinates.
        /// </summary>
        /// <param name="viewport">The target viewport <see cref="SpatialPicture"/>.</param>
        /// <param name="canvasBounds">The bounds, in canvas coordinates, of the region to be copied.</param>
        /// <param name="viewportLocation">The location, expressed in viewport coordinates, of the upper-left corner of the target rectangle.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="viewport"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="viewport">Viewport</paramref> is a disposed <b>Picture</b>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="canvasBounds">Canvas Bounds</paramref> is an invalid rectangle.</exception>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public void GetViewport(SpatialPicture viewport, IntegerBounds canvasBounds, IntegerPoint viewportLocation, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            Checks.CheckPicture(viewport, true);
            CalneDor.Core.Checks.CheckTrue(canvasBounds.Size.IsPositive);

            this.TransferViewport(viewport, canvasBounds, viewportLocation, true, processingOptions);
        }

        /// <summary>
        /// Copies a specified viewport directly to canvas coordinates, overwriting current contents of the affected tiles.
        /// </summary>
        /// <param name="viewport">The source viewport <see cref="SpatialPicture"/>.</param>
        /// <param name="canvasBounds">The bounds, in canvas coordinates, of the region to be overwritten.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="viewport"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="viewport">Viewport</paramref> is a disposed <b>Picture</b>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="canvasBounds">Canvas Bounds</paramref> is an invalid rectangle.</exception>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public void SetViewport(SpatialPicture viewport, IntegerBounds canvasBounds, ProcessingOptions processingOptions = null)
        {
            this.SetViewport(viewport, canvasBounds, IntegerPoint.Zero, processingOptions);
        }

        /// <summary>
        /// Copies a specified viewport directly to canvas coordinates starting at a source picture location specified with integer coordinates, and overwrites current contents of the affected tiles.
        /// </summary>
        /// <param name="viewport">The source viewport <see cref="SpatialPicture"/>.</param>
        /// <param name="canvasBounds">The bounds, in canvas coordinates, of the region to be overwritten.</param>
        /// <param name="viewportLocation">The location, expressed in viewport coordinates, of the upper-left corner of the source rectangle.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ArgumentNullException"><paramref name="viewport"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="viewport">Viewport</paramref> is a disposed <b>Picture</b>.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="canvasBounds">Canvas Bounds</paramref> is an invalid rectangle.</exception>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public void SetViewport(SpatialPicture viewport, IntegerBounds canvasBounds, IntegerPoint viewportLocation, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            Checks.CheckPicture(viewport, true);
            CalneDor.Core.Checks.CheckTrue(canvasBounds.Size.IsPositive);

            this.TransferViewport(viewport, canvasBounds, viewportLocation, false, processingOptions);
        }

        /// <summary>
        /// Applies an action to the pixels contained in all the tiles of this picture.
        /// </summary>
        /// <param name="processTile">The action to be applied.</param>
        /// <exception cref="ArgumentNullException"><paramref name="processTile"/> is <c>null</c></exception>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public void ProcessTiles(Action<int, int, SpatialPicture> processTile)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(processTile);

            for (var tileY = 0; tileY < this.TileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.TileCountHorizontal; tileX++)
                {
                    var tile = this.GetTile_(tileX, tileY);

                    var tilePicture = tile.Picture;

                    processTile(tileX, tileY, tilePicture);

                    // The tile is marked dirty after the callback, since the callback may have
                    // written to the tile picture.
                    tile.MarkDirty();
                }
            }
        }

        /// <summary>
        /// Determines the 0-based index of the tile that inclues the specified pixel, provided as a canvas coordinates system.
        /// </summary>
        /// <param name="location">The location, expressed in canvas coordinates, of the pixel for which to obtain a tile index.</param>
        /// <param name="tileX">When this method returns, contains the horizontal, 0-based index of the tile that includes the pixel at the location specified with <paramref name="location"/>.</param>
        /// <param name="tileY">When this method returns, contains the vertical, 0-based index of the tile that includes the pixel at the location specified with <paramref name="location"/>.</param>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="location"/> is outside the bounds of the canvas.</exception>

        public void GetTilePosition(IntegerPoint location, out int tileX, out int tileY)
        {
            CalneDor.Core.Checks.CheckBounds(location.X, 0, this.Width - 1);
            CalneDor.Core.Checks.CheckBounds(location.Y, 0, this.Height - 1);

            // Integer division maps a pixel to its tile. This is valid because the pixel was
            // range-checked just above.
            tileX = location.X / this.TileWidth;
            tileY = location.Y / this.TileHeight;
        }

        /// <summary>
        /// Gets the dimensions of the specified tile. Boundary tiles may have a non-standard size, when the picture dimensions are not multiple of the tile dimensions.
        /// </summary>
        /// <param name="tileX">The horizontal 0-based index of the tile to query.</param>
        /// <param name="tileY">The vertical 0-based index of the tile to query.</param>
        /// <returns>The dimensions of the specified tile.</returns>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="tileX"/> or <paramref name="tileY"/> is negative or exceeds the number of tiles, in their respective directions.</exception>

        public IntegerSize GetTileSize(int tileX, int tileY)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);

            // These locals are the last valid indices, not counts.
            var tileCountHorizontal = this.TileCountHorizontal - 1;
            var tileCountVertical   = this.TileCountVertical   - 1;

            CalneDor.Core.Checks.CheckBounds(tileX, 0, tileCountHorizontal);
            CalneDor.Core.Checks.CheckBounds(tileY, 0, tileCountVertical);

            // Only the last column and the last row can be narrower. Their size is what remains
            // after the full tiles. For example, 1000 - 256 * 3 gives 232.
            var tileWidth  = tileX < tileCountHorizontal ? this.TileWidth  : this.Width  - this.TileWidth  * tileCountHorizontal;
            var tileHeight = tileY < tileCountVertical   ? this.TileHeight : this.Height - this.TileHeight * tileCountVertical;

            return new IntegerSize(tileWidth, tileHeight);
        }

        /// <summary>
        /// Flushes all tiles contained in this instance and enforces their update to cache file or GPU, as required.
        /// </summary>
        /// <param name="processingOptions">The options to be used when processing the data.</param>

        public void Flush(ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);

            // Every loaded tile is evicted and the queue is emptied. Later accesses therefore
            // reload tiles through GetTile_.
            while (this.loadedTiles.Count != 0)
            {
                this.loadedTiles.Dequeue().Evict(processingOptions);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Moves one rectangle between the viewport and the tiles, in the direction given by
        /// viewportWrite. When it is true, tile pixels are copied into the viewport. When it is
        /// false, viewport pixels are copied into the tiles and each touched tile is marked dirty.
        /// The rectangle is clipped first so it lies inside both the picture and the viewport. If
        /// it falls wholly outside either one, nothing is copied.
        /// </summary>
        private void TransferViewport(SpatialPicture viewport, IntegerBounds canvasBounds, IntegerPoint viewportLocation, bool viewportWrite, ProcessingOptions processingOptions)
        {
            var pictureBounds  = new IntegerBounds(this    .Size);
            var viewportBounds = new IntegerBounds(viewport.Size);

            // This is the same rectangle as canvasBounds, but placed at viewportLocation inside
            // the viewport. Both rectangles are clipped by the same amounts, so they always keep
            // equal sizes.
            var viewportBoundsInSource = new IntegerBounds(viewportLocation, canvasBounds.Size);

            if (!canvasBounds.IntersectsWith(pictureBounds) || !viewportBoundsInSource.IntersectsWith(viewportBounds))
            {
                return;
            }

            // Determine terms of validity in order to clip the region to be copied.

            int negativeLeft, negativeTop;
            // The left trim is the larger overshoot past zero of the two rectangles. For example,
            // a canvas left of -3 with a viewport left of 2 trims 3 columns from both.
            if (canvasBounds.Left >= 0 && viewportBoundsInSource.Left >= 0)
            {
                negativeLeft = 0;
            }
            else
            {
                negativeLeft = System.Math.Max(-canvasBounds.Left, -viewportBoundsInSource.Left);
            }
            if (canvasBounds.Top >= 0 && viewportBoundsInSource.Top >= 0)
            {
                negativeTop = 0;
            }
            else
            {
                negativeTop = System.Math.Max(-canvasBounds.Top, -viewportBoundsInSource.Top);
            }

            int positiveRight, positiveBottom;
            // The right trim is negative, so that adding it pulls the right edge inward. It is set
            // by whichever rectangle overshoots its container further. For example, a canvas right
            // of 105 against a picture right of 99 gives -6.
            if (canvasBounds.Right <= pictureBounds.Right && viewportBoundsInSource.Right <= viewportBounds.Right)
            {
                positiveRight = 0;
            }
            else
            {
                positiveRight = -System.Math.Max(canvasBounds.Right - pictureBounds.Right, viewportBoundsInSource.Right - viewportBounds.Right);
            }

            if (canvasBounds.Bottom <= pictureBounds.Bottom && viewportBoundsInSource.Bottom <= viewportBounds.Bottom)
            {
                positiveBottom = 0;
            }
            else
            {
                positiveBottom = -System.Math.Max(canvasBounds.Bottom - pictureBounds.Bottom, viewportBoundsInSource.Bottom - viewportBounds.Bottom);
            }

            // The same four offsets are applied to both rectangles, which keeps their width and
            // height equal after clipping.
            var clippedCanvasBounds   = new IntegerBounds(canvasBounds.Left         + negativeLeft, canvasBounds.Top         + negativeTop, canvasBounds.Right         + positiveRight, canvasBounds.Bottom         + positiveBottom);
            var clippedViewportBounds = new IntegerBounds(viewportBoundsInSource.Left + negativeLeft, viewportBoundsInSource.Top + negativeTop, viewportBoundsInSource.Right + positiveRight, viewportBoundsInSource.Bottom + positiveBottom);

            // A second test follows because trimming by the larger overshoot of the other
            // rectangle can leave nothing inside one of the two.
            if (!clippedCanvasBounds.IntersectsWith(pictureBounds) || !clippedViewportBounds.IntersectsWith(viewportBounds))
            {
                return;
            }

            // Copy the affected portion of each tile between the viewport and the picture.

            int tileXFirst, tileYFirst;
            int tileXLast,  tileYLast;
            // The top-left and bottom-right corners of the clipped canvas rectangle pick the first
            // and last tile in each direction. GetTilePosition throws if a corner is outside the
            // picture, so this step relies on the clipping above.
            this.GetTilePosition(new IntegerPoint(clippedCanvasBounds.Left,  clippedCanvasBounds.Top),    out tileXFirst, out tileYFirst);
            this.GetTilePosition(new IntegerPoint(clippedCanvasBounds.Right, clippedCanvasBounds.Bottom), out tileXLast,  out tileYLast);

            for (var tileY = tileYFirst; tileY <= tileYLast; tileY++)
            {
                var posY = tileY * this.TileHeight;
                // A negative offset means the rectangle began in an earlier tile. The copy then
                // starts at this tile's top edge, and the viewport row moves down by the same
                // number of rows. For example, with tile height 256, Top 300 and tileY 2, offY is
                // -212. tileOffY is then 0 and viewportOffY is 212 plus the clipped viewport Top.
                var offY = clippedCanvasBounds.Top - posY;

                int tileOffY, viewportOffY;
                if (offY < 0)
                {
                    tileOffY     = 0;
                    viewportOffY = -offY + clippedViewportBounds.Top;
                }
                else
                {
                    tileOffY     = offY;
                    viewportOffY = clippedViewportBounds.Top;
                }

                for (var tileX = tileXFirst; tileX <= tileXLast; tileX++)
                {
                    var posX = tileX * this.TileWidth;
                    var offX = clippedCanvasBounds.Left - posX;

                    int tileOffX, viewportOffX;
                    if (offX < 0)
                    {
                        tileOffX     = 0;
                        viewportOffX = -offX + clippedViewportBounds.Left;
                    }
                    else
                    {
                        tileOffX     = offX;
                        viewportOffX = clippedViewportBounds.Left;
                    }

                    // Fetching the tile may evict the oldest loaded tile, so only the current
                    // tile's picture is held across the copy.
                    var tile        = this.GetTile_(tileX, tileY, processingOptions);
                    var tilePicture = tile.Picture;

                    var tileSize = this.GetTileSize(tileX, tileY);

                    // The copy is limited both by what remains of the tile after its offset and by
                    // what remains of the clipped viewport rectangle after its offset. Right and
                    // Bottom are inclusive, hence the +1.
                    var copy      = new IntegerSize(System.Math.Min(tileSize.Width - tileOffX, clippedViewportBounds.Right - viewportOffX + 1), System.Math.Min(tileSize.Height - tileOffY, clippedViewportBounds.Bottom - viewportOffY + 1));

                    if (viewportWrite)
                    {
                        tilePicture.CopyTo(viewport, new IntegerPoint(tileOffX, tileOffY), new IntegerPoint(viewportOffX, viewportOffY), copy, processingOptions);
                    }
                    else
                    {
                        viewport.CopyTo(tilePicture, new IntegerPoint(viewportOffX, viewportOffY), new IntegerPoint(tileOffX, tileOffY), copy, processingOptions);

                        // Only writes into a tile mark it dirty. Reading into the viewport leaves
                        // the tile as it was.
                        tile.MarkDirty();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the tile with the specified indices, loading it in memory if it is paged to disk.
        /// </summary>
        /// <param name="tileX">The horizontal tile indice.</param>
        /// <param name="tileY">The vertical tile indice.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <returns>The tile with the specified indices.</returns>

        private PictureTile GetTile_(int tileX, int tileY, ProcessingOptions processingOptions = null)
        {
            // Loaded tiles are kept in load order, first in first out. When the queue is full, the
            // longest-loaded tile is evicted before another is loaded, so at most
            // MaximumLoadedTiles tiles are held at once. Tiles that are already loaded are
            // returned without being moved in the queue.
            var tile = this.tiles[tileY, tileX];

            if (!tile.IsLoaded)
            {
                if (this.loadedTiles.Count == this.MaximumLoadedTiles)
                {
                    this.loadedTiles.Dequeue().Evict(processingOptions);
                }

                var tileSize = this.GetTileSize(tileX, tileY);

                var properties = this.Properties.ToSpatialProperties();

                // Each load is given a cache path built from CacheDirectory, and the tile is sized
                // to its own possibly smaller edge size.
                properties.CachePath = PictureData.GetCachePath(this.CacheDirectory);

                properties.Height = tileSize.Height;
                properties.Width  = tileSize.Width;

                tile.Load(properties, processingOptions);

                this.loadedTiles.Enqueue(tile);
            }

            return tile;
        }

        /// <summary>
        /// Determines whether the specified tile width and height and paths and the number of cached files are valid, and throws otherwise.
        /// </summary>

        private void Initialize()
        {
            // Each dimension must be at least 2 pixels, so every picture and tile size is checked
            // here before tile counts are derived.
            CalneDor.Core.Checks.CheckTrue(this.Width      > 1);
            CalneDor.Core.Checks.CheckTrue(this.Height     > 1);
            CalneDor.Core.Checks.CheckTrue(this.TileWidth  > 1);
            CalneDor.Core.Checks.CheckTrue(this.TileHeight > 1);

            if (!String.IsNullOrEmpty(this.CacheDirectory))
            {
                CalneDor.Core.Checks.CheckDirectoryExists(this.CacheDirectory);
            }

            // The count is rounded up so a partial edge tile still gets a slot. For example, a
            // width of 1000 with tiles of 256 gives 4 columns, and the last one is 232 wide.
            this.tileCountHorizontal = MathUtils.DivUp(this.Width,  this.TileWidth);
            this.tileCountVertical   = MathUtils.DivUp(this.Height, this.TileHeight);

            this.tiles = new PictureTile[this.tileCountVertical, this.tileCountHorizontal];

            // The queue is sized to the loading limit, because GetTile_ never lets it grow past
            // MaximumLoadedTiles.
            this.loadedTiles = new Queue<PictureTile>(this.MaximumLoadedTiles);

            for (var tileY = 0; tileY < this.tileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.tileCountHorizontal; tileX++)
                {
                    this.tiles[tileY, tileX] = new PictureTile();
                }
            }
        }

        #endregion

        #region Private Methods, Redefined

        /// <summary>
        /// Returns a duplicate of this instance.
        /// </summary>
        /// <returns>A new <see cref="Picture" /> instance that is a copy of this object.</returns>

        public override object Clone(ProcessingOptions processingOptions)
        {
            var tiles = new PictureTile[this.tileCountVertical, this.tileCountHorizontal];

            var filesToInvalidate = new Queue<PictureTile>(this.MaximumLoadedTiles);

            for (var tileY = 0; tileY < this.tileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.tileCountHorizontal; tileX++)
                {
                    // Loaded clones are queued in tile scan order, not in this instance's original
                    // load order.
                    var tile = (PictureTile) this.tiles[tileY, tileX].CloneTile(processingOptions);

                    tiles[tileY, tileX] = tile;

                    if (tile.IsLoaded)
                    {
                        filesToInvalidate.Enqueue(tile);
                    }
                }
            }

            // This goes through the private constructor and skips Initialize, so the cloned tile
            // grid and queue are kept as they are.
            var result = new TiledPicture((TiledPictureProperties) this.GetProperties(), this.tileCountHorizontal, this.tileCountVertical, tiles, filesToInvalidate);

            return result;
        }

        /// <summary>
        /// Gets this instance's physical size, in bytes.
        /// </summary>
        /// <value>This instance's physical size, in bytes.</value>

        public override long PhysicalSize
        {
            get
            {
                // The size is computed for the whole picture from its dimensions, not from the
                // tiles currently loaded. It is zero once the picture is disposed.
                return !this.IsDisposed
                           ? PictureData.GetPhysicalSize(this.ColorSpace, this.BitDepth, this.Width, this.Height, false)
                           : 0;
            }
        }

        /// <summary>
        /// Sets all color component sample values of the pixels this picture to zero.
        /// </summary>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public override void Clear(ProcessingOptions processingOptions = null)
        {
            this.ProcessTiles((tileX, tileY, tile) => tile.Clear(processingOptions));
        }

        /// <summary>
        /// Copies the content of this picture into a picture of the same size and format: a spatial
        /// picture receives the whole canvas, a tiled picture receives it tile by tile.
        /// </summary>
        /// <param name="pictureTarget">The target picture.</param>
        /// <param name="processingOptions">The options to be used when processing the data.</param>
        /// <exception cref="ObjectDisposedException">This instance has been disposed of.</exception>

        public override void CopyTo(Picture pictureTarget, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(pictureTarget);
            CalneDor.Core.Checks.CheckFalse(ReferenceEquals(this, pictureTarget));
            CalneDor.Core.Checks.CheckTrue(this.IsCompatibleWith(pictureTarget, PictureComparisons.BitDepth | PictureComparisons.Height |
                PictureComparisons.Planes | PictureComparisons.Width));

            var spatialTarget = pictureTarget as SpatialPicture;
            if (spatialTarget != null)
            {
                this.GetViewport(spatialTarget, new IntegerBounds(this.Size), processingOptions);
                return;
            }

            var tiledTarget = (TiledPicture)pictureTarget;
            for (var tileY = 0; tileY < this.tileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.tileCountHorizontal; tileX++)
                {
                    var tile = this.GetTile_(tileX, tileY, processingOptions);
                    var location = new IntegerPoint(tileX * this.TileWidth, tileY * this.TileHeight);
                    tiledTarget.SetViewport(tile.Picture, new IntegerBounds(location, this.GetTileSize(tileX, tileY)), processingOptions);
                }
            }
        }

        #endregion


        public void Clear(Color color, ProcessingOptions processingOptions = null)
        {
            this.ProcessTiles((tileX, tileY, tile) => tile.Clear(color, processingOptions));
        }

        public void Relocate(int deviceIdTarget, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);

            // Relocating to the current device does nothing.
            if (deviceIdTarget == this.DeviceId)
            {
                return;
            }
            
            for (var tileY = 0; tileY < this.TileCountVertical; tileY++)
            {
                for (var tileX = 0; tileX < this.TileCountHorizontal; tileX++)
                {
                    // Only tiles that currently have a picture are moved. The device id and
                    // location are updated afterwards, so tiles loaded later are created at the
                    // new location.
                    var tile = this.tiles[tileY, tileX].Picture;

                    if (tile != null)
                    {
                        tile.Relocate(deviceIdTarget, processingOptions);
                    }
                }
            }

            this.Properties.DeviceId = deviceIdTarget;
            // A device id of -1 stands for the host, as in the constructors.
            this.Properties.Location = deviceIdTarget != -1 ? PictureLocation.Gpu : PictureLocation.Memory;
        }

        #region Static Methods

        /// <summary>
        /// Creates a new instance of the <see cref="TiledPicture"/> class from a file system directory and the files it contains.
        /// </summary>
        /// <param name="path">The fully qualified path of the directory that contains the files.</param>
        /// <param name="options">The options to be used when created the <see cref="TiledPicture"/>.</param>
        /// <param name="updateStatus">An funcion to call when the progress status changes.</param>
        /// <param name="checkStop">A function to be called during prolonged operations to determine whether execution must stop.</param>
        /// <returns>A new instance of the <see cref="TiledPicture"/> class.</returns>

        public static TiledPicture FromDirectory(string path, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            return (TiledPicture) FromDirectory(path, PictureDomain.Tiled, options, updateStatus, checkStop);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TiledPicture"/> class from a file.
        /// </summary>
        /// <param name="path">The fully qualified path of the file.</param>
        /// <param name="options">The options to be used when created the <see cref="TiledPicture"/>.</param>
        /// <param name="updateStatus">An funcion to call when the progress status changes.</param>
        /// <param name="checkStop">A function to be called during prolonged operations to determine whether execution must stop.</param>
        /// <returns>A new instance of the <see cref="TiledPicture"/> class.</returns>

        public static TiledPicture FromFile(string path, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            return (TiledPicture) FromFile(path, PictureDomain.Tiled, options, updateStatus, checkStop);
        }

        /// <summary>
        /// Creates a new instance of the <see cref="TiledPicture"/> class from a <see cref="Stream"/>.
        /// </summary>
        /// <param name="stream">The <see cref="Stream"/> to be used to read image data.</param>
        /// <param name="formatId">The <see cref="ImageFormat"/> identifier.</param>
        /// <param name="options">The options to be used when created the <see cref="TiledPicture"/>.</param>
        /// <param name="updateStatus">An funcion to call when the progress status changes.</param>
        /// <param name="checkStop">A function to be called during prolonged operations to determine whether execution must stop.</param>
        /// <returns>A new instance of the <see cref="TiledPicture"/> class.</returns>

        public static TiledPicture FromStream(Stream stream, string formatId, DecodingOptions options = null, SimpleStatusEventHandler updateStatus = null, SimpleCheckStopEventHandler checkStop = null)
        {
            return (TiledPicture) FromStream(stream, PictureDomain.Tiled, formatId, options, updateStatus, checkStop);
        }

        #endregion

        public void SaveFiles(Func<int, int, string> getPath, string formatId, EncodingOptions encodingOptions = null, ProcessingOptions processingOptions = null)
        {
            CalneDor.Core.Checks.CheckFalse(this.IsDisposed);
            CalneDor.Core.Checks.CheckNotNull(getPath);
            CalneDor.Core.Checks.CheckTrue(ImageFormat.IsValidFormatId(formatId, false));

            // Every tile is loaded in turn to save it. getPath chooses the file name from the
            // tile's column and row.
            this.ProcessTiles((tileX, tileY, tile) => tile.SaveFile(getPath(tileX, tileY), formatId, encodingOptions, null, null));
        }


        #region Fields

        private readonly TiledPictureProperties properties;

        private int tileCountHorizontal;
        private int tileCountVertical;

        private PictureTile[,] tiles;

        private Queue<PictureTile> loadedTiles;

        private bool isDisposed;

        #endregion
    }
}
