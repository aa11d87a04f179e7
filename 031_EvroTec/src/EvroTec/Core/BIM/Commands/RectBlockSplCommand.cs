/*
 * Turns a selected closed four-vertex polyline into a named block that holds a rectangle and a
 * centred MText, inserts one instance in its place, can add two side frames, and erases the
 * original. The RECT_BLOCK_SPL command reads the rectangle frame and prompts for width and height
 * (shown divided by 10), L1, a prefix and a text height. It passes these in a params object to
 * ExecuteRectBlockSpl, which validates them, builds or reuses the block, and reports back through
 * a result object. The prefix and text height live in static fields that persist between runs, and
 * L1 is read through RectRowCommand. RECT_BLOCK_SPL_DIAG prints those values, plus the name and
 * geometry the prompt defaults would give for a chosen rectangle, without writing to the drawing.
 */
using System;
using System.Globalization;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands;

/// <summary>
/// RECT_BLOCK_SPL — come RECT_BLOCK + cornici laterali opzionali: da un rettangolo
/// crea un blocco con il rettangolo e un MText centrato, e inserisce
/// un'istanza 1:1 al suo posto; poi disegna nello spazio corrente due riquadri
/// laterali (larghezza L1) su un layer dedicato "{layer corrente}_SPL":
/// il lato sinistro va da -L1 a 0, il lato destro da L a L+L1,
/// con l'altezza del rettangolo.
/// Se L1 è 0 le cornici non vengono disegnate.
/// </summary>
public class RectBlockSplCommand
{
    // Suffisso del layer delle polilinee laterali.
    private const string SPL_SUFFIX = "_SPL";

    // Memoria di sessione dei prompt.
    private static string s_prefix = "";
    /// <summary>
    /// Static, so both values persist across runs of both commands in the process. Because s_prefix
    /// starts empty, AskText offers no default on the first run.
    /// </summary>
    private static double s_textHeight = 60.0;

    [CommandMethod("RECT_BLOCK_SPL")]
    public void RectBlockSpl()
    {
        var doc = AcadApp.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        Msg(ed, "\n═══════════════════════════════════════════");
        Msg(ed, "\n  RECT_BLOCK_SPL — Rettangolo → blocco con polilinee _SPL");
        Msg(ed, "\n═══════════════════════════════════════════");

        // AddAllowedClass with exact match true accepts only Polyline itself; TryReadRectFrame
        // then checks whether it really is a rectangle.
        var peo = new PromptEntityOptions("\nSeleziona rettangolo (polilinea chiusa a 4 vertici): ");
        peo.SetRejectMessage("\nEntità non valida: serve una polilinea.");
        peo.AddAllowedClass(typeof(Polyline), true);
        var per = ed.GetEntity(peo);
        if (per.Status != PromptStatus.OK) return;

        // Riuso del riconoscimento rettangolo di RECT_BLOCK.
        RectFrame frame;
        // This read only seeds the width and height defaults. ExecuteRectBlockSpl reads the frame
        // again inside its own write transaction.
        using (var trRead = db.TransactionManager.StartOpenCloseTransaction())
        {
            if (!RectBlockCommand.TryReadRectFrame(trRead, per.ObjectId, out frame, out var rfErr))
            {
                Msg(ed, "\n  " + rfErr);
                return;
            }
        }

        // Defaults are the real sizes divided by 10 and rounded to one decimal, so a 1234 × 500
        // rectangle proposes 123.4 and 50.
        if (!AskDim(ed, "\nLarghezza (/10)", Round1(frame.Width / 10.0), out var w)) return;
        if (!AskDim(ed, "\nAltezza (/10)", Round1(frame.Height / 10.0), out var h)) return;
        // L1 condiviso con RectRowCommand.
        if (!RectRowCommand.AskL1(ed)) return;
        if (!AskText(ed, "\nPREFIX", ref s_prefix)) return;

        // Text height is taken in real units, not divided by 10, and must be positive. The
        // accepted value becomes the next default.
        var pdo = new PromptDoubleOptions("\nAltezza testo");
        pdo.AllowNegative = false;
        pdo.AllowZero = false;
        pdo.UseDefaultValue = true;
        pdo.DefaultValue = s_textHeight;
        var prh = ed.GetDouble(pdo);
        if (prh.Status != PromptStatus.OK) return;
        s_textHeight = prh.Value;

        // Width and Height are presented values (/10), but L1 is passed unscaled and used directly
        // as a real width next to wReal.
        var p = new RectBlockSplParams
        {
            RectangleId = per.ObjectId,
            Prefix = s_prefix,
            Width = w,
            Height = h,
            TextHeight = s_textHeight,
            L1 = RectRowCommand.CurrentL1
        };

        var res = ExecuteRectBlockSpl(doc, p);
        if (res.Status != RectBlockSplStatus.Ok)
        {
            Msg(ed, "\n  " + res.Message);
            return;
        }

        Msg(ed, res.BlockReused
            ? "\n  Blocco '" + res.BlockName + "' già esistente: riusato"
            : "\n  Blocco '" + res.BlockName + "' creato");
        Msg(ed, "\n  Istanza inserita [" + res.InstanceId.Handle + "]");
        // SplCreated is 2 only when L1 > 0 and otherwise stays 0, which selects between the two
        // messages.
        if (res.SplCreated > 0)
            Msg(ed, "\n  Polilinee laterali su layer '" + res.SplLayerName + "'");
        else
            Msg(ed, "\n  L1 = 0: polilinee laterali non disegnate");
        Msg(ed, "\n  Rettangolo originale cancellato");
        Msg(ed, "\n═══════════════════════════════════════════\n");
    }

