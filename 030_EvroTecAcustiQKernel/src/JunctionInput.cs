/*
 * Immutable junction record: an id, the joined element handles, a type string and an optional lab
 * Kij.
 */
namespace EvroTec.AcustiQ.Kernel;

public sealed record JunctionInput(
    string Id,
    IReadOnlyList<string> ElementHandles,
    string JunctionType,
    double? KijLab = null);
