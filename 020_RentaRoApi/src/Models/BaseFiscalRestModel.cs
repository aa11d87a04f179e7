/*
 * Carries the shared fields of a fiscal document: amounts, numbering, shipping and billing
 * addresses, and links to a person, owner, payment type, company and showcase. Three helpers
 * report whether a link is present by testing for a positive Oid, so zero or a negative id counts
 * as missing.
 */
using System;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    public class BaseFiscalRestModel
    {
        public int Oid { get; set; }

        public string Note { get; set; }

        public DateTime Entry { get; set; }

        public DateTime IssueDate { get; set; }

        /// <summary>
        /// Amounts are independent doubles; nothing in this class derives Total from Taxable,
        /// VatTotal or the fees.
        /// </summary>
        public double Taxable { get; set; }

        public double VatTotal { get; set; }

        public double Total { get; set; }

        public int Number { get; set; }

        public string CodeNumber { get; set; }

        public string CodeNumberCompute { get; set; }

        public string Subject { get; set; }

        public double DiscountTotal { get; set; }

        public double ShippingFee { get; set; }

        public double PaymentFee { get; set; }

        public PersonRestModel Person { get; set; }

        public string ShippingCompany { get; set; }

        public string ShippingName { get; set; }

        public string ShippingSurname { get; set; }

        public string ShippingAddress { get; set; }

        public string ShippingZip { get; set; }

        public string ShippingCity { get; set; }

        public string ShippingProvince { get; set; }

        public string ShippingNation { get; set; }

        public string BillingReferent { get; set; }

        public string BillingAddress { get; set; }

        public string BillingZip { get; set; }

        public string BillingCity { get; set; }

        public string BillingProvince { get; set; }

        public string BillingNation { get; set; }

        public UserRestModel Owner { get; set; }

        public PaymentTypeRestModel PaymentType { get; set; }

        public int LanguageOid { get; set; }

        /// <summary>
        /// Tipo di fattura associato
        /// </summary>
        public int? PluginType { get; set; }

        public int CompanyOid { get; set; }

        public int ShowcaseOid { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        /// <summary>
        /// CompanyOid defaults to 0, so this stays false until a positive id is assigned.
        /// </summary>
        public bool HasCompany()
        {
            return CompanyOid> 0;
        }

        /// <summary>
        /// A null Owner gives false instead of throwing, and so does an Owner whose Oid is 0;
        /// HasPerson applies the same two-step test to Person.
        /// </summary>
        public bool HasOwner()
        {
            if (Owner == null) return false;
            return Owner.Oid > 0;
        }

        public bool HasPerson()
        {
            if (Person == null) return false;
            return Person.Oid > 0;
        }

    }
}
