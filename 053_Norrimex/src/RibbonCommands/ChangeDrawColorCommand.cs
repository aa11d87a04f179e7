/*
 * Ribbon command that holds a fixed color from construction and, on each execution, asks the
 * background manager to apply it to the active drawing only. It is always executable.
 */
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Runtime;
using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  public class ChangeDrawColorCommand : ICommand
  {
    System.Drawing.Color _color;
    #region ICommand Members

    public bool CanExecute(object parameter)
    {
      return true;
    }

    public event EventHandler CanExecuteChanged;

    public void Execute(object parameter)
    {
      RibbonCommands.BackgroundManager.ImpostaSoloPerDocumentoCorrente(_color);
    }

    #endregion

    #region Constructor

    public ChangeDrawColorCommand(System.Drawing.Color cColor)
    {
      _color = cColor;
    }

    #endregion
  }
}
