namespace CalneDor.Base.Plugins
{
    /// <summary>
    /// Types of plugins.
    /// </summary>
    public enum PluginType
    {
        /// <summary>
        /// Image codec plugin.
        /// </summary>
        ImageCodec = 0,

        /// <summary>
        /// Metadata handler plugin.
        /// </summary>
        MetadataHandler = 1
    }
}
