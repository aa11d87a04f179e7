using Autodesk.AutoCAD.Runtime;

[assembly: CommandClass(typeof(GallaTra.Autocad.GallaTraCommands))]

namespace GallaTra.Autocad
{
    /// <summary>Comandi registrati in AutoCAD dal plug-in.</summary>
    public static class GallaTraCommands
    {
        /// <summary>Apre la palette del riconfinamento catastale sul disegno attivo.</summary>
        [CommandMethod("GALLATRA", "RICONFINAMENTO", CommandFlags.Modal)]
        public static void Riconfinamento()
        {
            GallaTraApi.Avvia();
        }
    }
}
