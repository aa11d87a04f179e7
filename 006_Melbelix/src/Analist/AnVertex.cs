namespace Analist
{
    /// <summary>
    /// Vertice di un poligono del libretto: nome, commento e coordinate locali.
    /// </summary>
    public class AnVertex
    {
        public string Name { get; set; } = "";
        public string Commento { get; set; } = "";
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }
    }
}
