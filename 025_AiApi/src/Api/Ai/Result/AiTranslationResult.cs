/*
 * Result of a text translation: input and output text and their languages, all nullable, plus the
 * base status. AiTranslateTextPost in AiApiRequests returns this type and builds one with
 * eStatus.ERROR when its call throws.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;

namespace AiApi.Api.Ai.Result
{
    public class AiTranslationResult : AiRestResult
    {
        public string? InputText { get; set; }
        public string? OutputText { get; set; }
        public string? InputLang { get; set; }
        public string? OutputLang { get; set; }
        public AiTranslationResult() : base()
        {
        }

        public AiTranslationResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiTranslationResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
