using System.Collections.Generic;

namespace GallaTra.Autocad.Wizard
{
    /// <summary>
    /// Vista di uno step del wizard: alla pressione di Avanti lo shell chiede la conferma,
    /// che riporta nel motore i dati dello step oppure restituisce gli ostacoli da mostrare.
    /// </summary>
    public interface IWizardStepView
    {
        bool Conferma(out IReadOnlyList<string> errori);
    }
}
