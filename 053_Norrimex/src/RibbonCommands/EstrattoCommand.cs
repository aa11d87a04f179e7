using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Estratto: loads the map extract from Pregeo, as the palette link Carica Estratto.
  /// </summary>
  public class EstrattoCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      bool bRes = AnMenuController.LoadEstrattoFromPregeo();
      if (bRes == false) { return; }
      Program.ViewProposta();
      Program.InitializeControls();
    }

    #endregion
  }
}
