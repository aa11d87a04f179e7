/*
 * Reads a stored serial string from the current user's registry hive. If the key is missing, it
 * falls back to a fixed default serial. If the read throws, it records a message in LastError and
 * returns Error with an empty serial.
 */
using System;
using System.Security.Cryptography;

using Microsoft.Win32;
using System.Windows.Forms;


using System.Security.Cryptography.X509Certificates;
using System.Net.Http;

namespace ZenriTra.Class.Instanteat
{
    public class InstantHelper
    {
        /// <summary>
        /// Static, so the message is shared by every caller. A later successful call does not clear
        /// it.
        /// </summary>
        public static string LastError { get; private set; } = "";

        private const string ANLIC_KEY = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion";
        private const string KEY_CODE_SERIAL = @"QSerial";
        private const string KEY_QOUT = @"QOut";

        private const string REGISTRY_PATH_CUSTOMER_GUID = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion\CustomerGUID";
        private const string KEY_CUSTOMER_GUID = "GUID";
        private const string KEY_PRODUCT_CODE_FOR_HRD_KEY = @"CodeProductForHrdKey";
        private const string KEY_HRD_KEY = @"HrdKey";

        /// <summary>
        /// Returns Ok both for a value read from the registry and for the default used when the key
        /// is absent. A key that exists without the named value gives an empty string.
        /// </summary>
        public static AnpCommon.Status GetSerial(out string csSerial)
        {
            csSerial = string.Empty;
            try
            {
                // Opened read-only. The using block closes the key before the method returns.
                using (var key = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, false))
                {
                    if (key != null)
                        csSerial = Convert.ToString(key.GetValue(KEY_CODE_SERIAL, string.Empty));
                    else 
                    { 
                        csSerial = "<DEFAULT_SERIAL>";
                    }
                }
                return AnpCommon.Status.Ok;
            }
            catch (Exception)
            {
                LastError = "Error on retreive Customer Serial";
                return AnpCommon.Status.Error;
            }
        }
    }
}
