/*
 * Declares the enumerations for this namespace: entity kinds, result codes, unit categories,
 * parity and stop-bit settings, and coordinate systems. Each member has an explicit integer value,
 * so casts to and from int stay stable if members are reordered.
 */
namespace Norrimex
{
    public enum AnEntityType
    {
        LINE = 0,
        LWPOLYLINE = 1,
        POLYLINE = 2,
        CIRCLE = 3,
        TEXT = 4,
        POINT = 5,
        IMAGE = 6,
    }

    public enum AnErrorCode
    {
        OK = 0,
        ERROR = 1,
        TYPENOTFOUND = 2,
        STOP = 3,
        COMPLETED = 4,
    }

    /// <summary>
    /// Values start at 1, so a field of this type that is left at its default holds 0, which
    /// matches no named member.
    /// </summary>
    public enum AnInDocfaTypeUnit
    {
        ABPrincipali = 1,
        ABDiretti = 2,
        ABDiretti2 = 3,
        ABIndiretti = 4,
        ABIndirettiNON = 5,
        ABEsclusive = 6,
        ABEsclusiveNON = 7,
        ABScoperte = 8,
        ABScoperte2 = 9,
        CPrincipali = 10,
        CDiretti = 11,
        CInDiretti = 12,
        CIndirettiNON = 13,
        CEsclusive = 14,
        CEsclusiveNON = 15,
        CScoperte = 16,
    }

    public enum AnParity
    {
        Nessuna = 0,
        Dispari = 1,
        Pari = 2,
    }

    public enum AnStopBits
    {
        Nessuno = 0,
        Uno = 1,
        Due = 2,
    }

    /// <summary>
    /// Has no access modifier, so it is internal to the assembly, unlike the public enums above.
    /// </summary>
    enum AnTypeCoord
    {
        GaussBoaga = 0, // Gauss-Boaga
        UTM = 1, // UTM
        Cartesiane = 2, // Coordinate Cartesiane
    }
}
