// ============================================================
//  WallMakeCommand.cs — Sistema Muri BIM EvroTec (2026)
//
//  Comando: WALL_MAKE
//
//  Risposta a Feedback Consulente: Punti 1, 2
//
//  Questo comando crea un muro BIM definendo SOLO:
//    - StyleName    : stile compositivo (tipologia strutturale)
//    - WallHeight   : altezza dal piano di livello al top del muro
//    - BaseHeight   : elevazione della base del muro (default 0)
//    - Justification: allineamento della working line rispetto
//                     alla spessore composto del muro
//
//  L'UTENTE PUÒ VARIARE LIBERAMENTE:
//    - StartPoint/EndPoint (geometria)
//    - WallHeight          (altezza del muro)
//    - BaseHeight          (elevazione della base)
//    - Justification       (offset di allineamento)
//
//  L'UTENTE NON PUÒ VARIARE (vincolato dallo stile):
//    - ThicknessBottom     (spessore alla base)
//    - ThicknessTop        (spessore in sommità)
//
//  Gerarchia: Stile > Stato > Geometria
//  La geometria NON sovrascrive mai lo stile o lo stato.
// ============================================================

using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Logic;
using EvroTec.Core.BIM.Model;
using EvroTec.Core.Graphics;
using EvroTec.Core.Styles;
using Autodesk.AutoCAD.Runtime;

namespace EvroTec.Core.Commands
{
    // ══════════════════════════════════════════════════════════
    //  1. WallMakeParams — Parametri di creazione muro
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Parametri per la creazione di un muro BIM.
    /// I valori di default sono presi dallo stile corrente
    /// (WallCurrentStyle) per semplificare l'uso interattivo.
    ///
    /// Struttura come da Feedback Consulente Punto 1:
    /// { StartPoint, EndPoint, StyleName, WallHeight, BaseHeight, Justification }
    /// </summary>
    public sealed record WallMakeParams
    {
        /// <summary>Punto iniziale del muro (asse, piano corrente).</summary>
        public Point3d StartPoint { get; init; }

        /// <summary>Punto finale del muro (asse, piano corrente).</summary>
        public Point3d EndPoint { get; init; }

        /// <summary>Nome dello stile da applicare al muro.</summary>
        public string StyleName { get; init; }

        /// <summary>
        /// Altezza del muro in metri, misurata dalla base
        /// al top del muro (BaseHeight → BaseHeight + WallHeight).
        /// </summary>
        public double WallHeight { get; init; }

        /// <summary>
        /// Elevazione della base del muro sul piano di livello in metri.
        /// 0.0 = appoggio sul piano di livello.
        /// </summary>
        public double BaseHeight { get; init; }

        /// <summary>
        /// Offset di giustificazione — valore normalizzato [0,1]:
        ///   0.0 = DX (lato destro = linea di lavoro)
        ///   0.5 = Centro (linea di lavoro al centro del muro)
        ///   1.0 = SX (lato sinistro = linea di lavoro)
        /// </summary>
        public double JustificationOffset { get; init; }

        /// <summary>
        /// Se true, inverte il senso della normale della parete.
        /// </summary>
        public bool FlipNormal { get; init; }

        /// <summary>
        /// Nome del livello (piano di riferimento) a cui appartiene
        /// il muro.
        /// </summary>
        public string LevelName { get; init; }

        /// <summary>
        /// Crea parametri di default usando i valori correnti
        /// di WallCurrentStyle (aggiornato da WALL_SET_STYLE).
        /// </summary>
        public WallMakeParams()
        {
            // The defaults are copied from WallCurrentStyle at construction time. A later
            // WALL_SET_STYLE does not change a params object that already exists. StartPoint and
            // EndPoint default to the origin, so a caller that leaves them unset gets a
            // zero-length wall, which ExecuteWallMake rejects.
            StyleName = WallCurrentStyle.StyleName;
            WallHeight = WallCurrentStyle.WallHeight;
            JustificationOffset = WallCurrentStyle.JustificationOffset;
            LevelName = "Livello 0";  // default
        }
    }

