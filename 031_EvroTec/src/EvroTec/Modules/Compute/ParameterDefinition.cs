using System;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Definizione di un parametro disponibile per una combinazione (tipo elemento + metrica base).
    /// Servibile alla UI per generare dinamicamente il form di inserimento della quantità.
    ///
    /// Esempio: "Spessore" (m, geometrico) e "Coefficiente" (—, moltiplicatore).
    /// </summary>
    public sealed record ParameterDefinition(
        string Name,                    // chiave stabile es "Spessore"
        ParameterType Type,             // categoria semantica
        string DisplayLabel,            // label UI: "Spessore strato (m)"
        string UdM,                     // unità del singolo parametro (es "m", "—", "%")
        double DefaultValue,            // valore predefinito suggerito
        double? MinValue = null,
        double? MaxValue = null,
        string? HelpText = null);       // tooltip esplicativo
}
