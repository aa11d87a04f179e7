/*
 * Context source kinds with explicit values: TEXT 0, URL 1, BASE_64 2.
 */
namespace AiApi.Api.Ai.Request
{
    public enum eAiContextSourceType : int
    {
        TEXT = 0,
        URL = 1,
        BASE_64 = 2
    }
}
