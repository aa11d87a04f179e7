/*
 * Two context kinds with explicit values: INTENT 0, LAYOUT 1.
 */
namespace AiApi.Api.Ai.Request
{
    public enum eAiContextType : int
    {
        INTENT = 0,
        LAYOUT = 1
    }
}
