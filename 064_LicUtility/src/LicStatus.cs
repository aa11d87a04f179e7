/*
 * Defines the license layer's status codes as the nested LicStatus.eStatus enum; the class itself
 * holds no state.
 */
namespace LicUtility
{

    public class LicStatus
    {
        public LicStatus()
        {
        }

        /// <summary>
        /// Other files cast LicService.eStatus values into this enum, keeping the integer, so these
        /// numbers must match the service's for the names to agree. SUCCESS is 0, and every other
        /// value is a distinct failure code.
        /// </summary>
        public enum eStatus
        {
            SUCCESS = 0,
            OBJ_REQUIRED = 1,
            ERROR_DBNAME_REQUIRED = 2,
            ERROR_DBIP_REQUIRED = 3,
            ERROR_LOGIN_REQUIRED = 4,
            ERROR_PSW_REQUIRED = 5,
            ERROR_DB_CONNECTION = 6,
            NO_ITEM_FIND = 7,
            EXISTENT_ITEM = 8,
            ERROR_GENERATION_SERIAL_NUMBER = 9,
            INVALID_SERIAL_NUMBER = 10,
            INVALID_RECORDS = 11,
            INVALID_COD_CLIENTE = 12,
            STRING_REQUIRED = 13,
            GENERIC_ERROR = 14,
            EXISTENT_CLIENTE_PRODOTTO = 15,
            INVALID_ID = 16,
            COMMAND_REQUIRED = 17,
            PARAMETER_REQUIRED = 18,
            INVALID_COMMAND = 19,
            INVALID_PARAMETER = 20,
            INVALID_COD_PRODOTTO = 21,
            ERROR_CALC_LICENSE = 22,
            EXISTENT_SERIALE_PRODOTTO = 23,
            XPO_SESSION_REQUIRED = 24,
            EXISTENT_CLIENTE_EMAIL = 25,
            EXISTENT_CLIENTE_CCF = 26,
            EXISTENT_CLIENTE_PI = 27,
            ACCESS_DENIED=28,
            ACTIVATION_OUT_OF_DATE = 29,
            KEY_EXIST = 30,
        }
    }
}
