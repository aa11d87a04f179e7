using System.IO;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace part.Tests
{
    public class ExtensionApplicationTests
    {
        /// <summary>The host loads the plug-in as AutoCAD does: its extension application is created and initialized, it adds no command.</summary>
        [Fact]
        public void PluginLoadsUnderTheHost()
        {
            var output = new StringWriter();
            CommandHost.Run(typeof(ExtensionApplication_App).Assembly, new StringReader(""), output);

            Assert.IsType<ExtensionApplication_App>(Assert.Single(CommandHost.ExtensionApplications));
            Assert.Empty(CommandHost.CommandNames);
            Assert.Contains("0 entities", output.ToString());
            CommandHost.Reset();
        }
    }
}
