/*
 * Turns reconciled quantity items into priced estimate rows, per-node WBS totals and a summary
 * with surcharges that depend on the measurement profile. Build reads the profile and rules from
 * the drawing database and loads WBS data. It then runs three steps in order. BuildRows prices
 * each item and sorts the rows. ComputeWbsTotals groups the rows by WBS node and rolls the amounts
 * up the tree. BuildSummary splits priced from unpriced amounts and adds extras such as safety
 * costs, contingency or VAT, depending on the profile.
 */
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Compute;

namespace EvroTec.Modules.Compute;

public static class ComputeOrchestrator
{
    /// <summary>
    /// The steps run in a fixed order because the totals read the finished row list and the summary
    /// reads both the rows and the totals. EnsureLoaded runs before the rows are built because
    /// BuildSingleRow queries WbsManager for node suggestions and labels.
    /// </summary>
    public static OrchestratorResult Build(
        Database                 db,
        ReconciliationOutput     reconciled,
        ExtractionResult         extraction)
    {
        // Leggi richieste UNA VOLTA prima del loop — non per riga
        var rules   = MeasurementProfileManager.GetEffectiveRules(db);
        var profile = MeasurementProfileManager.GetEffectiveProfile(db);

        // Assicura che WBS e buzzwords siano caricati
        WbsManager.EnsureLoaded(db);

        var rows = BuildRows(db, reconciled, extraction);
        var wbsTotals = ComputeWbsTotals(db, rows);
        var summary   = BuildSummary(rows, wbsTotals, profile, rules);

        return new OrchestratorResult(rows, wbsTotals, summary);
    }

    // ── Costruisce le righe ────────────────────────────────────────────────
    private static List<ComputeRow> BuildRows(
        Database             db,
        ReconciliationOutput reconciled,
        ExtractionResult     extraction)
    {
        // The list is given the enriched item count as its initial capacity.
        var rows = new List<ComputeRow>(reconciled.EnrichedItems.Count);

        // Each (item, result) pair becomes one row. An exception while building a row drops that
        // item entirely, so the row count can be lower than the item count and that item's amount
        // appears in no total.
        foreach (var (item, result) in reconciled.Pairs())
        {
            try
            {
                var row = BuildSingleRow(db, item, result);
                rows.Add(row);
            }
            catch (Exception)
            {
                // Riga saltata — non blocca il compute
            }
        }

        // Ordina per WBS node + layer + handle per output deterministico
        rows.Sort((a, b) =>
        {
            // Rows are ordered by WBS id, then layer, then handle, all compared
            // case-insensitively, so rows of one node sit together and are grouped by layer within
            // it.
            int cmp = string.Compare(a.WbsNodeId, b.WbsNodeId, StringComparison.OrdinalIgnoreCase);
            if (cmp != 0) return cmp;
            cmp = string.Compare(a.LayerName, b.LayerName, StringComparison.OrdinalIgnoreCase);
            if (cmp != 0) return cmp;
            return string.Compare(a.Handle, b.Handle, StringComparison.OrdinalIgnoreCase);
        });

        return rows;
    }

