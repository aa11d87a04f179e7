using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Windows;

namespace GallaTra.Autocad.Wizard
{
    /// <summary>
    /// PaletteSet dedicata al riconfinamento catastale, ormeggiabile sui bordi
    /// sinistro e destro dell'editor CAD.
    /// </summary>
    public sealed class RiconfWizardPalette : IDisposable
    {
        private readonly PaletteSet _paletteSet;
        private readonly System.Windows.Forms.Integration.ElementHost _host;
        private readonly WizardShell _shell;

        public RiconfWizardPalette()
        {
            // The fixed Guid lets AutoCAD restore this palette's size and dock position between
            // sessions, so it must not change.
            _paletteSet = new PaletteSet("Riconfinamento", new Guid("6B9F2B8E-6C2D-4B2B-9B7A-2B6E3F6C8E11"))
            {
                Style = PaletteSetStyles.ShowPropertiesMenu |
                        PaletteSetStyles.ShowAutoHideButton |
                        PaletteSetStyles.ShowCloseButton,
                MinimumSize = new System.Drawing.Size(360, 480),
                Size = new System.Drawing.Size(400, 640),

                // Ormeggio sui bordi sinistro e destro dell'area editor
                DockEnabled = DockSides.Left | DockSides.Right
            };

            _shell = new WizardShell();

            _host = new System.Windows.Forms.Integration.ElementHost
            {
                Dock = System.Windows.Forms.DockStyle.Fill,
                Child = _shell
            };

            _paletteSet.Add("Riconfinamento", _host);

            // Collegamenti ai vari documenti di AutoCAD.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated +=
                DocumentManager_DocumentActivated;
            // Saving on deactivation runs while the old document is still the one passed in,
            // before the shell switches to the newly activated one.
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated +=
                DocumentManager_DocumentToBeDeactivated;

            _shell.RichiestaChiusura += Shell_RichiestaChiusura;
        }

        public void Mostra()
        {
            // Carica il caso del documento attivo dal disegno in cui è memorizzato.
            _shell.CaricaPerDocumento(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
            _paletteSet.Visible = true;
        }

        private void DocumentManager_DocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            // A hidden palette neither saves nor reloads, so a case loaded earlier can stay in the
            // shell while other documents become active.
            if (!_paletteSet.Visible)
                return;

            // Il documento sta per perdere il contesto attivo: l'ultimo stato compilato
            // viene salvato prima che lo shell passi a un altro documento.
            _shell.SalvaStatoSulDocumento(e.Document);
        }

        private void DocumentManager_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            if (!_paletteSet.Visible)
                return;

            _shell.CaricaPerDocumento(e.Document);
        }

        private void Shell_RichiestaChiusura()
        {
            _paletteSet.Visible = false;
        }

        public void Dispose()
        {
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentActivated -=
                DocumentManager_DocumentActivated;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.DocumentToBeDeactivated -=
                DocumentManager_DocumentToBeDeactivated;
            _shell.RichiestaChiusura -= Shell_RichiestaChiusura;
            // The timer is stopped before the host is disposed, so no autosave tick reaches a
            // torn-down control.
            _shell.Ferma();
            _host.Dispose();
            _paletteSet.Dispose();
        }
    }
}
