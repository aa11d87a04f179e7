/*
 * Two AutoCAD commands share session values L1 and H1, kept in static fields as internal
 * millimetres, which are ten times the number the user types. RECT_L1H1 only prompts for and
 * stores them. RECT_ROWS prompts for them if unset, asks for a polyline and a count N, and hands
 * everything to ExecuteRectRows. ExecuteRectRows reads the rectangle's frame through
 * RectBlockCommand.TryReadRectFrame and checks that N·L1 fits the width and 2·H1 fits the height.
 * It then adds 2N closed polylines along the two long sides and erases the source rectangle in one
 * transaction. Other commands read the values through CurrentL1/CurrentH1 and can set L1 through
 * EnsureL1 or AskL1.
 */
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Core.BIM.Commands
{
    public class RectRowCommand
    {
        /// <summary>
        /// Static, so the value lives for the whole AutoCAD session across all documents; 0 means
        /// unset.
        /// </summary>
        private static double s_l1;              // internal mm
        private static double s_h1;              // internal mm
        /// <summary>
        /// Multiplied by the larger side of the frame to give an absolute tolerance in drawing
        /// units.
        /// </summary>
        private const double GEOM_TOL = 1e-6;    // relative tolerance for fit checks

        /// <summary>Entry: RECT_L1H1 — set L1 (width) and H1 (height) for the session.</summary>
        [CommandMethod("RECT_L1H1")]
        public void RectL1H1()
        {
            Editor ed = AcadApp.DocumentManager.MdiActiveDocument.Editor;

            Msg(ed, "\n═══════════════════════════════════════════");
            Msg(ed, "\n  RECT_L1H1 — Parametri L1 / H1 di sessione");
            Msg(ed, "\n═══════════════════════════════════════════");

            // If the user cancels the H1 prompt, the new L1 is already stored but nothing is
            // printed.
            if (!AskL1H1(ed)) return;

            // Values are shown divided by 10, so they match what the user typed.
            Msg(ed, "\n  L1 = " + Num(s_l1 / 10.0) + "   H1 = " + Num(s_h1 / 10.0) + "   (valori / 10)");
            Msg(ed, "\n═══════════════════════════════════════════\n");
        }

        /// <summary>Entry: RECT_ROWS — convert a rectangle boundary into two rows of rectangles.</summary>
        [CommandMethod("RECT_ROWS")]
        public void RectRows()
        {
            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            Editor ed = doc.Editor;

            Msg(ed, "\n═══════════════════════════════════════════");
            Msg(ed, "\n  RECT_ROWS — Rettangoli L1×H1 su lato inferiore e superiore");
            Msg(ed, "\n═══════════════════════════════════════════");

            // parametri di sessione L1/H1 (seconda invocazione in poi li riusa)
            if (s_l1 <= 0 || s_h1 <= 0)
            {
                // A zero in either value forces both prompts again, including a zero L1 stored by
                // AskL1.
                Msg(ed, "\n  L1/H1 non impostati: inserisci i valori.");
                if (!AskL1H1(ed)) return;
            }

            // --- select the rectangle
            PromptEntityOptions rectOpts = new PromptEntityOptions(
                "\nSeleziona rettangolo (polilinea chiusa a 4 vertici): ");
            rectOpts.SetRejectMessage("\nEntità non valida: serve una polilinea.");
            // Only lightweight Polyline entities can be picked here; whether the shape is a usable
            // rectangle is decided when the frame is read.
            rectOpts.AddAllowedClass(typeof(Polyline), true);
            PromptEntityResult rectRes = ed.GetEntity(rectOpts);
            if (rectRes.Status != PromptStatus.OK) return;

            // --- number of rectangles per side
            PromptIntegerOptions nOpts = new PromptIntegerOptions("\nNumero di rettangoli per lato (N)");
            nOpts.AllowNegative = false;
            // Excluding zero matches the N < 1 rejection in ExecuteRectRows.
            nOpts.AllowZero = false;
            PromptIntegerResult nRes = ed.GetInteger(nOpts);
            if (nRes.Status != PromptStatus.OK) return;

            RectRowResult res = ExecuteRectRows(doc, new RectRowParams
            {
                RectangleId = rectRes.ObjectId,
                N = nRes.Value,
                L1 = s_l1,
                H1 = s_h1
            });

            if (res.Status != RectRowStatus.Ok)
            {
                Msg(ed, "\n  " + res.Message);
                return;
            }

            // On success Created is 2N, one polyline per slot in each of the two rows.
            Msg(ed, "\n  Create " + res.Created + " polilinee (" + nRes.Value + " per lato), L1=" +
                Num(s_l1 / 10.0) + " H1=" + Num(s_h1 / 10.0) + " (valori / 10)");
            Msg(ed, "\n  Rettangolo di riferimento cancellato");
            Msg(ed, "\n═══════════════════════════════════════════\n");
        }

        /// <summary>
        /// Headless entry point of the command: rectangle + N + L1 + H1 -> two rows of rectangles.
        /// No UI. Transaction and document lock are managed internally.
        /// </summary>
        public static RectRowResult ExecuteRectRows(Document doc, RectRowParams p)
        {
            RectRowResult res = new RectRowResult();
            Database db = doc.Database;

            // Checked again here because headless callers skip the prompts that enforce these
            // ranges.
            if (p.N < 1 || p.L1 <= 0 || p.H1 <= 0)
            {
                Fail(res, RectRowStatus.InvalidParams,
                    "Parametri non validi: N, L1 e H1 devono essere positivi.");
                return res;
            }

            try
            {
                // Every read and write runs under one lock and transaction, so any return or
                // exception before Commit leaves the drawing unchanged.
                using (doc.LockDocument())
                using (Transaction t = db.TransactionManager.StartTransaction())
                {
                    RectFrame frame;
                    string invalidMsg;
                    if (!RectBlockCommand.TryReadRectFrame(t, p.RectangleId, out frame, out invalidMsg))
                    {
                        Fail(res, RectRowStatus.InvalidRectangle, invalidMsg);
                        t.Abort();
                        return res;
                    }

                    // Example: a frame 2000 wide and 1000 high gives tol = 0.002, so tiny rounding
                    // overruns still count as fitting.
                    double tol = GEOM_TOL * global::System.Math.Max(frame.Width, frame.Height);

                    // --- geometric checks
                    if (p.N * p.L1 > frame.Width + tol)
                    {
                        // Example: N = 4 and L1 = 500 on a width of 2000 just fits (2000 ≤
                        // 2000.002), with no gaps; N = 5 would fail.
                        Fail(res, RectRowStatus.DoesNotFit,
                            "N·L1 = " + Num(p.N * p.L1 / 10.0) + " supera la larghezza del rettangolo (" +
                            Num(frame.Width / 10.0) + ") [valori / 10].");
                        t.Abort();
                        return res;
                    }
                    // Rows that exactly meet (2·H1 = height) are allowed; anything larger would
                    // make them overlap.
                    if (2 * p.H1 > frame.Height + tol)
                    {
                        Fail(res, RectRowStatus.DoesNotFit,
                            "2·H1 = " + Num(2 * p.H1 / 10.0) + " supera l'altezza del rettangolo (" +
                            Num(frame.Height / 10.0) + ") [valori / 10]: le due file si sovrapporrebbero.");
                        t.Abort();
                        return res;
                    }

                    double h = frame.Height;

                    // local Y extent of the two rows (lower side / upper side)
                    double yLowerMin, yLowerMax, yUpperMin, yUpperMax;
                    // When HeightSign is negative the rectangle lies on the negative local Y side
                    // of the origin, so both rows are mirrored. Example with h = 1000 and H1 =
                    // 200: the positive case gives rows 0..200 and 800..1000; the negative case
                    // gives -200..0 and -1000..-800.
                    if (frame.HeightSign > 0)
                    {
                        yLowerMin = 0;        yLowerMax = p.H1;
                        yUpperMin = h - p.H1; yUpperMax = h;
                    }
                    else
                    {
                        yLowerMin = -p.H1;    yLowerMax = 0;
                        yUpperMin = -h;       yUpperMax = -h + p.H1;
                    }

                    // Rotation is used as radians by Math.Cos/Math.Sin.
                    double cosR = global::System.Math.Cos(frame.Rotation);
                    double sinR = global::System.Math.Sin(frame.Rotation);

                    // local rectangle corners -> world
                    Point2d ToWorld(double c, double z)
                    {
                        // Rotates the local point (c along width, z along height) by the frame
                        // rotation, then shifts it by the origin; z is local Y, not elevation.
                        return new Point2d(
                            frame.Origin.X + c * cosR - z * sinR,
                            frame.Origin.Y + c * sinR + z * cosR);
                    }

                    // Polylines are 2D, so the frame's Z goes into each polyline's Elevation.
                    double z0 = frame.Origin.Z;

                    // New entities go into whichever space is current, not necessarily model
                    // space.
                    BlockTableRecord curSpace = (BlockTableRecord)t.GetObject(db.CurrentSpaceId, OpenMode.ForWrite);

                    // two rows: lower (first N) then upper (second N) — creation order
                    double[,] yRanges = { { yLowerMin, yLowerMax }, { yUpperMin, yUpperMax } };

                    // The lower row is created first and the upper row second, so the first N new
                    // entities form the lower side.
                    for (int row = 0; row < 2; row++)
                    {
                        double y0 = yRanges[row, 0];
                        double y1 = yRanges[row, 1];

                        for (int k = 0; k < p.N; k++)
                        {
                            // Spreads the rectangles so the first starts at 0 and the last ends at
                            // the full width; N = 1 is centred to avoid dividing by zero. Example:
                            // width 2000, L1 500, N 3 gives x0 = 0, 750, 1500 and gaps of 250.
                            double x0 = (p.N == 1) ? (frame.Width - p.L1) / 2.0 : k * (frame.Width - p.L1) / (p.N - 1);
                            double x1 = x0 + p.L1;

                            Polyline pl = new Polyline();
                            pl.SetDatabaseDefaults(db);
                            pl.Elevation = z0;
                            // Zero bulge and zero widths make each segment a straight, plain edge.
                            pl.AddVertexAt(0, ToWorld(x0, y0), 0, 0, 0);
                            pl.AddVertexAt(1, ToWorld(x1, y0), 0, 0, 0);
                            pl.AddVertexAt(2, ToWorld(x1, y1), 0, 0, 0);
                            pl.AddVertexAt(3, ToWorld(x0, y1), 0, 0, 0);
                            pl.Closed = true;
                            pl.LayerId = db.Clayer;

                            curSpace.AppendEntity(pl);
                            // Registers the polyline with the transaction so it is committed or
                            // discarded together with the rest.
                            t.AddNewlyCreatedDBObject(pl, true);
                            res.Created++;
                        }
                    }

                    // delete the reference rectangle
                    ObjectId rectId = p.RectangleId;
                    // The last argument forces the open even when the rectangle is on a locked
                    // layer, so erasing it does not throw there.
                    DBObject rectEnt = t.GetObject(rectId, OpenMode.ForWrite, false, true);
                    rectEnt.Erase();

                    // Status is set before Commit; if Commit throws, the catch overwrites it with
                    // Error.
                    res.Status = RectRowStatus.Ok;
                    t.Commit();
                }
            }
            catch (global::System.Exception ex)
            {
                // Created is reset because the uncommitted transaction discards every polyline
                // counted so far.
                res.Created = 0;
                Fail(res, RectRowStatus.Error, "Errore: " + ex.Message);
            }

            return res;
        }

        /// <summary>Prompts for L1 and H1 (input x10) and stores the internal-mm values in the session.</summary>
        private static bool AskL1H1(Editor ed)
        {
            PromptDoubleOptions l1Opts = new PromptDoubleOptions("\nLarghezza L1 (/10)");
            l1Opts.AllowNegative = false;
            l1Opts.AllowZero = false;
            // An existing value is offered as the default in typed units, so pressing Enter keeps
            // it.
            if (s_l1 > 0) { l1Opts.DefaultValue = s_l1 / 10.0; l1Opts.UseDefaultValue = true; }
            PromptDoubleResult l1Res = ed.GetDouble(l1Opts);
            if (l1Res.Status != PromptStatus.OK) return false;
            // L1 is stored before H1 is asked, so cancelling the H1 prompt still keeps the new L1.
            s_l1 = ToReal(l1Res.Value);

            PromptDoubleOptions h1Opts = new PromptDoubleOptions("\nAltezza H1 (/10)");
            h1Opts.AllowNegative = false;
            h1Opts.AllowZero = false;
            if (s_h1 > 0) { h1Opts.DefaultValue = s_h1 / 10.0; h1Opts.UseDefaultValue = true; }
            PromptDoubleResult h1Res = ed.GetDouble(h1Opts);
            if (h1Res.Status != PromptStatus.OK) return false;
            s_h1 = ToReal(h1Res.Value);
            return true;
        }

        // ---- session parameters (internal mm), readable by other commands ----
        internal static double CurrentL1 { get { return s_l1; } }
        internal static double CurrentH1 { get { return s_h1; } }

        /// <summary>Prompts for L1 only if not already set (e.g. before measuring internal area).</summary>
        internal static bool EnsureL1(Editor ed)
        {
            // No prompt and no default when L1 is already set; only the unset case asks.
            if (s_l1 > 0) return true;
            Msg(ed, "\n  L1 non impostato: inserisci il valore.");
            PromptDoubleOptions l1Opts = new PromptDoubleOptions("\nLarghezza L1 (/10)");
            l1Opts.AllowNegative = false;
            l1Opts.AllowZero = false;
            PromptDoubleResult l1Res = ed.GetDouble(l1Opts);
            if (l1Res.Status != PromptStatus.OK) return false;
            s_l1 = ToReal(l1Res.Value);
            return true;
        }

        /// <summary>Prompts for L1, allowing 0 (no L1 -> Lm used in the internal area).</summary>
        internal static bool AskL1(Editor ed)
        {
            PromptDoubleOptions opts = new PromptDoubleOptions("\nLarghezza L1 (/10) [0 = nessuna]");
            opts.AllowNegative = false;
            opts.AllowZero = true;
            opts.UseDefaultValue = true;
            // When L1 is unset, the default is 0, so pressing Enter stores "none".
            opts.DefaultValue = s_l1 / 10.0;
            PromptDoubleResult res = ed.GetDouble(opts);
            if (res.Status != PromptStatus.OK) return false;
            // A stored 0 makes RECT_ROWS treat the parameters as unset and prompt for both again.
            s_l1 = ToReal(res.Value);   // 0 -> 0
            return true;
        }

        /// <summary>Presented (x10) -> internal mm.</summary>
        private static double ToReal(double presented)
        {
            // Example: typing 12.5 stores 125; rounding to six decimals removes floating-point
            // residue from the multiplication.
            return global::System.Math.Round(presented * 10.0, 6);
        }

        private static string Num(double v)
        {
            // Prints at most three decimals with a dot separator and drops trailing zeros, e.g.
            // 12.5 becomes "12.5".
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Created is left as is, so callers must reset it themselves where partial work was
        /// discarded.
        /// </summary>
        private static void Fail(RectRowResult res, RectRowStatus status, string msg)
        {
            res.Status = status;
            res.Message = msg;
        }

        /// <summary>Writes a message to the command line.</summary>
        private static void Msg(Editor ed, string text)
        {
            // Passing the text as an argument keeps any braces in it from being read as format
            // placeholders.
            ed.WriteMessage("{0}", text);
        }
    }
}
