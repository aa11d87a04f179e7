/*
 * Parses a .qxml price list with LINQ to XML into an in-memory model. Every TarCap element becomes
 * a TarCapNode, and the loader then builds lookup tables by id, by code and by parent id, plus the
 * list of leaves. Nodes form a tree through ParentId, with chapters at Voice 0 and priced items at
 * Voice 1. Missing or unparsable fields fall back to 0, an empty string or 0m instead of failing
 * the node.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace EvroTec.Modules.Compute.Integration;

/// <summary>
/// Nodo del prezziario <c>.qxml</c>. Rappresenta sia capitoli (<see cref="Voice"/> == 0)
/// sia voci di prezzo foglia (<see cref="Voice"/> == 1).
/// </summary>
public sealed class TarCapNode
{
    /// <summary>
    /// Read from the ID attribute. It is 0 when missing or not an integer.
    /// </summary>
    public long   Id       { get; init; }
    /// <summary>
    /// Read from the IDPAR attribute, also defaulting to 0. It is the key used to group children in
    /// ByParent.
    /// </summary>
    public long   ParentId { get; init; }
    public string Code     { get; init; } = string.Empty;
    public string Descr    { get; init; } = string.Empty;
    public int    Voice    { get; init; }   // 0 = capitolo, 1 = voce
    public string UM       { get; init; } = string.Empty;
    public decimal Price  { get; init; }
    public string Sic      { get; init; } = string.Empty;

    /// <summary>
    /// Only a Voice of exactly 1 counts as a leaf. Any other value, including the default 0 from a
    /// missing or unparsable element, is treated as a chapter.
    /// </summary>
    public bool IsLeaf => Voice == 1;
}

/// <summary>
/// Rappresentazione in memoria di un prezziario <c>.qxml</c>.
/// Costruita una sola volta al caricamento, poi interrogata in sola lettura.
/// </summary>
public sealed class QxmlPrezziario
{
    public string FileName  { get; init; } = string.Empty;
    public string Name      { get; init; } = string.Empty;

    public IReadOnlyList<TarCapNode> AllNodes  { get; init; } = Array.Empty<TarCapNode>();
    public IReadOnlyList<TarCapNode> LeafNodes { get; init; } = Array.Empty<TarCapNode>();

    public IReadOnlyDictionary<long, TarCapNode> ById { get; init; }
        = new Dictionary<long, TarCapNode>();

    /// <summary>
    /// Maps a parent id to its children, already sorted by Code and then Id. A parent with no
    /// children has no key.
    /// </summary>
    public IReadOnlyDictionary<long, IReadOnlyList<TarCapNode>> ByParent { get; init; }
        = new Dictionary<long, IReadOnlyList<TarCapNode>>();

    /// <summary>
    /// Codes are compared case-insensitively, so "a.01" and "A.01" are the same key.
    /// </summary>
    public IReadOnlyDictionary<string, TarCapNode> ByCode { get; init; }
        = new Dictionary<string, TarCapNode>(StringComparer.OrdinalIgnoreCase);
}

/// <summary>
/// Parser del formato <c>.qxml</c> dei prezziari DEI.
/// Struttura: <c>QxmlVariable &gt; Document &gt; TarCap*</c>.
/// I separatori decimali sono sempre <c>.</c> (ASCII 46) per ogni locale.
/// </summary>
public static class QxmlPrezziarioLoader
{
    // ------------------------------------------------------------------
    // Punto di accesso principale
    // ------------------------------------------------------------------

    public static QxmlPrezziario Load(string filePath)
    {
        // Checking first reports a missing file as FileNotFoundException carrying the path.
        if (!File.Exists(filePath))
            throw new FileNotFoundException($"File prezziario non trovato: {filePath}", filePath);

        // Malformed XML makes XDocument.Load throw. The exception is not caught here and reaches
        // the caller.
        var doc  = XDocument.Load(filePath, LoadOptions.None);
        var root = doc.Root;

        // Attributo "Name" è sulla radice <QxmlVariable>
        var name = root?.Attribute("Name")?.Value
            ?? Path.GetFileNameWithoutExtension(filePath);

        // Descendants finds TarCap elements at any depth. Nodes whose parsing failed come back
        // null, are dropped, and Cast then narrows the type.
        var allNodes = doc.Descendants("TarCap")
            .Select(ParseNode)
            .Where(n => n is not null)
            .Cast<TarCapNode>()
            .ToList();

        // ToDictionary throws on a duplicate Id, so the whole load fails if two TarCap share an
        // ID, including two that both lack one and default to 0.
        var byId = allNodes.ToDictionary(n => n.Id, n => n);

        // Empty codes are skipped. For duplicate codes the later node overwrites the earlier one,
        // so loading "a.01" and then "A.01" keeps the second.
        var byCode = new Dictionary<string, TarCapNode>(StringComparer.OrdinalIgnoreCase);
        foreach (var n in allNodes)
            if (!string.IsNullOrEmpty(n.Code))
                byCode[n.Code] = n;

        // Children are sorted with the default string comparer on Code, with ties broken by Id to
        // give a stable order.
        var byParent = allNodes
            .GroupBy(n => n.ParentId)
            .ToDictionary(g => g.Key, g => (IReadOnlyList<TarCapNode>)
                g.OrderBy(n => n.Code).ThenBy(n => n.Id).ToList());

        // Leaves keep their document order.
        var leafNodes = allNodes.Where(n => n.IsLeaf).ToList();

        return new QxmlPrezziario
        {
            FileName  = Path.GetFileName(filePath),
            Name      = name,
            AllNodes  = allNodes,
            LeafNodes = leafNodes,
            ById      = byId,
            ByParent  = byParent,
            ByCode    = byCode,
        };
    }

    // ------------------------------------------------------------------
    // Parser nodo singolo
    // ------------------------------------------------------------------

    private static TarCapNode? ParseNode(XElement el)
    {
        try
        {
            var id       = ParseLong(el.Attribute("ID")?.Value,    0);
            var parentId = ParseLong(el.Attribute("IDPAR")?.Value, 0);

            // Element.Value joins all nested text, and the result is trimmed. A missing element
            // gives an empty string.
            var code  = el.Element("Code")?.Value.Trim()  ?? string.Empty;
            var descr = el.Element("Descr")?.Value.Trim() ?? string.Empty;
            var voice = ParseInt(el.Element("Voice")?.Value, 0);
            var um    = el.Element("UM")?.Value.Trim()    ?? string.Empty;
            // A missing or unparsable price becomes 0m, so the item stays listed with a zero
            // price.
            var price = ParseDecimal(el.Element("Price")?.Value);
            var sic   = el.Element("Sic")?.Value.Trim()   ?? string.Empty;

            return new TarCapNode
            {
                Id       = id,
                ParentId = parentId,
                Code     = code,
                Descr    = descr,
                Voice    = voice,
                UM       = um,
                Price    = price,
                Sic      = sic,
            };
        }
        catch (Exception)
        {
            // Returning null drops only this node. The remaining TarCap elements still load.
            return null;
        }
    }

    private static long ParseLong(string? value, long fallback)
    {
        if (string.IsNullOrWhiteSpace(value)) return fallback;
        // TryParse uses the current culture, and a failed parse returns the fallback.
        return long.TryParse(value, out var r) ? r : fallback;
    }

    private static int ParseInt(string? value, int fallback)
    {
        if (string.IsNullOrWhiteSpace(value)) return fallback;
        return int.TryParse(value, out var r) ? r : fallback;
    }

    private static decimal ParseDecimal(string? value)
    {
        if (string.IsNullOrWhiteSpace(value)) return 0m;
        // Invariant culture makes "." the decimal separator. NumberStyles.Any also accepts "," as
        // a thousands separator, so "1,234.50" gives 1234.50 and "12,50" gives 1250.
        return decimal.TryParse(value,
            NumberStyles.Any,
            CultureInfo.InvariantCulture,
            out var r) ? r : 0m;
    }
}
