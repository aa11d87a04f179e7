using System;
using System.Collections.Generic;
using System.Linq;

namespace EvroTec.Modules.Compute
{
    /// <summary>
    /// Associazione atomica tra un prezzo e una quantità.
    /// Caratteristiche:
    ///  - <see cref="BindingId"/> identificativo del collegamento
    ///  - <see cref="PrezziarioCode"/> referenzia una voce del prezziario
    ///  - <see cref="Mode"/> definisce se la quantità è geometrica, parametrica, fissa o manuale
    ///  - <see cref="Parameters"/> contiene i parametri correnti (es "Spessore"=0.08, "Coefficiente"=1.10)
    ///  - <see cref="WbsNodeId"/> e <see cref="TypologyId"/> servono per Computo + classificazione gerarchica
    /// </summary>
    public sealed record QuantityBinding(
        string BindingId,
        string PrezziarioCode,
        QuantityMode Mode,
        BaseDimension BaseDimension,
        IReadOnlyDictionary<string, double> Parameters,
        IReadOnlyList<ParameterDefinition> ParameterDefs,
        string WbsNodeId,
        string? TypologyId = null,
        decimal? UnitPriceOverride = null)
    {
        /// <summary>
        /// Calcola la quantità effettiva per UN singolo elemento BIM:
        ///
        ///   Auto        → v0
        ///   Parametric  → v0 × prodotto di tutti i parametri (v0 se non ce ne sono)
        ///   Fixed       → Fixed_Value se presente, altrimenti v0
        ///   altri       → v0
        /// </summary>
        public double ComputeQuantity(double baseDimensionValue)
        {
            // Auto, and any mode not handled below, returns the base dimension unchanged, so an
            // unknown mode never yields zero.
            switch (Mode)
            {
                case QuantityMode.Auto:
                    return baseDimensionValue;

                case QuantityMode.Parametric:
                    {
                        // With no parameters the product would be just the base value anyway; the
                        // break falls through to that same return.
                        if (Parameters.Count > 0)
                        {
                            // Every parameter value multiplies in, whatever its key, so a stray
                            // Fixed_Value entry would also scale the result. Example: base 20 m²
                            // with Spessore 0.08 and Coefficiente 1.10 gives 20 × 0.08 × 1.10 =
                            // 1.76.
                            return Parameters.Aggregate(
                                baseDimensionValue,
                                (acc, kv) => acc * kv.Value);
                        }
                        break;
                    }

                // Fixed mode only looks at Fixed_Value; other parameters are ignored, and without
                // that key the geometric base is kept.
                case QuantityMode.Fixed:
                    return Parameters.TryGetValue(PredefinedParameters.FixedValueKey, out var f) ? f : baseDimensionValue;
            }

            return baseDimensionValue;
        }
    }

    /// <summary>
    /// Stato aggregato delle associazioni per UN elemento BIM (path 3D).
    /// </summary>
    public sealed record ComputeBinding(
        string EntityHandle,          // Handle univoco elemento BIM (muro/solaio/pilastro/...)
        string TypologyId,            // tipologia scelta per l'elemento
        IReadOnlyList<QuantityBinding> Bindings)
    {
        /// <summary>True se almeno un binding ha una voce di prezziario assegnata.</summary>
        public bool HasAnyBinding => Bindings.Any(b => !string.IsNullOrEmpty(b.PrezziarioCode));

        /// <summary>Numero di binding con voce di prezziario assegnata.</summary>
        public int AssignedCount => Bindings.Count(b => !string.IsNullOrEmpty(b.PrezziarioCode));
    }
}
