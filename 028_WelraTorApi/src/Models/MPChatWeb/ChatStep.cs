/*
 * Records one versioned step of a chat: user message, reply, media, context, image prompts and
 * images, the produced document and layout, and the cost.
 */
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatStep
    {
        public int Version { get; set; }
        public DateTimeOffset At { get; set; }
        public string UserMessage { get; set; } = string.Empty;
        public string Reply { get; set; } = string.Empty;
        public List<MediaRequest> Media { get; set; } = new List<MediaRequest>();
        /// <summary>
        /// Of all the lists here, only ContextStamp has no initializer, so it alone can be null on
        /// a new step.
        /// </summary>
        public List<string> ContextStamp { get; set; }
        public List<string> Context { get; set; } = new List<string>();
        public List<string> ImagePrompts { get; set; } = new List<string>();
        public List<ChatImage> Images { get; set; } = new List<ChatImage>();
        public string Document { get; set; } = string.Empty;
        public string Layout { get; set; } = string.Empty;

        /// <summary>
        /// Nullable, so an unknown cost can be told apart from a cost of zero.
        /// </summary>
        public decimal? CostUsd { get; set; }
    }
}
