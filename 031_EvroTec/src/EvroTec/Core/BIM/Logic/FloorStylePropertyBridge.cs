using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.Core.BIM.Data;
using EvroTec.Core.BIM.Model;

namespace EvroTec.Core.BIM.Logic;

/// <summary>
/// Ponte gestione BIM Types ↔ famiglie di solaio.
///
/// <para>Lo SPESSORE del solaio tipo è una proprietà del tipo BIM
/// ({@code EvroTec.FloorStyle.Thickness}), e la famiglia è riconosciuta
/// dalla classificazione {@code EvroTec.FloorStyle}. Questa classe offre:</para>
/// <list type="number">
///   <item>lettura dello spessore di una famiglia;</item>
///   <item>elenco famiglie (classificazione {@code EvroTec.FloorStyle});</item>
///   <item>ricerca per nome e creazione di una famiglia mancante con
///         il suo spessore.</item>
/// </list>
/// </summary>
public static class FloorStylePropertyBridge
{
    /// <summary>
    /// Chiave letta/scritta nelle proprietà del tipo per lo spessore.
    /// </summary>
    public const string KEY_THICKNESS = "EvroTec.FloorStyle.Thickness";

    /// <summary>
    /// Legge lo spessore (metri) di una famiglia di solaio dalle sue
    /// proprietà. Ritorna {@code false} se il tipo non ha uno spessore
    /// reale leggibile.
    /// </summary>
    public static bool TryGetThickness(BimTypeModel? model, out double thicknessMeters)
    {
        // The out value is 0 on every false return, so callers that ignore the result read 0.
        thicknessMeters = 0;
        if (model?.Properties == null) return false;

        if (!model.Properties.TryGetValue(KEY_THICKNESS, out BimPropertyValue? v))
            return false;

        // Only Real values count; a thickness stored as integer or text is reported as missing.
        if (v.Kind != BimPropertyKind.Real) return false;

        try
        {
            thicknessMeters = v.AsReal();
            return true;
        }
        catch (Exception) { return false; }
    }

    /// <summary>
    /// True se il tipo è una famiglia di solaio (ha la classificazione
    /// {@code EvroTec.FloorStyle}).
    /// </summary>
    public static bool IsFloorFamily(BimTypeModel? model)
        => model != null
        && BimTypeRegistry.GetClassification(model, "EvroTec.FloorStyle") != null;

    /// <summary>
    /// Elenco delle famiglie di solaio: (tipo, nome, descrizione,
    /// spessore). Ordine alfabetico case-insensitive del nome.
    /// </summary>
    public static List<(ObjectId TypeId, string Name, string Description, double Thickness)>
        ListFamilies(Transaction tr, Database db)
    {
        var result =
            new List<(ObjectId, string, string, double)>();

        foreach (var (id, _, name) in BimTypeRegistry.GetAll(tr, db))
        {
            var model = BimTypeRegistry.Load(tr, id);
            if (model == null || !IsFloorFamily(model)) continue;

            // The result of TryGetThickness is ignored: a family with no readable thickness is
            // listed with thickness 0.
            TryGetThickness(model, out double th);
            result.Add((id, name, model.Description, th));
        }

        // Item2 is the Name element; names that differ only by case keep their registry order
        // relative to each other.
        return result
            .OrderBy(r => r.Item2, StringComparer.OrdinalIgnoreCase)
            .ToList();
    }

    /// <summary>
    /// Cerca la famiglia per nome sulla classificazione
    /// {@code EvroTec.FloorStyle}. Ritorna {@code ObjectId.Null} se non
    /// esiste.
    /// </summary>
    public static ObjectId FindFamily(Transaction tr, Database db, string? familyName)
        => BimTypeRegistry.FindByClassification(
               tr, db, "EvroTec.FloorStyle", familyName);

    /// <summary>
    /// Restituisce l'ObjectId della famiglia col nome dato, creandola
    /// se mancante. <paramref name="description"/> e
    /// <paramref name="thicknessMeters"/> vengono usati solo in
    /// creazione.
    /// </summary>
    public static ObjectId GetOrCreateFamily(
        Transaction tr, Database db, string familyName,
        string description, double thicknessMeters)
    {
        // An existing family is returned unchanged even if its thickness differs from
        // thicknessMeters.
        var existing = FindFamily(tr, db, familyName);
        if (!existing.IsNull) return existing;

        // Create, Load and Save all run in the caller's transaction, so the new family is
        // persisted only if the caller commits.
        var id = BimTypeRegistry.Create(tr, db, familyName, description ?? string.Empty);
        var model = BimTypeRegistry.Load(tr, id);

        model.Classifications.Add(new BimClassification
        {
            ClassificationSystem = "EvroTec.FloorStyle",
            Code = familyName,
            Description = description ?? string.Empty,
        });
        // The indexer overwrites any thickness already set by Create, so the value passed here
        // always wins.
        model.Properties[KEY_THICKNESS] = BimPropertyValue.FromReal(thicknessMeters);
        // Save must follow the edits; the classification and thickness only reach the database
        // through it.
        BimTypeRegistry.Save(tr, id, model);

        return id;
    }
}
