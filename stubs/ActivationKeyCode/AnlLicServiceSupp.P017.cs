// Stand-in for ActivationKeyCode.AnlLicServiceSupp: the members that part 017 (ZenriTra) calls, written from
// its callers. Like the rest of this stand-in, every activation step refuses: no transfer code, no
// request answered, no hardware key, and no expiry date is read out of a stored code (its scheme is the
// vendor's and unknown), so a stored licence always counts as expired.
using Microsoft.Win32;

namespace ActivationKeyCode
{
    public partial class AnlLicServiceSupp
    {
        /// <summary>Transfer code of the activation (to move it to another machine): always refused; csTransferCode is left as it is.</summary>
        public bool OnTransferCodeCalc(string csSerial, ref string csTransferCode)
        {
            return false;
        }

        /// <summary>Whether the hardware key (dongle) is present and active: never, in this stand-in.</summary>
        public bool IsHardwareKeyActive(string csRegFirstInstall, string csRegProgram)
        {
            return false;
        }

        /// <summary>Activation request to the licence service (command csCmd): always refused; csOut is left as it is.</summary>
        public bool OnRequestCodeCalc(string csCodice, string csSerial, string csCmd, ref string csOut)
        {
            return false;
        }

        /// <summary>Reads the serial (QSerial) and the activation answer (QOut) stored under the product's program key.</summary>
        public void ReadProgramRegistryKey(string csRegProgram, ref string csQSerial, ref string csQOut)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(csRegProgram))
            {
                if (key == null) return;
                csQSerial = System.Convert.ToString(key.GetValue("QSerial", csQSerial));
                csQOut = System.Convert.ToString(key.GetValue("QOut", csQOut));
            }
        }

        /// <summary>Expiry date held in an activation answer: not read (unknown scheme); lTime is left as it is, so the licence counts as expired.</summary>
        public void GetDataScadFromCodice(string csCodice, ref long lTime)
        {
        }
    }
}
