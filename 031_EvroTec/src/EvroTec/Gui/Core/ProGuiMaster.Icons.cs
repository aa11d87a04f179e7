using System.IO;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace EvroTec.Gui.Core
{
    public partial class ProGuiMaster
    {
        /// <summary>
        /// Icona del ribbon dalle risorse incorporate dell'assembly (nome file, es. "evrotec_32.png").
        /// Se l'immagine non c'è, un segnaposto trasparente della misura indicata dal nome (16 o 32 px).
        /// </summary>
        private static ImageSource GetIcon(string fileName)
        {
            var asm = Assembly.GetExecutingAssembly();
            string? resName = asm.GetManifestResourceNames()
                .FirstOrDefault(n => n.EndsWith("." + fileName, StringComparison.OrdinalIgnoreCase));
            if (resName != null)
            {
                using Stream? s = asm.GetManifestResourceStream(resName);
                if (s != null)
                {
                    var bmp = new BitmapImage();
                    bmp.BeginInit();
                    bmp.CacheOption = BitmapCacheOption.OnLoad;
                    bmp.StreamSource = s;
                    bmp.EndInit();
                    bmp.Freeze();
                    return bmp;
                }
            }

            int size = fileName.Contains("32") ? 32 : 16;
            int stride = size * 4;
            var blank = BitmapSource.Create(size, size, 96, 96, PixelFormats.Bgra32, null, new byte[stride * size], stride);
            blank.Freeze();
            return blank;
        }
    }
}
