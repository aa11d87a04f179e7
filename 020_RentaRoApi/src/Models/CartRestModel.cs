/*
 * Holds a cart with its owner and context ids, address references, free-text payment and shipping
 * data, a coupon code and its rows. The quantity and money totals have private setters, so code
 * outside the class can only read them. HasRows treats a null row list like an empty one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaRo.Api.Models
{
    public class CartRestModel
    {
        public int Oid { get; set; }

        public string DeviceIdentifier { get; set; }

        public string TableName { get; set; }
        public int RelatedId { get; set; }

        public int ContextId { get; set; }

        public int ShippingAddressOid { get; set; }

        public int BillingAddressOid { get; set; }

        public string Params { get; set; }

        public string PaymentData { get; set; }

        public string ShippingData { get; set; }

        public string Note { get; set; }    

        public DateTime Entry { get; set; }
        public DateTime Update { get; set; }

        public int PersonOid { get; set; }
        public int UserOid { get; set; }
        public int CompanyOid { get; set; }
        public int ShowcaseOid { get; set; }

        public string CouponCode { get; set; }

        /// <summary>
        /// Unlike the attachment lists in other models, CartRows has no initializer and stays null
        /// until assigned.
        /// </summary>
        public List<CartRowRestModel> CartRows { get; set; }

        /// <summary>
        /// Total count of row qty
        /// </summary>
        public double Qty { get; private set; }

        /// <summary>
        /// Subtotal of products
        /// </summary>
        public double Subtotal { get; private set; }

        /// <summary>
        /// Tax amount of all products
        /// </summary>
        public double TaxAmount { get; private set; }

        /// <summary>
        /// Discount total amount for all products
        /// </summary>
        public double Discount { get; private set; }

        /// <summary>
        /// Total amount of all products
        /// </summary>
        public double Total { get; private set; }

        public PaymentTypeRestModel PaymentType { get; set; }

        public ShippingTypeRestModel ShippingType { get; set; }

        /// <summary>
        /// Returns false for a null or empty CartRows and true once it holds at least one row, so
        /// callers need no separate null check.
        /// </summary>
        public bool HasRows()
        {
            if (CartRows == null) return false;
            return CartRows.Any();
        }
    }
}