    // --------------------------------------------------------------------
    // Esecuzione core (testabile senza prompt interattivi)
    // --------------------------------------------------------------------
    public static RectBlockSplResult ExecuteRectBlockSpl(Document doc, RectBlockSplParams p)
    {
        // Every exit returns this object. Status is set only by Fail or, just before Commit, to
        // Ok.
        var res = new RectBlockSplResult();
        var db = doc.Database;

        // Dimensioni presentate (/10), arrotondate a 1 decimale.
        var w = Round1(p.Width);
        var h = Round1(p.Height);

        // Re-rounding here gives callers that skip the prompts the same one-decimal values, so a
        // width of 0.04 becomes 0 and is rejected. L1 may be 0 (no frames) but not negative.
        if (w <= 0 || h <= 0 || p.TextHeight <= 0 || p.L1 < 0)
        {
            Fail(res, RectBlockSplStatus.InvalidParams, "Parametri non validi: larghezza, altezza e altezza testo devono essere positivi, L1 non negativo.");
            return res;
        }

        // Geometria del blocco = dimensioni presentate × 10.
        var wReal = Math.Round(w * 10.0, 6);
        // Rounding to 6 decimals trims floating-point residue from the ×10 step, so a presented
        // 12.3 gives a 123-unit side.
        var hReal = Math.Round(h * 10.0, 6);

        // The name encodes the presented values: prefix "P" with 12.3 and 5 gives "Px12.3x5".
        // Equal inputs give equal names, which is what lets later runs reuse the block.
        var name = BuildBlockName(p.Prefix ?? "", w, h);
        res.BlockName = name;

        // The name is checked before the document is locked, so a bad prefix fails without
        // touching the database.
        if (!IsValidBlockName(name, out var nameErr))
        {
            Fail(res, RectBlockSplStatus.InvalidName, nameErr);
            return res;
        }

        try
        {
            // Locking lets the database be written even when this method is called outside a
            // command context.
            using (doc.LockDocument())
            using (var tr = db.TransactionManager.StartTransaction())
            {
                // On failure the transaction is aborted before returning, so nothing is written.
                if (!RectBlockCommand.TryReadRectFrame(tr, p.RectangleId, out var frame, out var rfErr))
                {
                    Fail(res, RectBlockSplStatus.InvalidRectangle, rfErr);
                    tr.Abort();
                    return res;
                }

                // The sign multiplies hReal below, so the new geometry and the side frames extend
                // in the same Y direction as the original rectangle.
                var sign = frame.HeightSign;

                var bt = (BlockTable)tr.GetObject(db.BlockTableId, OpenMode.ForRead);
                ObjectId blockId;
                // Local Y shift of the instance when a reused block runs the other way in Y.
                double insertShiftY = 0;

                // A same-named block is reused as it is: its rectangle and text are not rebuilt,
                // so TextHeight has no effect on it.
                if (bt.Has(name))
                {
                    // Riuso: il blocco ESISTENTE conserva le SUE dimensioni geometriche.
                    var existing = (BlockTableRecord)tr.GetObject(bt[name], OpenMode.ForRead);
                    // Only ordinary block definitions are reused; layouts, anonymous, dynamic and
                    // xref blocks fail with BlockNotReusable.
                    if (existing.IsLayout || existing.IsAnonymous || existing.IsDynamicBlock || existing.IsFromExternalReference)
                    {
                        Fail(res, RectBlockSplStatus.BlockNotReusable, "Il blocco '" + name + "' non è riusabile (layout, anonimo, dinamico o xref).");
                        tr.Abort();
                        return res;
                    }
                    blockId = existing.ObjectId;
                    res.BlockReused = true;
                    // Takes the first four-vertex polyline in the definition. Vertex 2 is the
                    // corner opposite the origin, so its Y shows which way the stored block runs.
                    // Example: a stored Y of −500 with a positive frame sign gives insertShiftY =
                    // 500. A Y of 0 has sign 0, never matches, and leaves the shift at 0.
                    foreach (ObjectId eid in existing)
                    {
                        if (tr.GetObject(eid, OpenMode.ForRead) is Polyline epl && epl.NumberOfVertices == 4)
                        {
                            var ey = epl.GetPoint2dAt(2).Y;
                            if (Math.Sign(ey) == -Math.Sign(sign)) insertShiftY = -ey;
                            break;
                        }
                    }
                }
                else
                {
                    // Nuovo blocco in coordinate locali.
                    bt.UpgradeOpen();
                    var btr = new BlockTableRecord { Name = name };
                    // The table was opened for read, so the UpgradeOpen above is needed before
                    // Add.
                    bt.Add(btr);
                    tr.AddNewlyCreatedDBObject(btr, true);

                    // Rettangolo in [0, wReal] x [0, hReal] nel quadrante in cui sta l'originale,
                    // testo centrato in (wReal/2, hReal/2). Un'istanza 1:1 inserita a
                    // frame.Origin ristampa l'originale tal quale. Origine del blocco a (0,0).
                    btr.Origin = Point3d.Origin;

                    // Vertices go origin, +X corner, opposite corner, then back along Y. The reuse
                    // branch relies on vertex 2 being the opposite corner.
                    var pl = new Polyline();
                    pl.SetDatabaseDefaults(db);
                    pl.AddVertexAt(0, new Point2d(0, 0), 0, 0, 0);
                    pl.AddVertexAt(1, new Point2d(wReal, 0), 0, 0, 0);
                    pl.AddVertexAt(2, new Point2d(wReal, sign * hReal), 0, 0, 0);
                    pl.AddVertexAt(3, new Point2d(0, sign * hReal), 0, 0, 0);
                    pl.Closed = true;
                    // Putting the entities on layer "0" inside the definition lets them take on
                    // the layer of each reference.
                    pl.Layer = "0";
                    btr.AppendEntity(pl);
                    tr.AddNewlyCreatedDBObject(pl, true);

                    var mt = new MText();
                    mt.SetDatabaseDefaults(db);
                    // Two centred paragraphs, prefix then size: prefix "A", 12.3 and 5 give
                    // "\pxqc;A\P\pxqc;12.3x5".
                    mt.Contents = BuildTextContents(p.Prefix ?? "", w, h);
                    mt.TextHeight = p.TextHeight;
                    // MiddleCenter makes Location the text's centre, which is set to the
                    // rectangle's centre.
                    mt.Attachment = AttachmentPoint.MiddleCenter;
                    mt.Location = new Point3d(wReal / 2.0, sign * hReal / 2.0, 0);
                    mt.Rotation = 0;
                    mt.Layer = "0";
                    btr.AppendEntity(mt);
                    tr.AddNewlyCreatedDBObject(mt, true);

                    blockId = btr.ObjectId;
                }

                // Both the side frames and the instance go into the space that is current in the
                // document.
                var ms = (BlockTableRecord)tr.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                // Cornici laterali nello spazio corrente: larghezza L1, altezza del rettangolo,
                // vertici in coordinate mondo tramite origine e rotazione del rettangolo;
                // se L1 == 0 niente cornici.
                if (p.L1 > 0)
                {
                    // The layer is the current layer's name plus "_SPL", for example "WALLS" →
                    // "WALLS_SPL". EnsureLayer reuses it if it already exists.
                    var splLayerName = GetCurrentLayerName(tr, db) + SPL_SUFFIX;
                    var splLayerId = EnsureLayer(tr, db, splLayerName);
                    res.SplLayerName = splLayerName;

                    // The frames take their position and rotation from the original rectangle.
                    // Their size comes from the inputs (wReal, hReal), even when a reused block is
                    // a different size.
                    var readCos = Math.Cos(frame.Rotation);
                    var readSin = Math.Sin(frame.Rotation);

                    // Rotates by frame.Rotation, then translates to frame.Origin. With rotation 0
                    // and origin (100, 200), local (−30, 0) maps to (70, 200).
                    Point2d ToWorld(double x, double i) =>
                        new Point2d(frame.Origin.X + x * readCos - i * readSin,
                                    frame.Origin.Y + x * readSin + i * readCos);

                    // Min and max give the same band whichever way the rectangle runs: sign −1
                    // with hReal 50 gives yA = −50 and yB = 0.
                    var yA = Math.Min(0.0, sign * hReal);
                    var yB = Math.Max(0.0, sign * hReal);
                    // Row 0 is the left band [−L1, 0] and row 1 the right band [wReal, wReal +
                    // L1]. With wReal 123 and L1 30, x spans −30..0 and 123..153.
                    var laterals = new double[,] { { -p.L1, 0 }, { wReal, wReal + p.L1 } };
                    for (int i = 0; i < 2; i++)
                    {
                        var xa = laterals[i, 0];
                        var xb = laterals[i, 1];
                        var pl = new Polyline();
                        pl.SetDatabaseDefaults(db);
                        // Point2d vertices carry no Z, so Elevation keeps the rectangle's Z.
                        pl.Elevation = frame.Origin.Z;
                        pl.AddVertexAt(0, ToWorld(xa, yA), 0, 0, 0);
                        pl.AddVertexAt(1, ToWorld(xb, yA), 0, 0, 0);
                        pl.AddVertexAt(2, ToWorld(xb, yB), 0, 0, 0);
                        pl.AddVertexAt(3, ToWorld(xa, yB), 0, 0, 0);
                        pl.Closed = true;
                        pl.LayerId = splLayerId;
                        ms.AppendEntity(pl);
                        tr.AddNewlyCreatedDBObject(pl, true);
                    }
                    res.SplCreated = 2;
                }

                // Istanza 1:1 al posto del rettangolo, stessa rotazione.
                var br = new BlockReference(new Point3d(
                    frame.Origin.X - insertShiftY * Math.Sin(frame.Rotation),
                    frame.Origin.Y + insertShiftY * Math.Cos(frame.Rotation),
                    frame.Origin.Z), blockId);
                // The insertion point above is frame.Origin moved by insertShiftY along the
                // rectangle's rotated local Y. With rotation 0 and a shift of 500 it becomes
                // origin + (0, 500), so a reused block drawn toward −Y covers an original that
                // extends toward +Y.
                br.SetDatabaseDefaults(db);
                // The instance goes on the current layer, whatever layer the original rectangle
                // was on.
                br.LayerId = db.Clayer;
                br.Rotation = frame.Rotation;
                ms.AppendEntity(br);
                tr.AddNewlyCreatedDBObject(br, true);
                res.InstanceId = br.ObjectId;

                // Cancella il rettangolo originale (anche su layer bloccato).
                var rect = tr.GetObject(p.RectangleId, OpenMode.ForWrite, false, true);
                // The erase runs in the same transaction as the new objects, so if any step
                // throws, the rectangle is left in place with nothing added.
                rect.Erase();

                // Ok is set before Commit; if Commit throws, the catch below overwrites it with
                // Error.
                res.Status = RectBlockSplStatus.Ok;
                tr.Commit();
            }
        }
        catch (global::System.Exception ex)
        {
            // An exception becomes an Error result. The using blocks dispose of the uncommitted
            // transaction, which rolls back its changes, and release the document lock.
            Fail(res, RectBlockSplStatus.Error, "Errore: " + ex.Message);
        }

        return res;
    }

