using System.IO;
using OneRayPlug;
using Xunit;

namespace OneRayPlugTools.Tests
{
    /// <summary>The host loads every assembly of its folder, as 023 does; the folder also holds AutoCAD.dll (056's reference).</summary>
    public class FolderLoadTests
    {
        [Fact]
        public void LoadAllPlugin_OfAFolderWithAutoCad_TakesThePlugins()
        {
            string csDir = Path.GetDirectoryName(typeof(IOneRayPlugin).Assembly.Location);
            Assert.True(File.Exists(Path.Combine(csDir, "AutoCAD.dll")));
            OneRayContext cContext = new OneRayContext();
            cContext.SetLoadPlugsCallBack();

            cContext.LoadAllPlugin(csDir, "");

            Assert.IsType<OneRayPlugToolsInterface>(Assert.Single(cContext.Plugins.Values));
        }
    }
}
