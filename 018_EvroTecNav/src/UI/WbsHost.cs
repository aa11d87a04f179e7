using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms.Integration;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;
using EvroTec.Core.BIM.Data;
using static EvroTec.Nav.UI.WbsHostView;

namespace EvroTec.Nav.UI
{
    /// <summary>
    /// Gestisce l'hosting della <see cref="PaletteSet"/> per la struttura WBS (BIM Browser):
    /// lifecycle, restore/save di visibilita' nel registro, aggiornamento dei dati
    /// al cambio documento. Indipendente da qualunque singolo comando: i comandi
    /// vi si appoggiano per mostrare/nascondere e per aggiornare il contenuto.
    /// </summary>
    public sealed class WbsHost : IDisposable
    {
        // GUID stabile: cruciale per il persistence della posizione/dock tramite PaletteSet.Save.
        // NON cambiarlo dopo il rilascio: invalidebbe le posizioni salvate dagli utenti.
        private static readonly Guid PaletteSetGuid = new Guid("B2287DC5-A93E-4BC3-93CE-B95F790E2402");
        /// <summary>
        /// The same string is used as the palette title and as the name of its single tab.
        /// </summary>
        private const string PaletteSetName = "EvroTec - WBS";

        // Chiave del registry utente per la persistenza della visibilita'.
        // Sezione propria del modulo Nav WBS; sopravvive a chiusura CAD/reboot.
        private const string RegSection = "EvroTec.Nav.Wbs";
        /// <summary>
        /// Stored as "1" or "0". A missing key or any other value reads as hidden.
        /// </summary>
        private const string KeyVisible = "PaletteVisible";

        private PaletteSet? _paletteSet;

        // ------- Stato di visibilita' persistito --------
        // Intento dell'utente: vero = utente ha richiesto/mantenuto la palette visibile.
        // Sottoponiamo questo flag al restore all'Idle successivo al primo doc-load;
        // a runtime si aggiorna a ogni Show/Hide programmatico o riconferma dell'utente
        // (X della palette / menu titolo).
        //
        // _isProgrammaticChange: distingue Show/SetVisibility da interazioni dell'utente
        // (StateChanged scatena anche sui nostri stessi set).
        private bool _userWantsItVisible;
        /// <summary>
        /// Raised only for the duration of SetVisibility, so StateChanged events fired by our own
        /// set are skipped.
        /// </summary>
        private bool _isProgrammaticChange;

        // Last-known actual visibility, sincronizzata su ogni StateChange e su ogni
        // SetVisibility. Usata da SaveStateToProfile al posto della proprieta' Visible
        // della PaletteSet.
        private bool _lastKnownVisible;

        /// <summary>
        /// Reads the live palette, not the stored intent. It is false while the palette has not
        /// been created.
        /// </summary>
        public bool IsVisible => ((Window?)_paletteSet)?.Visible ?? false;

        /// <summary>
        /// View hosted: usata dai comandi per agire sul contenuto della palette.
        /// </summary>
        public WbsView? GetView() => _view;

        // ===================== PaletteSet =====================

        private static bool HasActiveDocument =>
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null;

        /// <summary>
        /// Lazy creation. Once the palette exists, further calls do nothing.
        /// </summary>
        private void EnsurePaletteCreated()
        {
            if (_paletteSet != null) return;

            try
            {
                _paletteSet = new PaletteSet(PaletteSetName, PaletteSetGuid)
                {
                    Style = PaletteSetStyles.ShowCloseButton
                          | PaletteSetStyles.ShowPropertiesMenu
                          | PaletteSetStyles.Snappable,
                    MinimumSize = new Size(320, 480),
                    DockEnabled = DockSides.Left | DockSides.Right,
                    Dock = DockSides.Right
                };
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                // Se la creazione fallisce la palette resta assente: i chiamanti
                // controllano _paletteSet prima di usarla.
                _paletteSet = null;
                return;
            }

            // The view and its handlers are wired only after the palette was created. If creation
            // fails, _view stays null and RefreshModelData returns early.
            _view = new WbsView();
            _view.RefreshRequested += RefreshModelData;
            _view.AssignRequested += OnAssignRequested;
            _view.HighlightRequested += OnHighlightRequested;
            _view.ElaboraRequested += OnElaboraRequested;

            ElementHost host = new ElementHost { Dock = System.Windows.Forms.DockStyle.Fill, Child = _view };
            _paletteSet.Add(PaletteSetName, host);

            // Subscribed after the content is added, so the handler only ever sees a fully built
            // palette.
            _paletteSet.StateChanged += OnPaletteStateChanged;
        }

