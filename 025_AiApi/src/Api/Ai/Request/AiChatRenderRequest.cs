/*
 * Asks for a chat history to be rendered in a given output format with a list of templates. It
 * also takes a version number, a flag confirming a context change, and optional S3 temporary
 * credentials.
 */
using AiApi.Net.Api.Ai.Request;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Request
{
    public class AiChatRenderRequest
    {
        public AiChatHistoryRequest? History { get; set; }
        public List<AiContextRequest> Templates { get; set; } = new();

        /// <summary>
        /// Nullable, so a request may leave the version unset.
        /// </summary>
        public int? Version { get; set; }

        public eAiOutputFormat Format { get; set; }

        public bool ConfirmContextChange { get; set; }

        public AiS3TemporaryCredentialRequest? S3TemporaryCredential { get; set; }
    }
}
