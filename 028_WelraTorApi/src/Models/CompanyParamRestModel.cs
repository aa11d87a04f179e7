/*
 * Transport object for per-company settings. It carries protocol strings for invoices, e-invoices,
 * credit notes and DDT, the Inps and Cassa options, and tax regime fields. It also holds PEC SMTP
 * account data, e-invoice service URLs and bank coordinates. It has no logic: values pass through
 * exactly as set.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Classe di trasporto utilizzata dalle API per configurazioni relative alla Company 
    /// </summary>
    public class CompanyParamRestModel
    {

        public int Oid { get; set; }
        
        public string SaleInvoiceEProtocol { get; set; }

        public bool UseInps { get; set; }

        /// <summary>
        /// Nullable, so an unset percentage stays null rather than 0, and UseInps is a separate
        /// flag; PercentualeCassa and TipoCassa sit the same way beside UseCassa.
        /// </summary>
        public double? PercentualeInps { get; set; }

        public bool UseCassa { get; set; }

        public double? PercentualeCassa { get; set; }

        public int? TipoCassa { get; set; }

        public string PecSmtpServerUrl { get; set; }

        public int PecPortSmtp { get; set; }

        public string SdiPec { get; set; }

        public string PecSmtpAccount { get; set; }

        public bool PecSmtpSsl { get; set; }

        /// <summary>
        /// Defaults to Login, the first SaslMechanism value, when not set.
        /// </summary>
        public Support.Support.SaslMechanism PecSmtpSaslMechanism { get; set; }

        public string PrefixProgressivoeFattura { get; set; }

        public bool RegimeForfettario { get; set; }

        public bool RegimeMinimi { get; set; }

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
        /// <summary>
        /// Oid identifies this settings row and CompanyOid the company it belongs to; the two are
        /// separate values.
        /// </summary>
        public int CompanyOid { get; set; }
    }
}
