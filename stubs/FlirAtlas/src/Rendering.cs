// Plain stand-in for the FLIR Atlas thermal image SDK (Flir.Atlas.Image.Rendering), imported by 017_ZenriTra's
// image selection dialog.
namespace Flir.Atlas.Image.Rendering
{
    /// <summary>
    /// How the colours are spread over the scale range.
    /// </summary>
    public enum ColorDistribution
    {
        TemperatureLinear,
        HistogramEqualization
    }
}
