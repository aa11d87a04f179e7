/*
 * Holds a status with either a StringBuilder payload or an exception as a Result. The payload is
 * marked JsonIgnore, so Newtonsoft JSON output leaves it out.
 */
using System.Text;
using Newtonsoft.Json;
using Utility.Status;

namespace WelraTor.Api.Managers
{
    public class Base64Result : Result
    {
        [JsonIgnore]
        public StringBuilder Result { get; set; }

        public Base64Result(eStatus eStatus, StringBuilder cResult)
        {
            this.Status = eStatus;
            this.Result = cResult;
        }

        public Base64Result(eStatus eStatus, System.Exception cEx)
        {
            this.Status = eStatus;
            this.Error = cEx;
        }

        public Base64Result()
        {
        }
    }
}
