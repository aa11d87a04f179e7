namespace ZenriTra.Dialogs.GeoMap
{
    /// <summary>
    /// Esiti dei prompt di AnpPromptMng letti dal dialogo GeoMap.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Prompt concluso normalmente: AnpPromptMng.SelectPoint restituisce 0 quando il punto è
        /// stato indicato.
        /// </summary>
        public const int RTNORM = 0;
    }
}
