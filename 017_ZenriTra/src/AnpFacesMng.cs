namespace ZenriTra
{
    // Facce 3D del disegno: la classe di 014_ReMap (ReMap.AnpFacesMng) con i metodi che usa solo questa parte
    public partial class AnpFacesMng : ReMap.AnpFacesMng
    {
    }
}
