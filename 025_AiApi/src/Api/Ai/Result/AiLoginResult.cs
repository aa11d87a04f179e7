/*
 * Result of a login: the visitor's id, name, surname, email and a JWT token, with the base status.
 * Login in AiApiRequests returns this type and wraps any thrown exception in one built with
 * eStatus.ERROR.
 */
using AiApi.Api.Ai.Request;
using AiApi.Definition;
using System;

namespace AiApi.Api.Ai.Result
{
    public class AiLoginResult : AiRestResult
    {
        public int VisitorOid { get; set; }
        public string? Name { get; set; }
        public string? Surname { get; set; }
        public string? Email { get; set; }
        public string? JWTToken { get; set; }

        public AiLoginResult() : base()
        {
        }

        public AiLoginResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiLoginResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
