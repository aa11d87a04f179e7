using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AutoCAD.StandIn;
using MasterActivationKeyCode;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Virtual.Tests
{
    /// <summary>
    /// Every r3d command starts with the dongle / registry activation check of part 034. Here no
    /// dongle answers and no licence is registered: the registration dialog opens, is cancelled, and
    /// the command stops before doing anything.
    /// </summary>
    public class LicenceTests : IDisposable
    {
        public void Dispose() => CommandHost.Reset();

        [Theory]
        [InlineData("r3dPalette")]
        [InlineData("r3dSurface")]
        [InlineData("r3dCamera")]
        [InlineData("r3dScene")]
        [InlineData("r3dNavigate")]
        [InlineData("r3dInfo")]
        [InlineData("r3dConfig")]
        public void Command_WithoutLicence_IsRefusedAtTheActivationCheck(string csCommand)
        {
            Drawing.New();
            CommandHost.Load(typeof(Program).Assembly);
            var output = new StringWriter();
            CommandHost.Output = output;

            List<Form> cShown = Modal.Run(() => Assert.True(CommandHost.Execute(csCommand)));

            // Only the licence registration dialog came up, and nothing ran after it.
            Assert.Single(cShown);
            Assert.IsType<RegistrationDlg>(cShown[0]);
            Assert.DoesNotContain("Error in", output.ToString());
            Assert.True(Program.Enabled);
            Assert.False(File.Exists(Drawing.SceneXmlPath));
        }
    }
}
