/*
 * Holds data contracts for fiscal documents: a shared base, MPBaseFiscal, with totals, dates,
 * numbering and a block of Person-prefixed name and address strings, plus derived MPDdt, MPInvoice
 * and MPQuote types. Each derived type adds its own members and a nested enum. Every value sits in
 * a private field marked OptionalField and is exposed through a DataMember property that
 * DataContractSerializer reads and writes. Each setter stores the new value and passes the
 * property name to the inherited RaisePropertyChanged only when the value differs, using Equals
 * for value types and reference identity for strings. The KnownType list on the base lets a member
 * declared as MPBaseFiscal carry any of the four types that list names.
 */
namespace LicUtility.PelvaRia {
    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MPBaseFiscal", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MPDdt))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MPInvoice))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MPQuote))]
    [global::System.Runtime.Serialization.KnownTypeAttribute(typeof(MPOrder))]
    public class MPBaseFiscal : MPBaseToExtend {

        /// <summary>
        /// OptionalField only matters to the formatter path that Serializable enables, such as
        /// BinaryFormatter: a stream written without this field still loads, leaving it at 0. That
        /// path works on field names, so renaming AmountVATField or any sibling field breaks older
        /// binary streams even though the DataMember name, which comes from the property, stays the
        /// same. DataContractSerializer uses the DataContract instead, because a type carrying both
        /// attributes is treated as a data contract.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double AmountVATField;

        /// <summary>
        /// Like every string field here it starts as null, not empty. DataContractSerializer
        /// creates data contract objects without running a constructor. A field initializer added
        /// here would therefore reach only objects built with new and never deserialized ones.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeNumberField;

        /// <summary>
        /// Stored apart from CodeNumberField and NumberField. No member of this class derives one
        /// from another, so each must be set or received on its own.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CodeNumberComputeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CommandField;

        /// <summary>
        /// Plain int, so a missing id and an id of 0 look the same. MPInvoice uses
        /// Nullable&lt;int&gt; for RelatedInvoiceToCreditNoteId when absence must be told apart
        /// from zero.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CompanyIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double DiscountAmountField;

        /// <summary>
        /// DateTime defaults to DateTime.MinValue, which is what a new object, or a message that
        /// omits Entry, leaves here. DataContractSerializer writes the value together with its
        /// Kind: Utc gets a trailing Z, Local gets an offset and Unspecified gets neither. Two
        /// values with equal ticks can therefore serialize to different text.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime EntryField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.DateTime IssueDateField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int LanguageIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string NoteField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int NumberField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int OwnerIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PaymentTypeIdField;

        /// <summary>
        /// PersonAddress, PersonCap, PersonCity, PersonNation and PersonProvince each have a
        /// PersonDelivery-prefixed counterpart. The class keeps both sets side by side and never
        /// copies one into the other, so a caller who wants the delivery set to mirror the main one
        /// must fill both.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonAddressField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonCapField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonCityField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonCompanyField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryAddressField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryCapField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryCityField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryNationField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDeliveryProvinceField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonDenominationField;

        /// <summary>
        /// PersonIdField is an int stored next to the Person strings, but nothing links them:
        /// changing the id does not reload or clear any name or address field.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PersonIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonNameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonNationField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonProvinceField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonSurnameField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonTaxCodeField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonTitleField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PersonVATField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PriceListIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SubjectField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double TaxableField;

