using WelraTor.Api.Models;
using WelraTor.Api.Managers;
using System;
using Utility.Status;

namespace WelraTor.Api.Api.RentaRo
{
    /// <summary>
    /// Container for the sign-in and utility result types. The typed fields are filled only when
    /// Status is Ok.
    /// </summary>
    public class ApiResults
    {
        /// <summary>visitor result response</summary>
        public class VisitorResult : RestResult
        {
            /// <summary>The visitor instance</summary>
            public MPVisitorRestModel Visitor;

            /// <summary>The visitor result default constructor</summary>
            public VisitorResult()
            {
            }

            /// <summary>The visitor result constructor</summary>
            public VisitorResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            /// <summary>The visitor result constructor</summary>
            public VisitorResult(eStatus eStatus, string csError) : base(eStatus, csError) { }

        }
        /// <summary>visitor detail result response</summary>
        public class VisitorDetailResult : VisitorResult
        {
            /// <summary>The person instance</summary>
            public PersonRestModel Person;
            /// <summary>The user instance</summary>
            public UserRestModel User;

            /// <summary>The visitor detail result default constructor</summary>
            public VisitorDetailResult()
            {
            }

            /// <summary>The visitor detail result constructor</summary>
            public VisitorDetailResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            /// <summary>The visitor detail result constructor</summary>
            public VisitorDetailResult(eStatus eStatus, string csError) : base(eStatus, csError) { }

        }

        /// <summary> JWT result response</summary>
        public class JwtTokenResult : RestResult
        {
            /// <summary>JWT Token</summary>
            public String JwtToken;

            /// <summary>JWT GuidToken</summary>
            public String JwtTokenGuid;

            /// <summary>JWT result default constructor</summary>
            public JwtTokenResult()
            {
            }

            /// <summary>JWT result constructor</summary>
            public JwtTokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            /// <summary>JWT result constructor</summary>
            public JwtTokenResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
        
        /// <summary> MD5 result response</summary>
        public class MD5Result : RestResult
        {
            /// <summary>MD5 encoded string</summary>
            public String MD5String;

            /// <summary>MD5 result default constructor</summary>
            public MD5Result()
            {
            }

            /// <summary>MD5 result constructor</summary>
            public MD5Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            /// <summary>MD5 result constructor</summary>
            public MD5Result(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }

        /// <summary> Access token result response</summary>
        public class TokenResult : RestResult
        {
            /// <summary>token</summary>
            public String Token;

            /// <summary>TokenResult default constructor</summary>
            public TokenResult()
            {
            }

            /// <summary>TokenResult constructor</summary>
            public TokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException) { }

            /// <summary>TokenResult constructor</summary>
            public TokenResult(eStatus eStatus, string csError) : base(eStatus, csError) { }
        }
    }
}
