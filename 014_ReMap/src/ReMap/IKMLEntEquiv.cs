/*
 * Contract for types that can produce an equivalent KML string of themselves.
 */
namespace ReMap
{
    public interface IKMLEntEquiv
    {
        string GetKmlEquivString();
    }
}
