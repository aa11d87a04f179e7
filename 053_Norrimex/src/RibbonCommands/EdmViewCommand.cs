/*
 * Ribbon toggle command that shows or hides the raster-extract layers to match the toggle button's
 * checked state, only when a drawing is active.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Windows;
using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  public class EdmViewCommand : ICommand
  {
    RibbonToggleButton _btn;
    #region ICommand Members

    public EdmViewCommand( RibbonToggleButton btn)
    {
      _btn = btn;
    }
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public event EventHandler CanExecuteChanged;

    public void Execute(object parameter)
    {
      DoShowHideEdm();
    }

    private void DoShowHideEdm()
    {
      if (Application.DocumentManager.MdiActiveDocument == null)
        return;
      try
      {
        // The listener is stopped while the layers change and restarted in finally, so it resumes
        // even if the layer update throws.
        Program.StopListner();
        AnDrawMng.LayersEstrattoRasterView(_btn.CheckState.Value, true);
      }
      finally
      {
        Program.StartListner();
      }
    }
    #endregion
  }
}
