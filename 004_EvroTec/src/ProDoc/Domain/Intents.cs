using System;
using System.Collections.Generic;
using System.Globalization;

namespace EvroTec.ProDoc.Domain;

/// <summary>Testo libero dell'intent e separatore tra le label accodate (REQ-FN-INT-015).</summary>
public static class IntentText
{
    /// <summary>Separatore canonico tra intent e frasi accodate (REQ-FN-INT-015).</summary>
    public const string Separator = ", ";

    // REQ-FN-INT-023: separatori del formato legacy, usati dalla conversione.
    private const string LegacyIntentSeparator = "; ";
    /// <summary>
    /// The legacy format joins intent labels with "; " and puts ": " before the description, so
    /// these differ from the canonical ", " used for new text.
    /// </summary>
    private const string LegacyDescriptionSeparator = ": ";
    /// <summary>
    /// Legacy ids are always resolved in Italian, whatever the UI culture, so converted text does
    /// not depend on the running machine.
    /// </summary>
    private static readonly CultureInfo LegacyCulture = CultureInfo.GetCultureInfo("it");

    /// <summary>Testo normalizzato: trim; null è stringa vuota (REQ-FN-INT-015).</summary>
    public static string Normalize(string? text) => text?.Trim() ?? "";

    /// <summary>Accoda una label alla stringa corrente (REQ-FN-INT-015/017): label vuota o blank
    /// → stringa corrente senza spazi finali; stringa corrente vuota → la label da sola; stringa
    /// corrente che termina con la virgola → spazio singolo e label (REQ-FN-INT-024: nessun
    /// separatore doppio); altrimenti concatenazione con il <c>Separator</c> canonico.</summary>
    public static string Append(string? current, string? model)
    {
        var label = Normalize(model);
        // Only trailing whitespace is trimmed, so leading spaces typed by the user are kept as
        // part of the current text.
        var effective = (current ?? "").TrimEnd();
        if (label.Length == 0) return effective;
        if (effective.Length == 0) return label;
        // A trailing comma already acts as a separator: "a," plus "b" gives "a, b" rather than
        // "a,, b".
        return effective.EndsWith(',') ? effective + " " + label : effective + Separator + label;
    }

    /// <summary>Facciata sicura per l'UI (REQ-FN-INT-011): niente <c>ArgumentException</c> in
    /// finestra. False se la combinazione supera 1000 caratteri, con <c>result</c> l'input
    /// invariato.</summary>
    public static bool TryAppend(string? current, string? model, out string result)
    {
        var candidate = Append(current, model);
        // The limit is checked on the combined result; for example, 995 characters plus ", " plus
        // a 10-character label gives 1007 and is rejected.
        if (candidate.Length > 1000)
        {
            // On failure the caller gets back the unmodified input, so it can keep showing the
            // text it already had.
            result = current ?? "";
            return false;
        }
        result = candidate;
        return true;
    }

    /// <summary>Conversione del formato legacy (REQ-FN-INT-023a): id d'intent e descrizione →
    /// testo libero. Ogni label si ricava dal vocabolario statico per id, in cultura it, in
    /// ordine; id vuoti o blank si saltano; descrizione vuota non lascia separatore
    /// pendente.</summary>
    public static string FromLegacy(IReadOnlyList<string>? intentIds, string? userDescription)
    {
        var labels = new List<string>();
        if (intentIds != null)
        {
            foreach (var id in intentIds)
            {
                if (string.IsNullOrWhiteSpace(id)) continue;
                // Ids are trimmed before lookup, so " x " and "x" resolve to the same label.
                labels.Add(StaticIntentCatalog.Instance.GetLabel(id.Trim(), LegacyCulture));
            }
        }
        var intent = string.Join(LegacyIntentSeparator, labels);
        var description = Normalize(userDescription);
        // With no usable ids the result is just the description, with no leading ": ".
        if (intent.Length == 0) return description;
        return description.Length == 0 ? intent : intent + LegacyDescriptionSeparator + description;
    }
}

/// <summary>Una riga del vocabolario statico di prompt (REQ-FN-INT-012/016): identificatore
/// stabile e label che entra nell'intent.</summary>
public sealed record IntentDescriptor(string Id, string Label)
{
    /// <summary>Per etichettatura UI: solo la label (REQ-FN-INT-012/013).</summary>
    public override string ToString() => Label;
}
