using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Annetti Fabbricato-Particella a Particella (palette button Annetti).
  /// </summary>
  public class AnnettiCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnPregeoMng.AnnettiFabbricato();
      Program.ViewProposta();
      Commands.FillGrigliaAreeProposta();
    }

    #endregion
  }
}
