using System.Collections.Generic;

namespace EvroTec.UI.Dialogs;

/// <summary>
/// Ergebnis des Dialogs zum Anhängen von Bildern.
/// </summary>
public sealed record AttachImagesResult(
    int AddedCount,
    IReadOnlyList<(string Path, string Reason)> Failed,
    bool Cancelled);