        /// <summary>
        /// Total, Taxable, AmountVAT and DiscountAmount are independent doubles, and no setter
        /// recomputes one from the others. For example, setting Taxable to 100 and AmountVAT to 22
        /// on a new object leaves Total at 0 until it is set explicitly.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double TotalField;

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double AmountVAT {
            // Getters return the backing field with no logic. Because DataMember sits on the
            // property, DataContractSerializer calls this getter when writing and the setter when
            // reading, so the element on the wire is named AmountVAT, not AmountVATField.
            get {
                return this.AmountVATField;
            }
            set {
                // double.Equals differs from ==. NaN counts as equal to NaN, so assigning NaN
                // twice raises the call only once. 0.0 counts as equal to -0.0, so assigning -0.0
                // over 0.0 neither stores the sign nor raises anything.
                if ((this.AmountVATField.Equals(value) != true)) {
                    this.AmountVATField = value;
                    // The call comes after the assignment, so anything it reaches that reads
                    // AmountVAT sees the new value. Deserialization goes through this setter as
                    // well. A received 12.5 against the fresh 0 therefore makes this call while
                    // the object is still only partly filled, whereas a received 0 makes none.
                    this.RaisePropertyChanged("AmountVAT");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeNumber {
            get {
                return this.CodeNumberField;
            }
            set {
                // Strings are compared by reference, not by content. A different instance with the
                // same text, such as one built by concatenation, replaces the field and raises the
                // call again. Assigning null over null does nothing.
                if ((object.ReferenceEquals(this.CodeNumberField, value) != true)) {
                    this.CodeNumberField = value;
                    this.RaisePropertyChanged("CodeNumber");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CodeNumberCompute {
            get {
                return this.CodeNumberComputeField;
            }
            set {
                if ((object.ReferenceEquals(this.CodeNumberComputeField, value) != true)) {
                    this.CodeNumberComputeField = value;
                    this.RaisePropertyChanged("CodeNumberCompute");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Command {
            get {
                return this.CommandField;
            }
            set {
                if ((object.ReferenceEquals(this.CommandField, value) != true)) {
                    this.CommandField = value;
                    this.RaisePropertyChanged("Command");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CompanyId {
            get {
                return this.CompanyIdField;
            }
            set {
                // int.Equals is an exact match with no range check, so any different id, negative
                // ones included, is stored and reported.
                if ((this.CompanyIdField.Equals(value) != true)) {
                    this.CompanyIdField = value;
                    this.RaisePropertyChanged("CompanyId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double DiscountAmount {
            get {
                return this.DiscountAmountField;
            }
            set {
                // No sign or range check is made: a negative discount, or one larger than Total,
                // is stored exactly as given.
                if ((this.DiscountAmountField.Equals(value) != true)) {
                    this.DiscountAmountField = value;
                    this.RaisePropertyChanged("DiscountAmount");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Entry {
            get {
                return this.EntryField;
            }
            set {
                // DateTime.Equals compares ticks and ignores Kind. Assigning a Utc value whose
                // ticks match the stored Local value counts as no change: the field keeps its old
                // Kind and nothing is raised, even though the serialized text would differ.
                if ((this.EntryField.Equals(value) != true)) {
                    this.EntryField = value;
                    this.RaisePropertyChanged("Entry");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime IssueDate {
            get {
                return this.IssueDateField;
            }
            set {
                // Nothing orders IssueDate against Entry, so an IssueDate earlier than Entry is
                // accepted.
                if ((this.IssueDateField.Equals(value) != true)) {
                    this.IssueDateField = value;
                    this.RaisePropertyChanged("IssueDate");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int LanguageId {
            get {
                return this.LanguageIdField;
            }
            set {
                if ((this.LanguageIdField.Equals(value) != true)) {
                    this.LanguageIdField = value;
                    this.RaisePropertyChanged("LanguageId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Note {
            get {
                return this.NoteField;
            }
            set {
                if ((object.ReferenceEquals(this.NoteField, value) != true)) {
                    this.NoteField = value;
                    this.RaisePropertyChanged("Note");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Number {
            get {
                return this.NumberField;
            }
            set {
                // Zero is both the default and a storable number. A fresh object and one
                // explicitly given Number 0 cannot be told apart, and assigning 0 to a fresh
                // object raises nothing.
                if ((this.NumberField.Equals(value) != true)) {
                    this.NumberField = value;
                    this.RaisePropertyChanged("Number");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int OwnerId {
            get {
                return this.OwnerIdField;
            }
            set {
                if ((this.OwnerIdField.Equals(value) != true)) {
                    this.OwnerIdField = value;
                    this.RaisePropertyChanged("OwnerId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PaymentTypeId {
            get {
                return this.PaymentTypeIdField;
            }
            set {
                if ((this.PaymentTypeIdField.Equals(value) != true)) {
                    this.PaymentTypeIdField = value;
                    this.RaisePropertyChanged("PaymentTypeId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonAddress {
            get {
                return this.PersonAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonAddressField, value) != true)) {
                    this.PersonAddressField = value;
                    this.RaisePropertyChanged("PersonAddress");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonCap {
            get {
                return this.PersonCapField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonCapField, value) != true)) {
                    this.PersonCapField = value;
                    this.RaisePropertyChanged("PersonCap");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonCity {
            get {
                return this.PersonCityField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonCityField, value) != true)) {
                    this.PersonCityField = value;
                    this.RaisePropertyChanged("PersonCity");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonCompany {
            get {
                return this.PersonCompanyField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonCompanyField, value) != true)) {
                    this.PersonCompanyField = value;
                    this.RaisePropertyChanged("PersonCompany");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDelivery {
            get {
                return this.PersonDeliveryField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryField, value) != true)) {
                    this.PersonDeliveryField = value;
                    this.RaisePropertyChanged("PersonDelivery");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDeliveryAddress {
            get {
                return this.PersonDeliveryAddressField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryAddressField, value) != true)) {
                    this.PersonDeliveryAddressField = value;
                    this.RaisePropertyChanged("PersonDeliveryAddress");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDeliveryCap {
            get {
                return this.PersonDeliveryCapField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryCapField, value) != true)) {
                    this.PersonDeliveryCapField = value;
                    this.RaisePropertyChanged("PersonDeliveryCap");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDeliveryCity {
            get {
                return this.PersonDeliveryCityField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryCityField, value) != true)) {
                    this.PersonDeliveryCityField = value;
                    this.RaisePropertyChanged("PersonDeliveryCity");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDeliveryNation {
            get {
                return this.PersonDeliveryNationField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryNationField, value) != true)) {
                    this.PersonDeliveryNationField = value;
                    this.RaisePropertyChanged("PersonDeliveryNation");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDeliveryProvince {
            get {
                return this.PersonDeliveryProvinceField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDeliveryProvinceField, value) != true)) {
                    this.PersonDeliveryProvinceField = value;
                    this.RaisePropertyChanged("PersonDeliveryProvince");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonDenomination {
            get {
                return this.PersonDenominationField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonDenominationField, value) != true)) {
                    this.PersonDenominationField = value;
                    this.RaisePropertyChanged("PersonDenomination");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PersonId {
            get {
                return this.PersonIdField;
            }
            set {
                // Switching PersonId to another value leaves every Person-prefixed string holding
                // the previous person's text until each one is set in turn.
                if ((this.PersonIdField.Equals(value) != true)) {
                    this.PersonIdField = value;
                    this.RaisePropertyChanged("PersonId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonName {
            get {
                return this.PersonNameField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonNameField, value) != true)) {
                    this.PersonNameField = value;
                    this.RaisePropertyChanged("PersonName");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonNation {
            get {
                return this.PersonNationField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonNationField, value) != true)) {
                    this.PersonNationField = value;
                    this.RaisePropertyChanged("PersonNation");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonProvince {
            get {
                return this.PersonProvinceField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonProvinceField, value) != true)) {
                    this.PersonProvinceField = value;
                    this.RaisePropertyChanged("PersonProvince");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonSurname {
            get {
                return this.PersonSurnameField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonSurnameField, value) != true)) {
                    this.PersonSurnameField = value;
                    this.RaisePropertyChanged("PersonSurname");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonTaxCode {
            get {
                return this.PersonTaxCodeField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonTaxCodeField, value) != true)) {
                    this.PersonTaxCodeField = value;
                    this.RaisePropertyChanged("PersonTaxCode");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonTitle {
            get {
                return this.PersonTitleField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonTitleField, value) != true)) {
                    this.PersonTitleField = value;
                    this.RaisePropertyChanged("PersonTitle");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PersonVAT {
            get {
                return this.PersonVATField;
            }
            set {
                if ((object.ReferenceEquals(this.PersonVATField, value) != true)) {
                    this.PersonVATField = value;
                    this.RaisePropertyChanged("PersonVAT");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PriceListId {
            get {
                return this.PriceListIdField;
            }
            set {
                if ((this.PriceListIdField.Equals(value) != true)) {
                    this.PriceListIdField = value;
                    this.RaisePropertyChanged("PriceListId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Subject {
            get {
                return this.SubjectField;
            }
            set {
                if ((object.ReferenceEquals(this.SubjectField, value) != true)) {
                    this.SubjectField = value;
                    this.RaisePropertyChanged("Subject");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Taxable {
            get {
                return this.TaxableField;
            }
            set {
                // Infinity and NaN pass this check like any other double and are written by
                // DataContractSerializer as INF, -INF and NaN. A receiver that does not accept
                // those forms is outside what this setter controls.
                if ((this.TaxableField.Equals(value) != true)) {
                    this.TaxableField = value;
                    this.RaisePropertyChanged("Taxable");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double Total {
            get {
                return this.TotalField;
            }
            set {
                if ((this.TotalField.Equals(value) != true)) {
                    this.TotalField = value;
                    this.RaisePropertyChanged("Total");
                }
            }
        }
    }

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MPDdt", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPDdt : MPBaseFiscal {

        /// <summary>
        /// MPDdt members follow the inherited ones on the wire. With no Order set on any
        /// DataMember, DataContractSerializer writes the MPBaseFiscal members first in alphabetical
        /// order, then these, also in alphabetical order. Adding a member can therefore shift the
        /// position of its neighbours.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string AppearanceField;

        /// <summary>
        /// bool defaults to false, and a message that omits CandidateToInvoice leaves it false, so
        /// false cannot show whether the value was ever sent.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool CandidateToInvoiceField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int CarrierIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string CausalTransportField;

        /// <summary>
        /// Despite the name, this is only a stored flag. Nothing here computes it from
        /// RelatedInvoiceId or CandidateToInvoice, so it holds whatever was last assigned or
        /// received.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsAttachToInvoiceComputedField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private double PackageWeightField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int PackagesNumberField;

        /// <summary>
        /// Plain int, so 0 is the only way to express that no invoice is related. The id is not
        /// checked against any MPInvoice object.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedInvoiceIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ShippingTypeField;

        /// <summary>
        /// Nullable, unlike the inherited Entry and IssueDate. A missing start time is null rather
        /// than DateTime.MinValue and is written as a nil element.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> StartTransportField;
        
        /// <summary>
        /// An enum field starts at the member whose value is 0, here Issued, the first declared. A
        /// new MPDdt, or one whose message omits TypeDdt, reads as Issued rather than as unset.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private eTypeDdt TypeDdtField;

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Appearance {
            get {
                return this.AppearanceField;
            }
            set {
                if ((object.ReferenceEquals(this.AppearanceField, value) != true)) {
                    this.AppearanceField = value;
                    this.RaisePropertyChanged("Appearance");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool CandidateToInvoice {
            get {
                return this.CandidateToInvoiceField;
            }
            set {
                if ((this.CandidateToInvoiceField.Equals(value) != true)) {
                    this.CandidateToInvoiceField = value;
                    this.RaisePropertyChanged("CandidateToInvoice");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int CarrierId {
            get {
                return this.CarrierIdField;
            }
            set {
                if ((this.CarrierIdField.Equals(value) != true)) {
                    this.CarrierIdField = value;
                    this.RaisePropertyChanged("CarrierId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string CausalTransport {
            get {
                return this.CausalTransportField;
            }
            set {
                if ((object.ReferenceEquals(this.CausalTransportField, value) != true)) {
                    this.CausalTransportField = value;
                    this.RaisePropertyChanged("CausalTransport");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsAttachToInvoiceComputed {
            get {
                return this.IsAttachToInvoiceComputedField;
            }
            set {
                if ((this.IsAttachToInvoiceComputedField.Equals(value) != true)) {
                    this.IsAttachToInvoiceComputedField = value;
                    this.RaisePropertyChanged("IsAttachToInvoiceComputed");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public double PackageWeight {
            get {
                return this.PackageWeightField;
            }
            set {
                if ((this.PackageWeightField.Equals(value) != true)) {
                    this.PackageWeightField = value;
                    this.RaisePropertyChanged("PackageWeight");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int PackagesNumber {
            get {
                return this.PackagesNumberField;
            }
            set {
                if ((this.PackagesNumberField.Equals(value) != true)) {
                    this.PackagesNumberField = value;
                    this.RaisePropertyChanged("PackagesNumber");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedInvoiceId {
            get {
                return this.RelatedInvoiceIdField;
            }
            set {
                if ((this.RelatedInvoiceIdField.Equals(value) != true)) {
                    this.RelatedInvoiceIdField = value;
                    this.RaisePropertyChanged("RelatedInvoiceId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string ShippingType {
            get {
                return this.ShippingTypeField;
            }
            set {
                if ((object.ReferenceEquals(this.ShippingTypeField, value) != true)) {
                    this.ShippingTypeField = value;
                    this.RaisePropertyChanged("ShippingType");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> StartTransport {
            get {
                return this.StartTransportField;
            }
            set {
                // Nullable<DateTime>.Equals treats two nulls as equal and null against a value as
                // different. Between two values it compares ticks only, so a change of Kind alone
                // is dropped here just as it is for Entry.
                if ((this.StartTransportField.Equals(value) != true)) {
                    this.StartTransportField = value;
                    this.RaisePropertyChanged("StartTransport");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public eTypeDdt TypeDdt {
            // The nested enum's EnumMember attributes carry no Value, so each member travels as
            // its name, Issued or Received. A name the receiver does not declare makes
            // deserialization fail. Reordering the members changes their numbers, and with them
            // the default, but not the wire text.
            get {
                return this.TypeDdtField;
            }
            set {
                // Any different member is stored and reported. A number cast outside the declared
                // names, such as (eTypeDdt)5, is also stored here, but DataContractSerializer
                // refuses to write it because it matches no member name.
                if ((this.TypeDdtField.Equals(value) != true)) {
                    this.TypeDdtField = value;
                    this.RaisePropertyChanged("TypeDdt");
                }
            }
        }

        /// <remarks/>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="MPDdt.eTypeDdt", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeDdt {

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            Issued,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            Received,
        }
    }

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MPInvoice", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPInvoice : MPBaseFiscal {

        /// <summary>
        /// MPBaseFiscal's KnownType list names MPInvoice. That is what lets an MPInvoice be read
        /// where the declared type is MPBaseFiscal; without it, such a message fails to deserialize
        /// instead of producing the derived object.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int AccountingCausalIdField;

        /// <summary>
        /// Nullable, so an absent date is null. It is stored independently of DocumentRefNumber,
        /// with no check that the two are set or left empty together.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> DocumentRefDateField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DocumentRefNumberField;
        
        /// <summary>
        /// Only a stored flag: setting it changes neither TypeInvoice nor any other member.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool IsConvertedField;

        /// <summary>
        /// Nullable&lt;int&gt;, unlike RelatedProFormaId, so no credit-note link is null and an id
        /// of 0 remains a real value. A message that omits the member leaves null.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<int> RelatedInvoiceToCreditNoteIdField;

        /// <summary>
        /// Plain int, so 0 is both the default and the only way to express that no pro forma is
        /// linked.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int RelatedProFormaIdField;
        
        /// <summary>
        /// Starts at SalesInvoice, the first and zero-valued member, for new objects and for
        /// messages that omit TypeInvoice.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private eTypeInvoice TypeInvoiceField;

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int AccountingCausalId {
            get {
                return this.AccountingCausalIdField;
            }
            set {
                if ((this.AccountingCausalIdField.Equals(value) != true)) {
                    this.AccountingCausalIdField = value;
                    this.RaisePropertyChanged("AccountingCausalId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> DocumentRefDate {
            get {
                return this.DocumentRefDateField;
            }
            set {
                if ((this.DocumentRefDateField.Equals(value) != true)) {
                    this.DocumentRefDateField = value;
                    this.RaisePropertyChanged("DocumentRefDate");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentRefNumber {
            get {
                return this.DocumentRefNumberField;
            }
            set {
                if ((object.ReferenceEquals(this.DocumentRefNumberField, value) != true)) {
                    this.DocumentRefNumberField = value;
                    this.RaisePropertyChanged("DocumentRefNumber");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsConverted {
            get {
                return this.IsConvertedField;
            }
            set {
                if ((this.IsConvertedField.Equals(value) != true)) {
                    this.IsConvertedField = value;
                    this.RaisePropertyChanged("IsConverted");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<int> RelatedInvoiceToCreditNoteId {
            get {
                return this.RelatedInvoiceToCreditNoteIdField;
            }
            set {
                // Nullable<int> equality: null against null counts as unchanged, while null
                // against 0 counts as changed. Moving a link from 0 to null therefore stores null
                // and raises the call.
                if ((this.RelatedInvoiceToCreditNoteIdField.Equals(value) != true)) {
                    this.RelatedInvoiceToCreditNoteIdField = value;
                    this.RaisePropertyChanged("RelatedInvoiceToCreditNoteId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int RelatedProFormaId {
            get {
                return this.RelatedProFormaIdField;
            }
            set {
                if ((this.RelatedProFormaIdField.Equals(value) != true)) {
                    this.RelatedProFormaIdField = value;
                    this.RaisePropertyChanged("RelatedProFormaId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public eTypeInvoice TypeInvoice {
            get {
                return this.TypeInvoiceField;
            }
            set {
                // The six eTypeInvoice members travel by name. Nothing here ties CreditNote to
                // RelatedInvoiceToCreditNoteId or ProFormaInvoice to RelatedProFormaId, so a type
                // and its matching id are set separately and can disagree.
                if ((this.TypeInvoiceField.Equals(value) != true)) {
                    this.TypeInvoiceField = value;
                    this.RaisePropertyChanged("TypeInvoice");
                }
            }
        }

        /// <remarks/>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="MPInvoice.eTypeInvoice", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eTypeInvoice {

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            SalesInvoice,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            PurchaseInvoice,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            ProFormaInvoice,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            Deferred,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            GenericCost,

            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            CreditNote,
        }
    }

    /// <remarks/>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.SerializableAttribute()]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="MPQuote", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
    public class MPQuote : MPBaseFiscal {

        /// <summary>
        /// Every bool option of MPQuote defaults to false, so a quote created with new, or received
        /// without these members, has all of them off.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConcatEndPageField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConcatProductDetailsField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ConcatTitlePageField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string ContactField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string DocumentNoteField;

        /// <summary>
        /// Nullable and independent of IssueDate. Null means no date was given, and no check keeps
        /// this date after the issue date.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private System.Nullable<System.DateTime> ExpiringDateField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool HidePartialPricesField;

        /// <summary>
        /// Held as a single string that this class neither splits nor validates; its content is
        /// stored exactly as assigned.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdProductSelectedNoSolutionsField;

        /// <summary>
        /// Stored like IdProductSelectedNoSolutions, with no link between the two strings and no
        /// check that either is non-null.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string IdSolutionsSelectedField;

        /// <summary>
        /// Plain int; 0 is both the default and a storable id, so an unset print model cannot be
        /// told apart from one set to 0.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private int ModelPrintIdField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string PaymentNoteField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private string SalesConditionField;

        /// <summary>
        /// Starts at Open, the zero-valued first member of eStepQuote, so a new quote, or one whose
        /// message omits Step, reads as Open.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private eStepQuote StepField;

        /// <summary>
        /// Independent of ExpiringDate: a true flag with a null date, or a set date with the flag
        /// false, can both be stored.
        /// </summary>
        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ViewDeadLineField;

        [global::System.Runtime.Serialization.OptionalFieldAttribute()]
        private bool ViewQuoteTotalField;

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConcatEndPage {
            get {
                return this.ConcatEndPageField;
            }
            set {
                if ((this.ConcatEndPageField.Equals(value) != true)) {
                    this.ConcatEndPageField = value;
                    this.RaisePropertyChanged("ConcatEndPage");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConcatProductDetails {
            get {
                return this.ConcatProductDetailsField;
            }
            set {
                if ((this.ConcatProductDetailsField.Equals(value) != true)) {
                    this.ConcatProductDetailsField = value;
                    this.RaisePropertyChanged("ConcatProductDetails");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ConcatTitlePage {
            get {
                return this.ConcatTitlePageField;
            }
            set {
                if ((this.ConcatTitlePageField.Equals(value) != true)) {
                    this.ConcatTitlePageField = value;
                    this.RaisePropertyChanged("ConcatTitlePage");
                }
            }
        }
        
        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Contact {
            get {
                return this.ContactField;
            }
            set {
                if ((object.ReferenceEquals(this.ContactField, value) != true)) {
                    this.ContactField = value;
                    this.RaisePropertyChanged("Contact");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string DocumentNote {
            get {
                return this.DocumentNoteField;
            }
            set {
                if ((object.ReferenceEquals(this.DocumentNoteField, value) != true)) {
                    this.DocumentNoteField = value;
                    this.RaisePropertyChanged("DocumentNote");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<System.DateTime> ExpiringDate {
            get {
                return this.ExpiringDateField;
            }
            set {
                // Uses the same Nullable<DateTime> comparison as StartTransport, so a change of
                // Kind alone, with equal ticks, is not stored.
                if ((this.ExpiringDateField.Equals(value) != true)) {
                    this.ExpiringDateField = value;
                    this.RaisePropertyChanged("ExpiringDate");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool HidePartialPrices {
            get {
                return this.HidePartialPricesField;
            }
            set {
                if ((this.HidePartialPricesField.Equals(value) != true)) {
                    this.HidePartialPricesField = value;
                    this.RaisePropertyChanged("HidePartialPrices");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IdProductSelectedNoSolutions {
            get {
                return this.IdProductSelectedNoSolutionsField;
            }
            set {
                if ((object.ReferenceEquals(this.IdProductSelectedNoSolutionsField, value) != true)) {
                    this.IdProductSelectedNoSolutionsField = value;
                    this.RaisePropertyChanged("IdProductSelectedNoSolutions");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string IdSolutionsSelected {
            get {
                return this.IdSolutionsSelectedField;
            }
            set {
                if ((object.ReferenceEquals(this.IdSolutionsSelectedField, value) != true)) {
                    this.IdSolutionsSelectedField = value;
                    this.RaisePropertyChanged("IdSolutionsSelected");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int ModelPrintId {
            get {
                return this.ModelPrintIdField;
            }
            set {
                if ((this.ModelPrintIdField.Equals(value) != true)) {
                    this.ModelPrintIdField = value;
                    this.RaisePropertyChanged("ModelPrintId");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string PaymentNote {
            get {
                return this.PaymentNoteField;
            }
            set {
                if ((object.ReferenceEquals(this.PaymentNoteField, value) != true)) {
                    this.PaymentNoteField = value;
                    this.RaisePropertyChanged("PaymentNote");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string SalesCondition {
            get {
                return this.SalesConditionField;
            }
            set {
                if ((object.ReferenceEquals(this.SalesConditionField, value) != true)) {
                    this.SalesConditionField = value;
                    this.RaisePropertyChanged("SalesCondition");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public eStepQuote Step {
            get {
                return this.StepField;
            }
            set {
                // Any change between Open, SuccessClose and NotSuccessClose is accepted in either
                // direction. Setting Open on a closed quote stores it like any other value.
                if ((this.StepField.Equals(value) != true)) {
                    this.StepField = value;
                    this.RaisePropertyChanged("Step");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ViewDeadLine {
            get {
                return this.ViewDeadLineField;
            }
            set {
                if ((this.ViewDeadLineField.Equals(value) != true)) {
                    this.ViewDeadLineField = value;
                    this.RaisePropertyChanged("ViewDeadLine");
                }
            }
        }

        /// <remarks/>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool ViewQuoteTotal {
            get {
                return this.ViewQuoteTotalField;
            }
            set {
                // Only a flag: Total on the base class keeps its value whatever this holds.
                if ((this.ViewQuoteTotalField.Equals(value) != true)) {
                    this.ViewQuoteTotalField = value;
                    this.RaisePropertyChanged("ViewQuoteTotal");
                }
            }
        }

        /// <remarks/>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
        [global::System.Runtime.Serialization.DataContractAttribute(Name="MPQuote.eStepQuote", Namespace="http://schemas.datacontract.org/2004/07/MPSharedObj.BO")]
        public enum eStepQuote {
            
            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            Open,
            
            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            SuccessClose,
            
            /// <remarks/>
            [global::System.Runtime.Serialization.EnumMemberAttribute()]
            NotSuccessClose,
        }
    }
}
