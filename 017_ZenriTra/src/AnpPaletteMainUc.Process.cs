using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace ZenriTra
{
    public partial class AnpPaletteMainUc : UserControl
    {
        // processo esterno di cui la palette legge l'output (cProcess_OutputDataReceived, cProcess_Exited)
        private Process cProcess = null;

        // contesto del thread dell'interfaccia: l'output del processo arriva su un altro thread e il caricamento
        // nel disegno vi viene riportato con Post
        private readonly SynchronizationContext ct = new WindowsFormsSynchronizationContext();
    }
}
