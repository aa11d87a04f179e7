/*
 * Form model for a content generation call: an optional uploaded file, a prompt, context and
 * output instructions, a source language and a translate flag. Provider has a fixed default and is
 * left out of JSON.
 */
using AiApi.Net.Api.Ai.Request;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace AiService.Models
{
    public class AiGenerateContentRequest
    {
        public Microsoft.AspNetCore.Http.IFormFile File { get; set; }

        public string Prompt { get; set; } = string.Empty;

        public List<string> InstructionForContext { get; set; } = new();

        public List<string> InstructionForOutput { get; set; } = new();

        public string SourceLang { get; set; } = string.Empty;

        public bool Translate { get; set; }

        [JsonIgnore]
        public eAiProvider Provider { get; set; } = eAiProvider.GeminiAI;
    }
}