    // ══════════════════════════════════════════════════════════
    //  2. WallMakeCommand — Comando WALL_MAKE
    //
    //  Risposta a Feedback Consulente Punto 1:
    //  creazione del muro scrivendo i parametri (stile, altezza,
    //  base, giustificazione, punto iniziale e finale).
    //
    //  Il comando può essere invocato:
    //    a) Da codice con ExecuteWallMake() (batch/script)
    //    b) Da command line con WALL_MAKE (disegno interattivo)
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Comando WALL_MAKE — crea un muro BIM con parametri espliciti.
    /// </summary>
    public class WallMakeCommand
    {
        // ── Costanti ─────────────────────────────────────────────────────────

        /// <summary>Lunghezza minima accettata (1 mm) per la linea del muro.</summary>
        private const double MinWallLength = 0.001;

        // ══════════════════════════════════════════════════════
        //  2a. WALL_MAKE — Comando AutoCAD interattivo
        //  Avvia il disegno interattivo con lo stile corrente.
        // ══════════════════════════════════════════════════════

        /// <summary>
        /// Comando WALL_MAKE — versione interattiva.
        /// Avvia il disegno del muro con i parametri dello stile corrente.
        /// </summary>
        [CommandMethod("WALL_MAKE")]
        public void WallMake()
        {
            // With no active document the command does nothing. The interactive path hands off to
            // WallCommands.ExecuteWallDraw with WallAddParams, not to ExecuteWallMake.
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // Usa WALL_DRAW interattivo — disegno libero punto per punto
            WallCommands.ExecuteWallDraw(doc, WallAddParams.FromCurrentStyle());
        }

        // ══════════════════════════════════════════════════════
        //  2b. ExecuteWallMake — API programmatica
        //  Crea il muro da WallMakeParams senza prompt.
        //  Usabile da CLI, lisp, o da altro codice del plugin.
        // ══════════════════════════════════════════════════════

