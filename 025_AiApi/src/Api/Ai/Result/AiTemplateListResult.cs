/*
 * Returns a list of templates with the base status. The list starts empty, so a result built
 * without setting it yields an empty list rather than null.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiTemplateListResult : AiRestResult
    {
        public List<AiTemplate> Template { get; set; } = new List<AiTemplate>();

        public AiTemplateListResult() : base()
        {
        }

        public AiTemplateListResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiTemplateListResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