        /// <summary>
        /// Restore one-shot dell'ultima visibilita' salvata, invocato all'Idle dopo il
        /// primo documento disponibile. Se la visibilita' era attiva (ultimo stato
        /// salvato e' 1), ri-mostra la palette con i dati refreshati dal modello;
        /// altrimenti resta nascosta.
        /// </summary>
        public void RestoreStateFromProfile()
        {
            var prof = Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.OpenCurrentProfile();
            try
            {
                bool visible = false;
                if (prof.ContainsSubsection(RegSection))
                {
                    var sub = prof.OpenSubsection(RegSection);
                    // The default "0" makes a first run with no saved section start hidden.
                    visible = Convert.ToString(
                        sub.ReadProperty(KeyVisible, "0")) == "1";
                    sub.Close();
                }
                // The intent is recorded even with no active document, so a later
                // OnDocumentActivated can show the palette.
                _userWantsItVisible = visible;
                if (visible && HasActiveDocument)
                {
                    EnsurePaletteCreated();
                    SetVisibility(true);
                    RefreshModelData();
                }
            }
            finally { prof.Close(); }
        }

        /// <summary>
        /// Salva lo stato di visibilita' corrente nel registro, creando la sezione
        /// se manca. Idempotente.
        /// </summary>
        private void SaveStateToProfile()
        {
            var prof = Autodesk.AutoCAD.ApplicationServices.Core.Application.UserConfigurationManager.OpenCurrentProfile();
            try
            {
                // The section is created on the first save and reused afterwards.
                var sub = prof.ContainsSubsection(RegSection)
                    ? prof.OpenSubsection(RegSection)
                    : prof.CreateSubsection(RegSection);
                // Usa _lastKnownVisible (sincronizzato sui StateChange), NON la proprieta'
                // 'Visible' della PaletteSet.
                sub.WriteProperty(KeyVisible, _lastKnownVisible ? "1" : "0");
                sub.Close();
            }
            finally { prof.Close(); }
        }

        public void Show()
        {
            EnsurePaletteCreated();
            _userWantsItVisible = true;
            if (_paletteSet != null && HasActiveDocument)
            {
                SetVisibility(true);
                SaveStateToProfile();
                RefreshModelData();
            }
        }

        public void Hide()
        {
            _userWantsItVisible = false;
            SetVisibility(false);
            SaveStateToProfile();
        }

        public void Toggle()
        {
            // A palette that was never created counts as hidden, so Toggle shows it.
            if (_paletteSet == null || !_paletteSet.Visible) Show();
            else Hide();
        }

        /// <summary>
        /// Tutti i documenti sono stati chiusi: nasconde la palette se visibile.
        /// L'intento dell'utente _userWantsItVisible non viene toccato, cosi' la
        /// palette ricompare alla prossima attivazione di un documento.
        /// </summary>
        public void OnZeroDocState()
        {
            if (_paletteSet != null && _paletteSet.Visible)
            {
                SetVisibility(false);
            }
        }

        /// <summary>
        /// L'utente ha aperto/ha cambiato documento: se la palette era voluta visibile,
        /// la ri-mostra e aggiorna i dati dal documento attivo.
        /// </summary>
        public void OnDocumentActivated()
        {
            if (!_userWantsItVisible) return; // intento utente = off, no-op
            if (!HasActiveDocument) return;   // guardia: nessun doc, niente Visible=true
            EnsurePaletteCreated();           // crea la palette se non esiste ancora
            // Only a hidden palette is shown, but the data is refreshed in either case.
            if (_paletteSet != null && !_paletteSet.Visible) SetVisibility(true);
            RefreshModelData();
        }

