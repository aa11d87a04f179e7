using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Ribbon command Elenco Particelle: lists the proposal parcels; a double click zooms on one.
  /// </summary>
  public class ElencoParticelleCommand : ICommand
  {
    #region ICommand Members

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }

    public void Execute(object parameter)
    {
      System.Collections.Generic.List<AnGlobalArea> cAreeList;
      Program.EngineMng.GetPropostaParticelle(true, out cAreeList);
      Program.ShowModeless(new AnPropListaAreeDlg(cAreeList));
    }

    #endregion
  }
}
