/*
 * Gathers the inputs for generating a document: provider, template and prompt, media, and
 * instructions for context and output. It also holds chat and project context, chat identity, a
 * translation flag, logo, header and footer, output format, S3 credentials and the project id.
 */
using WelraTor.Api.Models.Request;
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class GenerateDocumentRequest
    {
        /// <summary>
        /// A request that never sets the provider uses eProvider.GeminiAI.
        /// </summary>
        public eProvider Provider { get; set; } = eProvider.GeminiAI;

        public string Template { get; set; } = string.Empty;
        public string Prompt { get; set; } = string.Empty;

        public List<MediaRequest> Media { get; set; } = new List<MediaRequest>();

        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();
        public List<ContextRequest> ChatContext { get; set; } = new List<ContextRequest>();
        public List<ContextRequest> ProjectContext { get; set; } = new List<ContextRequest>();

        public string ChatIdentifier { get; set; } = string.Empty;
        public string ChatName { get; set; } = string.Empty;

        public bool Translate { get; set; }
        /// <summary>
        /// Logo, Header, Footer and S3TemporaryCredential start as null, unlike the strings and
        /// lists, so consumers must handle their absence.
        /// </summary>
        public MediaRequest Logo { get; set; }
        public PageDecorationRequest Header { get; set; }
        public PageDecorationRequest Footer { get; set; }
        public eOutputFormat Format { get; set; }
        public S3TemporaryCredentialRequest S3TemporaryCredential { get; set; }

        public int ProjectIdentifier { get; set; }
    }
}
