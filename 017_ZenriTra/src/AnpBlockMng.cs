namespace ZenriTra
{
    // Definizioni di blocco del disegno: la classe di 014_ReMap (ReMap.AnpBlockMng) con i metodi che usa solo questa parte
    public partial class AnpBlockMng : ReMap.AnpBlockMng
    {
    }
}
