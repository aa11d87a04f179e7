namespace InterTAF
{
    /// <summary>
    /// Mutua distanza misurata tra due punti fiduciali.
    /// </summary>
    public class ItfDist
    {
        public string CsPF1 { get; set; }
        public string CsPF2 { get; set; }
        public double DDist { get; set; }
    }
}
