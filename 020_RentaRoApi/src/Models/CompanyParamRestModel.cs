/*
 * Per-company settings: protocol prefixes for sales invoices, transport documents and credit
 * notes, Inps and Cassa flags with their percentages, the PEC SMTP connection, e-invoice service
 * endpoints and notification address, fiscal regime flags, and bank coordinates. The class holds
 * no logic. CompanyOid ties a settings row to its company.
 */
using RentaRo.Api.Support;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    public class CompanyParamRestModel
    {
        #region Properties

        public int Oid { get; set; }

        public string SaleInvoiceEProtocol { get; set; }

        public bool UseInps { get; set; }

        /// <summary>
        /// Nullable, so a missing percentage differs from 0; the UseInps flag is a separate value
        /// and is not derived from it.
        /// </summary>
        public double? PercentualeInps { get; set; }

        public bool UseCassa { get; set; }

        /// <summary>
        /// Nullable for the same reason; UseCassa and TipoCassa are independent of it.
        /// </summary>
        public double? PercentualeCassa { get; set; }

        public int? TipoCassa { get; set; }

        public string PecSmtpServerUrl { get; set; }

        public int PecPortSmtp { get; set; }

        public string SdiPec { get; set; }

        public string PecSmtpAccount { get; set; }

        /// <summary>
        /// PecSmtpSsl and PecSmtpIsSSL are two separate properties; setting one does not change the
        /// other.
        /// </summary>
        public bool PecSmtpSsl { get; set; }

        public SaslMechanism PecSmtpSaslMechanism { get; set; }

        /// <summary>
        /// Prefix for e-invoice progressive numbers, stored as free text.
        /// </summary>
        public string PrefixProgressivoeFattura { get; set; }

        public bool RegimeForfettario { get; set; }

        public bool RegimeMinimi { get; set; }

        /// <summary>
        /// Nullable int, so "not set" differs from a code of 0.
        /// </summary>
        public int? RegimeFiscale { get; set; }

        public string NumeroIscrizioneAlbo { get; set; }

        public string DdtCustomerProtocol { get; set; }

        public string PecSmtpPassword { get; set; }

        public string SaleInvoiceProtocol { get; set; }

        public string PecSenderEmail { get; set; }

        public string Abi { get; set; }

        public bool GroupInvoiceRowZero { get; set; }

        public string CreditNoteProtocol { get; set; }

        public string UrlServiceRestPswEInvoice { get; set; }

        public string UrlServiceRestAuthEInvoice { get; set; }

        public bool PecSmtpIsSSL { get; set; }

        public bool ReplaceTerzoIntermediario { get; set; }

        public bool EnableServiceEInvoice { get; set; }

        public string UrlServiceRestEInvoice { get; set; }

        public string UrlServicePswEInvoice { get; set; }

        public string UrlServiceLoginEInvoice { get; set; }

        public string UrlServiceSendEInvoice { get; set; }

        public string IstitutoFinanziario { get; set; }

        public string Iban { get; set; }

        public string Cab { get; set; }

        public string EmailNotifyServiceEInvoice { get; set; }

        #endregion Properties

        #region Foreign properties

        /// <summary>
        /// Links these settings to a CompanyRestModel by its Oid.
        /// </summary>
        public int CompanyOid { get; set; }

        #endregion Foreign properties
    }
}