        /// <summary>
        /// Esegue la creazione del muro BIM da parametri espliciti (WallMakeParams).
        /// Metodo statico — chiamabile anche fuori da un comando CommandMethod.
        ///
        /// <para><b>Attenzione</b>: lo stile referenziato in <c>p.StyleName</c> deve
        /// esistere in <c>EvroTec.Core.Styles.StyleManager</c>. Se lo stile non viene
        /// trovato il metodo stampa un errore nella command line di AutoCAD e ritorna;
        /// non viene creato nessun oggetto <c>Line</c> né viene valorizzato l'XData.</para>
        ///
        /// <para>Chiamare <c>WALL_SET_STYLE</c> una volta per impostare lo stile
        /// corrente utilizzato dal comando interattivo; passare un
        /// <see cref="WallMakeParams"/> con <c>StyleName</c> esplicito per il percorso
        /// programmatico.</para>
        /// </summary>
        /// <param name="doc">Documento attivo (non null).</param>
        /// <param name="p">Parametri di creazione del muro.</param>
        /// <exception cref="ArgumentNullException">Se <paramref name="doc"/> o <paramref name="p"/> è null.</exception>
        public static void ExecuteWallMake(Document doc, WallMakeParams p)
        {
            // Programmatic entry point with no prompts. Callers may not pass a null document or
            // null parameters; every other validation failure prints to the command line and
            // returns without creating anything.
            if (doc == null) throw new ArgumentNullException(nameof(doc));
            if (p == null) throw new ArgumentNullException(nameof(p));

            Database db = doc.Database;
            Editor ed = doc.Editor;

            // ── Validazione stile ───────────────────────────────────────
            WallStyle style = StyleManager.Get(p.StyleName);
            // The style is checked before any document lock or transaction is opened, so an
            // unknown style name leaves the drawing untouched.
            if (style == null)
            {
                ed.WriteMessage(
                    $"\n[WALL_MAKE] ERRORE: stile \"{p.StyleName}\" non trovato. " +
                    $"Usa WALL_SET_STYLE o verifica gli stili caricati.");
                return;
            }

            // ── Validazione geometria ───────────────────────────────────
            Point3d startPt = new Point3d(p.StartPoint.X, p.StartPoint.Y, 0);
            // Both endpoints are flattened to Z = 0 before the length check. Elevation is carried
            // only by BaseHeight, so the wall line always lies in the XY plane whatever Z the
            // caller passed.
            Point3d endPt = new Point3d(p.EndPoint.X, p.EndPoint.Y, 0);

            // The length is measured in plan after flattening. For example, (0,0,0) to (0,0,5)
            // gives 0 and is rejected even though the 3D points differ.
            double length = startPt.DistanceTo(endPt);
            // Lines shorter than MinWallLength (0.001) are refused. This blocks zero-length and
            // near-coincident clicks from becoming walls.
            if (length < MinWallLength)
            {
                ed.WriteMessage(
                    $"\n[WALL_MAKE] ERRORE: lunghezza muro ({length:F4}) " +
                    $"inferiore a {MinWallLength}. Muro non creato.");
                return;
            }

            // Zero and negative heights are rejected. BaseHeight and JustificationOffset are not
            // range-checked here and are stored exactly as passed.
            if (p.WallHeight <= 0)
            {
                ed.WriteMessage(
                    $"\n[WALL_MAKE] ERRORE: altezza non valida ({p.WallHeight:F2}). " +
                    $"Deve essere > 0.");
                return;
            }

            // ── Creazione muro BIM ──────────────────────────────────────
            ObjectId wallId;
            string justLabel;

            try
            {
                // The lock covers the style and level loads, the transaction and the topology
                // pass, because all of them write to the database.
                using (doc.LockDocument())
                {
                    // Styles and levels are loaded before the transaction starts, so the wall
                    // saved below refers to a style table that is already in the drawing.
                    StyleManager.EnsureLoadedAndSave(db);
                    LevelManager.EnsureLoaded(db);

                    using (Transaction tr = db.TransactionManager.StartTransaction())
                    {
                        BlockTableRecord ms = (BlockTableRecord)tr.GetObject(
                            SymbolUtilityServices.GetBlockModelSpaceId(db),
                            OpenMode.ForWrite);

                        // The entity itself is only a plain Line along the working line.
                        // Thickness, height and alignment live in the XData written by
                        // WallRepository.Save.
                        Line wallLine = new Line(startPt, endPt);
                        // AppendEntity assigns the ObjectId that the XData is then attached to, so
                        // it must come before WallRepository.Save.
                        wallId = ms.AppendEntity(wallLine);
                        tr.AddNewlyCreatedDBObject(wallLine, true);

                        // Struttura dati BIM
                        var bimModel = new WallModel
                        {
                            Params = new WallParameters
                            {
                                BaseHeight = p.BaseHeight,
                                WallHeight = p.WallHeight,
                                JustificationOffset = p.JustificationOffset,
                                FlipNormal = p.FlipNormal,
                                LevelName = p.LevelName
                            },
                            Style = new WallStyleRef { StyleName = p.StyleName },
                            Topology = new WallTopology
                            {
                                AllowJoinStart = false,
                                AllowJoinEnd = false
                            },
                            State = new WallState
                            {
                                IsDirty = false,
                                IsArbitrary = false
                            }
                        };

                        // Serializza XData incluso LevelName e StyleName
                        WallRepository.Save(tr, wallId, bimModel);

                        // Nothing reaches the database until Commit. If Save throws, the
                        // transaction is disposed without commit and the Line is discarded
                        // together with its XData.
                        tr.Commit();
                    }

                    // ── Aggiornamento grafica e topologia ──────────────────
                    BimOverruleContext.EnterIdle();
                    // The cache is cleared only after the commit, so the overrule redraws from the
                    // newly saved XData rather than from stale values.
                    BimOverrule.ClearCache();
                    // Topology runs after the commit and still under the lock, so it sees the new
                    // wall. The wall itself is saved with joins disabled at both ends.
                    TopologyOrchestrator.Run(db);
                }
            }
            catch (global::System.Exception ex)
            {
                // Any exception from the loads, the transaction or the topology pass is reported
                // on the command line and is not rethrown; ed.Regen and the success message are
                // skipped.
                ed.WriteMessage(
                    $"\n[WALL_MAKE] ERRORE durante la creazione: {ex.Message}");
                return;
            }

            // The regen is done outside the document lock, and only after a successful creation.
            ed.Regen();

            // ── Messaggio di esito ─────────────────────────────────────
            justLabel = p.JustificationOffset < 0.25 ? "DX"
                      : p.JustificationOffset > 0.75 ? "SX"
                      : "Centro";

            ed.WriteMessage(
                $"\n  ✓ WALL_MAKE: muro creato [{wallId.Handle}]" +
                $"\n    Stile: {p.StyleName} (sp={style.Thickness:F2}m)" +
                $"  H={p.WallHeight:F2}m  Base={p.BaseHeight:F2}m" +
                $"\n    Giust={justLabel} ({p.JustificationOffset:F2})" +
                $"  Flip={p.FlipNormal}  Lunghezza={length:F3}m" +
                $"\n    Livello: \"{p.LevelName}\"");
        }
    }

