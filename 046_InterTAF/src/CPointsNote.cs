namespace InterTAF
{
    /// <summary>
    /// Punto noto (da un punto fiduciale) con coordinate piane e WGS84.
    /// </summary>
    public class CPointsNote
    {
        public string Name { get; set; }
        public double DNord { get; set; }
        public double DEst { get; set; }
        public double DQuota { get; set; }
        public double DLatitudine { get; set; }
        public double DLongitudine { get; set; }

        public CPointsNote(ItfTAF cTAF)
        {
            Name = cTAF.Name;
            DNord = cTAF.DNord;
            DEst = cTAF.DEst;
            DQuota = cTAF.DQuota;
            DLatitudine = cTAF.DLatitudine;
            DLongitudine = cTAF.DLongitudine;
        }
    }
}
