/*
 * Says how AI context is supplied: by name, by URL or as Base64 data.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eAiContextSourceType
    {
        NAME,
        URL,
        BASE_64
    }
}
