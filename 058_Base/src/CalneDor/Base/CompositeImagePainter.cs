namespace CalneDor.Base
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Drawing.Imaging;
	using System.Linq;
	using ColorManagement;
	using Core;
	using Pictures;
	using Drawing = System.Drawing;

	/// <summary>
	/// Draws an image, having a row of previews of all images at its top.
	/// </summary>
	public sealed class CompositeImagePainter : ImagePainter
	{
		private readonly IntegerSize previewSize;
		private readonly SpatialPicture pictureMain;

		/// <summary>
		/// Gets the composite canvas dimensions.
		/// </summary>
		/// <value>The canvas dimensions.</value>
		public override IntegerSize CanvasSize
		{
			// The preview row sits above the main picture, so the canvas is as wide as the main
			// picture and taller by one preview height.
			get { return new IntegerSize(this.pictureMain.Width, this.previewSize.Height + this.pictureMain.Height); }
		}

		/// <summary>
		/// Gets the size of each image preview.
		/// </summary>
		/// <value>The size of each image preview.</value>
		public IntegerSize PreviewSize
		{
			get { return this.previewSize; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CompositeImagePainter"/> class.
		/// </summary>
		/// <param name="pictureProvider">The picture provider.</param>
		/// <param name="pictureMain">The main image.</param>
		/// <param name="imageSizes">The image sizes.</param>
		public CompositeImagePainter(PictureProvider pictureProvider, SpatialPicture pictureMain, IDictionary<int, IntegerSize> imageSizes)
			: base(pictureProvider, imageSizes)
		{
			Checks.CheckPicture(pictureMain, true);
			this.pictureMain = pictureMain;
			// Max throws when imageSizes is empty, so at least one image size is required.
			IntegerSize maxImageSize = new IntegerSize(imageSizes.Values.Max(a => a.Width), imageSizes.Values.Max(a => a.Height));

			// The width splits the main picture's width evenly across all previews, so the row
			// never exceeds it. The height is the tallest image divided by the count. Both are
			// clamped to at least 1. For example, a main width of 1000 with 3 images gives a width
			// of 333.
			this.previewSize = new IntegerSize(
				System.Math.Max((int)System.Math.Floor((double)pictureMain.Width / this.ImageCount), 1),
				System.Math.Max((int)System.Math.Round((double)maxImageSize.Height / this.ImageCount), 1));
		}

		/// <summary>
		/// Draws the image.
		/// </summary>
		/// <param name="graphics">The target graphics.</param>
		public override void Draw(Drawing::Graphics graphics)
		{
			Core.Checks.CheckNotNull(graphics);
			ImageAttributes imageAttr = new ImageAttributes();
			// TileFlipXY mirrors edge pixels instead of sampling outside the image, which keeps
			// the borders free of semitransparent seams when scaling.
			imageAttr.SetWrapMode(WrapMode.TileFlipXY);

			foreach(int indexImage in this.CanonicalIndices.Keys)
			{
				int x;
				int y;
				this.GetImageLocation(indexImage, out x, out y);
				IntegerSize imageSize = this.GetImageSize(indexImage);
				// Fit-inside scale for the preview box, capped at 1 so that small images are never
				// enlarged.
				double scale = System.Math.Min((double)this.previewSize.Width / imageSize.Width, (double)this.previewSize.Height / imageSize.Height);
				scale = System.Math.Min(scale, 1d);

				// LoadPicture takes scale by reference and may adjust it.
				SpatialPicture picture = (SpatialPicture)this.PictureProvider.LoadPicture(indexImage, imageSize, BitDepth.Bpp8, ref scale);
				Bitmap bitmap = picture.ToBitmap();
				graphics.DrawImage(bitmap, new Rectangle(x, y, bitmap.Width, bitmap.Height), 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttr);
				bitmap.Dispose();
				picture.Dispose();
			}

			Bitmap bitmapMain = this.pictureMain.ToBitmap();
			// The main picture is drawn directly below the preview row, at y = previewSize.Height.
			graphics.DrawImage(bitmapMain, new Rectangle(0, this.previewSize.Height, bitmapMain.Width, bitmapMain.Height), 0, 0, bitmapMain.Width, bitmapMain.Height, GraphicsUnit.Pixel, imageAttr);
			bitmapMain.Dispose();
			imageAttr.Dispose();
		}

		/// <summary>
		/// Gets the image location.
		/// </summary>
		/// <param name="indexImage">The image index.</param>
		/// <param name="x">When this method returns, contains the X coordinate of the left edge of the image.</param>
		/// <param name="y">When this method returns, contains the Y coordinate of the top edge of the image.</param>
		public override void GetImageLocation(int indexImage, out int x, out int y)
		{
			Core.Checks.CheckTrue(this.CanonicalIndices.ContainsKey(indexImage));
			int col = this.CanonicalIndices[indexImage];
			// All previews share one row, and the canonical index picks the column.
			x = col * this.previewSize.Width;
			y = 0;
		}
	}
}
