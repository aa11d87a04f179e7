namespace AnJobs
{
    /// <summary>
    /// Voce della lista errori del libretto, letta da Analist.LibErrGet: tre testi e tre valori.
    /// </summary>
    public class AnError
    {
        public string S1 = string.Empty;
        public string S2 = string.Empty;
        public string S3 = string.Empty;
        public double V1;
        public double V2;
        public double V3;
    }
}
