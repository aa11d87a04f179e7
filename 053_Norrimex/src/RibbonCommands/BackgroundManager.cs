using Autodesk.AutoCAD.ApplicationServices.Core;
using System.Collections.Generic;
using System.Drawing;
using AcApp = Autodesk.AutoCAD.ApplicationServices;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Keeps one background colour per open drawing and swaps the model-space colour whenever the
  /// active drawing changes.
  /// </summary>
  public static class BackgroundManager
  {
    private static Dictionary<AcApp.Document, Color> _documents = new Dictionary<AcApp.Document, Color>();
    private static uint _originalColor;
    private static bool _initialized = false;

    /// <summary>
    /// Imposta il colore di sfondo SOLO per il documento corrente e attivo
    /// </summary>
    /// <param name="color"></param>
    public static void ImpostaSoloPerDocumentoCorrente(Color color)
    {
      var activeDoc = Application.DocumentManager.MdiActiveDocument;

      if (activeDoc == null)
        return;

      // Inizializza solo la prima volta
      if (!_initialized)
      {
        dynamic prefs = Autodesk.AutoCAD.ApplicationServices.Application.Preferences;
        _originalColor = prefs.Display.GraphicsWinModelBackgrndColor;

        // Detaching before attaching keeps each handler registered only once.
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated -= OnDocumentActivated;
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentActivated += OnDocumentActivated;

        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDestroyed -= OnDocumentClosed;
        Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager.DocumentToBeDestroyed += OnDocumentClosed;

        _initialized = true;
      }

      // Salva/Aggiorna colore esclusivo per questo documento
      if (!_documents.ContainsKey(activeDoc))
        _documents.Add(activeDoc, color);
      else
        _documents[activeDoc] = color;

      // Applica solo al documento corrente
      ApplicaColore(color);
    }

    /// <summary>
    /// Gestisce il cambio di tab: applica il colore specifico o ripristina l'originale
    /// </summary>
    private static void OnDocumentActivated(object sender, AcApp.DocumentCollectionEventArgs e)
    {
      if (e.Document == null)
        return;

      if (_documents.TryGetValue(e.Document, out Color col))
      {
        // Documento gestito da noi -> applica il suo colore
        ApplicaColore(col);
      }
      else
      {
        // Altro documento -> ripristina il colore di sistema originale
        ApplicaColore(System.Drawing.ColorTranslator.FromOle((int)_originalColor));
      }
    }

    /// <summary>
    /// Pulisce il dizionario quando il documento viene chiuso
    /// </summary>
    private static void OnDocumentClosed(object sender, AcApp.DocumentCollectionEventArgs e)
    {
      // Drops the closed drawing so the dictionary holds no reference to it.
      if (e.Document != null && _documents.ContainsKey(e.Document))
      {
        _documents.Remove(e.Document);
      }
    }

    /// <summary>
    /// Esegue la chiamata COM effettiva
    /// </summary>
    private static void ApplicaColore(Color col)
    {
      // The COM preference takes an OLE colour value, not a Color.
      uint oleColor = (uint)System.Drawing.ColorTranslator.ToOle(col);

      Autodesk.AutoCAD.Interop.AcadApplication acadApp =
        (Autodesk.AutoCAD.Interop.AcadApplication)Autodesk.AutoCAD.ApplicationServices.Application.AcadApplication;

      dynamic displayPrefs = acadApp.Preferences.Display;
      displayPrefs.GraphicsWinModelBackgrndColor = oleColor;

      // Forza il ridisegno per applicare il cambio visivamente in tempo reale
      Program.m_cRibbonProposta.UpdateThemeButton(oleColor);
      // Without the regen the new background may not show until the next redraw.
      Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument?.Editor.Regen();
    }

  }
}
