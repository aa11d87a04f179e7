using Autodesk.AutoCAD.DatabaseServices;

namespace Analist
{
    /// <summary>
    /// Immagine raster del disegno: nome, file, dimensioni, punto di inserimento e rotazione.
    /// </summary>
    public class AnRasterImage
    {
        public string Name { get; set; }
        public RasterImage Image { get; set; }
        public string Path { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double InsX { get; set; }
        public double InsY { get; set; }
        public double Angle { get; set; }
    }
}