    private static ComputeRow BuildSingleRow(
        Database         db,
        QuantityItem     item,
        ReconciliationResult result)
    {
        // Cerca voce prezzario per unit price
        PrezziarioItem? pzItem = null;
        // The price list is searched only when the item carries a code; otherwise pzItem stays
        // null and every price-list fallback below is skipped.
        if (!string.IsNullOrEmpty(item.PrezziarioCode))
            pzItem = PrezziarioManager.FindByCode(item.PrezziarioCode);

        // The unit of measure from the price list wins over the item's own unit.
        string udm        = pzItem?.UdM    ?? item.UdM;
        // The unit price comes from the per-item override first, then the price-list price, then
        // zero. For example, with no override, a list price of 20 and a quantity of 12.5, the
        // total is 250. Converting the quantity to decimal throws for NaN, infinity or values
        // outside decimal's range, and BuildRows then skips the row.
        decimal unitPrice = item.UnitPriceOverride
                         ?? pzItem?.UnitPrice
                         ?? 0m;
        double quantity   = item.Quantity;
        decimal total     = unitPrice * (decimal)quantity;

        // WBS node
        string wbsNodeId = item.WbsNodeId;
        // Items without a node get one suggested from their element type. When there is no
        // suggestion the id is empty, and such rows group under the empty key in the totals and
        // sort first.
        if (string.IsNullOrEmpty(wbsNodeId))
        {
            // Fallback a suggest semplice
            var suggested = WbsManager.SuggestNode(
                db, item.ElementType);
            wbsNodeId = suggested?.Id ?? string.Empty;
        }

        var description = pzItem?.Description
                       ?? FallbackDescription(item.ElementType, item.MepType);

        var wbsNode = WbsManager.GetNode(db, wbsNodeId);
        // When no node matches, including for an empty id, the raw id is used as the label.
        var wbsLabel = wbsNode?.Label ?? wbsNodeId;

        return new ComputeRow(
                          Handle:               item.Handle,
                          LayerName:            item.LayerName,
                          ElementType:          item.ElementType,
                          MepType:              item.MepType,
                          System:               item.System,
                          WbsNodeId:            wbsNodeId,
                          PrezziarioCode:       item.PrezziarioCode ?? string.Empty,
                          Description:          description,
                          Quantity:             quantity,
                          UdM:                  udm,
                          UnitPrice:            unitPrice,
                          TotalPrice:           total,
                          Source:               result.Source,
                          HasDiscrepancy:       result.HasDiscrepancy,
                          DiscrepancyPercent:   result.DiscrepancyPercent,
                          VanoHandle:           item.VanoHandle,
                          VanoName:             item.VanoName,
                          SecondaryQuantity:    item.SecondaryQuantity,
                          SecondaryUdM:         item.SecondaryUdM,
                          LevelName:            item.LevelName,
                          WbsNodeLabel:         wbsLabel);
    }

