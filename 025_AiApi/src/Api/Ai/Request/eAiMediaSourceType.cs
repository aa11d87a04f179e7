/*
 * Media source kinds; URL is 0 here, unlike in the context source enum.
 */
namespace AiApi.Api.Ai.Request
{
    public enum eAiMediaSourceType : int
    {
        URL = 0,
        BASE_64 = 1,
        PLAIN_TEXT = 2
    }
}
