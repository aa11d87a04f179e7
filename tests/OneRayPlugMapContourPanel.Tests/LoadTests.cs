using System.IO;
using OneRayPlug;
using Xunit;

namespace OneRayPlugMapContourPanel.Tests
{
    /// <summary>
    /// The contour plug-in as the OneRay host (023) loads it from its folder. Its pane is WPF, which
    /// Mono lacks, so only the plug-in is taken here.
    /// </summary>
    public class LoadTests
    {
        [Fact]
        public void LoadAllPlugin_TakesTheContourPluginOnThePluginSide()
        {
            string csDir = Path.GetDirectoryName(typeof(IOneRayPlugin).Assembly.Location);
            OneRayContext cContext = new OneRayContext();
            cContext.SetLoadPlugsCallBack();

            cContext.LoadAllPlugin(csDir, "OneRayPlugMapContourPanel.dll");

            IOneRayPlugin cPlugin = Assert.Single(cContext.Plugins.Values);
            Assert.IsType<OneRayPlugMapContourInterface>(cPlugin);
            Assert.Equal(OneRayContext.PluginSide.OneRayPlug, cPlugin.OneRayPluginType());
        }
    }
}
