using System.Runtime.CompilerServices;

namespace ZenriTra.Dialogs.Abacos;

public partial class CAnAbacosDlg
{
    /// <summary>
    /// Registra nella traccia dell'applicazione un'operazione non riuscita, con il metodo e la
    /// riga da cui è segnalata.
    /// </summary>
    private static void TraceError([CallerMemberName] string csMember = "", [CallerLineNumber] int nLine = 0)
    {
        System.Diagnostics.Trace.TraceError("CAnAbacosDlg." + csMember + " (" + nLine + "): operazione non riuscita");
    }
}
