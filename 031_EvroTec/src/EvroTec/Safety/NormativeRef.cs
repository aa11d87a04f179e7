using System.Collections.Generic;

namespace EvroTec.Safety
{
    /// <summary>
    /// Riferimento normativo con mapping al rischio coperto.
    /// </summary>
    public sealed record NormativeRef(
    string                         Article,
    string                         Title,
    string                         TriggerDescription,
    IReadOnlyList<SafetyRiskCode>  CoveredRisks);
}
