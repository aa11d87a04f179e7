using System;
using System.Windows;

namespace ObroZo.VelsabexMeshTools
{
    /// <summary>
    /// Avvio del programma: apre la finestra principale; i plug-in si caricano dalla cartella dell'eseguibile.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App cApp = new App();
            cApp.Run(new VelsabexMeshTools());
        }
    }
}