    // ══════════════════════════════════════════════════════════
    //  4. WallCurrentStyle — Stato corrente del sistema
    //
    //  Memorizza lo stile attivo, l'altezza e il justification
    //  correnti per i prossimi WALL_MAKE.
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Stato corrente del sistema muri: stile, altezza, justification.
    /// Usato come default per WallMakeParams.
    /// </summary>
    public static class WallCurrentStyle
    {
        /// <summary>Nome dello stile muro corrente.</summary>
        public static string StyleName { get; set; } = "CLS_30";

        /// <summary>Altezza muro corrente in metri.</summary>
        public static double WallHeight { get; set; } = 2.70;

        /// <summary>Justification corrente (0.0=DX, 0.5=Centro, 1.0=SX).</summary>
        public static double JustificationOffset { get; set; } = 0.0;

        /// <summary>
        /// Restituisce una stringa formattata con lo stato corrente.
        /// Usato per display nella command line.
        /// </summary>
        public static string Summary()
        {
            // If the current style name is not among the loaded styles, the summary shows a
            // thickness of 0 instead of throwing.
            double spessore = StyleManager.Get(StyleName)?.Thickness ?? 0;
            return $"{StyleName} (sp={spessore:F2}m, H={WallHeight:F2}m, J={JustificationOffset:F1})";
        }
    }

    // ══════════════════════════════════════════════════════════
    //  5. WALL_SET_STYLE — Selezione stile + parametri
    //
    //  Comando interattivo per impostare lo stile corrente
    //  e l'altezza muro per i prossimi WALL_MAKE senza
    //  richiamare il prompt di selezione.
    //
    //  Uso tipico:
    //    WALL_SET_STYLE  → seleziona "CLS_20", H=2.70
    //    WALL_MAKE       → crea muro con questi parametri
    //    WALL_MAKE       → secondo muro con stessi parametri
    //    WALL_SET_STYLE  → cambia stile
    //    WALL_MAKE       → muro con nuovo stile
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Comando WALL_SET_STYLE — imposta stile e altezza
    /// correnti del sistema muri BIM.
    /// </summary>
    public class WallSetStyleCommand
    {
        [CommandMethod("WALL_SET_STYLE")]
        public void WallSetStyle()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            Editor ed = doc.Editor;