        // ===================== Dati live dal `Database` =====================

        /// <summary>
        /// Ricostruisce i dati grezzi (livelli + elementi) del documento attivo e li
        /// consegna a <see cref="WbsView.LoadFromModel"/>. Il binding piano -> elementi
        /// avviene nella View. Idempotente: chiamabile in ogni momento (cambio doc,
        /// refresh manuale, restart).
        /// </summary>
        public void RefreshModelData()
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null || _view == null) return;
            // The lock is taken because this can run from palette events outside a command. It is
            // held across both the reads and the view update.
            using (doc.LockDocument())
            {
                var db = doc.Database;
                IReadOnlyList<LevelInfo> levels;
                IReadOnlyDictionary<string, IReadOnlyList<ElementSummary>> byLevel;
                Dictionary<string, string> lengths, areas;
                var statusByDisc = new Dictionary<string, IReadOnlyDictionary<string, PropertyAssignmentResult>>();
                // The transaction is only read from and is never committed, so disposing it
                // discards nothing.
                using (var tr = db.TransactionManager.StartTransaction())
                {
                    levels = BimStructureNavigator.GetAllLevels(db);
                    byLevel = BimStructureNavigator.GetElementsGroupedByLevel(tr, db);
                    // A single flattened list feeds the length, area and status queries, so each
                    // element is looked up once per query.
                    var elements = byLevel.Values.SelectMany(l => l).ToList();
                    lengths = ComputeLengths(tr, elements);
                    areas = ComputeAreas(tr, elements);
                    // Pre-calcola UNA batch query per OGNI disciplina registrata in
                    // DisciplinaRegistry.Disponibili, indicizzata per nome disciplina.
                    foreach (var d in DisciplinaRegistry.Disponibili)
                        statusByDisc[d.Nome] = BimStructureNavigator.GetPropertyAssignmentStatusBatch(tr, elements, d.PropertyKey);
                }
                // Livelli, elementi per livello, geometria e stati di assegnazione
                // vengono passati tutti nello stesso giro di LoadFromModel.
                _view.LoadFromModel(levels, byLevel, lengths, areas, statusByDisc);
            }
        }

        // ===================== Calcoli geometrici =====================

        private static Dictionary<string, string> ComputeLengths(Transaction tr, IEnumerable<ElementSummary> elements)
        {
            // Keyed by handle, case-insensitive; a repeated handle overwrites the earlier entry.
            // Per-element try/catch writes "(errore)" so that one bad object does not abort the
            // whole map.
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var e in elements)
            {
                try
                {
                    var c = tr.GetObject(e.Id, OpenMode.ForRead) as Curve;
                    // The distance at EndParam is the full curve length. For example, a line from
                    // (0,0) to (3,4) gives "5.00". Non-curves get "(n/d)".
                    if (c != null) { double d = c.GetDistanceAtParameter(c.EndParam); map[e.Handle] = d.ToString("F2"); }
                    else map[e.Handle] = "(n/d)";
                }
                catch { map[e.Handle] = "(errore)"; }
            }
            return map;
        }

        private static Dictionary<string, string> ComputeAreas(Transaction tr, IEnumerable<ElementSummary> elements)
        {
            var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var e in elements)
            {
                try
                {
                    var obj = tr.GetObject(e.Id, OpenMode.ForRead);
                    // Only closed polylines and regions have an area here. An open polyline gets
                    // "(n/d)".
                    if (obj is Polyline pl && pl.Closed) map[e.Handle] = pl.Area.ToString("F2");
                    else if (obj is Autodesk.AutoCAD.DatabaseServices.Region r) map[e.Handle] = r.Area.ToString("F2");
                    else map[e.Handle] = "(n/d)";
                }
                catch { map[e.Handle] = "(errore)"; }
            }
            return map;
        }

        // ===================== Action handler (da WbsView) =====================

        private void OnAssignRequested(string famiglia, IReadOnlyList<ElementSummary> elementi)
        {
            // An empty selection returns here, before elementi[0] is read.
            if (elementi.Count == 0) return;
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            // Tipo dal primo elemento: usato come riferimento per tutti gli elementi.
            var elementType = elementi[0].ElementType;
            // All ids are assigned with the type of the first element, even when the selection
            // mixes types.
            var ids = elementi.Select(e => e.Id).ToList();
            // The tree is reloaded only when AssignBatch reports success.
            if (EvroTec.AcustiQ.Commands.AcustiQCommands.AssignBatch(doc, ids, elementType))
                RefreshModelData();  // Aggiorna il WBS dopo l'assegnazione
        }

        // Lanciatore di elaborazione per disciplina: mappa nome disciplina -> azione.
        // Acustica e' la prima; nuova disciplina = nuova voce in questa mappa.
        private static readonly IReadOnlyDictionary<string, Action> ElaboraPerDisciplina = new Dictionary<string, Action>
        {
            ["Acustica"] = () => EvroTec.AcustiQ.Commands.AcustiQCommands.CmdAcustiQRun(),
        };

        private void OnElaboraRequested(string disciplina)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            // A null or unregistered discipline falls through to the message, with null shown as
            // "(nessuna)".
            if (disciplina is not null && ElaboraPerDisciplina.TryGetValue(disciplina, out var elaborazione))
            {
                elaborazione();
            }
            else
            {
                doc.Editor.WriteMessage($"\n[WBS] Nessuna elaborazione configurata per la disciplina '{disciplina ?? "(nessuna)"}'.");
            }
        }

        private void OnHighlightRequested(ElementSummary elemento)
        {
            // Evidenziazione + pan/zoom al BoundingBox dell'elemento:
            //   1) SetImpliedSelection evidenzia l'elemento immediatamente.
            //   2) GetCurrentView + trasformazione world -> view: calcola il bounds
            //      nelle coordinate della vista corrente.
            //   3) SetCurrentView: imposta Width/Height/CenterPoint nelle view coords.
            //   4) Regen ricalcola il rendering.
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;
            var ed = doc.Editor;
            var db = doc.Database;
            try
            {
                // The selection is set before the zoom, so it remains even if the zoom below
                // fails.
                ed.SetImpliedSelection(new[] { elemento.Id });
                using (doc.LockDocument())
                {
                    using (var tr = db.TransactionManager.StartTransaction())
                    {
                        // Non-entity objects get no zoom; the transaction is still committed.
                        if (tr.GetObject(elemento.Id, OpenMode.ForRead) is Entity ent)
                        {
                            try
                            {
                                var ext = ent.GeometricExtents;
                                // Each side is padded by 10% of the extent, with at least 1 unit.
                                // For example, a 50-unit width gives rx 5 and a 60-unit view; a
                                // 2-unit width gives rx 1 and a 4-unit view.
                                double rx = Math.Max((ext.MaxPoint.X - ext.MinPoint.X) * 0.1, 1.0);
                                double ry = Math.Max((ext.MaxPoint.Y - ext.MinPoint.Y) * 0.1, 1.0);
                                var paddedMin = new Autodesk.AutoCAD.Geometry.Point3d(
                                    ext.MinPoint.X - rx, ext.MinPoint.Y - ry, ext.MinPoint.Z);
                                var paddedMax = new Autodesk.AutoCAD.Geometry.Point3d(
                                    ext.MaxPoint.X + rx, ext.MaxPoint.Y + ry, ext.MaxPoint.Z);
                                var paddedExtents = new Extents3d(paddedMin, paddedMax);

                                var view = ed.GetCurrentView();
                                Autodesk.AutoCAD.Geometry.Matrix3d worldToView;
                                try
                                {
                                    // This maps world coordinates into the current view's plane:
                                    // project along the view direction, move the target to the
                                    // origin, and apply the twist. Width, Height and CenterPoint
                                    // must be in these coordinates.
                                    worldToView = Autodesk.AutoCAD.Geometry.Matrix3d.WorldToPlane(view.ViewDirection)
                                        * Autodesk.AutoCAD.Geometry.Matrix3d.Displacement(Autodesk.AutoCAD.Geometry.Point3d.Origin - view.Target)
                                        * Autodesk.AutoCAD.Geometry.Matrix3d.Rotation(view.ViewTwist, view.ViewDirection, view.Target);
                                    paddedExtents.TransformBy(worldToView);
                                    view.Width = paddedExtents.MaxPoint.X - paddedExtents.MinPoint.X;
                                    view.Height = paddedExtents.MaxPoint.Y - paddedExtents.MinPoint.Y;
                                    // CenterPoint nelle view coords = midpoint post-transform.
                                    view.CenterPoint = new Autodesk.AutoCAD.Geometry.Point2d(
                                        (paddedExtents.MaxPoint.X + paddedExtents.MinPoint.X) / 2.0,
                                        (paddedExtents.MaxPoint.Y + paddedExtents.MinPoint.Y) / 2.0);
                                    ed.SetCurrentView(view);
                                    ed.Regen();
                                }
                                finally
                                {
                                    // The view record is released even when setting the view
                                    // throws.
                                    view?.Dispose();
                                }
                            }
                            catch { /* extents/transform fail: selection resta */ }
                        }
                        tr.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                doc.Editor.WriteMessage($"\n[WBS] Impossibile evidenziare l'elemento {elemento.Handle}: {ex.Message}");
            }
        }

        // ===================== Stato (manual palette open/close) =====================

        /// <summary>
        /// Distingue intento dell'utente (dal _isProgrammaticChange flag) dalle
        /// conseguenze interne di Show/Hide/SetVisibility. Il flag e' impostato
        /// true da SetVisibility prima del cambio di stato della palette e
        /// resettato a false nel finally, garantendo che ogni StateChange
        /// scatenato dal nostro codice sia distinguibile da un click utente.
        /// Aggiorna _userWantsItVisible e persiste lo stato del profilo durante
        /// le interazioni dell'utente.
        /// </summary>
        private void OnPaletteStateChanged(object sender, PaletteSetStateEventArgs e)
        {
            // Programmatic changes are ignored, so only user show/hide actions change the intent
            // and write the profile.
            if (_isProgrammaticChange) return;
            // Traccia l'ultimo stato noto della visibilita' e lo salva nel profilo.
            if (e.NewState == StateEventIndex.Hide) { _userWantsItVisible = false; _lastKnownVisible = false; SaveStateToProfile(); }
            else if (e.NewState == StateEventIndex.Show) { _userWantsItVisible = true; _lastKnownVisible = true; SaveStateToProfile(); }
        }

        private void SetVisibility(bool visible)
        {
            // When the palette is already in the requested state, this returns without touching
            // the palette or _lastKnownVisible.
            if (_paletteSet == null || _paletteSet.Visible == visible) return;
            _isProgrammaticChange = true;
            // The flag is reset in finally so that an exception cannot leave user events
            // suppressed.
            try { _paletteSet.Visible = visible; _lastKnownVisible = visible; }
            finally { _isProgrammaticChange = false; }
        }

        /// <summary>
        /// Only references are cleared. Event subscriptions and the palette window itself are left
        /// as they are.
        /// </summary>
        public void Dispose()
        {
            // Nessun _paletteSet.Dispose() esplicito: si azzerano i riferimenti
            // locali e si lascia al GC il wrapper managed della PaletteSet.
            _paletteSet = null;
            _view = null;
        }
    }

    /// <summary>The WPF view of the WBS palette, held apart from WbsHost: a class with a field of a WPF type can't be
    /// loaded where WPF is missing (Mono), and the host must load before its palette is made.</summary>
    internal static class WbsHostView
    {
        internal static WbsView? _view;
    }
}
