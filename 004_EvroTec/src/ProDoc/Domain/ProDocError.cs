namespace EvroTec.ProDoc.Domain;

using System.Text.Json.Serialization;

/// <summary>
/// Erro semântico do ProDoc, já classificado para decisões de interface e de automação.
/// </summary>
public sealed record ProDocError(
    ProDocErrorKind Kind,
    string Message,
    bool Retryable = false,
    [property: JsonIgnore] Exception? Inner = null);
