/*
 * Defines the REST response envelopes returned by the RentaRo API. Each nested type pairs the
 * status handling of the shared RestResult base with one typed payload. Every result offers three
 * constructors: a parameterless one, used when the payload fields are filled in afterwards; one
 * taking an eStatus and an optional Exception; and one taking an eStatus and an error string. The
 * last two pass their arguments straight to the base. Payload fields are public and start as null
 * until the caller assigns them.
 */
using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Utility.Status;
using System;

namespace WelraTor.Api.Api.RentaRo
{
    /// <summary>
    /// Outer container only: it holds no state of its own and groups the result types under one
    /// name.
    /// </summary>
    public class ApiResults
    {
        public ApiResults()
        {

        }

        public class VisitorResult : RestResult
        {
            #region PUBLIC PROPERTIES
            /// <summary>
            /// Left null by every constructor, so the caller must assign it after building the
            /// result.
            /// </summary>
            public MPVisitorRestModel Visitor;
            #endregion

            #region CONSTRUCTORS
            public VisitorResult()
            {

            }

            /// <summary>
            /// The exception is optional, so a result can be built from a status alone.
            /// </summary>
            public VisitorResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public VisitorResult(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion
        }
        /// <summary>
        /// Inherits Visitor and chains through VisitorResult's constructors to RestResult, so one
        /// response can carry visitor, person and user data together.
        /// </summary>
        public class VisitorDetailResult : VisitorResult
        {
            #region PUBLIC PROPERTIES
            public PersonRestModel Person;
            public UserRestModel User;
            #endregion

            #region CONSTRUCTORS
            public VisitorDetailResult()
            {

            }

            public VisitorDetailResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public VisitorDetailResult(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion
        }
        /// <summary>
        /// Carries a JWT string together with a separate GUID string; the constructors set neither
        /// one.
        /// </summary>
        public class JwtTokenResult : RestResult
        {
            #region PUBLIC PROPERTIES
            public string JwtTokenGuid;
            public string JwtToken;
            #endregion

            #region CONSTRUCTORS
            public JwtTokenResult()
            {

            }

            public JwtTokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public JwtTokenResult(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion

        }
        /// <summary>
        /// Holds a single MD5 string as its payload.
        /// </summary>
        public class MD5Result : RestResult
        {
            #region PUBLIC PROPERTIES
            public string MD5String;
            #endregion

            #region CONSTRUCTORS
            public MD5Result()
            {

            }

            public MD5Result(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public MD5Result(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion

        }

        /// <summary>
        /// Holds one token string, kept apart from the JWT pair in JwtTokenResult.
        /// </summary>
        public class TokenResult : RestResult
        {
            #region PUBLIC PROPERTIES
            public string Token;
            #endregion

            #region CONSTRUCTORS
            public TokenResult()
            {

            }

            public TokenResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public TokenResult(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion

        }

        /// <summary>
        /// Wraps a SignalRRestModel in a field named Response.
        /// </summary>
        public class SignalRResult : RestResult
        {
            #region PUBLIC PROPERTIES
            public SignalRRestModel Response;
            #endregion

            #region CONSTRUCTORS
            public SignalRResult()
            {

            }

            public SignalRResult(eStatus eStatus, Exception cException = null) : base(eStatus, cException)
            {

            }

            public SignalRResult(eStatus eStatus, string csError) : base(eStatus, csError)
            {

            }
            #endregion
        }
    }
}
