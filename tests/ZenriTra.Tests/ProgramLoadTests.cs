using System.IO;
using System.Linq;
using Autodesk.AutoCAD.StandIn;
using Xunit;

namespace ZenriTra.Tests
{
    // Caricamento del plug-in nell'host sostitutivo: Program (IExtensionApplication) si inizializza e i comandi si registrano.
    [Collection("AcadHost")]
    public class ProgramLoadTests
    {
        [Fact]
        public void Loading_the_plugin_runs_Initialize_and_registers_the_palette_commands()
        {
            CommandHost.Output = new StringWriter();
            CommandHost.Reset();
            CommandHost.Load(typeof(ZenriTra.Program).Assembly);

            Assert.Contains(CommandHost.ExtensionApplications, a => a is ZenriTra.Program);
            foreach (string csCommand in new[] { "ANPPALETTE", "PROJECT", "ANPCLOUD", "ANPINFO", "ANPPOINTS", "ANPMODEL", "ANPSURFACE",
                                                 "ANPGRADONI", "ANPPROFILE", "ANPPAVED", "ANPLUGIN", "ANPGOOGLE", "SOLDADOR_LOGOUT", "ASECTION" })
            {
                Assert.Contains(csCommand, CommandHost.CommandNames);
            }
        }
    }
}
