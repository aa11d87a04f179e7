/*
 * Turns a loaded document into the MobileNode tree shown by the view, starting from the document's
 * root project. Each Build method makes one node from a single entity. The node carries an icon
 * key, a display name, a detail line, the entity as payload and, for most kinds, a tooltip.
 * Children are passed as a delegate rather than a built list, and are null when HasChildren finds
 * nothing to show. BuildGroups inserts synthetic folder nodes between an entity and its content,
 * and each folder's delegate calls back into the Build methods. Small helpers format names,
 * coordinates, link tails and byte sizes.
 */
using System.Globalization;
using EvroTec.Mobile.Anls;
using EvroTec.Mobile.Anlz;

namespace EvroTec.Mobile.UI;

/// <summary>
/// Traduce il documento ANLS in nodi dell'albero: la stessa gerarchia che
/// vede EvroTec (Cloud → progetti → layer → punti → vertici → polilinee …).
/// </summary>
public static class MobileTreeBuilder
{
    public static MobileNode Build(MobileContent content)
    {
        // Only the root project gets isRoot true, so only the root shows the project-type label in
        // its detail line.
        return BuildProject(content.Document.Project, content, isRoot: true);
    }

    private static MobileNode BuildProject(AnlsProject p, MobileContent c, bool isRoot)
    {
        // The icon key comes from KnownProjectType, and any value other than PointCloud or
        // Workspace falls back to "project".
        var node = new MobileNode(MobileNodeKind.Project,
            p.KnownProjectType switch
            {
                AnlsProjectType.PointCloud => "cloud",
                AnlsProjectType.Workspace => "workspace",
                _ => "project",
            },
            Display(p.Name),
            detail: isRoot ? MobileStrings.ProjectTypeLabel(p) : "",
            payload: p,
            children: HasChildren(p) ? () => BuildGroups(p, c) : null)
        {
            ToolTipText = EntityTip(p),
        };
        return node;
    }

    private static MobileNode BuildLayer(AnlsLayer l, MobileContent c)
    {
        return new MobileNode(MobileNodeKind.Layer, "layer", Display(l.Name),
            payload: l,
            children: HasChildren(l) ? () => BuildGroups(l, c) : null)
        {
            ToolTipText = EntityTip(l),
        };
    }

    private static MobileNode BuildPoint(AnlsPoint pt, MobileContent c)
    {
        return new MobileNode(MobileNodeKind.Point, "point", Display(pt.Name),
            detail: Coordinates(pt),
            payload: pt,
            children: HasChildren(pt) ? () => BuildGroups(pt, c) : null)
        {
            ToolTipText = EntityTip(pt),
        };
    }

    private static MobileNode BuildVertex(AnlsPoint v, int index, MobileContent c)
    {
        // Unnamed vertices are numbered from one. For example, an unnamed vertex at index 0
        // becomes "Vertice 1".
        var name = string.IsNullOrWhiteSpace(v.Name)
            ? "Vertice " + (index + 1).ToString(CultureInfo.InvariantCulture)
            : v.Name;
        return new MobileNode(MobileNodeKind.Vertex, "vertex", name,
            detail: Coordinates(v),
            payload: v,
            children: HasChildren(v) ? () => BuildGroups(v, c) : null)
        {
            ToolTipText = EntityTip(v),
        };
    }

    private static MobileNode BuildPolyline(AnlsPolyline pl, MobileContent c)
    {
        // The detail gives the vertex count with singular or plural wording, plus the closed flag.
        // Three vertices on a closed polyline give "3 vertici · chiusa", and a single vertex gives
        // "1 vertice".
        return new MobileNode(MobileNodeKind.Polyline, "polyline", Display(pl.Name),
            detail: pl.Vertices.Count.ToString(CultureInfo.InvariantCulture) +
                    (pl.Vertices.Count == 1 ? " vertice" : " vertici") + (pl.Closed ? " · chiusa" : ""),
            payload: pl,
            children: HasChildren(pl) ? () => BuildGroups(pl, c) : null)
        {
            ToolTipText = EntityTip(pl),
        };
    }

