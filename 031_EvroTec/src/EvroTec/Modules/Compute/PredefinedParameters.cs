/*
 * Holds the stable parameter keys and three predefined parameter definitions, and chooses which of
 * them to offer for a unit and base dimension. Suggest normalizes the unit, then tests the two
 * volume cases before the generic geometric-unit case; elementType does not affect the choice.
 */
using System;
using System.Collections.Generic;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Catalogo standard dei parametri disponibili per il Computo Parametrico.
    /// </summary>
    public static class PredefinedParameters
    {
        // -- Chiavi stabili ------------------------------------------------

        /// <summary>Chiavi usate in QuantityBinding.Parameters.</summary>
        public const string FixedValueKey = "Fixed_Value";
        /// <summary>
        /// CoefficientKey and ThicknessKey become the Name of the definitions below, while
        /// FixedValueKey is the key ComputeQuantity reads in Fixed mode.
        /// </summary>
        public const string CoefficientKey = "Coefficiente";
        public const string ThicknessKey = "Spessore";

        // -- Parametri predefiniti -----------------------------------------

        public static readonly ParameterDefinition Thickness = new(
            Name: ThicknessKey,
            Type: ParameterType.Geometric,
            DisplayLabel: "Spessore strato (m)",
            UdM: "m",
            DefaultValue: 0.08,
            MinValue: 0.001,
            MaxValue: 2.00,
            HelpText: "Es: 0.08 per massetto 8cm, 0.12 per cappotto 12cm");

        public static readonly ParameterDefinition Coefficient = new(
            Name: CoefficientKey,
            Type: ParameterType.Coefficient,
            DisplayLabel: "Coefficiente (es. 1.10 per sfrido 10%)",
            UdM: "—",
            DefaultValue: 1.10,
            MinValue: 0.5,
            MaxValue: 5.0,
            HelpText: "Moltiplica la quantità geometrica. 1.0 = nessuna maggiorazione");

        /// <summary>
        /// No MaxValue is given, so the manual quantity has only a lower bound of 0.
        /// </summary>
        public static readonly ParameterDefinition FixedValue = new(
            Name: FixedValueKey,
            Type: ParameterType.Fixed,
            DisplayLabel: "Quantità manuale",
            UdM: "—",
            DefaultValue: 0.0,
            MinValue: 0,
            HelpText: "Inserisci il valore direttamente (ignora la geometria)");

        // -- Per tipo elemento -------------------------------------------

        /// <summary>
        /// Parametri suggeriti per combinazione (tipo BIM + metrica).
        /// La UI mostra questi parametri quando si sceglie la modalità Parametrico.
        /// </summary>
        public static IReadOnlyList<ParameterDefinition> Suggest(
            BimElementType elementType,
            BaseDimension baseDim,
            string vocalUdM)
        {
            // Lowercasing and trimming let inputs such as " M³" match the literals below.
            string udm = vocalUdM.ToLowerInvariant().Trim();

            // This test must come before the generic check, which would otherwise match "m³" and
            // offer only Coefficient.
            if (baseDim == BaseDimension.Volume && udm == "m³")
            {
                // Es: Massetto a volume → Spessore
                return new[] { Thickness };
            }
            if (baseDim == BaseDimension.Volume && udm == "kg")
            {
                // A volume priced in kilograms gets both thickness and coefficient.
                return new[] { Thickness, Coefficient };
            }
            // Any base dimension with a geometric unit lands here, e.g. Area with "m²" yields only
            // Coefficient.
            if (udm == "m²" || udm == "m³" || udm == "m")
            {
                // Metrica geometrica: solo coefficiente
                return new[] { Coefficient };
            }

            // Other units, such as "kg" without a volume basis, get no parameters.
            return Array.Empty<ParameterDefinition>();
        }
    }
}