    // ── Calcola totali WBS ────────────────────────────────────────────────
    private static WbsTotals ComputeWbsTotals(
        Database           db,
        List<ComputeRow>   rows)
    {
        // Rows are grouped case-insensitively by node id into entries that hold the sum of their
        // row totals and the row count. ChildrenTotal starts at zero and is filled by the
        // propagation loop.
        var directTotals = rows
            .GroupBy(r => r.WbsNodeId, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(
                g => g.Key,
                g => new WbsNodeTotal(
                    NodeId:        g.Key,
                    DirectTotal:   g.Sum(r => r.TotalPrice),
                    ChildrenTotal: 0m,
                    RowCount:      g.Count()),
                StringComparer.OrdinalIgnoreCase);

        // Propaga verso l'alto — dai nodi più profondi ai genitori
        var allNodes = WbsManager.GetAll(db)
            .OrderByDescending(n => GetDepth(n.Id)).ToList();

        // Nodes are visited deepest first, so a node's ChildrenTotal is complete before it passes
        // its own total upward. For example, "1.1.1" with 100 adds 100 to "1.1". Then "1.1",
        // holding 50 directly, passes its total of 150 to "1".
        foreach (var node in allNodes)
        {
            // Nodes with a null parent are roots and have nowhere to add their total.
            if (node.ParentId == null) continue;

            // Total includes ChildrenTotal, so amounts from deeper levels reach every ancestor. A
            // node with no rows has an entry only if one of its children already created it as a
            // parent; otherwise it contributes zero.
            decimal childTotal = directTotals.TryGetValue(node.Id, out var ct)
                ? ct.Total
                : 0m;

            // A parent with no rows of its own gets a zero entry. It therefore appears in All with
            // a RowCount of 0.
            if (!directTotals.ContainsKey(node.ParentId))
                directTotals[node.ParentId] = new WbsNodeTotal(
                    node.ParentId, 0m, 0m, 0);

            var parent = directTotals[node.ParentId];
            // WbsNodeTotal is an immutable record, so `with` builds an updated copy, which
            // replaces the stored one.
            directTotals[node.ParentId] = parent with
            {
                ChildrenTotal = parent.ChildrenTotal + childTotal
            };
        }

        return new WbsTotals(directTotals);
    }

    // Profondità WBS per ordinamento propagazione
    private static int GetDepth(string nodeId)
        => nodeId.Count(c => c == '.' || c == '-');

    // ── Sommario ──────────────────────────────────────────────────────────
    private static ComputeSummary BuildSummary(
        List<ComputeRow>    rows,
        WbsTotals           wbsTotals,
        MeasurementProfile  profile,
        MeasurementRules    rules)
    {
        // The contract subtotal counts only rows with a price-list code. The extras are
        // percentages of this figure.
        decimal contractSubtotal = rows
            .Where(r =>  !string.IsNullOrEmpty(r.PrezziarioCode))
            .Sum(r => r.TotalPrice);

        // Rows without a code can still have a non-zero total through UnitPriceOverride. They are
        // reported separately and stay out of runningTotal.
        decimal unpricedSubtotal = rows
            .Where(r => string.IsNullOrEmpty(r.PrezziarioCode))
            .Sum(r => r.TotalPrice);

        var extras = new List<ComputeExtraRow>();
        decimal runningTotal = contractSubtotal;

        // The profile id is upper-cased so that matching ignores case. "ITA" and any unrecognised
        // id share the default branch.
        switch (profile.Id.ToUpperInvariant())
        {
            case "UK_NRM2":
            {
                if (rules.IncludePreliminaries && rules.PreliminaryPercent > 0)
                {
                    // Percentages are stored as doubles and converted to a fraction of the
                    // contract subtotal; for example, 5% of 10,000 gives 500.
                    decimal pr = contractSubtotal * (decimal)(rules.PreliminaryPercent / 100);
                    extras.Add(new ComputeExtraRow(
                        $"Preliminaries ({rules.PreliminaryPercent:0.##}%)",
                        pr, rules.PreliminaryPercent, ComputeExtraType.Preliminaries));
                    runningTotal += pr;
                }
                if (rules.IncludeContingency && rules.ContingencyPercent > 0)
                {
                    decimal co = contractSubtotal * (decimal)(rules.ContingencyPercent / 100);
                    extras.Add(new ComputeExtraRow(
                        $"Contingencies ({rules.ContingencyPercent:0.##}%)",
                        co, rules.ContingencyPercent, ComputeExtraType.Contingency));
                    runningTotal += co;
                }
                break;
            }
            // These profiles add only a contingency.
            case "CSI":
            case "DE_VOB":
            {
                if (rules.IncludeContingency && rules.ContingencyPercent > 0)
                {
                    decimal co = contractSubtotal * (decimal)(rules.ContingencyPercent / 100);
                    extras.Add(new ComputeExtraRow(
                        $"Contingency ({rules.ContingencyPercent:0.##}%)",
                        co, rules.ContingencyPercent, ComputeExtraType.Contingency));
                    runningTotal += co;
                }
                break;
            }
            case "ITA":
            default:
            {
                // Sicurezza is added into runningTotal, so it becomes part of the base that IVA is
                // computed on.
                if (rules.IncludeSicurezza && rules.SicurezzaPercent > 0)
                {
                    decimal si = contractSubtotal * (decimal)(rules.SicurezzaPercent / 100);
                    extras.Add(new ComputeExtraRow(
                        $"Oneri per la sicurezza ({rules.SicurezzaPercent:0.##}%)",
                        si, rules.SicurezzaPercent, ComputeExtraType.Sicurezza));
                    runningTotal += si;
                }
                if (rules.IncludeIva && rules.IvaPercent > 0)
                {
                    // IVA is charged on runningTotal after sicurezza but is not added to it, so
                    // Imponibile stays net of tax. For example, 10,000 plus 3% gives 10,300, and
                    // 22% IVA on that is 2,266.
                    decimal iva = runningTotal * (decimal)(rules.IvaPercent / 100);
                    extras.Add(new ComputeExtraRow(
                        $"IVA {rules.IvaPercent:0.##}%",
                        iva, rules.IvaPercent, ComputeExtraType.Iva));
                }
                break;
            }
        }

        decimal grandTotal = extras
            .Aggregate(runningTotal, (acc, e) =>
                e.ExtraType == ComputeExtraType.Iva ? acc + e.Amount : acc);

        // Grand total = subtotale ante imposte + IVA
        var ivaExtra = extras.FirstOrDefault(e => e.ExtraType == ComputeExtraType.Iva);
        // Only the IVA extra goes on top, because preliminaries, contingency and sicurezza are
        // already in runningTotal. Continuing the example, the grand total is 12,566. Without IVA,
        // the grand total equals Imponibile.
        grandTotal = ivaExtra is not null
            ? runningTotal + ivaExtra.Amount
            : runningTotal;

        // The currency is read from the active document's database, not from the db argument
        // passed to Build.
        CurrencyCode currency = MeasurementProfileManager.GetEffectiveCurrency(
            Autodesk.AutoCAD.ApplicationServices.Core.Application
                    .DocumentManager.MdiActiveDocument!.Database);

        // UnassignedCount counts the same code-less rows whose amounts make up TotaleNonAssegnato.
        return new ComputeSummary(
            ProfileId:        profile.Id,
            TotaleLavori:       contractSubtotal,
            TotaleNonAssegnato: unpricedSubtotal,
            Imponibile:         runningTotal,
            Extras:           extras,
            TotaleGenerale:     grandTotal,
            Currency:         currency,
            DiscrepancyCount: rows.Count(r => r.HasDiscrepancy),
            UnassignedCount:  rows.Count(r => string.IsNullOrEmpty(r.PrezziarioCode)));
    }

    // ── Descrizione fallback ──────────────────────────────────────────────
    private static string FallbackDescription(BimElementType type, MepElementType? mepType)
    {
        // An MEP element without a subtype falls through to the general switch. That switch has no
        // Mep arm, so it yields "Elemento BIM".
        if (type == BimElementType.Mep && mepType.HasValue)
            return mepType.Value switch
            {
                MepElementType.Pipe       => "Tubazione",
                MepElementType.Duct       => "Canale aria",
                MepElementType.CableTray  => "Passerella cavi",
                MepElementType.Cable      => "Cavo",
                MepElementType.Fixture    => "Apparecchio",
                _                        => "Elemento MEP"
            };

        return type switch
        {
            BimElementType.Wall        => "Muratura",
            BimElementType.Floor       => "Solaio",
            BimElementType.Ceiling     => "Controsoffitto",
            BimElementType.Roof        => "Copertura",
            BimElementType.VaultedRoof => "Copertura a falde",
            BimElementType.Pillar      => "Pilastro",
            BimElementType.Column      => "Colonna",
            BimElementType.Stair       => "Scala",
            BimElementType.Landing     => "Pianerottolo",
            BimElementType.Vault       => "Volta",
            BimElementType.Door        => "Porta",
            BimElementType.Window      => "Finestra",
            BimElementType.DoorWindow  => "Portafinestra",
            BimElementType.Generic     => "Elemento generico",
            _                         => "Elemento BIM"
        };
    }
}

// ── Tipi di supporto ──────────────────────────────────────────────────────

/// <summary>
/// Risultato dell'orchestratore — tutto il necessario per il Compute manager.
/// </summary>
public sealed record OrchestratorResult(
    IReadOnlyList<ComputeRow> Rows,
    WbsTotals                 WbsTotals,
    ComputeSummary            Summary);

/// <summary>
/// Totali per nodo WBS.
/// </summary>
public sealed class WbsTotals
{
    /// <summary>
    /// This holds the dictionary built by ComputeWbsTotals with a case-insensitive comparer, so
    /// each getter ignores case. Each getter returns zero for an unknown id.
    /// </summary>
    private readonly IReadOnlyDictionary<string, WbsNodeTotal> _totals;

