using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Accorpa Particelle: merges two picked proposal parcels (palette button Accorpa).
  /// </summary>
  public class AccorpaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnPregeoMng.Accorpa();
      Program.ViewProposta();
      Commands.FillGrigliaAreeProposta();
    }

    #endregion
  }
}
