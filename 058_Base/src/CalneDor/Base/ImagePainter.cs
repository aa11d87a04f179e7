namespace CalneDor.Base
{
	using System.Collections.Generic;
	using System.Linq;
	using Core;
	using Drawing = System.Drawing;

	/// <summary>
	/// Draws the pictures of a picture provider onto one canvas.
	/// </summary>
	public abstract class ImagePainter
	{
		private readonly PictureProvider pictureProvider;
		private readonly Dictionary<int, IntegerSize> imageSizes;
		private readonly Dictionary<int, int> canonicalIndices;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImagePainter"/> class.
		/// </summary>
		/// <param name="pictureProvider">The picture provider.</param>
		/// <param name="imageSizes">The sizes of the images to draw, by image index.</param>
		protected ImagePainter(PictureProvider pictureProvider, IDictionary<int, IntegerSize> imageSizes)
		{
			Checks.CheckNotNull(pictureProvider);
			Checks.CheckCollection(imageSizes);
			this.pictureProvider = pictureProvider;
			this.imageSizes = new Dictionary<int, IntegerSize>(imageSizes);
			// The images are placed in ascending order of their index: 0, 1, 2, ...
			this.canonicalIndices = this.imageSizes.Keys.OrderBy(index => index)
				.Select((index, position) => new { index, position })
				.ToDictionary(item => item.index, item => item.position);
		}

		/// <summary>
		/// Gets the canvas dimensions.
		/// </summary>
		public abstract IntegerSize CanvasSize { get; }

		/// <summary>
		/// Gets the number of images.
		/// </summary>
		public int ImageCount
		{
			get { return this.imageSizes.Count; }
		}

		/// <summary>
		/// Gets the picture provider.
		/// </summary>
		public PictureProvider PictureProvider
		{
			get { return this.pictureProvider; }
		}

		/// <summary>
		/// Gets the place (0, 1, 2, ...) of each image, by image index.
		/// </summary>
		protected IDictionary<int, int> CanonicalIndices
		{
			get { return this.canonicalIndices; }
		}

		/// <summary>
		/// Draws the canvas.
		/// </summary>
		/// <param name="graphics">The target graphics.</param>
		public abstract void Draw(Drawing::Graphics graphics);

		/// <summary>
		/// Gets the location of an image on the canvas.
		/// </summary>
		public abstract void GetImageLocation(int indexImage, out int x, out int y);

		/// <summary>
		/// Gets the size of an image.
		/// </summary>
		public IntegerSize GetImageSize(int indexImage)
		{
			Checks.CheckTrue(this.imageSizes.ContainsKey(indexImage));
			return this.imageSizes[indexImage];
		}
	}
}
