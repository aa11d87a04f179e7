using System.Windows.Threading;

namespace GallaTra.Autocad.Services;

// Lascia ridisegnare la palette (testi di stato, barra di avanzamento) prima di un'operazione
// lunga eseguita sul thread dell'interfaccia.
public static class PompaMessaggiUi
{
    public static void Esegui()
    {
        Dispatcher.CurrentDispatcher.Invoke(DispatcherPriority.Background, new Action(() => { }));
    }
}
