using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.AcustiQ.Catalog;
using EvroTec.AcustiQ.Kernel;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;
using EvroTec.Modules.Compute;

namespace EvroTec.AcustiQ.Host;

/// <summary>
/// Costruisce un <see cref="AcusticInputModel"/> a partire dai dati BIM del progetto
/// EvroTec, nel formato consumato dal kernel di calcolo. L'indicizzazione vani/muri è
/// delegata a <see cref="VanoTopologyResolver"/> (G1-C-04): la classificazione di ogni
/// muro come interno/perimetrale/anomalo e le adiacenze vano-vano sono calcolate lì,
/// non riscoperte qui per ogni batch.
///
/// G3-B-01: per gli elementi senza dati fisici tracciabili (stratigrafia/Rw) viene
/// emesso un warning esplicito — MAI un valore plausibile inventato.
/// </summary>
public static class AcusticInputModelBuilder
{
    /// <param name="host">
    /// Capacità del processo host (log, progresso, cancellazione). Se omesso, sostituito
    /// con <see cref="AcusticSolverHost.Null"/>.
    /// </param>
    public static AcusticInputModel Build(
        Database db,
        ElementDataProvider elementDataProvider,
        AcusticSolverHost? host = null,
        List<string>? warnings = null,
        List<string>? flankingDiagnostics = null)
    {
        // A null host is replaced by the no-op host, so every later ReportProgress, Log and
        // Cancellation call can skip null checks.
        host ??= AcusticSolverHost.Null;
        // When the caller passes no list, warnings still accumulate but are discarded on return;
        // pass a list to read them.
        warnings ??= new List<string>();
        // G3-A-04: path rejection warnings are verbose (one per rejected pair per
        // junction per verification) and only useful for a specific investigation.
        // Routed to their own list, by default a throwaway, so they stop saturating
        // the user-facing warnings list.
        flankingDiagnostics ??= new List<string>();

        host.ReportProgress(0.0, "Costruzione indice muro-vani");
        int vanoCount = VanoManager.GetAll(db).Count;
        // This whole-wall index is used only for classification and the anomaly warnings; flanking
        // candidates come from the segment-based associations built below.
        IReadOnlyDictionary<string, List<string>> wallVanoIndex = VanoTopologyResolver.BuildWallVanoIndex(db);
        host.Log($"Diagnostica: {vanoCount} vani registrati, {wallVanoIndex.Count} muri rilevati " +
               $"come perimetrali di almeno un vano (via ResolveWalls — solo muri Line con MelteRex_BIM_Data, tolleranza 0.5).");

        host.ReportProgress(0.15, "Rilevamento adiacenze per sovrapposizione di segmenti");
        // G3-B-02: pairs are derived from actual segment overlap, so each one carries
        // the single intervening wall by construction, also when two vani share the
        // same wall.
        IReadOnlyList<VanoTopologyResolver.SegmentAdjacency> segmentAdjacencies =
            VanoTopologyResolver.BuildSegmentAdjacency(db, 0.01, 0.05);
        // Flanking candidates are looked up in these segment-based associations, not in
        // wallVanoIndex, so a wall counts for a vano only where a segment really bounds it.
        IReadOnlyDictionary<string, List<string>> wallVanoAssociations =
            VanoTopologyResolver.BuildWallVanoAssociations(db, 0.01);
        host.Log($"Diagnostica: {segmentAdjacencies.Count} adiacenze vano-vano rilevate per " +
               $"sovrapposizione di segmenti (gestisce testa-testa e giunti a T).");

        host.ReportProgress(0.2, "Rilevamento giunti");
        // Every junction becomes a JunctionInput for the kernel, including junctions that produce
        // no flanking path.
        IReadOnlyList<JunctionNode> junctions = VanoTopologyResolver.BuildJunctions(db, 0.02);
        // Inverted index from wall handle to its junctions, so BuildFlankingPaths finds a wall's
        // junctions without scanning the whole list.
        IReadOnlyDictionary<string, List<JunctionNode>> junctionsByWall = BuildJunctionsByWallIndex(junctions);

        host.ReportProgress(0.4, "Costruzione verifiche partizione-partizione");
        List<PartitionVerification> partitionVerifications = new();
        // Ordinal set so each handle is resolved once by the provider, even when it appears in
        // many verifications or paths.
        HashSet<string> referencedHandles = new(StringComparer.Ordinal);

        int exteriorCount = 0, anomalousCount = 0;
        // Classificazione whole-wall: conteggi e avvisi di anomalia.
        foreach ((string wallHandle, List<string> perimeterVanoIds) in wallVanoIndex)
        {
            WallVanoClassification classification = VanoTopologyResolver.ClassifyWall(wallVanoIndex, wallHandle);
            if (classification == WallVanoClassification.Anomalous)
            {
                anomalousCount++;
                warnings.Add($"Muro {wallHandle} anomalo (perimetrale per {perimeterVanoIds.Count} vani secondo " +
                       $"il modello whole-wall) — verificare comunque le adiacenze per segmento.");
            }
            else if (classification == WallVanoClassification.Exterior)
            {
                exteriorCount++;
            }

            // Every wall in the index is referenced, exterior and anomalous ones included, so all
            // of them are sent to the data provider.
            referencedHandles.Add(wallHandle);
        }

        int totalFlankingPaths = 0;
        List<(string Label, int Count)> flankingBreakdown = new();
        foreach (VanoTopologyResolver.SegmentAdjacency adjacency in segmentAdjacencies)
        {
            // Cancellation is checked once per adjacency, so a cancelled run stops between
            // verifications and never leaves one half built.
            host.Cancellation.ThrowIfCancellationRequested();
            flankingDiagnostics.Add($"Verifica {adjacency.VanoA}<->{adjacency.VanoB} via {adjacency.WallHandle}:");
            List<FlankingPath> flankingPaths = BuildFlankingPaths(
                directWallHandle: adjacency.WallHandle,
                vanoA: adjacency.VanoA,
                vanoB: adjacency.VanoB,
                junctionsByWall: junctionsByWall,
                wallVanoIndex: wallVanoAssociations,
                diagnostics: flankingDiagnostics);

            // A verification is added even when it has no flanking paths; only the direct wall is
            // then used for that pair.
            partitionVerifications.Add(new PartitionVerification(
                adjacency.VanoA,
                adjacency.VanoB,
                adjacency.WallHandle,
                flankingPaths));

            referencedHandles.Add(adjacency.WallHandle);
            foreach (FlankingPath path in flankingPaths)
            {
                // Both ends of every path are referenced, so the side walls get element data just
                // as the direct wall does.
                referencedHandles.Add(path.EmittingElementHandle);
                referencedHandles.Add(path.ReceivingElementHandle);
            }

            totalFlankingPaths += flankingPaths.Count;
            flankingBreakdown.Add(($"{adjacency.VanoA}<->{adjacency.VanoB} via {adjacency.WallHandle}", flankingPaths.Count));
        }

        host.Log($"Diagnostica: {segmentAdjacencies.Count} verifiche costruite " +
               $"({exteriorCount} muri Exterior, {anomalousCount} Anomalous secondo il modello whole-wall).");

        // Guards Max and Average, which throw on an empty sequence when no adjacency was found.
        int maxFlanking = flankingBreakdown.Count > 0 ? flankingBreakdown.Max(x => x.Count) : 0;
        double avgFlanking = flankingBreakdown.Count > 0
            ? flankingBreakdown.Average(x => x.Count)
            : 0;
        host.Log($"Diagnostica percorsi di fiancheggiamento: {totalFlankingPaths} totali su " +
               $"{segmentAdjacencies.Count} verifiche (media {avgFlanking:F1}, massimo {maxFlanking}). " +
               $"Dettaglio per giunto disponibile nel report completo.");
        // 15 is a fixed threshold for an unusually high path count. Each distinct F/f pair adds
        // an Ff path, plus one Fd per F and one Df per f, so 3 F by 3 f candidates at a single
        // junction already gives 15.
        if (maxFlanking > 15)
        {
            warnings.Add($"Almeno una verifica con {maxFlanking} percorsi di fiancheggiamento inclusi — " +
                  $"numero elevato, verificare se il prodotto cartesiano F×f al giunto sia " +
                  $"fisicamente plausibile o un effetto di sovra-associazione geometrica " +
                  $"(molti muri convergenti classificati come candidati validi su entrambi i lati).");
        }

        host.ReportProgress(0.7, "Risoluzione dati elemento (stratigrafia/Rw)");
        List<AcusticElement> elements = new();
        int elementsWithoutData = 0;
        foreach (string handle in referencedHandles)
        {
            host.Cancellation.ThrowIfCancellationRequested();
            AcusticElement? element = elementDataProvider(handle, db);
            if (element is null)
            {
                elementsWithoutData++;
                // A missing element is kept with an empty stratigraphy and no rating instead of
                // being dropped, so every referenced handle still reaches the kernel.
                element = new AcusticElement(handle, new Stratigraphy(Array.Empty<MaterialLayer>()));
            }
            elements.Add(element);
        }

        if (elementsWithoutData > 0)
        {
            // The count is out of the distinct handles, not out of the verifications.
            warnings.Add($"{elementsWithoutData}/{referencedHandles.Count} elementi senza dati fisici " +
                  $"(stratigrafia/Rw) — il binding con il protocollo BIM non è ancora implementato per " +
                  $"questi elementi. Le verifiche corrispondenti risulteranno non risolte lato kernel, " +
                  $"non con un valore errato.");
        }

        host.ReportProgress(0.9, "Costruzione giunti per il kernel");
        List<JunctionInput> junctionInputs = junctions.Select(j => new JunctionInput(
            j.Id,
            j.WallHandles,
            ClassifyJunctionType(j.WallHandles.Count))).ToList();

        host.ReportProgress(1.0, "Modello di ingresso costruito");
        // "1.0.0" is fixed here and in the impact builder.
        return new AcusticInputModel(elements, junctionInputs, partitionVerifications, "1.0.0");
    }

