using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Fraziona Estratto tramite Rilievo: elaborates the proposal areas, the extract parcels cut by the survey (palette link Elabora).
  /// </summary>
  public class SubalternaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      bool bRes = AnMenuController.ElaboraProposta();
      if (bRes == false) { return; }
      Program.ViewProposta();
      // As the palette link: the Proposta layers are switched on and the grids refilled.
      Program.InitializeControls();
      Program.MessageBox("Elaborazione eseguita con successo!");
    }

    #endregion
  }
}
