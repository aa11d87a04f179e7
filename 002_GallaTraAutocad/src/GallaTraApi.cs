using GallaTra.Autocad.Wizard;

namespace GallaTra.Autocad
{
    public static class GallaTraApi
    {
        /// <summary>
        /// Mostra (o porta in primo piano) la palette dedicata al riconfinamento catastale.
        /// </summary>
        public static void Avvia()
        {
            // Does nothing if the palette is null; the getter below creates it on first access, so
            // in practice the palette is always shown.
            GallaTraPlugin.Palette?.Mostra();
        }
    }
}
