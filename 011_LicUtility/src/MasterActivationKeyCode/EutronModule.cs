/*
 * Reads licensing state from a hardware key through the native smartlink call, and from a software
 * activation handled by LicUtility.ACTKeyMng. Each hardware method fills a fresh KEY_NET buffer
 * with a fixed label and password, then issues commands one after another. It checks status after
 * every call and stops at the first result that is not OK. CheckActivation accepts either source
 * and tries the hardware key first, while SetActivation writes a software activation only when
 * none is already enabled. No state is shared between calls, since every method builds its own key
 * buffer and manager.
 */
using LicUtility;
using SMARTKEY;
using System;

namespace MasterActivationKeyCode
{
    public class EutronModule
    {
        #region Activation Key Schema
        /// <summary>
        /// Opens a network key session, reads the 64-byte data page, checks whether byte nPos
        /// equals nVersion, then closes the session. For example, nPos 3 and nVersion 2 return true
        /// only when data[3] holds 2. nPos must lie in 0..63 or the indexing throws, and a failed
        /// open or read returns false.
        /// </summary>
        private static bool ChechKey(int nPos, int nVersion)
        {
            //Controllo la chiave di attivazione nel cartellino Eutron
            Boolean bRetVal = false;

            try
            {
                SMARTKEY.SKEYLINK.KEY_NET key = new SMARTKEY.SKEYLINK.KEY_NET();

                // The array sizes match the SizeConst values on KEY_NET, so the struct marshals
                // with the lengths the native side expects.
                key.label = new byte[16];
                key.password = new byte[16];
                key.data = new byte[64];
                key.ext_data = new byte[352];
                for (int i = 0; i < 16; i++)
                {
                    key.label[i] = 0;
                }
                for (int i = 0; i < 16; i++)
                {
                    key.password[i] = 0;
                }

                string csStringa = "MELBELIX_group", csPin = "KEY_PASSWORD", csRetVal = string.Empty;

                // The label text is shorter than 16 bytes, so the trailing bytes stay zero; the
                // password is copied the same way.
                for (int j = 0; j < csStringa.Length; j++)
                {
                    key.label[j] = (byte)csStringa[j];
                }
                for (int j = 0; j < csPin.Length; j++)
                {
                    key.password[j] = (byte)csPin[j];
                }

                //Preparo il comando di apertura
                key.net_command = SMARTKEY.SK_NET_COMMANDS.NET_KEY_OPEN;
                SMARTKEY.SKEYLINK.smartlink(ref key);

                //Analizzo la risposta della chiamata
                if (key.status != (SK_NET_ERRORS)SO_BASIC_ERRORS.SO_OK) //SO_OK
                    return false;

                key.net_command = SMARTKEY.SK_NET_COMMANDS.NET_KEY_ACCESS;
                key.command = SMARTKEY.SK_COMMANDS.READING_MODE;
                // READING_MODE under NET_KEY_ACCESS fills key.data with the key's data page, which
                // the comparison below reads.
                SMARTKEY.SKEYLINK.smartlink(ref key);

                //Analizzo la risposta della chiamata
                if (key.status != (SK_NET_ERRORS)SO_BASIC_ERRORS.SO_OK) //SO_OK
                    return false;

                bRetVal = false;
                // key.data holds bytes, so any nVersion outside 0..255 never matches.
                if (key.data[nPos] == nVersion)
                    bRetVal = true;

                //Preparo il comando di chiusura
                for (int j = 0; j < csStringa.Length; j++)
                {
                    // The label is written again so that the close request carries the same label
                    // as the open did, whatever the earlier ref calls left in the buffer.
                    key.label[j] = (byte)csStringa[j];
                }
                key.net_command = SMARTKEY.SK_NET_COMMANDS.NET_KEY_CLOSE;
                SMARTKEY.SKEYLINK.smartlink(ref key);

                return bRetVal;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region Check Key
        /// <summary>
        /// Returns the first six bytes of the key's data page as characters, or null when locating
        /// or reading fails.
        /// </summary>
        public static String GetCodiceUtente()
        {
            try
            {
                String CodiceUtente = null;
                SMARTKEY.SKEYLINK.KEY_NET key = new SMARTKEY.SKEYLINK.KEY_NET();

                key.label = new byte[16];
                key.password = new byte[16];
                key.data = new byte[64];
                key.ext_data = new byte[352];
                for (int i = 0; i < 16; i++)
                {
                    key.label[i] = 0;
                }
                for (int i = 0; i < 16; i++)
                {
                    key.password[i] = 0;
                }

                string csStringa = "MELBELIX_group", csPin = "KEY_PASSWORD", csRetVal = string.Empty;

                for (int j = 0; j < csStringa.Length; j++)
                {
                    key.label[j] = (byte)csStringa[j];
                }
                for (int j = 0; j < csPin.Length; j++)
                {
                    key.password[j] = (byte)csPin[j];
                }

                // Unlike ChechKey, this path leaves net_command at its default value and sends no
                // open or close, relying on command alone.
                key.command = SMARTKEY.SK_COMMANDS.LOCATING_MODE;
                SMARTKEY.SKEYLINK.smartlink(ref key);

                // Analizzo la risposta della chiamata
                if (key.status != (SK_NET_ERRORS)SO_BASIC_ERRORS.SO_OK) //SO_OK
                    return null;

                key.command = SMARTKEY.SK_COMMANDS.READING_MODE;
                SMARTKEY.SKEYLINK.smartlink(ref key);

                //Analizzo la risposta della chiamata
                if (key.status != (SK_NET_ERRORS)SO_BASIC_ERRORS.SO_OK) //SO_OK
                    return null;

                for (int i = 0; i < 6; i++)
                {
                    // Each byte becomes the character with that code, and concatenating onto the
                    // null start yields a six-character string.
                    CodiceUtente = CodiceUtente + Convert.ToChar(key.data[i]);
                }

                return CodiceUtente;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        /// <summary>
        /// Builds a fresh manager from the product and the two key strings and returns its
        /// IsEnabled result.
        /// </summary>
        private static bool CheckLicense(LicUtility.PelvaRia.MPProduct cProduct, string csKeyRegRegistration, string csKeyRegFirstInstall)
        {
            try
            {
                LicUtility.ACTKeyMng cMng = new LicUtility.ACTKeyMng(cProduct, csKeyRegRegistration, csKeyRegFirstInstall);
                if (cMng.IsEnabled())
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #region Check Activation
        /// <summary>
        /// Returns true at once, with csLicense left empty, when an activation is already enabled.
        /// Otherwise it computes a CRC from the product Oid and passes it with the remaining
        /// arguments to ACTKeyMng.SetActivation. It then confirms the result through IsEnabled; if
        /// the new activation is still not enabled, it calls InitKeysRegistro and returns false.
        /// </summary>
        public static Boolean SetActivation(LicUtility.PelvaRia.MPProduct cProduct, string csKeyRegRegistration, string csKeyRegFirstInstall, String csCodNazione, String csCodCliente,
                                           String csOleDataScad, String csMac, out String csLicense)
        {
            csLicense = String.Empty;
            try
            {
                String csCRC = String.Empty;

                LicUtility.ACTKeyMng cMng = new LicUtility.ACTKeyMng(cProduct, csKeyRegRegistration, csKeyRegFirstInstall);

                if (!CheckLicense(cProduct, csKeyRegRegistration, csKeyRegFirstInstall))
                {
                    if (!cMng.CalcCRC(cProduct.Oid.ToString(), out csCRC))
                    {
                        return false;
                    }
                    if (!cMng.SetActivation(csCodNazione, csCodCliente, csCRC, csOleDataScad, csMac, out csLicense))
                        return false;

                    if (!cMng.IsEnabled())
                    {
                        cMng.InitKeysRegistro();
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }
        #endregion Check Activation


        public static Boolean CheckActivation(int nPos, int nVersion, LicUtility.PelvaRia.MPProduct cProduct, string csKeyRegRegistration, string csKeyRegFirstInstall)
        {
            try
            {
                // The || short-circuits, so when the hardware key matches, the software license is
                // never checked. An exception from ChechKey propagates before the license is
                // tried.
                if (ChechKey(nPos, nVersion) || CheckLicense(cProduct, csKeyRegRegistration, csKeyRegFirstInstall))
                    return true;

                return false;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