    private static IReadOnlyDictionary<string, List<JunctionNode>> BuildJunctionsByWallIndex(
        IReadOnlyList<JunctionNode> junctions)
    {
        Dictionary<string, List<JunctionNode>> byWall = new(StringComparer.Ordinal);
        foreach (JunctionNode junction in junctions)
            foreach (string wallHandle in junction.WallHandles)
            {
                // The list is created on first sight of a wall; the ordinal comparer matches the
                // referencedHandles set.
                if (!byWall.TryGetValue(wallHandle, out List<JunctionNode>? list))
                    byWall[wallHandle] = list = new List<JunctionNode>();
                list.Add(junction);
            }
        return byWall;
    }

    /// <summary>
    /// Per un muro di separazione tra vanoA e vanoB, costruisce i percorsi di trasmissione
    /// laterale (Ff, Fd, Df) in ciascun giunto collegato al muro, per ogni coppia di muri
    /// candidati distinti sui due lati.
    /// </summary>
    private static List<FlankingPath> BuildFlankingPaths(
        string directWallHandle,
        string vanoA,
        string vanoB,
        IReadOnlyDictionary<string, List<JunctionNode>> junctionsByWall,
        IReadOnlyDictionary<string, List<string>> wallVanoIndex,
        List<string>? diagnostics = null)
    {
        List<FlankingPath> flanking = new();

        // A wall with no junction returns an empty list, so its verification carries only the
        // direct path.
        if (!junctionsByWall.TryGetValue(directWallHandle, out List<JunctionNode>? nearbyJunctions))
        {
            diagnostics?.Add($"  [{directWallHandle}] nessun giunto rilevato per questo muro.");
            return flanking;
        }

        diagnostics?.Add($"  [{directWallHandle}] {nearbyJunctions.Count} giunto/i rilevato/i:");
        foreach (JunctionNode junction in nearbyJunctions)
        {
            // The direct wall is excluded from both sides, so it can never be its own flanking
            // element.
            List<string> otherWalls = junction.WallHandles.Where(w => w != directWallHandle).ToList();
            // Candidati per il lato di vanoA: muri collegati a questo giunto, diversi dal
            // muro diretto, che delimitano vanoA.
            List<string> candidatesF = otherWalls.Where(
                w => wallVanoIndex.TryGetValue(w, out List<string>? vs) && vs.Contains(vanoA)).ToList();
            // Stessa cosa per vanoB, sul lato opposto del giunto.
            List<string> candidatesB = otherWalls.Where(
                w => wallVanoIndex.TryGetValue(w, out List<string>? vs) && vs.Contains(vanoB)).ToList();

            diagnostics?.Add($"    giunto {junction.Id}: altri muri=[{string.Join(",", otherWalls)}]  " +
                   $"F({vanoA})=[{string.Join(",", candidatesF)}]  f({vanoB})=[{string.Join(",", candidatesB)}]");

            // Both sides need a candidate; a junction that touches only one vano produces no path.
            if (candidatesF.Count == 0 || candidatesB.Count == 0)
            {
                diagnostics?.Add($"      → scartato: nessun candidato su almeno un lato.");
                continue; // nessun percorso di trasmissione laterale per questo giunto
            }

            // Baseline count, so we can tell whether this junction added any path.
            int addedBefore = flanking.Count;
            HashSet<string> fdAdded = new(StringComparer.Ordinal);
            HashSet<string> dfAdded = new(StringComparer.Ordinal);
            // Per ogni coppia F/f distinta: percorso Ff tra i due muri laterali; i percorsi
            // Fd e Df che passano per il muro diretto, una sola volta per muro laterale.
            foreach (string fWall in candidatesF)
            {
                foreach (string fWallBelow in candidatesB)
                {
                    // A wall that bounds both vani shows up in both lists; pairing it with itself
                    // would turn a single element into both sides of an Ff path.
                    if (fWall == fWallBelow)
                    {
                        diagnostics?.Add($"      → scartata coppia ({fWall},{fWallBelow}): stesso muro non può essere sia F che f.");
                        continue;
                    }
                    flanking.Add(new FlankingPath(PathType.Ff, junction.Id, fWall, fWallBelow));
                    // Fd and Df are emitted once per side wall in this junction, so with F=[a,b]
                    // and f=[c] the path direct->c appears only once.
                    if (fdAdded.Add(fWall))
                        flanking.Add(new FlankingPath(PathType.Fd, junction.Id, fWall, directWallHandle));
                    if (dfAdded.Add(fWallBelow))
                        flanking.Add(new FlankingPath(PathType.Df, junction.Id, directWallHandle, fWallBelow));
                }
            }
            if (flanking.Count == addedBefore)
            {
                diagnostics?.Add($"      → nessuna coppia F/f valida in questo giunto.");
            }
        }
        return flanking;
    }

    private static string ClassifyJunctionType(int wallCount) => wallCount switch
    {
        2 => "Angolo",
        3 => "T",
        4 => "Croce",
        _ => "Complesso"
    };
}
