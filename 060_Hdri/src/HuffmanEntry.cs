/// <summary>
/// Pairs a Symbol with a Length, both plain public int fields.
/// </summary>
internal struct HuffmanEntry
{
    public int Symbol;

    public int Length;
}
