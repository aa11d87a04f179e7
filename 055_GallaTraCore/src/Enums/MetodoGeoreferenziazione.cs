namespace GallaTra.Core.Enums;

/// <summary>Quali punti noti (riconoscimento di lunghezze e direzioni) sono stati utilizzati nella georeferenziazione sono considerati più precisi (comma 8).</summary>
public enum MetodoGeoreferenziazione
{
    /// <summary>
    /// QuattroParametri is the zero value of an uninitialised field.
    /// </summary>
    QuattroParametri,
    Parametrica
}