    // --------------------------------------------------------------------
    // Diagnostica custom
    // --------------------------------------------------------------------
    [CommandMethod("RECT_BLOCK_SPL_DIAG")]
    public void RectBlockSplDiag()
    {
        var doc = AcadApp.DocumentManager.MdiActiveDocument;
        var db = doc.Database;
        var ed = doc.Editor;

        Msg(ed, "\n═══════════════════════════════════════════");
        Msg(ed, "\n  RECT_BLOCK_SPL_DIAG");
        Msg(ed, "\n═══════════════════════════════════════════");

        // Coincide con i prompt: suffisso "(/10)".
        Msg(ed, "\n  Build: L/H e L1/H1 presentati divisi per 10 (i prompt riportano '(/10)')");

        // Reads the shared L1 and H1 without prompting; H1 is shown only for reference.
        var l1 = RectRowCommand.CurrentL1;
        var h1 = RectRowCommand.CurrentH1;
        Msg(ed, "\n  L1: reale = " + Num(l1) + "   presentato = " + Num(l1 / 10.0));
        Msg(ed, "\n  H1: reale = " + Num(h1) + "   presentato = " + Num(h1 / 10.0) + "   (H1 non usato da RECT_BLOCK_SPL)");
        Msg(ed, "\n  PREFIX = '" + s_prefix + "'");
        Msg(ed, "\n  Altezza testo = " + Num(s_textHeight) + "  (unità reali, NON divisa per 10)");

        // AllowNone lets Enter end the diagnostic with just the closing banner.
        var peo = new PromptEntityOptions("\nSeleziona rettangolo (Invio per terminare): ")
        {
            AllowNone = true
        };
        peo.SetRejectMessage("\nEntità non valida: serve una polilinea.");
        peo.AddAllowedClass(typeof(Polyline), true);
        var per = ed.GetEntity(peo);
        if (per.Status != PromptStatus.OK)
        {
            Msg(ed, "\n═══════════════════════════════════════════\n");
            return;
        }

        // Read-only: the frame is used for reporting only, and nothing is written.
        RectFrame frame;
        using (var trRead = db.TransactionManager.StartOpenCloseTransaction())
        {
            if (!RectBlockCommand.TryReadRectFrame(trRead, per.ObjectId, out frame, out var rfErr))
            {
                Msg(ed, "\n  " + rfErr);
                return;
            }
        }

        // Default dei prompt: reale / 10, arrotondato a 1 decimale.
        var wDef = Round1(frame.Width / 10.0);
        var hDef = Round1(frame.Height / 10.0);
        Msg(ed, "\n  Rettangolo: W reale = " + Num(frame.Width) + "   H reale = " + Num(frame.Height) + "   verso Y = " + (frame.HeightSign > 0 ? "+" : "-"));
        Msg(ed, "\n  Default proposti dai prompt: Larghezza (/10) = " + FormatDim(wDef) + "   Altezza (/10) = " + FormatDim(hDef));
        // Shows the name and geometry RECT_BLOCK_SPL would produce if every default were accepted,
        // using the session prefix.
        Msg(ed, "\n  Con questi default: nome = " + BuildBlockName(s_prefix, wDef, hDef) + "   geometria = " + Num(Math.Round(wDef * 10.0, 6)) + " x " + Num(Math.Round(hDef * 10.0, 6)) + " (reali)");
        Msg(ed, "\n═══════════════════════════════════════════\n");
    }

