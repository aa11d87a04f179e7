/*
 * Extends AiRestResult with generated content in text, byte or URL form, tagged by ResultType,
 * plus a name and a size that starts at zero. The status constructors pass straight through to the
 * base class.
 */
using AiApi.Definition;
using System;
using Utility.Status;

namespace AiService.Models
{
    public class AiGenerateContentResult : AiRestResult
    {
        public enum ContentResultType
        {
            URL,
            TEXT,
            DATA
        };

        public ContentResultType ResultType { get; set; }
        public string TextContent { get; set; }
        public byte[] FileContent { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public long Size { get; set; } = 0;


        public AiGenerateContentResult() { }

        public AiGenerateContentResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
        public AiGenerateContentResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
    }
}
