/*
 * Holds a status with either a JSON object payload or an error. The error can be given as an
 * exception or as a string. Newtonsoft JSON output leaves the payload out.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility.Status;

namespace WelraTor.Api.Managers
{
    public class RestResult : Result
    {
        [JsonIgnore]
        public JObject Result { get; set; }

        /// <summary>
        /// This constructor assigns Status itself, while the two error constructors pass their
        /// arguments to the Result base constructor.
        /// </summary>
        public RestResult(eStatus eStatus, JObject cResult)
        {
            this.Status = eStatus;
            this.Result = cResult;
        }
        public RestResult(eStatus eStatus, System.Exception cException) : base(eStatus, cException)
        {
        }

        public RestResult(eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }

        public RestResult()
        {
        }
    }
}
