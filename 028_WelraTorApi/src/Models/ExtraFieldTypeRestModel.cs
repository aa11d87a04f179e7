/*
 * Names a custom field type with its namespace and a parameter string. All three start as empty
 * strings, so none is null on a new instance.
 */
using WelraTor.Api.Support;

namespace WelraTor.Api.Models
{
    public class ExtraFieldTypeRestModel
    {
        #region Properties
        public string Name { get; set; } = string.Empty;
        public string NameSpace { get; set; } = string.Empty;
        public string Params { get; set; } = string.Empty;
        #endregion
    }
}
