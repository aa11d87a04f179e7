using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Elimina Proposta: removes the proposal from the libretto, as the palette link.
  /// </summary>
  public class EliminaPropostaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnMenuController.ElimnaProposta();
      Program.ViewProposta();
      Commands.FillGrigliaAreeProposta();
    }

    #endregion
  }
}
