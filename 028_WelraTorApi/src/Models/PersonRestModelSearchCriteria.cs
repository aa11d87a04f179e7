/*
 * Adds person filters to CastOptions: id, code, serial, location, contact, legal type,
 * credentials, an entry date range, category and product ids, tax and VAT codes, and a token, with
 * Take and From for paging. Oid and Code are plain ints, so unset reads as 0, while TypeLegal and
 * the entry bounds stay null when unset.
 */
using WelraTor.Api.Support;
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class PersonRestModelSearchCriteria : CastOptions
    {
        #region Properties
        public int Oid { get; set; }
        public int Code { get; set; }
        public string Serial { get; set; }
        public string Nation { get; set; }
        public string Region { get; set; }
        public string Province { get; set; }
        public string Email { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public string Title { get; set; }
        public PersonRestModel.eTypeLegal? TypeLegal { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public DateTime? EntryFrom { get; set; }
        public DateTime? EntryTo { get; set; }
        public List<int> CategoryOids { get; set; }
        public List<int> ProductOids { get; set; }
        public int Take { get; set; }
        public int From { get; set; }
        public string TaxCode { get; set; }
        public string VatCode { get; set; }
        public string Token { get; set; }
        #endregion
    }
}
