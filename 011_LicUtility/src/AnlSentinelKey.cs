/*
 * Reads the identifier of an attached hardware key through a native library, then asks the remote
 * license service whether that key is active for a given customer and product.
 */
using System;
using System.Runtime.InteropServices;

namespace LicUtility
{
    public class AnlSentinelKey
    { 
        /// <summary>
        /// RetrieveIdHrdKey treats 0 from ExistKey as a key being present, and 0 from GetKeyId as
        /// failure.
        /// </summary>
        [DllImport("SentinelKey.dll")]
        public static extern int ExistKey();
        [DllImport("SentinelKey.dll")]
        public static extern int GetKeyId(out IntPtr pstr);

        public static bool RetrieveIdHrdKey(out string csIdKey, out string csMess)
        {
            csIdKey = string.Empty;
            csMess = string.Empty;

            try
            {
                if (ExistKey() != 0)
                {
                    csMess = "Nessuna chiave hardware trovata";
                    return false;
                }

                IntPtr pstr;
                if (GetKeyId(out  pstr) == 0)
                {
                    csMess = "Impossibile recuperare l'id della chiave";
                    return false;
                }

                // Copies the ANSI string at the native pointer into a managed string.
                csIdKey = Marshal.PtrToStringAnsi(pstr);
            }
            catch (Exception cE)
            {
                throw cE;
            }

            return true;
        }

        public static bool IsHardwareKeyActive(string csSerialeCliente, string csCodProdotto, string csIdHrdKey)
        {
            try
            {
                LicRemoteService cService = new LicRemoteService();
                return cService.IsHardwareKeyActive(csSerialeCliente, csCodProdotto, csIdHrdKey);
            }
            catch (Exception cE)
            { 
                throw cE;
            }
        }
    }
 }
