using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Inserisci Fabbricato-Particella: turns the picked proposal parcels into buildings and back (palette button Fabbricati).
  /// </summary>
  public class FabbricatoCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      AnPregeoMng.TrasfInFabbricato();
      Program.ViewProposta();
      Commands.FillGrigliaAreeProposta();
    }

    #endregion
  }
}
