/*
 * Selects the renderer used for output, either Planar or Warp.
 */
namespace CalneDor.Stitching
{
    public enum RendererType
    {
        Planar,
        Warp
    };
}
