/*
 * States one condition on a custom field: the field name, a Support.Support.eOperator, the value
 * as a string, and the TableName.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class ExtraFieldSearchRestModel
    {
        #region Properties
        public string Field { get; set; }
        public Support.Support.eOperator Operator { get; set; }
        public string Value { get; set; }
        public string TableName { get; set; }
        #endregion
    }
}
