using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Elimina Estratto: removes the extract and the proposal, as the palette link.
  /// </summary>
  public class EstrattoDeleteCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnMenuController.ElimnaEstrattoProposta();
      Program.ViewProposta();
      Commands.FillGrigliaAreeProposta();
    }

    #endregion
  }
}
