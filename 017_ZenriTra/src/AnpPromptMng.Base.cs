namespace ZenriTra
{
    /// <summary>
    /// Le funzioni di base del prompt (selezioni, disegno, testi, immagini) sono quelle di 008_MasterMap
    /// (MasterMap.AnpPromptMng) con le aggiunte di 014_ReMap (ReMap.AnpPromptMng): qui solo quelle di ZenriTra.
    /// </summary>
    public partial class AnpPromptMng : ReMap.AnpPromptMng
    {
    }
}
