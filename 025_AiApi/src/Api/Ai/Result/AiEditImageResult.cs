/*
 * Result of an image edit: the output image URL, name, extension and size, its resolution, and the
 * echoed prompt, instructions and provider, plus the base status. Both edit methods in
 * AiApiRequests return this type and build it with eStatus.ERROR when the call throws.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiEditImageResult : AiRestResult
    {
        public string? ImageUrl { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty; 
        public long Size { get; set; } 


        /// <summary>
        /// No initializer, unlike the lists, so it stays null unless it is set or filled from JSON.
        /// </summary>
        public AiResolutionImageResult AiResolutionImageResult { get; set; }
        public string? Prompt { get; set; }
        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();
        public AiApi.Net.Api.Ai.Request.eAiProvider Provider { get; set; }

        public AiEditImageResult() : base()
        {
        }

        public AiEditImageResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiEditImageResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
