using System.Collections.Generic;
using System.Linq;

namespace EvroTec.AcustiQ.Kernel;

/// <summary>
/// Versione dello schema di output prodotto dal kernel.
///
/// Convenzione di evoluzione:
/// - campo opzionale nuovo = minor bump (1.0.0 -> 1.1.0);
/// - cambio o rinomina di campo esistente = major bump e nuovo nome di formato;
/// - una versione non elencata in <see cref="Supported"/> non è supportata.
/// </summary>
public static class AcusticSchemaVersion
{
    /// <summary>
    /// Unica verità del formato corrente. <see cref="AcusticOutputModel"/> lo usa come valore
    /// predefinito del proprio <c>SchemaVersion</c>.
    /// </summary>
    public const string Current = "1.0.0";

    /// <summary>
    /// Holds only Current; per the convention above, earlier versions must be added here by hand to
    /// stay supported when Current changes.
    /// </summary>
    public static readonly IReadOnlyList<string> Supported = new[]
    {
        Current,
    };

    /// <summary>
    /// Exact, case-sensitive string match; "1.0" does not match "1.0.0".
    /// </summary>
    public static bool IsSupported(string version) => Supported.Contains(version);
}
