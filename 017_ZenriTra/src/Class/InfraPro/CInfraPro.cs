namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// An internal class with no members.
    /// </summary>
    class CInfraPro
    {
    }
}
