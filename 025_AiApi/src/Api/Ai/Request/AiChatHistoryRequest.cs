/*
 * Holds a chat's state as a chat id, an ordered list of steps and an optional document request.
 * Each step pairs a user message with its reply and with the media, context, image prompts,
 * images, files, document and layout tied to it, stamped with a version number, a time and an
 * optional USD cost.
 */
using System.Collections.Generic;

namespace AiApi.Api.Ai.Request
{
    public class AiChatHistoryRequest
    {
        public string ChatId { get; set; } = string.Empty;

        public List<AiChatStep> Steps { get; set; } = new();
        public AiGenerateDocumentRequest? Request { get; set; }
    }

    public class AiChatStep
    {
        public string UserMessage { get; set; } = string.Empty;
        public string Reply { get; set; } = string.Empty;
        public List<AiMediaRequest> Media { get; set; } = new();

        public List<string> Context { get; set; } = new();

        public List<string> ImagePrompts { get; set; } = new();

        public List<Result.AiChatImage> Images { get; set; } = new();

        public List<Result.AiChatFile> Files { get; set; } = new();

        public int Version { get; set; }

        public string Document { get; set; } = string.Empty;

        public string Layout { get; set; } = string.Empty;

        public System.DateTimeOffset At { get; set; }

        /// <summary>
        /// This list is nullable, unlike the other lists, so "absent" and "empty" can be told
        /// apart.
        /// </summary>
        public List<string>? ContextStamp { get; set; }

        public decimal? CostUsd { get; set; }
    }
}
