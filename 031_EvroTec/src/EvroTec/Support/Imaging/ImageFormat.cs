namespace EvroTec.Support.Imaging
{
    /// <summary>Formato di un'immagine riconosciuto dalla firma dei byte o dall'estensione.</summary>
    public enum ImageFormat
    {
        Jpeg,
        Png,
        Gif,
        Bmp,
        Webp,
        Tiff,
        Ico,
        Avif,
        Svg
    }
}