    private static MobileNode BuildRaw(AnlsRawEntity r)
    {
        // Unrecognised entities never get children or a tooltip, and an empty EntityName is
        // replaced by a visible placeholder.
        return new MobileNode(MobileNodeKind.RawEntity, "raw",
            string.IsNullOrEmpty(r.EntityName) ? "(EntityName assente)" : r.EntityName,
            detail: "non riconosciuta",
            payload: r,
            children: null);
    }

    private static MobileNode BuildAttachment(AnlsAttachment a, MobileContent c)
    {
        // The name is chosen in this order: FileName, then the last segment of HyperLink, then
        // "(senza nome)". Whitespace-only values count as missing.
        var name = !string.IsNullOrWhiteSpace(a.FileName)
            ? a.FileName
            : !string.IsNullOrWhiteSpace(a.HyperLink)
                ? TailOf(a.HyperLink)
                : "(senza nome)";

        // Detail fragments are joined with " · ". For example, media type image/jpeg with Size
        // 2048 gives "image/jpeg · 2 KB".
        var parts = new List<string>();
        if (!string.IsNullOrEmpty(a.MediaType)) parts.Add(a.MediaType!);
        if (a.Size > 0) parts.Add(FormatSize(a.Size));
        // This check is independent of the resource state below, so "offline" and a resource label
        // can both appear.
        if (a.FileState == AnlsFileState.Remote) parts.Add("offline");

        // Resource states not listed here add nothing to the detail.
        switch (c.GetResourceState(a))
        {
            case AnlzResourceState.MissingFromArchive:
                parts.Add("mancante nello ZIP"); break;
            case AnlzResourceState.Remote:
                parts.Add("remoto"); break;
            case AnlzResourceState.Unresolvable:
                parts.Add("link non risolvibile"); break;
        }

        return new MobileNode(MobileNodeKind.Attachment, "attachment", name,
            detail: string.Join(" · ", parts),
            payload: a,
            children: a.Attachments.Count > 0
                ? () => a.Attachments.Select(x => BuildAttachment(x, c)).ToList()
                : null)
        {
            // The tooltip shows the hyperlink when there is one, otherwise the identifier.
            ToolTipText = string.IsNullOrEmpty(a.HyperLink) ? a.Identifier : a.HyperLink,
        };
    }

    // ---- gruppi sintetici -----------------------------------------------

    private static bool HasChildren(AnlsEntity e)
    {
        // Containers count as having children when they have entities or attachments. Polylines
        // count when they have vertices or attachments. Every other entity counts only when it has
        // attachments.
        return e switch
        {
            AnlsContainer ct => ct.HasEntities || ct.Attachments.Count > 0,
            AnlsPolyline pl => pl.Vertices.Count > 0 || pl.Attachments.Count > 0,
            _ => e.Attachments.Count > 0,
        };
    }

    private static List<MobileNode> BuildGroups(AnlsEntity e, MobileContent c)
    {
        // Groups are appended in a fixed order: vertices, child projects by type, layers, points,
        // polylines, unrecognised entities, then attachments.
        var result = new List<MobileNode>();

        // Vertex indexes are passed to BuildVertex so that unnamed vertices get a positional name.
        if (e is AnlsPolyline pl && pl.Vertices.Count > 0)
            result.Add(Group(MobileGroupKind.Vertices, "Vertici", pl.Vertices, () =>
                pl.Vertices.Select((v, i) => BuildVertex(v, i, c)).ToList()));

        if (e is AnlsContainer ct)
        {
            // Progetti figli prima, una sezione per tipo.
            foreach (var byType in ct.ChildProjects.GroupBy(p => p.ProjectTypeValue).OrderBy(g => g.Key))
            {
                // The group is materialised once, so the label, the count and the deferred
                // children all use the same list. The label is taken from the first project
                // because every item in the group shares its type.
                var items = byType.ToList();
                result.Add(Group(MobileGroupKind.Projects, MobileStrings.ProjectGroupLabel(items[0]),
                    items, () => items.Select(p => BuildProject(p, c, isRoot: false)).ToList()));
            }

            if (ct.Layers.Count > 0)
                result.Add(Group(MobileGroupKind.Layers, "Layer", ct.Layers, () =>
                    ct.Layers.Select(l => BuildLayer(l, c)).ToList()));

            if (ct.Points.Count > 0)
                result.Add(Group(MobileGroupKind.Points, "Punti", ct.Points, () =>
                    ct.Points.Select(p => BuildPoint(p, c)).ToList()));

            if (ct.Polylines.Count > 0)
                result.Add(Group(MobileGroupKind.Polylines, "Polilinee", ct.Polylines, () =>
                    ct.Polylines.Select(p => BuildPolyline(p, c)).ToList()));

            if (ct.RawEntities.Count > 0)
                result.Add(Group(MobileGroupKind.RawEntities, "Entità non riconosciute", ct.RawEntities,
                    () => ct.RawEntities.Select(BuildRaw).ToList()));
        }

        // The attachments folder is added for any entity kind and always comes last.
        if (e.Attachments.Count > 0)
            result.Add(Group(MobileGroupKind.Attachments, "Allegati", e.Attachments, () =>
                e.Attachments.Select(a => BuildAttachment(a, c)).ToList()));

        return result;
    }

