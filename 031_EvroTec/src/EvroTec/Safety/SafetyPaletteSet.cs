/*
 * Hosts the Safety checklist in one dockable AutoCAD palette and links the palette's buttons to
 * regeneration, export and report output. ShowOrCreate builds the single shared instance on first
 * use, and Initialize creates the palette, adds the SafetyControl and subscribes to document
 * events. ExecuteRegen reads the drawing database through BimSafetyExtractor, turns the results
 * into a checklist with ChecklistBuilder and binds it to the control. The export paths then write
 * files from the control's filtered checklist. Activating or closing a document clears the
 * control, so the show command regenerates whenever the palette holds no data.
 */
using System;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Windows;

using EvroTec.Safety.UI;

namespace EvroTec.Safety
{
    /// <summary>Palette dock dedicata alla checklist Safety!.</summary>
    public sealed class SafetyPaletteSet
    {
        /// <summary>
        /// Single shared instance, created lazily under _lock and assigned only in ShowOrCreate, so
        /// the palette and its event subscriptions are created at most once per session.
        /// </summary>
        private static SafetyPaletteSet? _instance;
        private static readonly object _lock = new();

        private PaletteSet? _paletteSet;
        private SafetyControl? _control;
        private bool _isRegenerating;   // guard contro ricorsione

        private SafetyPaletteSet() { }

        /// <summary>True se la palette ha già dati renderizzati.</summary>
        public bool HasData => _control?.HasData ?? false;

