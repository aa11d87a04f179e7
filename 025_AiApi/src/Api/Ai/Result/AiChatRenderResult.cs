/*
 * Extends the document generation result with a version number, a layout and a flag saying whether
 * it was computed, warnings, a list of context changes with a changed flag, and a USD cost.
 * Because it derives from AiGenerateDocumentResult, it also carries the document's URL, bytes,
 * name, extension and size.
 */
using AiApi.Definition;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiChatRenderResult : AiGenerateDocumentResult
    {
        public int Version { get; set; }

        public string Layout { get; set; } = string.Empty;

        public bool LayoutComputed { get; set; }

        public List<string> Warnings { get; set; } = new();

        public List<string> ContextChanges { get; set; } = new();

        public bool ContextChanged { get; set; }

        public decimal CostUsd { get; set; }

        public AiChatRenderResult() : base()
        {
        }

        public AiChatRenderResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiChatRenderResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
