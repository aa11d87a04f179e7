/*
 * Carries the username and password posted by the login call. Both may be null.
 */
using AiApi.Api.Ai.Result;
using AiApi.Definition;

namespace AiApi.Api.Ai.Request
{
    public class AiLoginRequest
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
    }
}
