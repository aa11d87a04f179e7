/*
 * Three output formats with implicit values: Pdf 0, Docx 1, WebSite 2.
 */
namespace AiApi.Net.Api.Ai.Request
{
    public enum eAiOutputFormat
    {
        Pdf,
        Docx,
        WebSite
    }
}
