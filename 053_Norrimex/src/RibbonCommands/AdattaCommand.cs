using Norrimex.Properties;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Windows;
using System;
using System.Windows.Input;

namespace Norrimex.RibbonCommands
{
  /// <summary>
  /// Custom command to implement control _radius (Adatta) for RibbonTextBox
  /// Implementa il comando personalizzato _radius (Adatta) per il RibbonTextBox
  /// </summary>
  public class AdattaCommand : ICommand
  {
    private AdattaType _type;
    private RibbonTextBox _radius = null;

    /// <summary>
    /// Constructor to implements command using data parameters
    /// Costuttore del comando, inizializzata con i parametri per l' esecuzione
    /// </summary>
    /// <param name="eType"></param>
    /// <param name="csRadius"></param>
    public AdattaCommand(AdattaType eType, RibbonTextBox csRadius)
    {
      _type = eType;
      _radius = csRadius;
    }

    public event EventHandler CanExecuteChanged;
    public bool CanExecute(object parameter)
    {
      return true;
    }
    public void Execute(object parameter)
    {
      DoAdatta();
    }

    /// <summary>
    /// Implement command function
    /// </summary>
    private void DoAdatta()
    {
      if (_radius == null)
      {
        new AnPromptMng().EditorWriteMessage("Invalid control _radius");
        return;
      }
      try
      {
        Program.ViewProposta();
        // Stops here when the palette declines to show the adatta panel, so neither the radius nor
        // the fit is applied.
        if (!Program.m_cPropostaPalette.ViewAdattaPanel())
          return;

        if (_type == AdattaType.Automatic)
        {
          // An empty or whitespace text box falls back to the saved default radius; a typed value
          // has its dots turned into commas before it is passed on.
          string csRadiousMax = Settings.Default.AdattaRadius;
          if (!string.IsNullOrWhiteSpace(_radius.TextValue))
            csRadiousMax = _radius.TextValue.Replace(".", ",");

          Program.m_cPropostaPalette.SetRadiusMax(csRadiousMax);
          Program.m_cPropostaPalette.Adatta();
        }
        else if (_type == AdattaType.Manual)
        {
          Program.m_cPropostaPalette.DoAdattaManual(); ;
        }
      }
      catch { }
    }

  }
}
