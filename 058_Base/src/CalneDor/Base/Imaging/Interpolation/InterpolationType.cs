namespace CalneDor.Base.Imaging.Interpolation
{
    /// <summary>
    /// Kinds of picture interpolation.
    /// </summary>
    public enum InterpolationType
    {
        NearestNeighbor,
        Bilinear,
        Bicubic
    }
}
