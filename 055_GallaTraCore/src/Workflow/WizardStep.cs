/*
 * Orders the twelve phases of reconfinement with explicit values 0 to 11, so numeric comparisons
 * follow the sequence and Completato comes last.
 */
namespace GallaTra.Core.Workflow;

/// <summary>
/// Fasi logiche del processo di riconfinamento.
/// </summary>
public enum WizardStep
{
    SceltaTipo = 0,
    ImportDatiStorici = 1,
    VerificaCaposaldoAnte1988 = 2,
    OrientamentoImmagineImpianto = 3,
    PuntiAppoggio = 4,
    ImportRilievoAttuale = 5,
    AbbinamentoPuntiComuni = 6,
    ControlloScarti = 7,
    ConfineRipristinato = 8,
    DefinizionePicchetti = 9,
    RelazioneTecnica = 10,
    Completato = 11,
}
