using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.UI;

/// <summary>Conteggi del documento per la barra di stato (radice inclusa tra i progetti).</summary>
public sealed class MobileStats
{
    public int Projects { get; private set; }
    public int Layers { get; private set; }
    public int Points { get; private set; }
    public int Polylines { get; private set; }
    public int Attachments { get; private set; }

    public static MobileStats Compute(AnlsProject root)
    {
        var stats = new MobileStats();
        stats.AddContainer(root);
        return stats;
    }

    private void AddContainer(AnlsContainer c)
    {
        if (c is AnlsProject) Projects++; else Layers++;
        AddAttachments(c.Attachments);
        foreach (var p in c.ChildProjects) AddContainer(p);
        foreach (var l in c.Layers) AddContainer(l);
        foreach (var pt in c.Points) { Points++; AddAttachments(pt.Attachments); }
        foreach (var pl in c.Polylines)
        {
            Polylines++;
            AddAttachments(pl.Attachments);
            foreach (var v in pl.Vertices) AddAttachments(v.Attachments);
        }
    }

    private void AddAttachments(IReadOnlyList<AnlsAttachment> list)
    {
        foreach (var a in list) { Attachments++; AddAttachments(a.Attachments); }
    }
}
