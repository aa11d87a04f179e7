using RentaRo.Api.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using Utility.Status;

namespace RentaRo.Api.Managers
{

    /// <summary>
    /// Result that carries a JSON object; the object is excluded from the serialized result by
    /// JsonIgnore, so callers must read Result directly.
    /// </summary>
    public class RestResult : Result
    {
        /// <summary>
        /// Result
        /// </summary>
        [JsonIgnore]
        public JObject Result { get; set; }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="eStatus"></param>
        /// <param name="cResult"></param>
        public RestResult(Utility.Status.eStatus eStatus, JObject cResult)
        {
            // This constructor does not call a base constructor with the status, so the status is
            // assigned here and Error stays unset.
            Status = eStatus;
            this.Result = cResult;
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="eStatus"></param>
        /// <param name="cException"></param>
        public RestResult(Utility.Status.eStatus eStatus, System.Exception cException) : base(eStatus, cException) { }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="eStatus"></param>
        /// <param name="csError"></param>
        public RestResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError) { }

        /// <summary>
        /// Costruttore
        /// </summary>
        public RestResult()
        {
        }
    }

    /// <summary>
    /// Risultato operazione in formato Base64
    /// </summary>
    public class Base64Result : Result
    {
        /// <summary>
        /// Result
        /// </summary>
        [JsonIgnore]
        public StringBuilder Result { get; set; }

        /// <summary>
        /// Base64Result
        /// </summary>
        /// <param name="eStatus"></param>
        /// <param name="cResult"></param>
        public Base64Result(Utility.Status.eStatus eStatus, StringBuilder cResult)
        {
            // Status is set directly with no error, marking a result that carries Base64 text.
            Status = eStatus;
            this.Result = cResult;
        }

        /// <summary>
        /// Base64Result
        /// </summary>
        /// <param name="eStatus"></param>
        /// <param name="cEx"></param>
        public Base64Result(Utility.Status.eStatus eStatus, System.Exception cEx)
        {
            // The exception is stored as Error and Result stays null, so callers must check Status
            // before reading Result.
            Status = eStatus;
            Error = cEx;
        }

        /// <summary>
        /// Base64Result
        /// </summary>
        public Base64Result() { }
    }

    /// <summary>
    /// Risultato operazione Download
    /// </summary>
    public class DataResult : Result
    {
        /// <summary>
        /// File/Data
        /// </summary>
        public byte[] Data;
    }
}
