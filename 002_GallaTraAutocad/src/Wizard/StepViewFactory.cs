using System;
using GallaTra.Autocad.Wizard.Steps;
using GallaTra.Core.Workflow;

namespace GallaTra.Autocad.Wizard
{
    /// <summary>
    /// Crea la vista dello step corrente del wizard. Le viste che salvano subito dopo una modifica
    /// significativa ricevono la richiesta di salvataggio dello shell.
    /// </summary>
    public static class StepViewFactory
    {
        public static System.Windows.Controls.UserControl Crea(WizardStep step, RiconfinamentoWizardEngine engine, Action salvaOra)
        {
            switch (step)
            {
                case WizardStep.SceltaTipo: return new SceltaTipoStepView(engine);
                case WizardStep.ImportDatiStorici: return new ImportDatiStoriciStepView(engine);
                case WizardStep.VerificaCaposaldoAnte1988: return new VerificaCaposaldoAnte1988StepView(engine);
                case WizardStep.OrientamentoImmagineImpianto: return new OrientamentoImmagineImpiantoStepView(engine, salvaOra);
                case WizardStep.PuntiAppoggio: return new PuntiAppoggioStepView(engine, salvaOra);
                case WizardStep.ImportRilievoAttuale: return new ImportRilievoStepView(engine);
                case WizardStep.AbbinamentoPuntiComuni: return new AbbinamentoStepView(engine, salvaOra);
                case WizardStep.ControlloScarti: return new ControlloScartiStepView(engine);
                case WizardStep.ConfineRipristinato: return new ConfineRipristinatoStepView(engine);
                case WizardStep.DefinizionePicchetti: return new DefinizionePicchettiStepView(engine, salvaOra);
                case WizardStep.RelazioneTecnica: return new RelazioneTecnicaStepView(engine);
                case WizardStep.Completato: return new CompletatoStepView(engine);
                default: throw new ArgumentOutOfRangeException(nameof(step), step, "Step senza vista.");
            }
        }
    }
}
