namespace Norrimex
{
    /// <summary>
    /// Esito della ricerca di un punto fiduciale nella TAF (AnTAFMng.FindPF).
    /// </summary>
    public enum TAFErrorCode
    {
        PF_OK,
        PF_NAME_NOTCORRECT,
        PF_TAF_NOTEXIST,
        PF_ALREADYEXIST,
        PF_NOTFIND
    }
}
