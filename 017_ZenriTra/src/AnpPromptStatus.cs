namespace ZenriTra
{
    /// <summary>
    /// Esito delle richieste all'utente di AnpPromptMng (Select*): 0 = OK, un valore positivo
    /// è un esito negativo.
    /// </summary>
    public enum AnpPromptStatus
    {
        OK = 0,
        Cancel = 1,
        Error = 2,
        None = 3
    }

    /// <summary>
    /// Gli stessi esiti come interi, per confrontarli con il valore restituito.
    /// </summary>
    public static class AnpResult
    {
        public const int OK = (int)AnpPromptStatus.OK;
        public const int Cancel = (int)AnpPromptStatus.Cancel;
        public const int Error = (int)AnpPromptStatus.Error;
        public const int None = (int)AnpPromptStatus.None;
    }
}
