/*
 * Declares the two entry points of LicenseDll.dll and the integer codes for their check modes,
 * licence types, expiry types and results.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZenriTra
{   
    class License
    {
        /// <summary>
        /// The strings are passed by ref, so the native side can hand back replaced values.
        /// </summary>
        [DllImport("LicenseDll.dll")]
        internal static extern uint LicInitLicenseDll(ref string szModule);
        [DllImport("LicenseDll.dll")]
        internal static extern uint LicCheckLicenseDll(int nCheckType, int nProductApp, int nRelAppVers, int nCod1, int nCod2, int nCod3,
                ref string cExpireKey, ref string cExpireDllName, int nValueExpire, int nTypeExpire, int nTypeLic,
                ref string cExpireKeyValue, ref string cExpireKeyExpired, ushort nLanguageId);

        /// <summary>
        /// Result codes 0 to 3.
        /// </summary>
        public static int LIC_VALID = 0;
        public static int LIC_DEMO = 1;
        public static int LIC_EXIT = 2;
        public static int LIC_NOT_VALID = 3;

        /// <summary>
        /// TYPE_LIC_HW_KEY_ALL is 15, with its four low bits set, so it includes the bits of
        /// TYPE_LIC_HW_KEY (1) and TYPE_LIC_USER_LIC (2).
        /// </summary>
        public static int TYPE_LIC_HW_KEY = 1; //Codice Dispositivo
        public static int TYPE_LIC_USER_LIC = 2; //codice utente
        public static int TYPE_LIC_HW_KEY_ALL = 15;

        public static int TYPERUNS = 100;
        public static int TYPEDAYS = 200;

        public static int ONLY_CHECK = 1;
        public static int CHECK_AND_DIALOG = 2;
        public static int ONLY_DIALOG = 3;

        public static int LIC_OK = 0;
        /// <summary>
        /// 1000 lies outside the 0–3 range of the licence results above.
        /// </summary>
        public static int LIC_MODULENOTFOUND = 1000; //module not found or not required
    }
}
