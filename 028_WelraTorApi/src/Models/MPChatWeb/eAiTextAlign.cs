/*
 * Three horizontal text alignments; Left, the first member, is the default value 0.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eAiTextAlign
    {
        Left,
        Center,
        Right
    }
}
