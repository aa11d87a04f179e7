/*
 * Ribbon command that starts the Pregeo export wizard. It first checks whether the header rows are
 * filled in and whether any proposal areas exist.
 */
using Norrimex.Dialogs;
using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  class ElaboraCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      try
      {
        bool isNew = false;
        AnRiga0 csRiga0;
        Program.EngineMng.GetRiga0(out csRiga0);

        // The export counts as new when the year or protocol is blank after trimming; for example,
        // an Anno of "  " trims to empty.
        if (string.IsNullOrEmpty(csRiga0.Anno.Trim()) || string.IsNullOrEmpty(csRiga0.Protocollo.Trim()))
        {
          isNew = true;
        }

        AnRiga9 csRiga9;
        Program.EngineMng.GetRiga9(out csRiga9);
        // An empty version in row 9 also marks the export as new, even when row 0 is complete.
        if (string.IsNullOrEmpty(csRiga9.Version))
        {
          isNew = true;
        }

        bool bThereIsProposta = false;
        System.Collections.Generic.List<AnGlobalArea> globalAreas;
        // Any proposal area at all sets the flag; the true argument is passed through to the
        // engine as is.
        Program.EngineMng.GetPropostaAree(out globalAreas, true);
        if (globalAreas.Count > 0)
          bThereIsProposta = true;

        AnMenuController.ExportFilePregeoWizard(isNew, bThereIsProposta);
      }
      finally
      {
        // The listener is restarted whether or not the wizard ran or threw.
        Program.StartListner();
      }
    }

    #endregion
  }
}
