namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents a method that is invoked when a mosaic being rendered has finished
    /// compositing the destination picture.
    /// </summary>
    public delegate void ImageRenderedDelegate(
        Renderer renderer, Mosaic mosaic, int nodeIndex);
}
