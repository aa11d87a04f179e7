using System.Collections.Generic;
using System.Windows.Forms;

namespace GeoCalc
{
    /// <summary>
    /// Avvio di GeoCalc dalle applicazioni che lo ospitano
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Apre GeoCalc vuoto; i risultati si salvano in csFolder
        /// </summary>
        public static GcMainForm StartGeoCalc(IWin32Window owner, string csFolder)
        {
            GcMainForm cForm = new GcMainForm(csFolder, new List<GcPunto>(), GcConversionType.WGS84UTM);
            cForm.Show(owner);
            return cForm;
        }

        /// <summary>
        /// Apre GeoCalc con i punti dati e vi esegue subito la conversione eTipo
        /// </summary>
        public static GcMainForm StartGeoCalc(IWin32Window owner, List<GcPunto> punti, GcConversionType eTipo)
        {
            GcMainForm cForm = new GcMainForm(null, punti, eTipo);
            cForm.Calcola();
            cForm.Show(owner);
            return cForm;
        }
    }
}
