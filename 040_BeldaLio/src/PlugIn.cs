namespace PlugIn
{
    /// <summary>
    /// A plug-in as a host program sees it: its name, and the host it registers with when the host
    /// is assigned.
    /// </summary>
    public interface IPlugin
    {
        string Name { get; set; }
        IPluginHost Host { get; set; }
    }

    public interface IPluginHost
    {
        bool Register(IPlugin ipi);
    }
}
