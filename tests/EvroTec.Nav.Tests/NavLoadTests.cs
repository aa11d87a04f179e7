using System.IO;
using Autodesk.AutoCAD.StandIn;
using EvroTec.Nav;
using Xunit;

namespace EvroTec.Nav.Tests
{
    // The WBS module loads in the host as AutoCAD loads it: Initialize makes the palette host (its WPF view waits
    // for the palette, which is made only when shown).
    public class NavLoadTests
    {
        [Fact]
        public void Loading_the_module_runs_Initialize_and_makes_the_palette_host()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(NavPlugin).Assembly);

            Assert.Contains(CommandHost.ExtensionApplications, a => a is NavPlugin);
            Assert.NotNull(NavPlugin.Instance.WbsHost);
        }
    }
}
