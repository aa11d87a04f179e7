/*
 * Groups string constants for the license system in nested classes: command codes, text status
 * codes, and table and column names for four database tables. The class holds no state and has no
 * logic.
 */
namespace LicUtility
{
	public class LicSupport
	{
		public LicSupport()
		{
		}

		#region inner defines
		/// <summary>
		/// Command codes are numeric strings in steps of 1000, from "1000" to "9000", and each
		/// value is distinct.
		/// </summary>
		public class COMMAND
		{
			public const string CMD_RICHIESTA_ATTIVAZIONE = "1000";
			public const string CMD_SAVE_CLIENTE_PRODOTTO = "2000";
			public const string CMD_CALC_LICENSE = "3000";
			public const string CMD_TRANS_LICENSE = "4000";
            public const string CMD_RICHIESTA_ATTIVAZIONE_OR_ACTIVATE_DEMO = "5000";
            public const string CMD_GET_CNT_ATTIVAZIONI = "6000";
            public const string CMD_ACTIVATE_FROM_MULTIPLE = "7000";            
            public const string CMD_RICHESTA_ATTIV_HRD_KEY = "8000";
            public const string CMD_RICHESTA_ATTIV_DEMO = "9000";

        }

		/// <summary>
		/// Text statuses have the form "Status-N", with N from 0 to 16. This numbering is separate
		/// from LicStatus.eStatus: ERROR_CALC_LICENSE is "Status-5" here but 22 in the enum.
		/// </summary>
		public class STATUS
		{
			public const string SUCCESS = "Status-0";
			public const string ERROR_NOT_EXIST_SERIAL_PRODOTTO = "Status-1";
			public const string ERROR_GET_LICENSE = "Status-2";
			public const string ERROR_PARAMETER = "Status-3";
			public const string ERROR_NO_AVAILABLE_LICENSES = "Status-4";
			public const string ERROR_CALC_LICENSE = "Status-5";
			public const string ERROR_SAVE_LICENSE = "Status-6";
			public const string ERROR_SAVE_LICENSE_ACTIVATION = "Status-7";
			public const string ERROR_EXIST_CLIENTE_PRODOTTO = "Status-8";
			public const string ERROR_GET_LICENSE_ACTIVATION = "Status-9";
			public const string ERROR_CALC_CRC = "Status-10";
			public const string ERROR_DELETE_LICENSE = "Status-11";
			public const string ERROR_DIFF_CRC = "Status-12";
			public const string ERROR_ACTIVATION_OUT_OF_DATE = "Status-13";
			public const string ERROR_EXIST_CLIENTE_SERIALE = "Status-14";
			public const string ERROR_NEGATIVE_NUMBER = "Status-15";
			public const string ERROR_EXIST_MAC_PRODOTTO = "Status-16";

		}

		/// <summary>
		/// Each column name starts with the table name and an underscore, except the key column,
		/// which is plain OID in all four table classes.
		/// </summary>
		public class DefineTblLicense
		{
			public const string TBL_NAME = "tblLicense";

			public const string FLD_OID = "OID";
			public const string FLD_COD_CLIENTE = "tblLicense_csCodCliente";
			public const string FLD_COD_PROD_ATTIV = "tblLicense_csCodProdottoAttiv";
			public const string FLD_MAC = "tblLicense_csMAC";
			public const string FLD_COD_LICENZA = "tblLicense_csLicenza";
			public const string FLD_STATO = "tblLicense_nStato";
			public const string FLD_ENTRY = "tblLicense_cEntry";
			public const string FLD_LICENSE_TYPE = "tblLicense_nLicType";
			public const string FLD_ACTIVATED = "tblLicense_bActivated";
			public const string FLD_COD_NAZIONE = "tblLicense_csCodNazione";
			public const string FLD_SERIALE = "tblLicense_csSeriale";
		}

		/// <summary>
		/// Column names for tblUtenteProdAttiv; both FLD_NUM_ATTIVAZIONI and FLD_CNT_ATTIVAZIONI
		/// are kept as separate columns.
		/// </summary>
		public class DefineTblUtenteProdAttiv
		{
			public const string TBL_NAME = "tblUtenteProdAttiv";

			public const string FLD_OID = "OID";
			public const string FLD_COD_CLIENTE = "tblUtenteProdAttiv_csCodCliente";
			public const string FLD_NUM_ATTIVAZIONI = "tblUtenteProdAttiv_nNumAttivazioni";
			public const string FLD_CNT_ATTIVAZIONI = "tblUtenteProdAttiv_nCntAttivazioni";
			public const string FLD_COD_PRODOTTO_ATTIV = "tblUtenteProdAttiv_csCodProdottoAttiv";
			public const string FLD_SERIALE = "tblUtenteProdAttiv_csSeriale";
			public const string FLD_DATA_SCADENZA = "tblUtenteProdAttiv_nScadenza";
			public const string FLD_ENTRY = "tblUtenteProdAttiv_cEntry";
		}

		/// <summary>
		/// Column names for tblHardwareKeyAttiv, which has a FLD_ID_HARD_KEY column like
		/// tblHardwareKey below.
		/// </summary>
		public class DefineTblHardwareKeyAttiv
		{
			public const string TBL_NAME = "tblHardwareKeyAttiv";

			public const string FLD_OID = "OID";
			public const string FLD_COD_CLIENTE = "tblHardwareKeyAttiv_csCodCliente";
			public const string FLD_COD_PRODOTTO_ATTIV = "tblHardwareKeyAttiv_csCodProdottoAttiv";
			public const string FLD_SERIALE_CLIENTE = "tblHardwareKeyAttiv_csSerialeCliente";
			public const string FLD_PRODUCT_NAME = "tblHardwareKeyAttiv_csProductName";
			public const string FLD_ENTRY = "tblHardwareKeyAttiv_cEntry";
			public const string FLD_STATO = "tblHardwareKeyAttiv_nStato";
            public const string FLD_ID_HARD_KEY = "tblHardwareKeyAttiv_csIdHrdKey";
		}

        /// <summary>
        /// Column names for tblHardwareKey; unlike the activation table it has a MAC column and no
        /// state column.
        /// </summary>
        public class DefineTblHardwareKey
        {
            public const string TBL_NAME = "tblHardwareKey";

            public const string FLD_OID = "OID";
            public const string FLD_COD_CLIENTE = "tblHardwareKey_csCodCliente";
            public const string FLD_COD_PRODOTTO = "tblHardwareKey_csCodProdotto";
            public const string FLD_ENTRY = "tblHardwareKey_cEntry";
            public const string FLD_ID_HARD_KEY = "tblHardwareKey_csIdHrdKey";
            public const string FLD_MAC = "tblHardwareKey_csMac";
        }

        #endregion		

	}
}
