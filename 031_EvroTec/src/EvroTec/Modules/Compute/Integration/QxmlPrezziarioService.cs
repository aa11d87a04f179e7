using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace EvroTec.Modules.Compute.Integration;

/// <summary>
/// Motore prezziario sui file <c>.qxml</c> (DEI): carica il file con <see cref="QxmlPrezziarioLoader"/>
/// e lo espone come albero di <see cref="PrezziarioTreeNode"/>.
/// </summary>
public sealed class QxmlPrezziarioService : IPrezziarioToolService
{
    private QxmlPrezziario? _qxml;
    private List<PrezziarioTreeNode> _roots = new();
    private List<PrezziarioTreeNode> _flat = new();
    private Dictionary<string, PrezziarioTreeNode> _byCode = new(StringComparer.OrdinalIgnoreCase);

    public event EventHandler<SelectionCommittedEventArgs>? SelectionCommitted;

    public bool IsLoaded => _qxml != null;

    public string ActivePricelistName => _qxml?.Name ?? string.Empty;

    /// <summary>Anno del prezziario, letto dal nome (prima cifra a quattro numeri), altrimenti vuoto.</summary>
    public string ActivePricelistYear
    {
        get
        {
            var m = Regex.Match(_qxml?.Name + " " + _qxml?.FileName, @"(19|20)\d{2}");
            return m.Success ? m.Value : string.Empty;
        }
    }

    public void LoadFile(string filePath)
    {
        var qxml = QxmlPrezziarioLoader.Load(filePath);
        var nodes = qxml.AllNodes.ToDictionary(n => n.Id, n => new PrezziarioTreeNode
        {
            Code          = n.Code,
            Description   = n.Descr,
            UnitOfMeasure = n.UM,
            UnitPrice     = n.Price,
            IsLeaf        = n.IsLeaf,
            PricelistVersion = qxml.Name,
        });

        var roots = new List<PrezziarioTreeNode>();
        foreach (var n in qxml.AllNodes)
        {
            var node = nodes[n.Id];
            if (n.ParentId != n.Id && qxml.ById.TryGetValue(n.ParentId, out var parent))
            {
                node.ParentCode = parent.Code;
                nodes[parent.Id].Children.Add(node);
            }
            else
                roots.Add(node);
        }

        // La categoria di ogni nodo è la descrizione del capitolo radice da cui discende.
        foreach (var root in roots)
            SetCategory(root, root.Description);

        _qxml   = qxml;
        _roots  = roots.OrderBy(r => r.Code).ToList();
        _flat   = nodes.Values.ToList();
        _byCode = new Dictionary<string, PrezziarioTreeNode>(StringComparer.OrdinalIgnoreCase);
        foreach (var n in _flat)
            if (!string.IsNullOrEmpty(n.Code)) _byCode[n.Code] = n;
    }

    private static void SetCategory(PrezziarioTreeNode node, string category)
    {
        node.Category = category;
        foreach (var c in node.Children) SetCategory(c, category);
    }

    public IReadOnlyList<PrezziarioTreeNode> GetRoots() => _roots;

    public IReadOnlyList<PrezziarioTreeNode> Search(string query, int maxResults)
    {
        var leaves = _flat.Where(n => n.IsLeaf);
        if (!string.IsNullOrWhiteSpace(query))
        {
            var q = query.Trim();
            leaves = leaves.Where(n => n.Code.Contains(q, StringComparison.OrdinalIgnoreCase)
                                    || n.Description.Contains(q, StringComparison.OrdinalIgnoreCase));
        }
        return leaves.Take(maxResults).ToList();
    }

    public Task<IReadOnlyList<PrezziarioTreeNode>> GetFlatListAsync(CancellationToken ct = default)
        => Task.FromResult<IReadOnlyList<PrezziarioTreeNode>>(_flat);

    public Task<PrezziarioTreeNode?> FindByCodeAsync(string code, CancellationToken ct = default)
        => Task.FromResult(code != null && _byCode.TryGetValue(code, out var n) ? n : null);
}