    internal WbsTotals(Dictionary<string, WbsNodeTotal> totals)
        => _totals = totals;

    /// <summary>Totale del nodo incluso i figli.</summary>
    public decimal GetTotal(string nodeId)
        => _totals.TryGetValue(nodeId, out var t) ? t.Total : 0m;

    /// <summary>Totale diretto (solo righe assegnate a questo nodo).</summary>
    public decimal GetDirect(string nodeId)
        => _totals.TryGetValue(nodeId, out var t) ? t.DirectTotal : 0m;

    /// <summary>Numero di righe assegnate a questo nodo.</summary>
    public int GetRowCount(string nodeId)
        => _totals.TryGetValue(nodeId, out var t) ? t.RowCount : 0;

    /// <summary>
    /// This includes parent entries created only during propagation, which have a DirectTotal and
    /// RowCount of zero.
    /// </summary>
    public IEnumerable<WbsNodeTotal> All => _totals.Values;
}

/// <summary>
/// Totale di un nodo WBS — diretto + propagato dai figli.
/// </summary>
public sealed record WbsNodeTotal(
    string  NodeId,
    decimal DirectTotal,
    decimal ChildrenTotal,
    int     RowCount)
{
    /// <summary>
    /// ChildrenTotal already includes every deeper level, so Total is the full subtree amount.
    /// </summary>
    public decimal Total => DirectTotal + ChildrenTotal;
}
