/*
 * Defines one custom field: its name, the TableName and RelatedId it is attached to, its type and
 * plugin type, a validation expression, display flags and a sort order. TableName,
 * ValidationExpression, Class and Type start as empty strings, while Name, Placeholder and Params
 * start null.
 */
using WelraTor.Api.Support;
using System;

namespace WelraTor.Api.Models
{
    public class ExtraFieldRestModel
    {
        #region Properties
        public int Oid { get; set; }
        public string Name { get; set; }
        public string TableName { get; set; } = string.Empty;
        public string Placeholder { get; set; }
        public string ValidationExpression { get; set; } = string.Empty;
        public string Class { get; set; } = string.Empty;
        public int RelatedId { get; set; }
        public string Type { get; set; } = string.Empty;
        public int PluginType { get; set; }
        public Support.Support.eState State { get; set; }
        /// <summary>
        /// ShowDetail is the only flag that starts true; Required, ShowSummary and Searchable start
        /// false.
        /// </summary>
        public bool ShowDetail { get; set; } = true;
        public bool Required { get; set; }
        public bool ShowSummary { get; set; }
        public bool Searchable { get; set; }
        public int Sort { get; set; }
        public string Params { get; set; }
        #endregion
    }
}
