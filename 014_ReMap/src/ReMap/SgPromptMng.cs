using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
    /// <summary>
    /// Funzioni AutoCAD nella forma usata dalle classi Sg* (prompt con SgPoint3d, aggiornamento dello schermo);
    /// le altre sono quelle di AnpPromptMng.
    /// </summary>
    public class SgPromptMng : AnpPromptMng
    {
        /// <summary>
        /// Chiede un punto. 0 scelto, 1 errore, 2 annullato, 3 nessun punto (Invio).
        /// </summary>
        public int SelectPoint(out SgPoint3d cPoint, string csPrompt)
        {
            Point3d cPoint3d;
            int nRes = SelectPoint(out cPoint3d, csPrompt);
            cPoint = new SgPoint3d(cPoint3d.X, cPoint3d.Y, cPoint3d.Z);
            return nRes;
        }

        /// <summary>
        /// Ridisegna lo schermo dopo una modifica del disegno.
        /// </summary>
        public static void UpdateScreen()
        {
            Regen();
        }
    }
}
