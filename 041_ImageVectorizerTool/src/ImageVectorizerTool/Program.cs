using IxriVo.Core.License;
using RalleRix.License.Managers;
using RalleRix.License.Models;

namespace ImageVectorizerTool
{
    internal static class Program
    {
        [STAThread]
        static async Task Main(string[] args)
        {
            ApplicationConfiguration.Initialize();

            if (args.Length < 2 || string.IsNullOrEmpty(args[0]) || string.IsNullOrEmpty(args[1]))
                return;


            string csInputImage = args[0];
            string csOutputDxf = args[1];

#if !DEBUG
            bool? bLicense = await PVLicenseMngr.PVVerifyLicenseAsync();
            if (bLicense == null || (bLicense != null && !bLicense.Value))
                return;
#endif
            Application.Run(new MainForm(csInputImage, csOutputDxf));
        }
    }
}
