using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Relazione Tecnica, as AN2_PREGEORELTECNICA.
  /// </summary>
  public class RelazioneTecnicaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      if (!AnMenuController.InsertRelazione())
        return;
      Program.InitializeControls();
    }

    #endregion
  }
}
