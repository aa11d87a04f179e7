namespace MasterMap
{
    /// <summary>
    /// Messaggi del plug-in.
    /// </summary>
    internal class AnpCustomResource
    {
        internal static string msgErrorCreateLayer { get { return "Errore nella creazione del layer"; } }
        internal static string msgSureDelObjectSel { get { return "Eliminare l'oggetto selezionato?"; } }
        internal static string msgSelPolyline { get { return "Selezionare una polilinea"; } }
        internal static string msgFindZero { get { return "\nNessun oggetto trovato."; } }
    }
}
