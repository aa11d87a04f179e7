using System.IO.Ports;

namespace Norrimex
{
    /// <summary>
    /// Le impostazioni della porta seriale della stazione totale (porta, velocità, parità, bit di dati e di stop) e gli
    /// elenchi dei valori fra cui sceglierle (AnRTConfigDlg).
    /// </summary>
    public class AnSerialSettings
    {
        /// <summary>Porta da cui si leggono le misure.</summary>
        public string PortName { get; set; } = "";
        /// <summary>Porta su cui si scrivono le richieste, se diversa da PortName (vuota: si scrive su PortName).</summary>
        public string PortNameOut { get; set; } = "";
        public int BaudRate { get; set; } = 9600;
        public AnParity Parity { get; set; } = AnParity.Nessuna;
        public int DataBits { get; set; } = 8;
        public AnStopBits StopBits { get; set; } = AnStopBits.Uno;

        /// <summary>Le porte seriali del computer.</summary>
        public string[] PortNameCollection { get; set; } = SerialPort.GetPortNames();
        public List<int> BaudRateCollection { get; } = new List<int> { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };
        public List<int> DataBitsCollection { get; } = new List<int> { 5, 6, 7, 8 };
    }
}
