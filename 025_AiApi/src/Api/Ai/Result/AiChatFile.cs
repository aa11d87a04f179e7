/*
 * Describes a file attached to a chat step. Its content is held inline, as Base64 by default, with
 * its size, entity count, layer, caption and the items it applies to.
 */
using AiApi.Api.Ai.Request;
using System.Collections.Generic;

namespace AiApi.Api.Ai.Result
{
    public class AiChatFile
    {
        public string Id { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to dxf with the matching MIME type, so set both together when the file is of
        /// another kind.
        /// </summary>
        public string Extension { get; set; } = "dxf";
        public string MimeType { get; set; } = "image/vnd.dxf";
        public int EntityCount { get; set; }
        public long Size { get; set; }
        public string Layer { get; set; } = string.Empty;
        public string Caption { get; set; } = string.Empty;
        public List<string> AppliesTo { get; set; } = new();
        public eAiMediaSourceType MediaSourceType { get; set; } = eAiMediaSourceType.BASE_64;
        public string Content { get; set; } = string.Empty;
    }
}
