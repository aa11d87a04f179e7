/*
 * Two request shapes for the image edit routes. The first carries one picture as a URL or as
 * Base64 text with its extension. The second carries a main image and support images as media
 * items. Both share a prompt, instruction lists for context and for output, a translate flag, an
 * optional resolution, a provider and optional S3 temporary credentials.
 */
using AiApi.Api.Ai.Result;
using AiApi.Definition;
using AiApi.Net.Api.Ai.Request;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Text.Json.Serialization;

namespace AiApi.Api.Ai.Request
{
    public class AiEditImageRequest
    {
         
        public string ImageUrl { get; set; } = string.Empty;
        public string ImageBase64 { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty;
        public string Prompt { get; set; } = string.Empty;
        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();
        public bool Translate { get; set; }
        public AiResolutionImageRequest? AiResolutionImageRequest { get; set; }
        /// <summary>
        /// A request that never sets this property, or JSON without this key, uses GeminiAI,
        /// because the initializer runs before deserialization fills the object.
        /// </summary>
        public eAiProvider Provider { get; set; } = eAiProvider.GeminiAI;
        public AiS3TemporaryCredentialRequest? S3TemporaryCredential { get; set; }

    }

    public class AiEditImagesRequest
    {

        public AiMediaRequest Image { get; set; } = new();
        /// <summary>
        /// Starts empty rather than null, so a request with no support images still serializes a
        /// list.
        /// </summary>
        public List<AiMediaRequest> ImagesSupport { get; set; } = new();
        public string Prompt { get; set; } = string.Empty;
        public List<string> InstructionForContext { get; set; } = new List<string>();
        public List<string> InstructionForOutput { get; set; } = new List<string>();
        public bool Translate { get; set; }
        public AiResolutionImageRequest? AiResolutionImageRequest { get; set; }
        public eAiProvider Provider { get; set; } = eAiProvider.GeminiAI;
        public AiS3TemporaryCredentialRequest? S3TemporaryCredential { get; set; }

    }
}
