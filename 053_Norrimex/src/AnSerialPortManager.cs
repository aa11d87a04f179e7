using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace Norrimex
{
    /// <summary>
    /// Una misura della stazione totale: angolo orizzontale, angolo verticale e distanza inclinata.
    /// </summary>
    public class SerialDataEventArgs : EventArgs
    {
        public SerialDataEventArgs(double dAngleH, double dAngleV, double dDistIncl)
        {
            AngleH = dAngleH;
            AngleV = dAngleV;
            DistIncl = dDistIncl;
        }

        public double AngleH { get; private set; }
        public double AngleV { get; private set; }
        public double DistIncl { get; private set; }
    }

    /// <summary>
    /// La comunicazione seriale con la stazione totale: apre la porta con le impostazioni correnti, scrive le richieste
    /// allo strumento e, per ogni riga di risposta completa, solleva MeasureCompletedDataRecieved con la misura letta.
    /// </summary>
    public class AnSerialPortManager
    {
        private AnSerialSettings m_cCurrentSerialSettings = new AnSerialSettings();
        private SerialPort m_cSerialPort;     // porta di lettura
        private SerialPort m_cSerialPortOut;  // porta di scrittura, se diversa
        private StringBuilder m_sbReceived = new StringBuilder();

        public event EventHandler<SerialDataEventArgs> MeasureCompletedDataRecieved;

        public AnSerialSettings CurrentSerialSettings
        {
            get { return m_cCurrentSerialSettings; }
            set { m_cCurrentSerialSettings = value; }
        }

        // ********************************************************************
        // Apertura delle porte; le risposte si leggono in un thread a parte
        // ********************************************************************
        public bool StartListening(out string csErr)
        {
            csErr = "";
            try
            {
                m_cSerialPort = OpenPort(m_cCurrentSerialSettings.PortName);
                string csPortOut = m_cCurrentSerialSettings.PortNameOut;
                if (!string.IsNullOrEmpty(csPortOut) && csPortOut != m_cCurrentSerialSettings.PortName)
                    m_cSerialPortOut = OpenPort(csPortOut);

                SerialPort cPort = m_cSerialPort;
                Thread cReader = new Thread(() => ReadPort(cPort));
                cReader.IsBackground = true;
                cReader.Start();
                return true;
            }
            catch (Exception e)
            {
                StopListening();
                csErr = e.Message;
                return false;
            }
        }

        private SerialPort OpenPort(string csPortName)
        {
            SerialPort cPort = new SerialPort(csPortName, m_cCurrentSerialSettings.BaudRate,
                (Parity)m_cCurrentSerialSettings.Parity, m_cCurrentSerialSettings.DataBits,
                (StopBits)m_cCurrentSerialSettings.StopBits);
            cPort.Open();
            return cPort;
        }

        public void StopListening()
        {
            if (m_cSerialPort != null)
                m_cSerialPort.Close();
            if (m_cSerialPortOut != null)
                m_cSerialPortOut.Close();
            m_cSerialPort = null;
            m_cSerialPortOut = null;
            m_sbReceived.Clear();
        }

        /// <summary>
        /// Scrive allo strumento (sulla porta di scrittura, se c'è); false se nessuna porta è aperta.
        /// </summary>
        public bool SendData(string csData)
        {
            SerialPort cPort = m_cSerialPortOut ?? m_cSerialPort;
            if (cPort == null || !cPort.IsOpen)
                return false;
            cPort.Write(csData);
            return true;
        }

        private void ReadPort(SerialPort cPort)
        {
            byte[] abBuffer = new byte[256];
            while (true)
            {
                int nRead;
                try
                {
                    nRead = cPort.BaseStream.Read(abBuffer, 0, abBuffer.Length);
                }
                catch (Exception)
                {
                    return; // porta chiusa (StopListening)
                }
                if (nRead > 0)
                    DataReceived(cPort.Encoding.GetString(abBuffer, 0, nRead));
            }
        }

        // ********************************************************************
        // Ricezione: i dati arrivano a pezzi, ogni riga completa è una misura
        // ********************************************************************
        internal void DataReceived(string csData)
        {
            m_sbReceived.Append(csData);
            string csReceived = m_sbReceived.ToString();
            int nEnd;
            while ((nEnd = csReceived.IndexOf('\n')) >= 0)
            {
                string csLine = csReceived.Substring(0, nEnd).Trim();
                csReceived = csReceived.Substring(nEnd + 1);
                if (csLine.Length > 0 && MeasureCompletedDataRecieved != null)
                    MeasureCompletedDataRecieved(this, ReadMeasure(csLine));
            }
            m_sbReceived.Clear().Append(csReceived);
        }

        /// <summary>
        /// Il formato della risposta dello strumento non è scritto da nessuna parte: la riga porta, separati da spazi e
        /// nell'ordine, i tre valori che si leggono della misura (angolo orizzontale, angolo verticale, distanza
        /// inclinata); un valore che manca o non si legge vale 0 (una distanza 0 è una lettura fallita).
        /// </summary>
        private static SerialDataEventArgs ReadMeasure(string csLine)
        {
            string[] acFields = csLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            double[] adValues = new double[3];
            for (int i = 0; i < adValues.Length && i < acFields.Length; i++)
                double.TryParse(acFields[i], NumberStyles.Float, CultureInfo.InvariantCulture, out adValues[i]);
            return new SerialDataEventArgs(adValues[0], adValues[1], adValues[2]);
        }
    }
}
