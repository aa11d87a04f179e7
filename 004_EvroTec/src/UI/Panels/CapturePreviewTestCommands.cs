/*
 * Opens the capture preview dialog on a generated image: Preview asks for an image kind and a
 * mode, and ShowSample draws a PNG into the temp folder through WriteSample. It then shows
 * CapturePreviewForm modally with StaticIntentCatalog and deletes the file in a finally block, and
 * Preview echoes the decision and intent to the command line.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using EvroTec.ProDoc.Domain;
using EvroTec.Support.Manager;

// PDP_PREVIEW — drive the modal preview without going through the DWG:
//   initial image: Small | Large | Portrait | Warning
//   mode:          Capture | Edit (short intent) | Long (long intent)
// A temporary image is generated (real PNG bytes, written to disk, deleted
// when the preview closes), shown with the corresponding mode and intent,
// and the result written to the command line.
namespace EvroTec.UI.Panels
{
    public class CapturePreviewTestCommands
    {
        private static Editor Ed => Autodesk.AutoCAD.ApplicationServices.Core
            .Application.DocumentManager.MdiActiveDocument.Editor;

        [CommandMethod("PDP_PREVIEW")]
        public void Preview()
        {
            // --- Immagine iniziale
            string[] kinds = { "Piccola", "Grande", "Verticale", "Avviso" };
            // AllowNone is false, so an empty Enter is not accepted; any status other than OK,
            // such as Esc, leaves the command.
            var pk = new PromptKeywordOptions("\nImmagine [Piccola/Grande/Verticale/Avviso]", string.Join(" ", kinds)) { AllowNone = false };
            PromptResult rk = Ed.GetKeywords(pk);
            if (rk.Status != PromptStatus.OK) return;

            // --- Modalita'
            string[] modes = { "Cattura", "Modifica", "Lungo" };
            var pm = new PromptKeywordOptions("\nModalità [Cattura/Modifica/Lungo]", string.Join(" ", modes)) { AllowNone = false };
            PromptResult rm = Ed.GetKeywords(pm);
            if (rm.Status != PromptStatus.OK) return;

            string intent;
            CaptureResult result;

            // Cattura passes a null intent and shot 1, so the image is labelled "#1 w×h"; the loop
            // body returns after its first preview.
            if (rm.StringResult == "Cattura")
            {
                // Cattura: una sola anteprima dell'immagine scelta, con intento vuoto.
                int shot = 1;
                while (shot <= 20)
                {
                    result = ShowSample(rk.StringResult, CapturePreviewMode.Capture, intent: null, shot: shot);
                    Ed.WriteMessage($"\n  #{shot}: {result.Decision} \"{Shorten(result.Intent)}\"");
                    return;
                }

                return;
            }
            else
            {
                // Lungo builds an intent of 1011 characters (the 11 of "rendering: " plus 1000
                // x's); Modifica gets the short one.
                if (rm.StringResult == "Lungo")
                {
                    intent = "rendering: " + new string('x', 1000);
                }
                else
                {
                    intent = "rendering: facciata più luminosa";
                }

                // Both edit modes open EditIntent with the intent prefilled, which also turns on
                // AllowReplace in ShowSample.
                result = ShowSample(rk.StringResult, CapturePreviewMode.EditIntent, intent, 1);
                Ed.WriteMessage($"\n  Modifica: {result.Decision} ({result.Intent.Length} car.) \"{Shorten(result.Intent)}\"");
                return;
            }
        }

        /// <summary>
        /// Sizes per kind: Piccola is 320×200, Verticale is 900×1600 and Avviso is 300×180; Grande
        /// or any other keyword gives 3000×2000.
        /// </summary>
        private static CaptureResult ShowSample(string kind, CapturePreviewMode mode, string intent, int shot)
        {
            (int w, int h) = kind switch
            {
                "Piccola"   => (320, 200),
                "Verticale" => (900, 1600),
                "Avviso"    => (300, 180),
                _ => (3000, 2000),
            };

            string path = Path.Combine(Path.GetTempPath(), $"pdp_preview_{Guid.NewGuid():N}.png");
            WriteSample(path, w, h, $"#{shot}  {w}×{h}");
            try
            {
                using var form = new CapturePreviewForm(path, StaticIntentCatalog.Instance, intent, mode)
                {
                    AllowReplace = mode == CapturePreviewMode.EditIntent,
                };
                // The warning is set directly rather than through LowResolutionWarning, and only
                // for Avviso in Capture mode, so Piccola shows none.
                if (kind == "Avviso" && mode == CapturePreviewMode.Capture)
                    form.Warning = $"Immagine piccola ({w}×{h} px): il risultato potrebbe essere poco dettagliato.";

                // ShowModalDialog blocks until the form closes, so Result holds the user's choice.
                Autodesk.AutoCAD.ApplicationServices.Application.ShowModalDialog(null, form, false);
                return form.Result;
            }
            finally
            {
                // This runs even when the dialog throws; the message prints True once the file is
                // gone.
                File.Delete(path);
                Ed.WriteMessage($"\n  file di prova cancellato: {!File.Exists(path)}");
            }
        }

        /// <summary>
        /// For example, the 1011-character Lungo intent prints as its first 120 characters plus an
        /// ellipsis.
        /// </summary>
        private static string Shorten(string text) =>
            text.Length > 120 ? text.Substring(0, 120) + "…" : text;

        private static void WriteSample(string path, int width, int height, string text)
        {
            using Bitmap bitmap = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.SteelBlue);
                using Pen pen = new Pen(Color.White, 3f);
                // The rectangle is inset by 1 and shrunk by 3 so the 3-pixel border stays inside
                // the bitmap.
                g.DrawRectangle(pen, 1, 1, width - 3, height - 3);
                g.DrawLine(pen, 0, 0, width, height);
                g.DrawLine(pen, width, 0, 0, height);
                using Font font = new Font("Segoe UI", Math.Max(10, Math.Min(width, height) / 12f));
                g.DrawString(text, font, Brushes.White, 12, 12);
            }
            bitmap.Save(path, ImageFormat.Png);
        }
    }
}
