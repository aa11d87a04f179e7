/*
 * Media source kinds: a URL, inline Base64 or DEFAULT, with URL as value 0.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eMediaSourceType
    {
        URL,
        BASE_64,
        DEFAULT
    }
}
