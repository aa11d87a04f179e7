using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using GallaTra.Autocad.Wizard;

[assembly: ExtensionApplication(typeof(GallaTra.Autocad.GallaTraPlugin))]

namespace GallaTra.Autocad
{
    /// <summary>
    /// <see cref="IExtensionApplication"/>: all'avvio AutoCAD chiama <see cref="Initialize"/>
    /// (che non crea ancora la palette), all'uscita <see cref="Terminate"/> (che la smantella).
    /// </summary>
    public class GallaTraPlugin : IExtensionApplication
    {
        private static Wizard.RiconfWizardPalette _palette;

        /// <summary>
        /// Palette dedicata, creata una sola volta al primo utilizzo e riusata per tutta la sessione.
        /// </summary>
        public static Wizard.RiconfWizardPalette Palette
        {
            // Created lazily on first access and cached until Terminate clears it, so later calls
            // reuse the same panel.
            get { return _palette ?? (_palette = CreaPalette()); }
        }

        private static Wizard.RiconfWizardPalette CreaPalette()
        {
            // Serve un'Application WPF anche quando il plugin è caricato da un host non-WPF.
            if (System.Windows.Application.Current == null)
            {
                // OnExplicitShutdown keeps this Application alive when its windows close; the WPF
                // default would otherwise end it once the last window closes.
                var app = new System.Windows.Application();
                app.ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown;
            }

            return new Wizard.RiconfWizardPalette();
        }

        public void Initialize()
        {
            // Niente da creare subito: la palette si costruisce al primo utilizzo.
        }

        public void Terminate()
        {
            // Clearing the field after Dispose means any later access builds a fresh palette
            // instead of returning a disposed one.
            _palette?.Dispose();
            _palette = null;
        }
    }
}
