namespace GallaTra.Core.Enums;

/// <summary>
/// Art. 19(1): zone di rilievo del confine. Art. 64: sotto condizioni idonee (visibilità,
/// intervisibilità punti storici + rilievo, assenza di oggetti inamovibili che diano riferimento
/// più sicuro di un punto) il rilievo si effettua qualunque sia l'ente che l'ha eseguito.
/// </summary>
/// <param name="UrbanaOEspansioneUrbanistica">i caposaldi non vi si confermano mai: si ricostruiscono.</param>
/// <param name="ExtraurbanaPianeggianteOOndulata">i caposaldi si riconfermano sempre. Una sola indisponibilità non pregiudica le restanti distanze.</param>
/// <param name="ExtraurbanaTerrenoSfavorevole">visibilità con risultato possibilmente minore delle distanze pura trasposte.</param>
public enum ZonaRilievo
{
    /// <summary>
    /// The first member is the zero value, so an uninitialised ZonaRilievo reads as urban.
    /// Reordering changes that default.
    /// </summary>
    UrbanaOEspansioneUrbanistica,
    ExtraurbanaPianeggianteOOndulata,
    ExtraurbanaTerrenoSfavorevole
}
