using CalneDor.Base.Metadata;

namespace CalneDor.Base.Plugins
{
    /// <summary>
    /// A plugin known to the <see cref="PluginManager"/>, with the assembly it came from. A
    /// metadata handler counts as a metadata handler plugin, anything else as an image codec.
    /// </summary>
    internal sealed class PluginEntry
    {
        public PluginEntry(IPlugin plugin, string path)
        {
            Plugin = plugin;
            Path = path;
            CodecKind = plugin is MetadataHandler ? PluginType.MetadataHandler : PluginType.ImageCodec;
        }

        public IPlugin Plugin { get; private set; }

        /// <summary>
        /// The path of the plugin's assembly, or "default" for the application's own.
        /// </summary>
        public string Path { get; private set; }

        public PluginType CodecKind { get; private set; }
    }
}