        public static void ShowOrCreate()
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = new SafetyPaletteSet();
                    _instance.Initialize();
                }
            }
            // Visible va impostato fuori dal lock.
            _instance!._paletteSet!.Visible = true;
        }

        public static SafetyPaletteSet? Instance => _instance;

        private void Initialize()
        {
            // The palette is created hidden with a minimum size of 440 by 300 and only becomes
            // visible through ShowOrCreate.
            _paletteSet = new PaletteSet("EvroTec Safety", new Guid("F2A1B3C4-D5E6-7890-ABCD-EF1234567890"))
            {
                Style = PaletteSetStyles.ShowCloseButton | PaletteSetStyles.ShowPropertiesMenu,
                MinimumSize = new System.Drawing.Size(440, 300)
            };
            _paletteSet.Visible = false;

            // Binding eventi
            _control = new SafetyControl();
            // Event arguments are ignored: export runs with its default parameter and regeneration
            // with the active document.
            _control.RegenRequested += (_, _) => ExecuteRegen();
            _control.ExportRequested += (_, _) => ExecuteExport();
            _control.VerbaleRequested += (_, _) => ExecuteVerbale();

            _paletteSet.Add("Safety", _control);

            // These subscriptions happen once, because Initialize runs only when the first
            // instance is created.
            Application.DocumentManager.DocumentActivated += OnDocumentActivated;
            Application.DocumentManager.DocumentDestroyed += OnDocumentDestroyed;
        }

        /// <summary>Rigenerazione checklist dalla geometria BIM attuale.</summary>
        public void ExecuteRegen(Document? doc = null)
        {
            // The early return comes before the try, so a nested call leaves the running call's
            // flag untouched.
            if (_isRegenerating) return; // guard ricorsione
            _isRegenerating = true;
            try
            {
                // With no argument the active document is used; the early returns below still pass
                // through finally and reset the flag.
                doc ??= Application.DocumentManager.MdiActiveDocument;
                if (doc == null) return;
                if (_control == null) return;

                var ed = doc.Editor;
                ed.WriteMessage("\n[SAFETY] Rigenerazione in corso...");

                // Pulisci i dati prima di rileggere
                _control.ClearData();

                var extractor = new BimSafetyExtractor();
                var result = extractor.ExtractAll(doc.Database);

                // The control was cleared just above, so zero results leave the palette empty and
                // HasData false, and BIM_SAFETY_SHOW will try again next time.
                if (result.Results.Count == 0)
                {
                    ed.WriteMessage("\n[SAFETY] Nessuna entità EvroTec trovata.");
                    return;
                }

                // The drawing name without its folder or extension is passed to the builder
                // together with the results.
                var fileName = System.IO.Path.GetFileNameWithoutExtension(doc.Database.Filename);

                var builder = new ChecklistBuilder();
                var checklist = builder.Build(result.Results, fileName);

                _control.Bind(checklist, doc.Database);
                ed.WriteMessage($"\n[SAFETY] {checklist.TotalItems} voci in {checklist.Sections.Count} fasi. " +
                    $"Severità: {checklist.OverallSeverity}.");

                foreach (var w in result.Warnings)
                    ed.WriteMessage($"\n  ⚠ {w}");
            }
            catch (System.Exception ex)
            {
                // Errors are written to the active document's editor, which may not be the doc
                // that was passed in.
                Application.DocumentManager.MdiActiveDocument?.Editor
                    .WriteMessage($"\n[SAFETY] Errore REGEN: {ex.Message}");
            }
            finally
            {
                _isRegenerating = false;
            }
        }

        /// <summary>
        /// Writes both an HTML and an RTF checklist next to the drawing from the control's filtered
        /// checklist, then launches only the HTML file.
        /// </summary>
        private void ExecuteExport(ExportFormat format = ExportFormat.Rtf)
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var ed = doc.Editor;

            var checklist = _control!.GetFilteredDocument(); // rispetta filtro inclusione
            if (checklist == null)
            {
                ed.WriteMessage("\n[SAFETY] Nessuna voce selezionata.");
                return;
            }

            // Falls back to the user's Documents folder when the drawing path yields no directory.
            var outputPath = System.IO.Path.GetDirectoryName(doc.Database.Filename)
                ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var fileName = System.IO.Path.GetFileNameWithoutExtension(doc.Database.Filename);

            var htmlPath = new HtmlChecklistExporter().Export(checklist, outputPath, fileName);
            var rtfPath = new RtfChecklistExporter().Export(checklist, outputPath, fileName);

            ed.WriteMessage($"\n[SAFETY] HTML: {htmlPath}");
            ed.WriteMessage($"\n[SAFETY] RTF:  {rtfPath}");

            // Apri i file generati (l'RTF non viene aperto)
            OpenFile(htmlPath);
            OpenFile(rtfPath);
        }

        /// <summary>
        /// Follows the same flow as ExecuteExport, but the report exporters also receive the
        /// control's current state, which is read after the filtered checklist.
        /// </summary>
        private void ExecuteVerbale()
        {
            var doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var ed = doc.Editor;

            var checklist = _control!.GetFilteredDocument();
            if (checklist == null)
            {
                ed.WriteMessage("\n[SAFETY] Nessuna voce selezionata.");
                return;
            }

            var outputPath = System.IO.Path.GetDirectoryName(doc.Database.Filename)
                ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            var fileName = System.IO.Path.GetFileNameWithoutExtension(doc.Database.Filename);
            var state = _control.GetCurrentState();

            var htmlPath = new VerbaleHtmlExporter().Export(
                checklist, state, outputPath, fileName);
            var rtfPath = new VerbaleRtfExporter().Export(
                checklist, state, outputPath, fileName);

            ed.WriteMessage($"\n[SAFETY] Verbale HTML: {htmlPath}");
            ed.WriteMessage($"\n[SAFETY] Verbale RTF:  {rtfPath}");

            OpenFile(htmlPath);
            OpenFile(rtfPath);
        }

        private static void OpenFile(string path)
        {
            // The extension match is exact and case-sensitive, so paths ending in .rtf are never
            // launched.
            if (System.IO.Path.GetExtension(path).Equals(".rtf")) return;
            try
            {
                // UseShellExecute opens the path with its associated program; any failure is
                // swallowed, so the files stay written and no error is shown.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path)
                {
                    UseShellExecute = true
                });
            }
            catch { /* Fallback silenzioso */ }
        }

        private void OnDocumentActivated(object? sender, DocumentCollectionEventArgs e)
        {
            // Al cambio documento i dati della palette non sono più validi: vengono puliti
            if (e.Document == null) return;
            // Any activation that has a document clears the palette, including switching back to
            // the document the data came from.
            _control!.ClearData();
        }

        private void OnDocumentDestroyed(object? sender, DocumentDestroyedEventArgs e)
        {
            // This runs for every closed document, not only the one whose data is shown.
            _control!.ClearData();
        }
    }

    /// <summary>Comandi Safety integrati nella architettura BIM palette.</summary>
    public sealed class SafetyPanelCommands
    {
        [CommandMethod("BIM_SAFETY_SHOW")]
        public void BimSafetyShow()
        {
            // Creates the palette if needed and makes it visible; Instance is non-null after this
            // call.
            SafetyPaletteSet.ShowOrCreate();

            // Rigenera solo se non ci sono dati
            var s = SafetyPaletteSet.Instance;
            // Reopening keeps the existing checklist; extraction runs only when the control is
            // empty.
            if (s != null && !s.HasData)
                s.ExecuteRegen();
        }

        [CommandMethod("BIM_SAFETY_REGEN")]
        public void BimSafetyRegen()
        {
            SafetyPaletteSet.ShowOrCreate();
            // Unlike BIM_SAFETY_SHOW, this always regenerates, which clears the current data
            // first.
            SafetyPaletteSet.Instance?.ExecuteRegen();
        }
    }
}
