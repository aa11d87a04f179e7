/*
 * Result of document generation: a nullable URL and nullable raw bytes for the document, with
 * name, extension and size, and the echoed prompt, instructions and provider, plus the base
 * status. AiChatRenderResult derives from it, so fields added here also appear in render results.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiGenerateDocumentResult : AiRestResult
    {
        public string? DocumentUrl { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty;


        public byte[]? DocumentContent { get; set; }
        public long Size { get; set; }
        public string? Prompt { get; set; }
        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();
        /// <summary>
        /// Uses the same provider enum as the requests, so the echoed value can be compared with
        /// the one sent.
        /// </summary>
        public AiApi.Net.Api.Ai.Request.eAiProvider Provider { get; set; }

        public AiGenerateDocumentResult() : base()
        {
        }

        public AiGenerateDocumentResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiGenerateDocumentResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
