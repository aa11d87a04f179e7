/*
 * Carries an image resolution as integer height and width, both zero by default.
 */
namespace AiApi.Api.Ai.Request
{
    public class AiResolutionImageRequest
    {
        public int Height { get; set; }

        public int Width { get; set; }
    }
}
