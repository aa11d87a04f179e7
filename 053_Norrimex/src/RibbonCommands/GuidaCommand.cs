using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Guida: opens the help page chosen by the tab (Program.AttivaDocsDaRibbon) in the default browser.
  /// </summary>
  public class GuidaCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      if (string.IsNullOrEmpty(Program.m_csLinkDocs))
        return;
      System.Diagnostics.Process proc = new System.Diagnostics.Process();
      proc.StartInfo.FileName = Program.m_csLinkDocs;
      proc.StartInfo.Verb = "Open";
      proc.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
      proc.Start();
    }

    #endregion
  }
}