    // --------------------------------------------------------------------
    // Helper pubblici/interni
    // --------------------------------------------------------------------
    // prefix + "x" + FormatDim(width) + "x" + FormatDim(height).
    public static string BuildBlockName(string prefix, double width, double height)
    {
        // An empty prefix gives names that start with "x", for example "x12.3x5".
        return prefix + "x" + FormatDim(width) + "x" + FormatDim(height);
    }

    // \pxqc; allineamento-centro paragrafo + EscapeMText difensivo sul prefisso.
    internal static string BuildTextContents(string prefix, double width, double height)
    {
        return "\\pxqc;" + EscapeMText(prefix) + "\\P\\pxqc;" + FormatDim(width) + "x" + FormatDim(height);
    }

    // Dimensioni presentate, 1 decimale, separatore '.' quale che sia la cultura.
    internal static string FormatDim(double v)
    {
        // Rounds first, so 12.25 becomes 12.3 and prints "12.3", while 5.0 prints "5" with no
        // trailing decimal.
        return Round1(v).ToString("0.#", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Used only for diagnostic output, with up to three decimals.
    /// </summary>
    private static string Num(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

    /// <summary>
    /// Rounds away from zero: 12.25 → 12.3, and 0.04 → 0.
    /// </summary>
    private static double Round1(double v) => Math.Round(v, 1, MidpointRounding.AwayFromZero);

    private static bool AskDim(Editor ed, string label, double defaultValue, out double value)
    {
        value = 0;
        var pdo = new PromptDoubleOptions(label);
        pdo.AllowNegative = false;
        pdo.AllowZero = false;
        pdo.UseDefaultValue = true;
        // The default is floored at 0.1 because AllowZero is off. A 0.4-unit side proposes 0.04,
        // Round1 makes that 0, and the default becomes 0.1.
        pdo.DefaultValue = Math.Max(0.1, defaultValue);
        var pr = ed.GetDouble(pdo);
        if (pr.Status != PromptStatus.OK) return false;

        // Input is rounded to one decimal, so 0.04 passes the prompt but becomes 0 and is rejected
        // here.
        value = Round1(pr.Value);
        if (value <= 0)
        {
            Msg(ed, "\n  Valore non valido: minimo 0.1");
            return false;
        }
        return true;
    }

    private static bool AskText(Editor ed, string label, ref string sessionValue)
    {
        // A non-empty session value is offered as the default and Enter keeps it, so '.' is the
        // way to clear the prefix.
        var pso = new PromptStringOptions(label + " ('.' = vuoto)");
        pso.AllowSpaces = true;
        if (sessionValue.Length > 0)
        {
            pso.DefaultValue = sessionValue;
            pso.UseDefaultValue = true;
        }
        var pr = ed.GetString(pso);
        if (pr.Status != PromptStatus.OK) return false;

        // Surrounding spaces are trimmed, so a prefix of only spaces becomes empty.
        var v = (pr.StringResult ?? "").Trim();
        if (v == ".") v = "";
        sessionValue = v;
        return true;
    }

    /// <summary>
    /// Empty or whitespace names fail first. Otherwise the symbol-name check decides, and any
    /// exception it throws is reported as bad PREFIX characters.
    /// </summary>
    private static bool IsValidBlockName(string name, out string? err)
    {
        err = null;
        if (string.IsNullOrWhiteSpace(name)) { err = "Nome blocco vuoto."; return false; }
        try
        {
            SymbolUtilityServices.ValidateSymbolName(name, false);
            return true;
        }
        catch (global::System.Exception)
        {
            err = "Nome blocco non valido: '" + name + "' (caratteri non ammessi nel PREFIX).";
            return false;
        }
    }

    private static string GetCurrentLayerName(Transaction tr, Database db)
    {
        var ltr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
        return ltr.Name;
    }

    /// <summary>
    /// An existing layer is returned unchanged. A new layer copies only the current layer's colour;
    /// its other properties keep LayerTableRecord defaults.
    /// </summary>
    private static ObjectId EnsureLayer(Transaction tr, Database db, string name)
    {
        var lt = (LayerTable)tr.GetObject(db.LayerTableId, OpenMode.ForRead);
        if (lt.Has(name)) return lt[name];

        var curr = (LayerTableRecord)tr.GetObject(db.Clayer, OpenMode.ForRead);
        lt.UpgradeOpen();
        var ltr = new LayerTableRecord { Name = name, Color = curr.Color };
        var id = lt.Add(ltr);
        tr.AddNewlyCreatedDBObject(ltr, true);
        return id;
    }

    // Escaping difensivo del prefisso utente. SOLO \ { }.
    private static string EscapeMText(string text) =>
        text.Replace("\\", "\\\\").Replace("{", "\\{").Replace("}", "\\}");

    /// <summary>
    /// Only records the status and message; the caller still has to abort the transaction and
    /// return.
    /// </summary>
    private static void Fail(RectBlockSplResult res, RectBlockSplStatus status, string msg)
    {
        res.Status = status;
        res.Message = msg;
    }

    /// <summary>
    /// Passing the text as an argument to "{0}" stops braces in messages from being read as format
    /// placeholders.
    /// </summary>
    private static void Msg(Editor ed, string text) => ed.WriteMessage("{0}", text);
}
