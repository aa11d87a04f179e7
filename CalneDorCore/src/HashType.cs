namespace CalneDor.Core
{
    /// <summary>
    /// Hash algorithms.
    /// </summary>
    public enum HashType
    {
        SHA1
    }
}
