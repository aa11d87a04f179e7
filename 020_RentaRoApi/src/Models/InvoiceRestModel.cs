/*
 * Abstract base for invoice data sent over the API, extending BaseFiscalRestModel with accounting
 * causal, balance, product rows, invoice type, pro forma link, payment condition and VAT choice.
 * Concrete invoice types must derive from it because it cannot be created directly.
 */
using RentaRo.Api.Support;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    public abstract class InvoiceRestModel : BaseFiscalRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public AccountingCausalRestModel.eTypeAccountingCausal TypeAccountingCausal { get; set; }

        /// <summary>
        /// Defaults to true, so payments are flagged for regeneration unless a caller turns this
        /// off.
        /// </summary>
        public bool RegeneratePayments { get; set; } = true;

        public double? Balance { get; set; }

        /// <summary>
        /// Not initialized, so Products is null until assigned.
        /// </summary>
        public List<ProductPersonRowRestModel> Products { get; set; }

        public eTypeInvoice InvoiceType { get; set; }

        public int AccountingCausalOid { get; set; }

        public int AccountingCausalCode { get; set; }

        public int ProformaOid { get; set; }

        /// <summary>
        /// Indica il codice di pagamento standard
        /// </summary>
        public int? PaymentCondition { get; set; }

        /// <summary>
        /// Indica l'Aliquota IVA selezionata 
        /// </summary>
        public int? SelectedVatEligibility { get; set; }

        public bool IsConverted { get; set; }
        #endregion Properties

        #region Enum

        /// <summary>
        /// SalesInvoice is the first member, so an unset InvoiceType reads as SalesInvoice.
        /// </summary>
        public enum eTypeInvoice
        {
            SalesInvoice,
            PurchaseInvoice,
            ProFormaInvoice,
            Deferred,
            GenericCost,
            CreditNote
        }

        #endregion Enum
    }
}
