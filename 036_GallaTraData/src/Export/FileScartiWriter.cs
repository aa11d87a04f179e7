using System.Globalization;
using System.Text;
using GallaTra.Core.Models;

namespace GallaTra.Data.Export;

/// <summary>
/// Scrive il file degli scarti: una riga di intestazione con nome file e data, una riga
/// con scala nominale, scala stimata e differenza, poi una riga di valori numerici per
/// ciascun punto.
///
/// Layout: colonne numeriche larghe 12 caratteri con 3 decimali, allineate a destra.
/// </summary>
public static class FileScartiWriter
{
    private const int LarghezzaCampo = 12;

    /// <summary>
    /// Scrive il file scarti con le righe-dato già pronte: per ogni punto si scrivono
    /// i cinque valori numerici dopo l'id.
    /// </summary>
    public static void Scrivi(
        string percorsoFile,
        string nomeFile,
        double denominatoreScalaNominale,
        double fattoreScalaStimato,
        IReadOnlyList<(string Id, double XTeorici, double YTeorici, double ZTeorici, double XRilevati, double YRilevati)> punti,
        DateTime? dataGenerazione = null)
    {
        // The optional date allows a fixed value, so output can be reproduced.
        var data = dataGenerazione ?? DateTime.Now;
        var testo = new StringBuilder();

        // Nome file + data "ddMMyy".
        testo.Append(nomeFile).Append("  ").AppendLine(data.ToString("ddMMyy", CultureInfo.InvariantCulture));

        // Scala nominale, scala ricavata dal fattore di scala stimato e loro differenza.
        double scalaNominaleQuota = fattoreScalaStimato > 0 ? denominatoreScalaNominale / fattoreScalaStimato : 0.0;
        double differenza = denominatoreScalaNominale - scalaNominaleQuota;
        testo.Append(CampoNumerico(denominatoreScalaNominale)).Append(CampoBlank())
             .Append(CampoNumerico(scalaNominaleQuota)).Append(CampoBlank())
             .AppendLine(CampoNumerico(differenza));

        // The id is not written; rows follow the order of the list.
        foreach (var (_, xTeorici, yTeorici, zTeorici, xRilevati, yRilevati) in punti)
        {
            testo.Append(CampoNumerico(xTeorici))
                 .Append(CampoNumerico(yTeorici))
                 .Append(CampoNumerico(zTeorici))
                 .Append(CampoNumerico(xRilevati))
                 .AppendLine(CampoNumerico(yRilevati));
        }

        // ASCII encoding turns any non-ASCII character in the file name into "?".
        File.WriteAllText(percorsoFile, testo.ToString(), Encoding.ASCII);
    }

    /// <summary>
    /// API di alto livello: per ogni punto comune con uno scarto nell'esito, scrive le
    /// coordinate attuali, le coordinate storiche trasformate con i parametri stimati e
    /// lo scarto planimetrico.
    /// </summary>
    public static void Scrivi(string percorsoFile, string nomeFile, double denominatoreScalaNominale,
        RisultatoRototraslazione esito, IReadOnlyList<PuntoComune> puntiComuni)
    {
        var righeDati = new List<(string Id, double XTeorici, double YTeorici, double ZTeorici, double XRilevati, double YRilevati)>();
        foreach (var punto in puntiComuni)
        {
            // Only common points with a residual are written; if ids repeat, the first residual
            // wins.
            var scarto = esito.Scarti.FirstOrDefault(s => s.IdPunto == punto.Storico.Id);
            if (scarto is null)
                continue;

            var (xTeorici, yTeorici) = esito.Parametri.Applica(punto.Storico.X, punto.Storico.Y);
            // Order must match the five-column layout of the lower-level method: transformed historic
            // X and Y, the planimetric residual in the third slot, then current X and Y.
            righeDati.Add((punto.Storico.Id, xTeorici, yTeorici, scarto.ScartoPlanimetrico, punto.Attuale.X, punto.Attuale.Y));
        }
        Scrivi(percorsoFile, nomeFile, denominatoreScalaNominale, esito.Parametri.Scala, righeDati);
    }

    private static string CampoNumerico(double valore)
    {
        var testo = valore.ToString("0.000", CultureInfo.InvariantCulture);
        // Values longer than the field are left unpadded and break column alignment.
        return testo.Length < LarghezzaCampo ? testo.PadLeft(LarghezzaCampo) : testo;
    }

    private static string CampoBlank() => new(' ', LarghezzaCampo);
}
