using GallaTra.Core.Enums;

namespace GallaTra.Core.Validation;

/// <summary>
/// Verifica che lo scarto tra la distanza dell'atto e quella rimisurata
/// rientri nella tolleranza ammessa per la zona: sotto i 300 m la tolleranza
/// cresce linearmente con la distanza, oltre è costante.
/// </summary>
public static class TolleranzaRilievoValidator
{
    /// <summary>
    /// Tolleranza massima ammessa in metri per una linea della distanza
    /// data, funzione della zona.
    /// </summary>
    public static double TolleranzaMetri(double distanzaAttoMetri, ZonaRilievo zona)
    {
        // At exactly 300 m the constant value applies.
        bool sottoSoglia = distanzaAttoMetri < 300;

        // Example, urban zone at 100 m: 0.05 + 0.0013 × 100 = 0.18 m. Just below 300 m the linear
        // formulas give about 0.44, 0.53 and 0.70 m against the constants 0.45, 0.55 and 0.7.
        return zona switch
        {
            ZonaRilievo.UrbanaOEspansioneUrbanistica =>
                sottoSoglia ? 0.05 + 0.0013 * distanzaAttoMetri : 0.45,
            ZonaRilievo.ExtraurbanaPianeggianteOOndulata =>
                sottoSoglia ? 0.05 + 0.0016 * distanzaAttoMetri : 0.55,
            ZonaRilievo.ExtraurbanaTerrenoSfavorevole =>
                sottoSoglia ? 0.1 + 0.002 * distanzaAttoMetri : 0.7,
            _ => throw new ArgumentOutOfRangeException(nameof(zona)),
        };
    }

    /// <summary>
    /// True se |distanza atto − distanza rimisurata| rientra entro la
    /// tolleranza della zona data.
    /// </summary>
    public static bool EntroTolleranza(double distanzaAttoMetri, double distanzaRimisurataMetri, ZonaRilievo zona,
        out double scartoAssolutoMetri, out double tolleranzaMetri)
    {
        scartoAssolutoMetri = Math.Abs(distanzaAttoMetri - distanzaRimisurataMetri);
        tolleranzaMetri = TolleranzaMetri(distanzaAttoMetri, zona);
        // Strict: a deviation equal to the tolerance fails.
        return scartoAssolutoMetri < tolleranzaMetri;
    }
}
