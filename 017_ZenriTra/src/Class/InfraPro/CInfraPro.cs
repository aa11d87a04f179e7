namespace ZenriTra.Class.InfraPro
{
    /// <summary>
    /// An internal class with no members.
    /// </summary>
    partial class CInfraPro
    {
    }
}
