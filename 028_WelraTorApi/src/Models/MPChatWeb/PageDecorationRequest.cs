/*
 * Text for a page header or footer, together with its alignment.
 */
using WelraTor.Api.Models.Request;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class PageDecorationRequest
    {
        public string Text { get; set; } = string.Empty;
        public eAiTextAlign Align { get; set; }
    }
}
