namespace MasterActivationKeyCode
{
    public enum ProductType
    {
        Fatto = 1,
        Infatto = 2,
        Sicuro = 3,
        MasterShock = 4,
        DiaEXP = 5,
        SimGara = 6,
        Capitolati = 7,
        MasterIter = 8,
        IntelliPimus = 9,
        MasterImpactDoc = 10,
        TermoDocE = 11,
        Emotion = 12,
        ZenriTraect = 13,
        Real3D = 14,
        InterTaf = 15,
        GeoDep = 16,
        DorbeVan = 17,
        Cube = 18,
        ReMap = 19
    }
}
