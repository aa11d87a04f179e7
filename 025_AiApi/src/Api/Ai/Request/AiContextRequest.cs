/*
 * Describes one piece of context: content tagged with a source type, plus a name, a description
 * and an id. Three factories build an entry from plain text, a URL or Markdown. Only the Markdown
 * factory transforms its input, which it encodes as UTF-8 and then as Base64 and tags as BASE_64.
 * None of them sets Type, so it keeps its enum default.
 */
using System;
using System.Text;

namespace AiApi.Api.Ai.Request
{
    public class AiContextRequest
    {
        public string Content { get; set; } = string.Empty;

        public eAiContextSourceType SourceType { get; set; }
        public eAiContextType Type { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public string Id { get; set; } = string.Empty;

        /// <summary>
        /// Stores the text exactly as given. A null csText gives null Content here, unlike
        /// FromMarkdown.
        /// </summary>
        public static AiContextRequest FromText(string csText, string csName = "", string csDescription = "", string csId = "")
        {
            return new AiContextRequest
            {
                SourceType = eAiContextSourceType.TEXT,
                Content = csText,
                Name = csName,
                Description = csDescription,
                Id = csId
            };
        }

        /// <summary>
        /// Content holds the URL string itself, not what it points to.
        /// </summary>
        public static AiContextRequest FromUrl(string csUrl, string csName = "", string csDescription = "", string csId = "")
        {
            return new AiContextRequest
            {
                SourceType = eAiContextSourceType.URL,
                Content = csUrl,
                Name = csName,
                Description = csDescription,
                Id = csId
            };
        }

        /// <summary>
        /// Example: "Hi" becomes the UTF-8 bytes 48 69 and then the Base64 text "SGk=". A null
        /// input is treated as an empty string, so Content ends up empty.
        /// </summary>
        public static AiContextRequest FromMarkdown(string csMarkdown, string csName = "", string csDescription = "", string csId = "")
        {
            return new AiContextRequest
            {
                SourceType = eAiContextSourceType.BASE_64,
                Content = Convert.ToBase64String(Encoding.UTF8.GetBytes(csMarkdown ?? string.Empty)),
                Name = csName,
                Description = csDescription,
                Id = csId
            };
        }

    }
}
