/*
 * Result of an agent chat turn: a summary, media, suggestions, warnings and a USD cost, on top of
 * the shared status of AiRestResult. The constructors only forward to the base class. The status
 * overloads build failure results from an exception or an error text.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiChatAgentResult : AiRestResult
    {
        public string Summary { get; set; } = string.Empty;

        public List<AiChatAgentMedia> Media { get; set; } = new();
        public List<AiChatAgentSuggestion> Suggestions { get; set; } = new();
        public List<string> Warnings { get; set; } = new();

        public decimal CostUsd { get; set; }

        public AiChatAgentResult() : base()
        {
        }

        public AiChatAgentResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiChatAgentResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
