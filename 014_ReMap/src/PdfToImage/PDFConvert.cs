using System;
using System.Runtime.InteropServices;

namespace PdfToImage
{
    /// <summary>
    /// Conversione PDF → immagine con la libreria di Ghostscript (gsdll32.dll): prima pagina in JPEG.
    /// Senza Ghostscript la conversione fallisce e ritorna false.
    /// </summary>
    public class PDFConvert
    {
        private const string GhostscriptDll = "gsdll32.dll";

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_new_instance")]
        private static extern int gsapi_new_instance(out IntPtr pinstance, IntPtr caller_handle);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_init_with_args")]
        private static extern int gsapi_init_with_args(IntPtr instance, int argc, string[] argv);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_exit")]
        private static extern int gsapi_exit(IntPtr instance);

        [DllImport(GhostscriptDll, EntryPoint = "gsapi_delete_instance")]
        private static extern void gsapi_delete_instance(IntPtr instance);

        private int m_nResolution = 150;

        /// <summary>
        /// Risoluzione in punti per pollice.
        /// </summary>
        public int ResolutionX
        {
            get { return m_nResolution; }
            set { m_nResolution = value; }
        }

        /// <summary>
        /// Converte la prima pagina del PDF nell'immagine JPEG data. False se Ghostscript manca o fallisce.
        /// </summary>
        public bool ConvertSingleImage(string csInputFile, string csOutputFile)
        {
            string[] args = {
                "pdf2img", "-dNOPAUSE", "-dBATCH", "-dSAFER", "-dQUIET",
                "-sDEVICE=jpeg", "-dJPEGQ=90", "-r" + m_nResolution,
                "-dFirstPage=1", "-dLastPage=1",
                "-sOutputFile=" + csOutputFile, csInputFile };
            IntPtr gsInstance = IntPtr.Zero;
            try
            {
                if (gsapi_new_instance(out gsInstance, IntPtr.Zero) < 0) return false;
                int nRet = gsapi_init_with_args(gsInstance, args.Length, args);
                gsapi_exit(gsInstance);
                return nRet >= 0;
            }
            catch (DllNotFoundException)
            {
                return false;
            }
            catch (EntryPointNotFoundException)
            {
                return false;
            }
            finally
            {
                if (gsInstance != IntPtr.Zero) gsapi_delete_instance(gsInstance);
            }
        }
    }
}
