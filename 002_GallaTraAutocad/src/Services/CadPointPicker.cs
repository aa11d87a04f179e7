using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Geometry;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace GallaTra.Autocad.Services;

// Richiesta di un punto sul disegno dalla palette: restituisce le coordinate nel sistema del disegno (WCS).
public static class CadPointPicker
{
    /// <summary>False se non c'è un disegno attivo o l'utente termina (Invio, clic destro, Esc).</summary>
    public static bool TryPickPoint(string messaggio, out double x, out double y)
    {
        x = 0;
        y = 0;
        Document doc = Application.DocumentManager.MdiActiveDocument;
        if (doc == null)
        {
            return false;
        }

        Editor ed = doc.Editor;
        PromptPointResult res = ed.GetPoint(new PromptPointOptions("\n" + messaggio + ": ") { AllowNone = true });
        if (res.Status != PromptStatus.OK)
        {
            return false;
        }

        Point3d wcs = res.Value.TransformBy(ed.CurrentUserCoordinateSystem);
        x = wcs.X;
        y = wcs.Y;
        return true;
    }
}
