/*
 * Holds a person record: naming and tax codes, type and legal type, birth data, an address,
 * credentials and tokens, confirmation and consent flags, notes, parent and group references, and
 * custom field values. TimeZone is computed from TimeZoneId on each read.
 */
using System;
using System.Collections.Generic;
using static WelraTor.Api.Models.MPVisitorRestModel;

namespace WelraTor.Api.Models
{
    public class PersonRestModel
    {
        #region Constructors
        #endregion

        #region Properties
        public int Oid { get; set; }
        public int DeviceOid { get; set; }
        public DateTime? Entry { get; set; }
        public int Code { get; set; }
        public string Denomination { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string CompanyName { get; set; }
        public string Vat { get; set; }
        public string TaxCode { get; set; }
        /// <summary>
        /// A new person is typed Customer_Supplier, member 2, rather than the 0 member Customer.
        /// </summary>
        public eTypePerson Type { get; set; } = eTypePerson.Customer_Supplier;
        public TimeZoneInfo TimeZone
        {
            get
            {
                // A null or empty TimeZoneId returns null. An unknown id makes
                // FindSystemTimeZoneById throw TimeZoneNotFoundException, so reading TimeZone can
                // fail where reading TimeZoneId cannot.
                if (!string.IsNullOrEmpty(TimeZoneId))
                {
                    return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                }
                return null;
            }
        }
        public string TimeZoneId { get; set; }
        public DateTime Birthdate { get; set; }
        public string BirthPlace { get; set; }
        public string BirthProvince { get; set; }
        /// <summary>
        /// Gender is non-nullable, so an unset gender reads as Male, the 0 member; Birthdate
        /// likewise reads DateTime.MinValue until set.
        /// </summary>
        public eGenderPerson Gender { get; set; }
        /// <summary>
        /// The Address is created together with the person, so nested address fields can be set
        /// without a null check first.
        /// </summary>
        public AddressRestModel Address { get; set; } = new AddressRestModel();
        public string Nickname { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// These confirmations are nullable bools, so an unknown state stays null, apart from
        /// false.
        /// </summary>
        public bool? IsAccountConfirmed { get; set; }
        public string Token { get; set; }
        public bool? IsMobileConfirmed { get; set; }
        public string Job { get; set; }
        public bool ConsentToAlertEventEmail { get; set; }
        public bool ConsentToDownloadUpdateEmail { get; set; }
        public bool ConsentToLearningUpdateEmail { get; set; }
        public bool ConsentToReceiveEmails { get; set; }
        public bool ConsentToReceivePaperInformations { get; set; }
        public bool ConsentToUsePersonalData { get; set; }
        public string Note { get; set; }
        public string XData { get; set; }
        public int ParentOid { get; set; }
        public string GroupOids { get; set; }
        public string ParentCompanyName { get; set; }
        public string GroupNames { get; set; }
        public int? HandleId { get; set; }
        public eTypeLegal TypeLegal { get; set; }
        public string Serial { get; set; }        
        #endregion
        #region Properties
        /// <summary>
        /// CustomFields has no initializer and stays null until assigned.
        /// </summary>
        public List<ExtraFieldValueRestModel> CustomFields { get; set; }
        #endregion
        /// <summary>
        /// PersonaFisica is 0 and the default for TypeLegal; PersonaGiuridica is 1.
        /// </summary>
        public enum eTypeLegal
        {
            PersonaFisica = 0,
            PersonaGiuridica,
        }
        public enum eTypePerson
        {
            Customer = 0,          
            Supplier,
            Customer_Supplier,
            NoType
        }
        public enum eGenderPerson
        {
            Male =0,
            Female,
        }
    }
}