            // Modifica stili per riscrivere la tabella → serve write-access
            using (doc.LockDocument())
            {
                // Styles are loaded under the lock before GetStyleNames, so the list shown
                // reflects the current drawing.
                StyleManager.EnsureLoadedAndSave(doc.Database);
            }

            ed.WriteMessage(
                "\n══════════════════════════════════════");
            ed.WriteMessage(
                $"\n  FAMIGLIA MURO CORRENTE: {WallCurrentStyle.Summary()}");
            ed.WriteMessage(
                "\n══════════════════════════════════════");

            // ── 1. Selezione stile ──────────────────────────────────────
            var styleNames = StyleManager.GetStyleNames();
            // If the current style is missing from the list, the default choice falls back to
            // entry 1. With an empty list, UpperLimit becomes 0, below LowerLimit 1.
            int currentIdx = styleNames.IndexOf(WallCurrentStyle.StyleName);
            if (currentIdx < 0) currentIdx = 0;

            ed.WriteMessage("\n\nStili disponibili:");
            for (int i = 0; i < styleNames.Count; i++)
            {
                // This dereferences s without a null check, so it assumes every name returned by
                // GetStyleNames resolves through Get.
                var s = StyleManager.Get(styleNames[i]);
                string marker = styleNames[i] == WallCurrentStyle.StyleName
                    ? " ← corrente"
                    : "";
                ed.WriteMessage(
                    $"\n  [{i + 1}] {styleNames[i]} — spessore={s.Thickness:F2}m " +
                    $" priorità={s.Priority}  colore={s.ColorIndex}{marker}");
            }

            PromptIntegerOptions pio1 = new PromptIntegerOptions(
                $"\nNumero stile [1-{styleNames.Count}] <{currentIdx + 1}>")
            {
                AllowNone = true,
                DefaultValue = currentIdx + 1,
                LowerLimit = 1,
                UpperLimit = styleNames.Count
            };
            PromptIntegerResult pir1 = ed.GetInteger(pio1);

            if (pir1.Status == PromptStatus.OK)
            {
                // The prompt is 1-based and the list is 0-based, hence the -1. LowerLimit and
                // UpperLimit keep the index inside the list.
                WallCurrentStyle.StyleName = styleNames[pir1.Value - 1];
            }
            else if (pir1.Status == PromptStatus.None)
            {
                // Mantieni lo stile corrente
            }
            else
            {
                // Any status other than OK or None, such as Esc, ends the command before the
                // height prompt, so the style is not changed.
                return; // Cancella
            }

            // ── 2. Altezza muro ─────────────────────────────────────────
            PromptDoubleOptions pdo1 = new PromptDoubleOptions(
                $"\nAltezza muro [{WallCurrentStyle.WallHeight:F2}m]")
            {
                AllowNone = true,
                AllowNegative = false,
                AllowZero = false,
                DefaultValue = WallCurrentStyle.WallHeight,
                UseDefaultValue = true
            };
            PromptDoubleResult pdr1 = ed.GetDouble(pdo1);

            if (pdr1.Status == PromptStatus.OK)
            {
                // Only an OK result updates the height. If the height prompt is cancelled, a style
                // already chosen above stays in effect.
                WallCurrentStyle.WallHeight = pdr1.Value;
            }

