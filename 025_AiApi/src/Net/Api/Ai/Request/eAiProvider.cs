/*
 * Four providers with implicit values 0 to 3 in declaration order.
 */
namespace AiApi.Net.Api.Ai.Request
{
    public enum eAiProvider
    {
        OpenAI,
        Bfl,
        GeminiAI,
        GoogleCloud
    }
}
