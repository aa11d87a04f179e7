/*
 * Shared load options and enums used across the API models and search criteria.
 */
using WelraTor.Api.Models;

namespace WelraTor.Api.Support
{
    public class CastOptions
    {
        /// <summary>
        /// Five flags start off (LoadRow, LightMode, LoadAllLanguages, LoadChildren, LoadExtFields)
        /// and the other seven start on.
        /// </summary>
        public bool LoadRow { get; set; } = false;
        public bool LoadRelationships { get; set; } = true;
        public bool LoadLocation { get; set; } = true;
        public bool LoadCustomFields { get; set; } = true;
        public bool LoadXData { get; set; } = true;
        public bool LoadLanguage { get; set; } = true;
        public bool LightMode { get; set; } = false;
        public bool LoadAttachments { get; set; } = true;
        public bool LoadAllLanguages { get; set; } = false;
        public bool LoadChildren { get; set; } = false;
        public bool GetTotal { get; set; } = true;
        public bool LoadExtFields { get; set; } = false;
    }
    public class Support
    {
        public Support() { }

        #region "ENUM"

        public enum SaslMechanism { Login, CramMd5 }

        public enum ResultMode { GRID, LIST, MAP, MENU }        
        /// <summary>
        /// Enumeratore operatori logici per filtro ricerche GRID
        /// </summary>
        public enum eOperator
        {
            Like,
            Equal,
            GreaterOrEqual,
            LessOrEqual,
            Greater,
            Less,
            NotEqual,
            EqualOnlyDate
        }
        /// <summary>
        /// Asc is 0, so an unset order reads ascending. BaseSearchCriteriaRestModel.OrderWay maps
        /// the strings 'asc' and 'desc' from its order entries onto these values and otherwise
        /// returns its stored field.
        /// </summary>
        public enum ColumnOrder
        {
            Asc,
            Desc
        }
        public enum eRowType { Standard, Additional, Removal, Separator }
        /// <summary>
        /// Active is the default value; search criteria hold it as nullable so that no state filter
        /// differs from Active.
        /// </summary>
        public enum eState { Active, Inactive}
        public enum eTypeSearch { And, Or}
        #endregion

    }
}
