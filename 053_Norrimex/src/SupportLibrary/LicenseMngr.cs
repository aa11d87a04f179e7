using Microsoft.Win32;
using SupportLibrary;

namespace Norrimex.Class
{
    /// <summary>
    /// Licenza attiva: azioni sulla licenza salvata per l'utente corrente (chiave ANLIC_KEY di License2020Mngr).
    /// </summary>
    public static class LicenseMngr
    {
        /// <summary>
        /// Dimentica l'accesso cloud salvato (e-mail e password), cosi' che la nuova licenza si ottenga con un nuovo
        /// login. False se la chiave non si puo' aprire in scrittura.
        /// </summary>
        public static bool ResetLicense()
        {
            try
            {
                if (!License2020Mngr.ExistKeysRegistro(License2020Mngr.ANLIC_KEY))
                    return true;

                using (RegistryKey cRootKeyLic = Registry.CurrentUser.OpenSubKey(License2020Mngr.ANLIC_KEY, true))
                {
                    cRootKeyLic.DeleteValue(License2020Mngr.KEY_QMAIL, false);
                    cRootKeyLic.DeleteValue(License2020Mngr.KEY_QTOKEN, false);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
