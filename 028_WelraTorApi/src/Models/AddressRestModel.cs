/*
 * Address transport model plus a criteria class whose FilterBy methods tell a caller which filters
 * carry a usable value.
 */
using WelraTor.Api.Support;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace WelraTor.Api.Models
{
    public class AddressRestModel
    {
        public enum eTypeAddress { Legal, Administrative, TargetGoods, Other}
        public int Oid { get; set; }
        public int PersonOid { get; set; }
        public int UserOid { get; set; }
        public string ColoredName { get; set; }
        public string Denomination { get; set; }
        public string Referent { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string CivicNumber { get; set; }
        public string City { get; set; }
        public string Province { get; set; }
        public string Zip { get; set; }
        public string Nation { get; set; }
        public string NationCode { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string Pec { get; set; }
        public string WebSite { get; set; }
        /// <summary>
        /// Region starts as an empty string, while the other strings start as null.
        /// </summary>
        public string Region { get; set; } = string.Empty;
        public eTypeAddress TypeAddress { get; set; }
        public bool IsDefault { get; set; }
        
    }

    public class AddressRestModelSearchCriteria
    {
        //filtri specifici
        public int? Oid { get; set; }        
        public int? UserId { get; set; }
        public int? PersonId { get; set; }
        public AddressRestModel.eTypeAddress? TypeAddress { get; set; }

        /// <summary>
        /// True only when PersonId is set and positive; e.g. null, 0 or -3 all give false, so 0
        /// never filters. FilterByUser and FilterByOid apply the same rule to their fields.
        /// </summary>
        public bool FilterByPerson()
        {
            if (PersonId.HasValue)
            {
                return PersonId.GetValueOrDefault() > 0;
            }
            return false;
        }
        public bool FilterByUser()
        {
            if (UserId.HasValue)
            {
                return UserId.GetValueOrDefault() > 0;
            }
            return false;
        }

        public bool FilterByOid()
        {
            if (Oid.HasValue)
            {
                return Oid.GetValueOrDefault() > 0;
            }
            return false;
        }

        /// <summary>
        /// Unlike the other checks, any set value counts here, including Legal, whose numeric value
        /// is 0.
        /// </summary>
        public bool FilterByType()
        {
            return this.TypeAddress.HasValue;
        }
    }
}
