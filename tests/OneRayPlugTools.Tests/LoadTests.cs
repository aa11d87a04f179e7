using System.IO;
using OneRayPlug;
using Xunit;

namespace OneRayPlugTools.Tests
{
    /// <summary>
    /// The tools plug-in as the OneRay host (023) loads it from its folder. Its pane is WPF, which
    /// Mono lacks, so only the plug-in and its commands are taken here.
    /// </summary>
    public class LoadTests
    {
        [Fact]
        public void LoadAllPlugin_TakesTheToolsPluginAsAClientSidePlugin()
        {
            string csDir = Path.GetDirectoryName(typeof(IOneRayPlugin).Assembly.Location);
            OneRayContext cContext = new OneRayContext();
            cContext.SetLoadPlugsCallBack();

            cContext.LoadAllPlugin(csDir, "OneRayPlugTools.dll");

            IOneRayPlugin cPlugin = Assert.Single(cContext.Plugins.Values);
            Assert.IsType<OneRayPlugToolsInterface>(cPlugin);
            Assert.Equal(OneRayContext.PluginSide.CLIENTSIDE, cPlugin.OneRayPluginType());
            Assert.Empty(cContext.ToolsCommands);
        }
    }
}
