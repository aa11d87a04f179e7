/*
 * Describes a document to generate: a prompt with media and two instruction lists, and four
 * separate lists of context entries (templates, general, chat and project). It also holds the chat
 * identifier and name, a project identifier, a translate flag, a provider, an output format, an
 * optional logo, header and footer, and optional S3 credentials. Header and footer share one shape
 * that pairs optional media with optional context.
 */
using AiApi.Definition;
using AiApi.Net.Api.Ai.Request;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace AiApi.Api.Ai.Request
{
    public class AiGenerateDocumentRequest
    {
        public string Prompt { get; set; } = string.Empty;
        public List<AiMediaRequest> Media { get; set; } = new List<AiMediaRequest>();
        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();

        public List<AiContextRequest> Templates { get; set; } = new List<AiContextRequest>();

        public List<AiContextRequest> GeneralContext { get; set; } = new List<AiContextRequest>();

        public List<AiContextRequest> ChatContext { get; set; } = new List<AiContextRequest>();

        public List<AiContextRequest> ProjectContext { get; set; } = new List<AiContextRequest>();

        public string ChatIdentifier { get; set; } = string.Empty;

        public string ChatName { get; set; } = string.Empty;

        public bool Translate { get; set; }


        /// <summary>
        /// Defaults to GeminiAI when never set, as in the image edit requests.
        /// </summary>
        public eAiProvider Provider { get; set; } = eAiProvider.GeminiAI;

        public AiMediaRequest? Logo { get; set; }

        public AiPageDecorationRequest? Header { get; set; }

        public AiPageDecorationRequest? Footer { get; set; }

        /// <summary>
        /// No initializer, so an unset format takes the enum's default member.
        /// </summary>
        public eAiOutputFormat Format { get; set; }

        public AiS3TemporaryCredentialRequest? S3TemporaryCredential { get; set; }

        /// <summary>
        /// A plain int, so an unset project identifier is sent as 0, not left out.
        /// </summary>
        public int ProjectIdentifier { get; set; }
    }

    public partial class AiPageDecorationRequest
    {
        public AiMediaRequest? Media { get; set; }

        public AiContextRequest? Context { get; set; }

    }
}
