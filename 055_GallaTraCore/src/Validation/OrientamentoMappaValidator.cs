namespace GallaTra.Core.Validation;

/// <summary>
/// Verifica scala e scarto dell'orientamento geometrico della mappa d'impianto
/// (Fase 8e-2).
/// </summary>
public static class OrientamentoMappaValidator
{
    /// <summary>Scarto relativo massimo ammesso tra scala nominale e stimata (imprecisione della registrazione).</summary>
    private const double TolleranzaScalaRelativa = 0.005; // 0,5%

    /// <summary>Scarto massimo ammesso di un punto di controllo, in millimetri grafici.</summary>
    private const double TolleranzaScartoMmGrafici = 0.25;

    /// <summary>True se il fattore di scala stimato dal fit è entro la tolleranza rispetto alla scala nominale.</summary>
    public static bool ScalaEntroTolleranza(double denominatoreScalaNominale, double fattoreScalaStimato, out double scartoRelativo)
    {
        // A scale or factor of zero or below has no meaning. NaN is returned as the deviation,
        // which fails every comparison.
        if (denominatoreScalaNominale <= 0 || fattoreScalaStimato <= 0)
        {
            scartoRelativo = double.NaN;
            return false;
        }

        // Example: nominal 2000, factor 1.004. Then 2000 / 1.004 = 1992.03 and the deviation is
        // 7.97 / 2000 = 0.0040, below 0.005, so it passes.
        double scalaAttesaStimata = denominatoreScalaNominale / fattoreScalaStimato;
        scartoRelativo = Math.Abs((denominatoreScalaNominale - scalaAttesaStimata) / denominatoreScalaNominale);
        // The comparison is strict: a deviation of exactly 0.5% fails.
        return scartoRelativo < TolleranzaScalaRelativa;
    }

    /// <summary>True se lo scarto di un punto di controllo, proiettato a scala nominale, è entro la tolleranza in millimetri grafici.</summary>
    public static bool ScartoPuntoEntroTolleranza(double scartoPlanimetricoMetri, double denominatoreScalaNominale, out double scartoMmGrafici)
    {
        if (denominatoreScalaNominale <= 0)
        {
            scartoMmGrafici = double.NaN;
            return false;
        }

        // Metres to graphic millimetres at nominal scale. 0.4 m at 1:2000 gives 0.4 × 1000 / 2000
        // = 0.2 mm, which passes.
        scartoMmGrafici = scartoPlanimetricoMetri * 1000.0 / denominatoreScalaNominale;
        // Inclusive, unlike the scale check: exactly 0.25 mm passes.
        return scartoMmGrafici <= TolleranzaScartoMmGrafici;
    }

    /// <summary>Numero minimo di punti di controllo per un fit affine significativo (raccomandato da CAT 39391/08: 9, europunti).</summary>
    public static bool NumeroPuntiSufficiente(int numeroPunti) => numeroPunti >= 4;

    /// <summary>Numero ottimale raccomandato dal metodo CAT 39391/08: i nove europunti.</summary>
    public static bool NumeroPuntiOttimale(int numeroPunti) => numeroPunti >= 9;
}