            // ── Riepilogo ───────────────────────────────────────────────
            ed.WriteMessage(
                $"\n\n  ✓ Famiglia muro impostata: {WallCurrentStyle.Summary()}");
            ed.WriteMessage(
                "\n    Tutti i prossimi WALL_DRAW useranno questi parametri.\n");
        }
    }

    // ══════════════════════════════════════════════════════════
    //  6. WALL_STYLE_LIST — Elenco stili
    //
    //  Scritta nella command line dello stile salvato nella
    //  NamedObjectsDictionary del DWG (persistente).
    //
    //  Uso tipico:
    //    WALL_STYLE_LIST   → mostra tutti gli stili definiti
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Comando WALL_STYLE_LIST — elenco di tutti gli stili muro
    /// definiti nel DWG corrente con tutti i loro parametri
    /// (nome, spessore, priorità, colore ACI e DXF).
    /// </summary>
    public class WallStyleListCommand
    {
        [CommandMethod("WALL_STYLE_LIST")]
        public void WallStyleList()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            var db = doc.Database;
            var ed = doc.Editor;

            // Apertura del dizionario → serve write-access sul database
            using (doc.LockDocument())
            {
                // The list is read under the lock after loading, so styles saved in the drawing
                // show up even on the first run.
                StyleManager.EnsureLoadedAndSave(db);

                var all = StyleManager.GetAll();

                ed.WriteMessage("\n");
                ed.WriteMessage(
                    "═══════════════════════════════════════════════════════\n");
                ed.WriteMessage("  STILI MURO — " +
                    global::System.IO.Path.GetFileName(db.Filename) + "\n");
                ed.WriteMessage(
                    "═══════════════════════════════════════════════════════\n");

                if (all.Count == 0)
                {
                    ed.WriteMessage("  (nessuno stile definito)\n");
                }
                else
                {
                    // Intestazione tabellare
                    ed.WriteMessage($"  {"Nome",-22} {"Spessore",10}  {"Priorità",8}  {"Color",6}  {"DXF",5}\n");
                    ed.WriteMessage($"  {"----",-22} {"--------",10}  {"--------",8}  {"-----",6}  {"---",5}\n");

                    foreach (var s in all)
                    {
                        string marker = s.StyleName == WallCurrentStyle.StyleName
                            ? " ← corrente"
                            : "";
                        // Thickness is stored in metres and shown in centimetres. For example,
                        // 0.30 is printed as 30.0 cm.
                        ed.WriteMessage(
                            $"  {s.StyleName,-22} " +
                            $"{s.Thickness * 100,8:F1} cm  " +
                            $"{s.Priority,8}  " +
                            $"{s.ColorIndex,6}  " +
                            $"{s.DxfColor,5}" +
                            $"{marker}\n");
                    }
                }

                ed.WriteMessage("═══════════════════════════════════════════════════════\n");
                ed.WriteMessage($"  Totale: {all.Count} stile/i\n\n");
            }
        }
    }

    // ══════════════════════════════════════════════════════════
    //  7. WALL_STYLE_ADD — Aggiunta nuovo stile
    //
    //  Crea un nuovo stile parametrico nello StyleManager.
    //  Lo stile viene salvato permanentemente nel DWG
    //  (NamedObjectsDictionary serializzato con il database)
    //  e resta disponibile per tutte le sessioni future.
    //
    //  Uso tipico:
    //    WALL_STYLE_ADD
    //    Nome: "CLS_30"
    //    Spessore [cm]: 30
    //    Priorità: 300
    //    Colore ACI: 7
    //    Colore DXF: 256
    //  → stile "CLS_30" aggiunto e salvato nel DWG
    // ══════════════════════════════════════════════════════════

    /// <summary>
    /// Comando WALL_STYLE_ADD — aggiunge un nuovo stile muro con
    /// nome, spessore, priorità, colore ACI e colore DXF.
    /// </summary>
    public class WallStyleAddCommand
    {
        [CommandMethod("WALL_STYLE_ADD")]
        public void WallStyleAdd()
        {
            Document doc = Application.DocumentManager.MdiActiveDocument;
            if (doc == null) return;

            // La modifica della NamedObjectsDictionary richiede write-access
            using (doc.LockDocument())
            {
                Database db = doc.Database;
                // Styles are loaded before the Exists check, so a duplicate name is detected
                // against the styles saved in the drawing.
                StyleManager.EnsureLoadedAndSave(db);
                Editor ed = doc.Editor;

                // ── 1. Nome ────────────────────────────────────────────────────
                PromptStringOptions pso1 = new PromptStringOptions(
                    "\nNome nuovo stile muro")
                {
                    AllowSpaces = false
                };
                PromptResult pr1 = ed.GetString(pso1);
                if (pr1.Status != PromptStatus.OK)
                    return;

                // The name is trimmed and upper-cased, so "cls_30" and "CLS_30" count as the same
                // style in the duplicate check.
                string name = pr1.StringResult.Trim().ToUpperInvariant();
                // This catches input that is empty after Trim, in which case the command stops
                // without adding anything.
                if (string.IsNullOrWhiteSpace(name))
                {
                    ed.WriteMessage("\nNome non valido.\n");
                    return;
                }

                // Controlla se esiste già
                if (StyleManager.Exists(name))
                {
                    ed.WriteMessage(
                        $"\nLo stile \"{name}\" esiste già. " +
                        $"Usare WALL_STYLE_EDIT per modificarlo.\n");
                    return;
                }

                // ── 2. Spessore [cm] ──────────────────────────────────────────
                PromptDoubleOptions pdo1 = new PromptDoubleOptions(
                    "\nSpessore in cm")
                {
                    AllowNegative = false,
                    AllowZero = false,
                    DefaultValue = 20.0
                };
                PromptDoubleResult pdr1 = ed.GetDouble(pdo1);
                if (pdr1.Status != PromptStatus.OK)
                    return;

                // ── 3. Priorità ───────────────────────────────────────────────
                PromptIntegerOptions pio1 = new PromptIntegerOptions(
                    "\nPriorità (valore intero, es. 200)")
                {
                    AllowNegative = false,
                    DefaultValue = 200
                };
                PromptIntegerResult pir1 = ed.GetInteger(pio1);
                if (pir1.Status != PromptStatus.OK)
                    return;

                // ── 4. ColorIndex ACI ──────────────────────────────────────
                PromptIntegerOptions pio2 = new PromptIntegerOptions(
                    "\nIndice colore ACI (0-256)")
                {
                    AllowNegative = false,
                    DefaultValue = 7
                };
                PromptIntegerResult pir2 = ed.GetInteger(pio2);
                if (pir2.Status != PromptStatus.OK)
                    return;

                // The ACI value is clamped to 0–256 because the prompt sets only a lower limit.
                // For example, 300 becomes 256.
                int aciIdx = Math.Max(0, Math.Min(256, pir2.Value));

                // ── 5. DxfColor ────────────────────────────────────────────────
                PromptIntegerOptions pio3 = new PromptIntegerOptions(
                    $"\nColore DXF [Invio = {aciIdx}]")
                {
                    AllowNegative = false,
                    DefaultValue = aciIdx
                };
                PromptIntegerResult pir3 = ed.GetInteger(pio3);
                if (pir3.Status != PromptStatus.OK)
                    return;

                // The DXF value is clamped to 0–256 before the cast, so the cast to short cannot
                // overflow.
                short dxf = (short)Math.Max(0, Math.Min(256, pir3.Value));

                // ── Crea e salva ───────────────────────────────────────────────
                try
                {
                    // Thickness is entered in centimetres and stored in metres. For example, 30
                    // becomes 0.30.
                    var newStyle = new WallStyle(
                        name,
                        pdr1.Value / 100.0,   // cm → m
                        pir1.Value,
                        aciIdx,
                        dxf);

                    StyleManager.AddStyleAndPersist(db, newStyle);

                    ed.WriteMessage(
                        $"\nStile \"{name}\" aggiunto e salvato nel DWG " +
                        $"(sp={pdr1.Value:F1} cm, prio={pir1.Value}, " +
                        $"color={aciIdx}).\n");
                }
                catch (InvalidOperationException ex)
                {
                    // Only InvalidOperationException is caught here and reported on the command
                    // line. Any other exception type passes out of the command.
                    ed.WriteMessage($"\nErrore: {ex.Message}\n");
                }
            }
        }
    }
}
