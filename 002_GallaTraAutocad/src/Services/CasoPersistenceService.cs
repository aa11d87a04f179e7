using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace GallaTra.Autocad.Services;

// Memorizza il caso di riconfinamento (JSON) nel disegno stesso: un Xrecord nel dizionario degli
// oggetti con nome, così il caso viaggia con il DWG e si riapre con il disegno.
public static class CasoPersistenceService
{
    private const string ChiaveDizionario = "GALLATRA_RICONFINAMENTO";

    // Un valore di testo di un Xrecord ha una lunghezza massima: il JSON viene spezzato in blocchi.
    private const int LunghezzaBlocco = 250;

    /// <summary>Il JSON del caso memorizzato nel disegno, o null se il disegno non ne ha uno.</summary>
    public static string? Carica(Document doc)
    {
        if (doc == null)
        {
            return null;
        }

        Database db = doc.Database;
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (!nod.Contains(ChiaveDizionario))
            {
                return null;
            }

            var xrec = tr.GetObject(nod.GetAt(ChiaveDizionario), OpenMode.ForRead) as Xrecord;
            ResultBuffer? dati = xrec?.Data;
            if (dati == null)
            {
                return null;
            }

            var sb = new System.Text.StringBuilder();
            foreach (TypedValue tv in dati)
            {
                if (tv.TypeCode == (short)DxfCode.Text)
                {
                    sb.Append((string)tv.Value);
                }
            }
            return sb.ToString();
        }
    }

    /// <summary>Scrive (o sostituisce) il JSON del caso nel disegno.</summary>
    public static void Salva(Document doc, string json)
    {
        if (doc == null)
        {
            return;
        }

        var dati = new ResultBuffer();
        for (int i = 0; i < json.Length; i += LunghezzaBlocco)
        {
            dati.Add(new TypedValue((int)DxfCode.Text, json.Substring(i, Math.Min(LunghezzaBlocco, json.Length - i))));
        }

        Database db = doc.Database;
        using (AnRiconfPromptMng.LockIfNeeded(doc))
        using (Transaction tr = db.TransactionManager.StartTransaction())
        {
            var nod = (DBDictionary)tr.GetObject(db.NamedObjectsDictionaryId, OpenMode.ForRead);
            if (nod.Contains(ChiaveDizionario)
                && tr.GetObject(nod.GetAt(ChiaveDizionario), OpenMode.ForWrite) is Xrecord esistente)
            {
                esistente.Data = dati;
            }
            else
            {
                nod.UpgradeOpen();
                var xrec = new Xrecord { Data = dati };
                nod.SetAt(ChiaveDizionario, xrec);
                tr.AddNewlyCreatedDBObject(xrec, true);
            }
            tr.Commit();
        }
    }
}
