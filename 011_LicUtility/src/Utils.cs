using System.Management;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;

namespace LicUtility
{
    /// <summary>
    /// Names the CRC variant to compute, from 12-bit to 32-bit.
    /// </summary>
    public enum CRCCode
    {
        CRC12,
        CRC_CCITT,
        CRC16,
        CRC32
    }

    /// <summary>
    /// Same member names as the service's LicenseType, kept as a separate type.
    /// </summary>
    public enum LicenseType
    {
        Demo,
        Full,
        Demo_No_Customer
    }

    /// <summary>
    /// Dati hardware della macchina usati nel codice di attivazione.
    /// </summary>
    public static class LicHdwSupp
    {
        /// <summary>
        /// MAC address (12 cifre esadecimali) della prima scheda di rete attiva che non sia di loopback.
        /// </summary>
        public static bool GetMac(out string csMac)
        {
            csMac = string.Empty;
            foreach (NetworkInterface cNic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (cNic.NetworkInterfaceType == NetworkInterfaceType.Loopback || cNic.OperationalStatus != OperationalStatus.Up)
                    continue;
                string csAddress = cNic.GetPhysicalAddress().ToString();
                if (csAddress.Length == 0)
                    continue;
                csMac = csAddress;
                return true;
            }
            return false;
        }
    }
}
