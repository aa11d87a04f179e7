/*
 * Base result for REST calls: a status plus the raw JSON reply, a server message and the source
 * URL.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using Utility.Status;

namespace AiApi.Definition
{
    public class AiRestResult : Result
    {
    /// <summary>
    /// Newtonsoft skips this member, so the manager assigns the parsed reply itself after
    /// ToObject&lt;T&gt;.
    /// </summary>
    [JsonIgnore]
        public JObject Result { get; set; }
        public string StatusMessage { get; set; }
        public string SourceUrl { get; set; }

        public AiRestResult(eStatus eStatus, JObject cResult)
        {
            Status = eStatus;
            Result = cResult;
        }
        public AiRestResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
        /// <summary>
        /// The cast picks the Exception overload, because a bare null would match both two-argument
        /// constructors.
        /// </summary>
        public AiRestResult(eStatus eStatus) : base(eStatus, (Exception)null) { }
        public AiRestResult(Exception cException) : base(cException) { }
        public AiRestResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        public AiRestResult() : base() { }
    }
}
