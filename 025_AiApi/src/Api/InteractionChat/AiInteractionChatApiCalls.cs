/*
 * Relative endpoint paths for the interactive chat API, plus a long timeout value.
 */
using System;

namespace AiApi.Api.InteractionChat
{
    class AiInteractionChatApiCalls
    {
        public const String AI_INTERACTIVE_CHAT_START = "AiInteractiveChat/Start";
        public const String AI_INTERACTIVE_CHAT_AGENT = "AiInteractiveChat/Agent";
        public const String AI_INTERACTIVE_CHAT_SEND = "AiInteractiveChat/Send";
        public const String AI_INTERACTIVE_CHAT_RENDER = "AiInteractiveChat/Render";
        public const String AI_INTERACTIVE_CHAT_RENDER_BETA = "AiInteractiveChat/RenderBeta";
        public const String AI_INTERACTIVE_CHAT_REVERT = "AiInteractiveChat/Revert";
        /// <summary>
        /// The REST manager reads its nTimeout argument as seconds, so passing this value sets 1800
        /// seconds.
        /// </summary>
        public const int AI_TIMEOUT = 1800;// 30min

    }
}
