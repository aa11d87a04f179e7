using RentaRo.Api.Support;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Prodotto in carrello
    /// </summary>
    public class CartRowRestModel
    {

        #region Properties
        /// <summary>
        /// UniquePrice and the totals below have private setters, so callers cannot assign them
        /// directly.
        /// </summary>
        public int Oid { get; set; }

        public DateTime Entry { get; set; }

        public DateTime Update { get; set; }

        /// <summary>
        /// Quantità
        /// </summary>
        public double Qty { get; set; }

        /// <summary>
        /// Riferimento padre carrello
        /// </summary>
        public int CartOid { get; set; }

        /// <summary>
        /// Riferimento alla riga genitore nel caso di varianti dello stesso prodotto.
        /// Se la riga è genitore e nn inserita come variante questo parametro è uguale a zero.
        /// </summary>
        public int ParentOid { get; set; }

        /// <summary>
        /// Eventuale riferimento alla cariante del prodotto
        /// </summary>
        public int ProductVariationOid { get; set; }

        /// <summary>
        /// Eventuale riferimento alla prodotto della variante
        /// </summary>
        public int ProductVariationProductOid { get; set; }

        /// <summary>
        /// Eventuale riferimento alla distinta base.
        /// </summary>
        public int BillOfMaterialOid { get; set; }

        /// <summary>
        /// Tipologia di riga dell'ordine
        /// </summary>
        public Support.Support.eRowType RowType { get; set; }

        /// <summary>
        /// Eventuali righe figlie (colegate alla riga padre con l'attributo ParentOid).
        /// </summary>
        public List<CartRowRestModel> CartRows { get; set; }

        #endregion

        #region Composite Properties

        /// <summary>
        /// Product
        /// </summary>
        public ProductRestModel Product { get; set; } = new ProductRestModel();

        /// <summary>
        /// Calculated based on the net price of the product (without VAT) and the discount
        /// </summary>
        public double UniquePrice { get; private set; }

        /// <summary>
        /// Tax amount for unique product
        /// </summary>
        public double UniqueTaxAmount { get; private set; }

        /// <summary>
        /// Unique price with vat
        /// </summary>
        public double UniquePriceWithVat { get; private set; }

        /// <summary>
        /// Calcolato in base al prezzo netto del prodotto (senza IVA) e la quantità
        /// </summary>
        public double Subtotal { get; private set; }

        /// <summary>
        /// Calcolato in base al prezzo netto del prodotto (senza IVA) * l'aliquota IVA e la quantità
        /// </summary>
        public double TaxAmount { get; private set; }

        /// <summary>
        /// Calcolato in base al prezzo netto del prodotto (senza IVA), la quantità e lo sconto
        /// </summary>
        public double Discount { get; private set; }

        /// <summary>
        /// Calcolato in base al prezzo netto del prodotto (senza IVA), l'aliquota IVA, la quantità e lo sconto
        /// </summary>
        public double Total { get; private set; }

        #endregion
    }
}
