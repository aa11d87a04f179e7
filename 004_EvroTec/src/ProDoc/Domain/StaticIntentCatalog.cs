/*
 * Maps a fixed set of intent ids to resource keys and builds localized labels from them. GetAll,
 * Find and GetDisplayLabel pass a null culture, so the resource lookup uses the current UI
 * culture, while GetLabel takes an explicit one. Every lookup goes through FindResourceKey's
 * ordinal, case-sensitive scan of Entries. An unknown id makes Find return null and GetLabel
 * return the id itself, or empty text for null.
 */
namespace EvroTec.ProDoc.Domain;

using System.Globalization;

/// <summary>
/// Catálogo estático de intenções predefinidas.
/// Os rótulos são traduzíveis por resource e resolvem a cultura na consulta.
/// </summary>
public sealed class StaticIntentCatalog : IIntentCatalog
{
    public const string Rendering = "rendering";
    public const string Renovation      = "renovation";
    public const string VolumeEstimate  = "volume-estimate";
    public const string Lighting        = "lighting";
    public const string HistoricContext = "historic-context";
    public const string UrbanContext    = "urban-context";

    /// <summary>
    /// GetAll returns descriptors in this order, and ids must stay unique because FindResourceKey
    /// stops at the first match.
    /// </summary>
    private static readonly (string Id, string ResourceKey)[] Entries =
    [
        (Rendering,        "Intent_Rendering"),
        (Renovation,       "Intent_Renovation"),
        (VolumeEstimate,   "Intent_VolumeEstimate"),
        (Lighting,         "Intent_Lighting"),
        (HistoricContext,  "Intent_HistoricContext"),
        (UrbanContext,     "Intent_UrbanContext")
    ];

    public static StaticIntentCatalog Instance { get; } = new();

    public IReadOnlyList<IntentDescriptor> GetAll()
    {
        List<IntentDescriptor> descriptors = new(Entries.Length);
        foreach ((string id, string resourceKey) in Entries)
            descriptors.Add(new IntentDescriptor(id, GetResourceText(resourceKey, null)));
        return descriptors;
    }

    public IntentDescriptor? Find(string id)
    {
        string? resourceKey = FindResourceKey(id);
        return resourceKey is null ? null : new IntentDescriptor(id, GetResourceText(resourceKey, null));
    }

    public string GetDisplayLabel(string id) => GetLabel(id, null);

    internal string GetLabel(string id, CultureInfo? culture)
    {
        string? resourceKey = FindResourceKey(id);
        // Matching is case-sensitive, so GetLabel("Lighting", c) finds no entry and returns
        // "Lighting" unchanged.
        return resourceKey is null ? id ?? "" : GetResourceText(resourceKey, culture);
    }

    private static string? FindResourceKey(string? id)
    {
        if (string.IsNullOrEmpty(id))
            return null;

        foreach ((string entryId, string resourceKey) in Entries)
            if (string.Equals(entryId, id, StringComparison.Ordinal))
                return resourceKey;
        return null;
    }

    /// <summary>
    /// With no localized text, the key itself, such as "Intent_Lighting", becomes the label.
    /// </summary>
    private static string GetResourceText(string resourceKey, CultureInfo? culture)
        => ProDocTexts.GetString(resourceKey, culture) ?? resourceKey;
}
