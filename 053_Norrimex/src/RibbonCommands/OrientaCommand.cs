/*
 * Ribbon command for orientation. If the palette already matches its orientation, it stops there;
 * otherwise it shows the proposal palette and begins selecting orientation points.
 */
using GeoCalc;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  public class OrientaCommand : ICommand
  {
    private ObservableCollection<AnOrientaPoint> m_cOrientaPointsList = new ObservableCollection<AnOrientaPoint>();

    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      DoOrienta();
    }

    private void DoOrienta()
    {
      try
      {
        // A true result from MatchOrienta ends the command before the palette is shown. Any
        // exception from these steps is swallowed, so a failure leaves no message.
        if (Program.m_cPropostaPalette.MatchOrienta()) return;

        Program.ViewProposta();

        Program.m_cPropostaPalette.SelectOrientaPoints();
      }
      catch (Exception)
      {
      }
    }

    #endregion
  }
}