    /// <summary>Nodo-cartella sintetico, con il conteggio degli elementi
    /// nell'etichetta.</summary>
    private static MobileNode Group<T>(MobileGroupKind kind, string label, IReadOnlyList<T> items,
        Func<IEnumerable<MobileNode>> children, string icon = "folder") where T : class
    {
        // The label carries the item count, for example "Punti (12)". The detail is empty, and the
        // payload is the items copied into a list of objects.
        return new MobileNode(MobileNodeKind.Group, icon, label + " (" + items.Count.ToString(CultureInfo.InvariantCulture) + ")",
            "", items.Cast<object>().ToList(), children, kind);
    }

    private static string Display(string? name)
    {
        // A name that is null, empty or whitespace-only is shown as "(senza nome)".
        return string.IsNullOrWhiteSpace(name) ? "(senza nome)" : name!;
    }

    private static string TailOf(string link)
    {
        // Backslashes become slashes and trailing slashes are dropped, so "dir\foto.jpg\" yields
        // "foto.jpg". A link with no slash is returned whole.
        var trimmed = link.Replace('\\', '/').TrimEnd('/');
        var slash = trimmed.LastIndexOf('/');
        return slash < 0 ? trimmed : trimmed.Substring(slash + 1);
    }

    private static string Coordinates(AnlsPoint p)
    {
        return "X " + Num(p.X) + "  Y " + Num(p.Y) + "  Z " + Num(p.Z);
    }

    private static string Num(double v)
    {
        // Values get up to six decimals with trailing zeros dropped and a dot separator. For
        // example, 3.0 gives "3" and 1.23456789 gives "1.234568".
        return v.ToString("0.######", CultureInfo.InvariantCulture);
    }

    private static string EntityTip(AnlsEntity e)
    {
        // A missing identifier is shown as a dash, and the Oid line is added only when Oid is
        // nonzero.
        return "Identifier: " + (string.IsNullOrEmpty(e.Identifier) ? "—" : e.Identifier) +
               (e.Oid != 0 ? "\nOid: " + e.Oid.ToString(CultureInfo.InvariantCulture) : "");
    }

    internal static string FormatSize(long bytes)
    {
        // Italian formatting gives a decimal comma, and the thresholds are powers of 1024. For
        // example, 1536 bytes gives "1,5 KB". Gigabytes keep two decimals.
        var ci = CultureInfo.GetCultureInfo("it-IT");
        if (bytes < 1024) return bytes.ToString(ci) + " B";
        if (bytes < 1024L * 1024) return (bytes / 1024.0).ToString("0.#", ci) + " KB";
        if (bytes < 1024L * 1024 * 1024) return (bytes / (1024.0 * 1024)).ToString("0.#", ci) + " MB";
        return (bytes / (1024.0 * 1024 * 1024)).ToString("0.##", ci) + " GB";
    }
}
