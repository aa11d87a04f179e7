using Autodesk.AutoCAD.DatabaseServices;
using GallaTra.Core.Enums;

namespace GallaTra.Autocad.Services;

public static partial class CadLibrettoStoricoRenderer
{
    private const string FileLinetype = "acadiso.lin";

    /// <summary>
    /// Nome del tipo di linea per lo stile del segmento storico (art. 30): continua, tratteggiata
    /// o punteggiata. Il tipo di linea viene caricato dal file standard se il disegno non lo ha;
    /// se non è caricabile si ripiega sulla linea continua.
    /// </summary>
    private static string AssicuraLinetype(Database db, Transaction tr, StileSegmentoStorico stile)
    {
        string nome = stile switch
        {
            StileSegmentoStorico.Tratteggiata => "DASHED",
            StileSegmentoStorico.Punteggiata => "DOTTED",
            _ => "Continuous",
        };

        LinetypeTable lt = (LinetypeTable)tr.GetObject(db.LinetypeTableId, OpenMode.ForRead);
        if (lt.Has(nome))
        {
            return nome;
        }

        try
        {
            db.LoadLineTypeFile(nome, FileLinetype);
        }
        catch
        {
            // File dei tipi di linea non disponibile: resta la linea continua.
        }

        return lt.Has(nome) ? nome : "Continuous";
    }
}
