using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Parts of a bank account number split into fields, kept as strings to hold leading zeros.
    /// </summary>
    public class IbanRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties
        /// <summary>
        /// Parte fissa dell'IBAN.
        /// Tutti gli IBAN italiani iniziano per IT.
        /// </summary>
        public string CountryCode { get; set; }

        /// <summary>
        /// si tratta di una parte variabile che, insieme al BBAN garantisce che l’IBAN sia 
        /// univocamente formato. Tale parte consiste in due cifre sempre numeriche.
        /// </summary>
        public string CheckDigit { get; set; }

        /// <summary>
        /// codeCIN.IT F300323211122334455 3 stesso valore.
        /// </summary>
        public string CIN { get; set; }

        /// <summary>
        /// Codice ABI della banca intermediaria o proprietaria del CRO. 5 x 2081.
        /// </summary>
        public string ABI { get; set; }

        /// <summary>
        /// Codice CAB del paese. 5 .. 13100.
        /// </summary>
        public string CAB { get; set; }

        /// <summary>
        /// Codice proprietario del rapporto. 12 180180815678.
        /// </summary>
        public string AccountNumber { get; set; }

        /// <summary>
        /// Codice SWIFT della banca intermediaria o proprietaria del CRO. 8/11 CRDEIT2BXXX.
        /// </summary>
        public string SWIFT { get; set; }

        public string SIA { get; set; }
        /// <summary>
        /// Codice CUC di 6 caratteri che identifica la Banca italiana nell’ambito del protocollo Interbancario.
        /// </summary>
        public string CUC { get; set; }

        public string Accountholder { get; set; }

        #endregion Properties
    }
}
