/*
 * Plugin contract exposing only a read-only name and description.
 */
namespace CalneDor.Base.Plugins
{
    public interface IPlugin
    {
        string Description { get; }
        string Name { get; }
    }
}
