using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Crea Modello Censuario, as AN2_INSMODCENS.
  /// </summary>
  public class ModCensuarioCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnMenuController.CreateModCensuario();
    }

    #endregion
  }
}
