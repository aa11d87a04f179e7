/*
 * Holds one section's settings: the cloud and marker handles as strings, the layer, level height,
 * thickness, Z limits and an active flag, with strings defaulting to empty.
 */
namespace EvroTec.Modules.PointCloud
{
    public sealed class PointCloudSectionData
    {
        public string PointCloudHandle { get; set; } = string.Empty;
        public double HeightInLevel { get; set; }
        public double Thickness { get; set; }
        public string MarkerHandle { get; set; } = string.Empty;
        public string LayerName { get; set; } = string.Empty;
        public double ZBottom { get; set; }
        public double ZTop { get; set; }
        public bool IsActive { get; set; }
    }
}
