using EvroTec.Services;
using System.Windows.Forms;

namespace EvroTec.UI;

/// <summary>Pannello ospitato come scheda nel PaletteSet di EvroTec (vedi EvroTecPaletteSetManager).</summary>
public interface IBIMPanel : IHasBIMContext, IDisposable
{
    /// <summary>Chiave del pannello nel PanelRegistry.</summary>
    string PanelKey { get; }

    /// <summary>Titolo della scheda, nella lingua corrente.</summary>
    string Caption { get; }

    /// <summary>Controllo inserito nel PaletteSet.</summary>
    Control HostControl { get; }

    /// <summary>Prima inizializzazione, alla prima attivazione della scheda.</summary>
    void Initialize();

    /// <summary>Ricarica i dati mostrati.</summary>
    void UpdateUI();

    /// <summary>Riapplica i testi dopo un cambio di lingua.</summary>
    void RefreshLocalization();
}

/// <summary>Controllo che riapplica i propri testi quando cambia la lingua.</summary>
public interface ILocalizableControl
{
    void RefreshLocalization();
}

/// <summary>Pannello che segue la selezione del disegno quando la sua scheda diventa attiva.</summary>
public interface ISelectionAwarePalette
{
    /// <summary>Chiamato sul pannello che perde la selezione prima che un altro la riceva.</summary>
    void BeforePaletteSelectionChanged();

    /// <summary>Chiamato con la selezione implicita corrente (null se vuota).</summary>
    void OnPaletteSelectionChanged(Autodesk.AutoCAD.EditorInput.SelectionSet? selection);
}
