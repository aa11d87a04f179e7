using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace EvroTec.ProDoc.Domain;

/// <summary>
/// Catalogo degli intent.
/// </summary>
public interface IIntentCatalog
{
    IReadOnlyList<IntentDescriptor> GetAll();

    /// <summary>
    /// The id may be null, and the return is null when there is no match.
    /// </summary>
    IntentDescriptor? Find(string? id);

    /// <summary>
    /// Etichetta dell'intent nella lingua attiva.
    /// </summary>
    string GetDisplayLabel(string? id);
}

/// <summary>
/// Written as its name in JSON, so renaming a member changes the stored data.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<ItemSource>))]
public enum ItemSource
{
    Capture,
    Attachment
}
