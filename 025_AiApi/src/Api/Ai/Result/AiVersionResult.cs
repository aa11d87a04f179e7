/*
 * Carries the service version string, which is nullable, with the base status. Version in
 * AiApiRequests returns this type and wraps any thrown exception in an ERROR result.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;

namespace AiApi.Api.Ai.Result
{
    public class AiVersionResult : AiRestResult
    {
        public string? Version { get; set; }
        public AiVersionResult() : base()
        {
        }

        public AiVersionResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiVersionResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
