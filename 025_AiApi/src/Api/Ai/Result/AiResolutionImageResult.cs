/*
 * Holds an image's height and width; the image edit result uses it for the output resolution.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;

namespace AiApi.Api.Ai.Result
{
    public class AiResolutionImageResult
    {
        public int Height { get; set; }
        public int Width { get; set; }


        public AiResolutionImageResult()
        {
        }
    }
}
