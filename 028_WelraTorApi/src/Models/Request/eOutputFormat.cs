/*
 * Three document output formats: Pdf (0), Docx (1) and WebSite (2).
 */
namespace WelraTor.Api.Models.Request
{
    public enum eOutputFormat
    {
        Pdf,
        Docx,
        WebSite
    }
}
