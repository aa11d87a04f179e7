/*
 * Result types for the RentaRo requests. Each extends RestResult with fields that the request
 * methods fill from the parsed reply, only after a SUCCESS status. VisitorDetailResult derives
 * from VisitorResult, so it inherits the Visitor field and can be passed wherever a VisitorResult
 * is expected, and it adds Person and User. Every class repeats the base constructors, so a
 * failure can carry either an exception or a message.
 */
using System;
using Utility.Status;
using WelraTor.Api.Managers;
using Newtonsoft.Json.Linq;
using RentaRo.Api.Models;
using MPVisitorRestModel = WelraTor.Api.Models.MPVisitorRestModel;
using PersonRestModel = WelraTor.Api.Models.PersonRestModel;

namespace RentaRo.Api.Apis.RentaRo
{
    public class ApiResults
    {
        public class VisitorResult : RestResult
        {
            public MPVisitorRestModel Visitor;
            public VisitorResult() : base() { }
            public VisitorResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public VisitorResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        public class VisitorDetailResult : VisitorResult
        {
            public PersonRestModel Person;
            public UserRestModel User;
            public VisitorDetailResult() : base() { }
            public VisitorDetailResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public VisitorDetailResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        public class JwtTokenResult : RestResult
        {
            /// <summary>
            /// After a successful call JwtToken is checked for null and JwtTokenGuid is not, so the
            /// GUID may be null even on SUCCESS.
            /// </summary>
            public string JwtTokenGuid;
            public string JwtToken;
            public JwtTokenResult() : base() { }
            public JwtTokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public JwtTokenResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        #region Utility::CodeManagement
        public class MD5Result : RestResult
        {
            /// <summary>
            /// Holds the hash string read from the server's reply; the class computes nothing
            /// itself.
            /// </summary>
            public string MD5String;
            public MD5Result() : base() { }
            public MD5Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public MD5Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        #endregion

        #region Account
        public class TokenResult : RestResult
        {
            /// <summary>
            /// Filled from the reply's "Token" key and not checked for null.
            /// </summary>
            public string Token;
            public TokenResult() : base() { }
            public TokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }
            public TokenResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        #endregion
    }
}
