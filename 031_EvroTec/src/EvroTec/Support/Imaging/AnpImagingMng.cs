using Autodesk.AutoCAD.EditorInput;
using EvroTec.Support.Manager;
using System.Drawing;
using System.IO;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Support.Imaging
{
    /// <summary>
    /// Immagini della vista per la palette docs: chiede all'utente l'area da catturare e
    /// restituisce l'immagine come PNG.
    /// </summary>
    public static class AnpImagingMng
    {
        /// <summary>
        /// Chiede i due angoli dell'area, la cattura con <see cref="AnpGraphMng.SnapshotRectToFile"/>
        /// in un file temporaneo e ne restituisce il percorso; null se annullato o fallito.
        /// </summary>
        public static string? AskImage()
        {
            var doc = AcadApp.DocumentManager.MdiActiveDocument;
            if (doc == null) return null;
            Editor ed = doc.Editor;

            var p1 = ed.GetPoint(new PromptPointOptions("\nPrimo angolo dell'area da catturare: "));
            if (p1.Status != PromptStatus.OK) return null;
            var p2 = ed.GetCorner(new PromptCornerOptions("\nAngolo opposto: ", p1.Value));
            if (p2.Status != PromptStatus.OK) return null;

            string path = TempImageHelper.NewPath();
            if (AnpGraphMng.SnapshotRectToFile(p1.Value, p2.Value, path) && File.Exists(path))
                return path;
            TempImageHelper.TryDelete(path);
            return null;
        }

        /// <summary>Legge l'immagine dal file e la restituisce codificata PNG; null se illeggibile.</summary>
        public static byte[]? ImageToPngBytes(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath) || !File.Exists(imagePath)) return null;
            try
            {
                using var img = Image.FromFile(imagePath);
                using var ms = new MemoryStream();
                img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return ms.ToArray();
            }
            catch (global::System.Exception)
            {
                return null;
            }
        }
    }
}
