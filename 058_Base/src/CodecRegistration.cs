/*
 * Pairs an image codec plugin with the path of its configuration file; construction rejects a null
 * plugin, a missing path or a plugin that is not an image codec.
 */
using System;
using CalneDor.Base.Plugins;
using CalneDor.Core;

internal sealed class CodecRegistration
{
    public const string DefaultPath = "default";
    private readonly IPlugin plugin;
    private readonly string path;
    private readonly PluginType codecKind;

    public IPlugin Plugin => this.plugin;

    public string Path => this.path;

    public PluginType CodecKind => this.codecKind;

    public CodecRegistration(IPlugin codec, string configurationFilePath = "default")
    {
        Checks.CheckNotNull(codec);

        // Only the exact string "default" skips the path existence check.
        if (configurationFilePath != DefaultPath)
        {
            Checks.CheckPathExists(configurationFilePath);
        }

        this.plugin = codec;
        this.path   = configurationFilePath;

        if (!(codec is CalneDor.Base.Pictures.ImageCodec))
        {
            throw new ApplicationException(string.Format("The plugin {0} is not an image codec.", codec.GetType().FullName));
        }

        // Reached only after the type check, so every instance reports ImageCodec.
        this.codecKind = PluginType.ImageCodec;
    }
}
