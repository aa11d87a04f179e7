/*
 * Data shapes for extra fields attached to rows of other tables and for favorite items, with the
 * criteria objects used to filter them. Each record points at its owner through a TableName plus
 * RelatedId pair, not through a typed reference. The classes hold no logic, so initializer
 * defaults such as empty strings and ShowDetail set to true are what a fresh or partly
 * deserialized instance carries. Criteria use nullable members where "unset" must differ from
 * zero, while Take and From stay plain ints that read as 0 when not given.
 */
using System;
using RentaRo.Api.Support;
using Newtonsoft.Json;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Holds one filter condition: a field name, an operator and a value kept as text, plus the
    /// table the condition applies to.
    /// </summary>
    public class ExtraFieldSearchRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public string Field { get; set; }

        public eOperator Operator { get; set; }

        public string Value { get; set; }

        public string TableName { get; set; }

        #endregion Properties

    }

    public class ExtraFieldRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty string, so code reading an unset model gets "" rather than null.
        /// </summary>
        public string TableName { get; set; } = string.Empty;

        public string Placeholder { get; set; }

        public int RelatedId { get; set; }

        public int PluginType { get; set; }

        public eState State { get; set; }

        public bool Required { get; set; }

        public bool ShowSummary { get; set; }

        public bool Searchable { get; set; }

        public int Sort { get; set; }

        public string ValidationExpression { get; set; } = string.Empty;

        public string Class { get; set; } = string.Empty;

        public string Type { get; set; } = string.Empty;

        /// <summary>
        /// Starts as true; Newtonsoft leaves initializer values alone when a property is absent
        /// from the JSON, so a payload that omits ShowDetail yields true.
        /// </summary>
        public bool ShowDetail { get; set; } = true;

        public string Params { get; set; }

        #endregion Properties
    }

    public class ExtraFieldTypeRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public string Name { get; set; } = string.Empty;

        public string NameSpace { get; set; } = string.Empty;

        public string Params { get; set; } = string.Empty;

        #endregion Properties
    }

    public class ExtraFieldValueRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public int ExtraFieldOid { get; set; }

        /// <summary>
        /// Carries the full field definition alongside ExtraFieldOid; nothing in this class keeps
        /// the two in step.
        /// </summary>
        public ExtraFieldRestModel ExtraField { get; set; }

        public int RelatedId { get; set; }

        public string Value { get; set; } = string.Empty;

        public string TableName { get; set; } = string.Empty;

        #endregion Properties
    }

    public class ExtraFieldRestModelSearchCriteria 
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Only Oid is nullable here, so RelatedId and State always hold a value (0 or the enum's
        /// first member) even when a caller never set them.
        /// </summary>
        public int? Oid { get; set; }

        public string Name { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public eState State { get; set; }

        public int Take { get; set; }

        public int From { get; set; }

        /// <summary>
        /// Defaults to true, so a caller must set it to false explicitly.
        /// </summary>
        public bool GetTotal { get; set; } = true;

        #endregion Properties
    }

    public class ExtraFieldValueRestModelSearchCriteria
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The opposite of the definition criteria: Oid is a plain int that reads as 0 when unset,
        /// while RelatedId and ExtraFieldOid are nullable.
        /// </summary>
        public int Oid { get; set; }

        public string TableName { get; set; }

        public int? RelatedId { get; set; }

        public int? ExtraFieldOid { get; set; }

        public string Value { get; set; }

        public int Take { get; set; }

        public int From { get; set; }

        #endregion Properties
    }

    public class FavoriteItemRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public int UserOid { get; set; }

        public int PersonOid { get; set; }

        public DateTime? Entry { get; set; }

        #endregion Properties
    }

    /// <summary>
    /// This is the only criteria class in the file that inherits from CastOptions, so it also
    /// carries whatever members that base defines.
    /// </summary>
    public class FavoriteItemRestModelSearchCriteria : CastOptions
    {
        #region Constructors
        #endregion Constructors

        #region Properties

        public int? Oid { get; set; }

        public int? UserOid { get; set; }

        public int? PersonOid { get; set; }

        public string TableName { get; set; }

        public int? RelatedId { get; set; }

        /// <summary>
        /// EntryFrom and EntryTo are independent nullable bounds, so either one can be given
        /// without the other.
        /// </summary>
        public DateTime? EntryFrom { get; set; }

        public DateTime? EntryTo { get; set; }

        public int Take { get; set; }

        public int From { get; set; }

        #endregion Properties
    }

}
