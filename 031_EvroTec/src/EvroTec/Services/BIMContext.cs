using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace EvroTec.Services;

/// <summary>
/// Accesso unico dei pannelli al disegno attivo: documento corrente, cambio di documento,
/// esecuzione nel contesto del documento e transazioni di lettura/scrittura.
/// </summary>
public interface IBIMContext
{
    /// <summary>Documento attivo, null se nessun disegno è aperto.</summary>
    Document? ActiveDocument { get; }

    /// <summary>Sollevato quando diventa attivo un altro documento.</summary>
    event EventHandler<Document>? DocumentChanged;

    /// <summary>Esegue l'azione sul documento attivo, col documento bloccato.</summary>
    void ExecuteInDocumentContext(Action<Document> action);

    /// <summary>Apre una transazione sul database attivo e la chiude senza modifiche.</summary>
    void ReadFromDatabase(Action<Transaction, Database> action);

    /// <summary>Apre una transazione sul database attivo, col documento bloccato, e la conferma.</summary>
    void WriteToDatabase(Action<Transaction, Database> action);

    /// <summary>Accoda un comando sulla riga di comando del documento attivo.</summary>
    void SendCommand(string command);
}

/// <summary>Pannello o controllo che riceve il contesto BIM.</summary>
public interface IHasBIMContext
{
    IBIMContext? BIMContext { get; set; }
}

/// <summary>Contesto BIM del processo, legato al DocumentManager di AutoCAD.</summary>
public sealed class BIMContext : IBIMContext
{
    private static readonly Lazy<BIMContext> _instance = new(() => new BIMContext());

    public static IBIMContext Instance => _instance.Value;

    public event EventHandler<Document>? DocumentChanged;

    private BIMContext()
    {
        var dm = AcadApp.DocumentManager;
        if (dm != null)
            dm.DocumentActivated += (s, e) =>
            {
                if (e.Document != null)
                    DocumentChanged?.Invoke(this, e.Document);
            };
    }

    public Document? ActiveDocument => AcadApp.DocumentManager?.MdiActiveDocument;

    public void ExecuteInDocumentContext(Action<Document> action)
    {
        ArgumentNullException.ThrowIfNull(action);
        var doc = ActiveDocument;
        if (doc == null) return;
        using (doc.LockDocument())
            action(doc);
    }

    public void ReadFromDatabase(Action<Transaction, Database> action)
    {
        ArgumentNullException.ThrowIfNull(action);
        var doc = ActiveDocument;
        if (doc == null) return;
        var db = doc.Database;
        using var tr = db.TransactionManager.StartTransaction();
        action(tr, db);
        tr.Commit();
    }

    public void WriteToDatabase(Action<Transaction, Database> action)
    {
        ArgumentNullException.ThrowIfNull(action);
        var doc = ActiveDocument;
        if (doc == null) return;
        var db = doc.Database;
        using (doc.LockDocument())
        using (var tr = db.TransactionManager.StartTransaction())
        {
            action(tr, db);
            tr.Commit();
        }
    }

    public void SendCommand(string command)
    {
        var doc = ActiveDocument;
        if (doc == null || string.IsNullOrWhiteSpace(command)) return;
        doc.SendStringToExecute(command.EndsWith(" ") ? command : command + " ", true, false, true);
    }
}
