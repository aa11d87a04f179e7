/*
 * Asks for a chat history to be rendered through a template into an output format, with S3
 * temporary credentials.
 */
using WelraTor.Api.Models.Request;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatRenderRequest
    {
        public string Template { get; set; } = string.Empty;

        public ChatHistoryRequest History { get; set; }

        /// <summary>
        /// Nullable, so no version given differs from version 0.
        /// </summary>
        public int? Version { get; set; }

        public eOutputFormat Format { get; set; }
        public bool ConfirmContextChange { get; set; }

        public S3TemporaryCredentialRequest S3TemporaryCredential { get; set; }
    }
}
