/*
 * Checks activation by reading a hardware key first and falling back to a software licence.
 * CheckActivation first calls ChechKey, which opens a network key session with a fixed label and
 * password, reads the key's 64-byte data area, compares one byte with the expected version and
 * closes the session. If that check returns false, CheckLicense asks ACTKeyMng whether the product
 * is enabled and otherwise shows a registration dialog. GetCodiceUtente separately locates and
 * reads the key and returns its first six data bytes as text. Every call to the key reuses the
 * same KEY_NET struct, so commands and buffers carry over from one call to the next.
 */
using System;
using SMARTKEY;

namespace MasterActivationKeyCode
{
    public class EutronModule
    {
        /// <summary>
        /// Returns true only if the open and read calls both report ST_OK and data[nPos] equals
        /// nVersion. An nPos outside 0..63 throws IndexOutOfRangeException, which reaches the
        /// caller.
        /// </summary>
        private static bool ChechKey(int nPos, int nVersion)
        {
            try
            {
                SKEYLINK.KEY_NET CurrentKey = new SKEYLINK.KEY_NET();


                // These array lengths must match the SizeConst values in KEY_NET exactly, or the
                // marshaler rejects the struct with an ArgumentException.
                CurrentKey.label = new byte[16];
                CurrentKey.password = new byte[16];
                CurrentKey.data = new byte[64];

                CurrentKey.ext_data = new byte[352];


                // Clearing the buffers leaves every byte after the copied text at zero, so label
                // and password are zero-padded to 16 bytes.
                for (int i = 0; i < 16; i++)
                {
                    CurrentKey.label[i] = 0;
                }


                for (int i = 0; i < 16; i++)
                {
                    CurrentKey.password[i] = 0;
                }

                string password = "KEY_LABEL";
                string csZuccherificio = "KEY_PASSWORD";
                string User = csZuccherificio;

                // Each char is cast to a single byte, so characters above 255 lose their high
                // bits. A string longer than 16 characters would throw IndexOutOfRangeException.
                for (int i = 0; i < password.Length; i++)
                {
                    CurrentKey.label[i] = (Byte)(password[i]);
                }


                for (int i = 0; i < User.Length; i++)
                {
                    CurrentKey.password[i] = (Byte)(User[i]);
                }
                // The key calls run in a fixed order (open, then access in reading mode, then
                // close), and each one depends on the one before it succeeding.
                CurrentKey.net_command = SK_NET_COMMANDS.NET_KEY_OPEN;
                SKEYLINK.smartlink(ref CurrentKey);


                // Success is judged by the status field that the native call writes back. The
                // short value smartlink returns is ignored.
                if (CurrentKey.status != SK_NET_ERRORS.ST_OK)
                    return false;

                CurrentKey.net_command = SK_NET_COMMANDS.NET_KEY_ACCESS;
                CurrentKey.command = SK_COMMANDS.READING_MODE;

                SKEYLINK.smartlink(ref CurrentKey);

                if (CurrentKey.status != SK_NET_ERRORS.ST_OK)
                    return false;
                

                bool bRet = false;

                // The stored byte is promoted to int for this comparison, so an nVersion above 255
                // or below 0 can never match.
                if (CurrentKey.data[nPos] == nVersion)
                    bRet = true;


                for (int i = 0; i < password.Length; i++)
                {
                    CurrentKey.label[i] = (Byte)(password[i]);
                }
                CurrentKey.net_command = SK_NET_COMMANDS.NET_KEY_CLOSE;
                SKEYLINK.smartlink(ref CurrentKey);

                // The result is decided before the close call, and the close call's status is not
                // checked.
                return bRet;
            }
            catch (System.Exception e)
            {
                throw e; 
            }            
        }

        /// <summary>
        /// Returns null if the locate or read step fails. Otherwise it builds exactly six
        /// characters from data[0..5], one per byte, so the byte 0x41 becomes 'A'. The string
        /// starts as null, and concatenating onto null works like concatenating onto an empty
        /// string.
        /// </summary>
        public static string GetCodiceUtente()
        {
            try
            {
                string strRet = null;
                SKEYLINK.KEY_NET CurrentKey = new SKEYLINK.KEY_NET();


                CurrentKey.label = new byte[16];
                CurrentKey.password = new byte[16];
                CurrentKey.data = new byte[64];

                CurrentKey.ext_data = new byte[352];


                for (int i = 0; i < 16; i++)
                {
                    CurrentKey.label[i] = 0;
                }


                for (int i = 0; i < 16; i++)
                {
                    CurrentKey.password[i] = 0;
                }

                string password = "KEY_LABEL";
                string csZuccherificio = "KEY_PASSWORD";
                string User = csZuccherificio;

                for (int i = 0; i < password.Length; i++)
                {
                    CurrentKey.label[i] = (Byte)(password[i]);
                }


                for (int i = 0; i < User.Length; i++)
                {
                    CurrentKey.password[i] = (Byte)(User[i]);
                }

                // Unlike ChechKey, this method never sets net_command, so it keeps the struct's
                // default value. Here locating must succeed before reading.
                CurrentKey.command = SK_COMMANDS.LOCATING_MODE;

                SKEYLINK.smartlink(ref CurrentKey);

                if (CurrentKey.status != SK_NET_ERRORS.ST_OK)
                    return null;

                CurrentKey.command = SK_COMMANDS.READING_MODE;

                SKEYLINK.smartlink(ref CurrentKey);

                if (CurrentKey.status != SK_NET_ERRORS.ST_OK)
                    return null;

                for (int i = 0; i < 6; i++)
                {
                    strRet += Convert.ToChar(CurrentKey.data[i]);
                }

                return strRet;
            }
            catch (System.Exception e)
            {
                throw e;
            }            
        }

        /// <summary>
        /// Returns true if ACTKeyMng reports the product enabled. Otherwise it shows the
        /// registration dialog modally and returns true only when that dialog closes with OK.
        /// </summary>
        private static bool CheckLicense(ProductType cProduct, string csKeyRegRegistration, string csKeyRegFirstInstall)
        {
            try
            {
                ACTKeyMng m_ActKeyMng = new ACTKeyMng(cProduct, csKeyRegRegistration, csKeyRegFirstInstall);
                if (m_ActKeyMng.IsEnabled())
                    return true;

                RegistrationDlg cRegistFrm = new RegistrationDlg(cProduct, csKeyRegRegistration, csKeyRegFirstInstall);
                if (cRegistFrm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return false;

                return true;
            }
            catch (System.Exception e)
            {
                throw e;
            }            
        }
        
        /// <summary>
        /// The licence check runs only when the hardware key check returns false. An exception from
        /// either check propagates to the caller.
        /// </summary>
        public static bool CheckActivation(int nPos, int nVersion, ProductType cProduct, string csKeyRegRegistration, string csKeyRegFirstInstall)
        {
            try
            {
                bool bEutronKey = ChechKey(nPos, nVersion);
                if (!bEutronKey)
                {
                    bEutronKey = CheckLicense(cProduct, csKeyRegRegistration, csKeyRegFirstInstall);
                    if (!bEutronKey)
                        return false;
                }
                return true;                
            }
            catch (System.Exception e)
            {
                throw e;
            }          
        }
    }
}
