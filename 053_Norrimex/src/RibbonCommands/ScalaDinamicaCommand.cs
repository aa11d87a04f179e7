using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Scala dinamica: scales the map extract image by dragging (AutoCAD SCALE command).
  /// </summary>
  public class ScalaDinamicaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      Program.PromptMng.ScaleImage();
    }

    #endregion
  }
}
