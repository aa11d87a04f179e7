using EvroTec.AcustiQ.Catalog;
using EvroTec.AcustiQ.Kernel;
using EvroTec.Core.BIM.Model;
using EvroTec.Modules.Compute;

namespace EvroTec.AcustiQ.Host;

/// <summary>
/// Costruisce un <see cref="ImpactInputModel"/> a partire dai dati BIM del progetto
/// EvroTec: ogni verifica è una coppia adiacente verticale davvero presente nel modello
/// (vani in piani diversi — derivata da VanoTopologyResolver.BuildVerticalAdjacency),
/// non una sequenza ipotetica dei piani.
/// Per ora tutti i percorsi laterali per ogni verifica sono vuoti (Ff/Fd/Df): la
/// propagazione da un piano all'altro attraverso giunzioni verticali non è ancora
/// modellata — quindi l'L'n,w riportata è SOLO il contributo diretto del solaio
/// (impatto sonoro senza trasmissione strutturale laterale), non la valutazione
/// completa secondo UNI EN ISO 12354-2. Un solaio senza dati Ln,eq,0,w risulterà
/// "verifica non risolta" lato kernel (non un errore, non un valore inventato - stessa
/// regola del modello aereo).
/// Non calcola nulla di suo, come <see cref="AcusticInputModelBuilder"/> per l'aereo.
/// </summary>
public static class ImpactInputModelBuilder
{
    public static ImpactInputModel Build(
        Autodesk.AutoCAD.DatabaseServices.Database db,
        ElementDataProvider elementDataProvider,
        AcusticSolverHost? host = null,
        List<string>? warnings = null)
    {
        host ??= AcusticSolverHost.Null;
        warnings ??= new List<string>();

        host.ReportProgress(0.0, "Rilevamento adiacenze verticali (calpestio)");
        // Tutti i vani, indipendentemente da piano/layer: è esattamente il caso che
        // questa modalità indaga — un'adiacenza verticale ha piani diversi per
        // definizione, quindi non può dipendere dal raggruppamento per layer
        // dell'aereo.
        IReadOnlyList<BimVano> allVani = VanoManager.GetAll(db);
        // Layer names are collected only for the diagnostic log below; the adjacency search
        // doesn't use them.
        List<string> layerNames = allVani.Select(v => v.LayerName).Distinct().ToList();
        // The vano suffix is stripped before the level lookup, because levels are registered under
        // the base layer name.
        List<string> layersWithLevel = layerNames
            .Where(l => LevelManager.HasLevel(VanoTopologyResolver.StripVanoSuffix(l)))
            .ToList();
        host.Log($"Diagnostica: {allVani.Count} vani totali su {layerNames.Count} layer distinti " +
               $"([{string.Join(", ", layerNames)}]); {layersWithLevel.Count} con livello impostato " +
               $"(dopo rimozione suffisso _VNO) ([{string.Join(", ", layersWithLevel)}]) — servono " +
               $"almeno 2 layer con livello impostato (LEVEL_SET) e vani contigui per generare un'adiacenza verticale.");

        // 0.02 is the geometric tolerance passed to the vertical search, the same value used for
        // junctions in the airborne builder.
        IReadOnlyList<VerticalAdjacency> adjacencies = VanoTopologyResolver.BuildVerticalAdjacency(db, 0.02);
        host.Log($"Diagnostica: {adjacencies.Count} adiacenza/e verticale/i rilevata/e " +
               $"({adjacencies.Count(a => a.IsFloorResolved)} con Floor risolto, " +
               $"{adjacencies.Count(a => a.CeilingHandle is not null)} con Ceiling risolto).");

        List<ImpactVerification> verifications = new();
        HashSet<string> referencedHandles = new(StringComparer.Ordinal);

        int skippedNoFloor = 0;
        foreach (VerticalAdjacency adjacency in adjacencies)
        {
            host.Cancellation.ThrowIfCancellationRequested();
            // The floor handle is needed for the verification's element, so an unresolved floor is
            // counted and skipped, never sent with a null handle.
            if (!adjacency.IsFloorResolved)
            {
                // Un'adiacenza senza solaio risolto non viene verificata: nessun solaio
                // sostitutivo viene inserito.
                skippedNoFloor++;
                continue;
            }

            // The order is below first, then above; the flanking array is always empty here.
            verifications.Add(new ImpactVerification(
                adjacency.VanoBelow,
                adjacency.VanoAbove,
                adjacency.FloorHandle!,
                Array.Empty<ImpactFlankingPath>()));
            // The null-forgiving operator depends on IsFloorResolved meaning that FloorHandle is
            // set.
            referencedHandles.Add(adjacency.FloorHandle!);
            // Ceiling/arcarecce non usati finché non si modellano percorsi laterali veri
            // (Ff/Fd/Df) per il calpestio — nessun percorso passa ancora per lui.
        }

        if (skippedNoFloor > 0)
        {
            warnings.Add($"{skippedNoFloor} adiacenza/e verticale/i senza Floor modellato — " +
                  $"non verificabili per il calpestio, non un errore.");
        }

        // This warning is always added, even with zero verifications, so the direct-only
        // limitation is always reported.
        warnings.Add($"{verifications.Count} verifiche di calpestio costruite, TUTTE senza percorsi laterali " +
              $"(Ff/Fd/Df non modellati in questa versione — richiede una topologia di continuità " +
              $"muro-tra-piani non ancora costruita). L'n,w riportato è solo il contributo diretto, " +
              $"non un valore completo secondo UNI EN ISO 12354-2.");

        host.ReportProgress(0.5, "Risoluzione dati elemento (Ln,eq,0,w)");
        List<AcusticElement> elements = new();
        int elementsWithoutData = 0;
        foreach (string handle in referencedHandles)
        {
            host.Cancellation.ThrowIfCancellationRequested();
            AcusticElement? element = elementDataProvider(handle, db);
            if (element is null)
            {
                elementsWithoutData++;
                // As in the airborne builder, a floor with no data becomes an element with an
                // empty stratigraphy and no rating, so its verification stays unresolved rather
                // than being assigned a value.
                element = new AcusticElement(handle, new Stratigraphy(Array.Empty<MaterialLayer>()));
            }
            elements.Add(element);
        }

        if (elementsWithoutData > 0)
        {
            warnings.Add($"{elementsWithoutData}/{referencedHandles.Count} solai senza dati fisici " +
                  $"(Ln,eq,0,w) — il binding con il catalogo non fornisce ancora questo " +
                  $"dato per elementi Floor (fornisce solo Rw per l'aereo). Le verifiche corrispondenti " +
                  $"risulteranno non risolte lato kernel, non con un valore errato.");
        }

        host.ReportProgress(1.0, "Modello di ingresso calpestio costruito");
        return new ImpactInputModel(elements, verifications, "1.0.0");
    }
}
