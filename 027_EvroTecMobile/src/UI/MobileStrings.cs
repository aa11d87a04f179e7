using System.Globalization;
using EvroTec.Mobile.Anls;

namespace EvroTec.Mobile.UI;

/// <summary>Etichette dei tipi di progetto mostrate nell'albero.</summary>
public static class MobileStrings
{
    /// <summary>Tipo del progetto, al singolare (un valore sconosciuto mostra il numero).</summary>
    public static string ProjectTypeLabel(AnlsProject p) => p.KnownProjectType switch
    {
        AnlsProjectType.Standard => "Progetto",
        AnlsProjectType.Mattersales => "Pratica",
        AnlsProjectType.Cde => "CDE",
        AnlsProjectType.Crm => "CRM",
        AnlsProjectType.Temp => "Temporaneo",
        AnlsProjectType.PointCloud => "Nuvola di punti",
        AnlsProjectType.Workspace => "Area di lavoro",
        _ => "Tipo " + p.ProjectTypeValue.ToString(CultureInfo.InvariantCulture),
    };

    /// <summary>Titolo del gruppo dei progetti figli dello stesso tipo, al plurale.</summary>
    public static string ProjectGroupLabel(AnlsProject p) => p.KnownProjectType switch
    {
        AnlsProjectType.Standard => "Progetti",
        AnlsProjectType.Mattersales => "Pratiche",
        AnlsProjectType.Cde => "CDE",
        AnlsProjectType.Crm => "CRM",
        AnlsProjectType.Temp => "Temporanei",
        AnlsProjectType.PointCloud => "Nuvole di punti",
        AnlsProjectType.Workspace => "Aree di lavoro",
        _ => "Progetti di tipo " + p.ProjectTypeValue.ToString(CultureInfo.InvariantCulture),
    };
}
