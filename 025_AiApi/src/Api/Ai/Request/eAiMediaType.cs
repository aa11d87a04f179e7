/*
 * Six media kinds numbered explicitly 0 to 5, from IMAGE to FILE.
 */
namespace AiApi.Api.Ai.Request
{
    public enum eAiMediaType : int
    {
        IMAGE = 0,
        VIDEO = 1,
        AUDIO = 2,
        TEXT = 3,
        LINK = 4,
        FILE = 5
    }
}
