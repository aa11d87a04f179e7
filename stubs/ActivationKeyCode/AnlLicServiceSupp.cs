// Stand-in for ActivationKeyCode.AnlLicServiceSupp, the vendor's local activation support
// (the real library can't be had). The vendor's validation of a stored activation is unknown,
// so IsEnabled ALWAYS refuses and IsDemo always says demo: no stored value, of any kind, enables a product here.
// LicCalcCode builds the activation request text sent to the licence service (command 1000).
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace ActivationKeyCode
{
    public partial class AnlLicServiceSupp
    {
        private readonly string m_csCodProd;
        private readonly bool m_bCheckSentinelKey;

        public AnlLicServiceSupp(string csCodProd, bool bCheckSentinelKey)
        {
            m_csCodProd = csCodProd;
            m_bCheckSentinelKey = bCheckSentinelKey;
        }

        /// <summary>Local activation check of the product under the two registry keys: always refused.</summary>
        public bool IsEnabled(string csRegFirstInstall, string csRegProgram)
        {
            return false;
        }

        /// <summary>Whether the product runs as a demo (not a full activation): always, in this stand-in.</summary>
        public bool IsDemo(string csRegProgram, string csRegFirstInstall)
        {
            return true;
        }

        /// <summary>Check of the installation date stored under the two registry keys: always refused.</summary>
        public bool ChkDateInstall(string csRegFirstInstall, string csRegProgram)
        {
            return false;
        }

        /// <summary>Whether the licence stored under the two registry keys has expired: always, in this stand-in.</summary>
        public bool IsLicScaduta(string csRegFirstInstall, string csRegProgram)
        {
            return true;
        }

        /// <summary>Manual activation (serial and activation code): always refused; csOut is left as it is.</summary>
        public bool OnProcessCodeCalcAttMan(string csSerial, string csActivationCode, ref string csOut)
        {
            return false;
        }

        /// <summary>Request text "A509R|serial|machine|product" (machine: the MAC of the first active network card).</summary>
        public string LicCalcCode(string csSerial)
        {
            string csMachine = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetPhysicalAddress().ToString())
                .FirstOrDefault(a => a.Length > 0) ?? string.Empty;
            return "A509R" + "|" + csSerial + "|" + csMachine + "|" + m_csCodProd;
        }
    }
}
