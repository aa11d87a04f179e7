/*
 * Copies the active drawing's on-screen graphics area to the clipboard as a bitmap. The command
 * first turns off the navigation overlays listed in SysVarsToHide and clears the pickfirst
 * selection, so neither appears in the image. It then picks the largest child window of the
 * document window and copies that window's screen pixels. The finally block restores the saved
 * variables and selection and regenerates the view, so the drawing looks as it did before even
 * when the capture fails or returns early.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.Core.BIM;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AcApp = Autodesk.AutoCAD.ApplicationServices.Application;
using AcCore = Autodesk.AutoCAD.ApplicationServices.Core;

namespace EvroTec.Core.BIM.Commands
{
    public class BimSnapShotCommand
    {
        /// <summary>
        /// GetClientRect reports the client area relative to the window itself, so Left and Top are
        /// zero; ClientToScreen is what turns that corner into screen coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool GetClientRect(nint hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(nint hWnd, ref POINT lpPoint);

        /// <summary>
        /// Returning true from this callback keeps EnumChildWindows moving to the next window.
        /// </summary>
        private delegate bool EnumChildProc(nint hWnd, nint lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(nint hWndParent, EnumChildProc lpEnumFunc, nint lParam);

        /// <summary>
        /// The field order must match the Win32 RECT layout, because the struct is marshaled by
        /// position.
        /// </summary>
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        private struct POINT
        {
            public int X, Y;
        }

        // Variabili di sistema singolari da nascondere (bool o intero)
        private static readonly string[] SysVarsToHide =
        {
                 "NAVVCUBEDISPLAY",  // navcube
                 "UCSICON",          // UCS
                 "VPCONTROL",        // viewport control
                 "NAVBARDISPLAY"     // navigation bar
             };

        [CommandMethod("EVROTEC_SNAPSHOT")]
        public void CopyViewportToClipboard()
        {
            var doc = AcApp.DocumentManager.MdiActiveDocument;
            if (doc is null) return;
            Editor ed = doc.Editor;

            // Only variables that could be read are stored, so the restore in finally writes back
            // real values and skips any variable that is unavailable.
            var savedVars = new Dictionary<string, object?>();
            foreach (var sv in SysVarsToHide)
            {
                var val = TryGetSysVar(sv);
                if (val is not null) savedVars[sv] = val;
            }

            // Empty by default, so the restore in finally does nothing when there was no prior
            // selection.
            ObjectId[] savedSelection = [];
            try
            {
                // 1) Salva selezione e deseleziona tutto
                var ssRes = ed.SelectImplied();
                if (ssRes.Status == PromptStatus.OK)
                    savedSelection = ssRes.Value.GetObjectIds();
                // Clearing the selection keeps selected objects from being drawn highlighted in
                // the capture.
                ed.SetImpliedSelection([]);

                // 2) Nascondi UI con variabili singolari (niente _CHECKMARKS)
                foreach (var sv in SysVarsToHide)
                    TrySetSysVar(sv, 0);

                // 3) Forza repaint
                doc.Editor.Regen();

                // 4) Trova la finestra figlia più grande (= viewport)
                nint viewport = FindLargestChildWindow(doc.Window.Handle);

                // 5) Cattura
                if (!GetClientRect(viewport, out RECT clientRect))
                {
                    ed.WriteMessage("\nImpossibile determinare l'area della viewport.");
                    // This return is inside the try, so finally still restores the variables and
                    // the selection.
                    return;
                }

                POINT topLeft = new() { X = clientRect.Left, Y = clientRect.Top };
                ClientToScreen(viewport, ref topLeft);

                // For a client rectangle of Left 0 and Right 1200, the width is 1200.
                int width = clientRect.Right - clientRect.Left;
                int height = clientRect.Bottom - clientRect.Top;

                if (width <= 0 || height <= 0)
                {
                    ed.WriteMessage("\nArea della viewport non valida.");
                    return;
                }

                using (Bitmap bmp = new(width, height, global::System.Drawing.Imaging.PixelFormat.Format32bppArgb))
                {
                    using (global::System.Drawing.Graphics g = global::System.Drawing.Graphics.FromImage(bmp))
                    {
                        // The copy reads from the screen, so any window lying over the viewport at
                        // that moment also ends up in the image.
                        g.CopyFromScreen(topLeft.X, topLeft.Y, 0, 0, new Size(width, height), CopyPixelOperation.SourceCopy);
                    }
                    Clipboard.SetImage(bmp);
                }

                ed.WriteMessage("\nScreenshot della vista grafica copiato negli appunti.");
            }
            catch (global::System.Exception ex)
            {
                ed.WriteMessage("\nErrore durante la copia della viewport: " + ex.Message);
            }
            finally
            {
                // Ripristina variabili di sistema
                foreach (var kv in savedVars)
                    TrySetSysVar(kv.Key, kv.Value);

                // Ripristina selezione
                if (savedSelection.Length > 0)
                    ed.SetImpliedSelection(savedSelection);

                // The second regen redraws the view with the restored overlays and selection.
                doc.Editor.Regen();
            }
        }

        /// Legge una variabile di sistema, restituisce null se non esiste.
        private static object? TryGetSysVar(string name)
        {
            try { return AcApp.GetSystemVariable(name); }
            catch { return null; }
        }

        /// Imposta una variabile di sistema, ignora se non valida.
        private static void TrySetSysVar(string name, object? value)
        {
            try { AcApp.SetSystemVariable(name, value); }
            catch { }
        }
        /// <summary>
        /// EnumChildWindows visits every descendant of the parent window, and this keeps the one
        /// with the largest client area. Because the comparison is strict, the first window wins a
        /// tie. For example, with children of 800x600 and 200x600, the first is chosen with an area
        /// of 480000. Since bestArea starts at -1, any child that answers GetClientRect beats the
        /// parent, even one with zero area. The parent is returned only when no child answers.
        /// </summary>
        private static nint FindLargestChildWindow(nint parent)
        {
            nint best = parent;
            long bestArea = -1;

            EnumChildWindows(parent, (hWnd, _) =>
            {
                if (GetClientRect(hWnd, out RECT r))
                {
                    // The cast to long happens before the multiplication, so a large width times
                    // height cannot overflow int.
                    long area = (long)(r.Right - r.Left) * (r.Bottom - r.Top);
                    if (area > bestArea)
                    {
                        bestArea = area;
                        best = hWnd;
                    }
                }
                return true;
            }, IntPtr.Zero);

            return best;
        }
    }
}
