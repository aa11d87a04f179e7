/*
 * Performs the account calls: login by token, by credentials, by serial or through Firebase;
 * reading the current visitor; logout; and server-side requests for JWTs, MD5 strings and access
 * tokens. Each method sends through the RestManager of the shared ApiClient and returns a non-Ok
 * result as received. Otherwise it reads named entries of the parsed JSON into typed fields. On
 * success, the login methods and GetCurrentVisitor store the visitor on the ApiClient and set
 * HasAccess, which is the state that later users of that client share. GetCurrentVisitorDetail
 * leaves that state alone, and Logout hands over to ApiClient.Close. Exceptions are caught and
 * returned as eStatus.Error results.
 */
using WelraTor.Api.Managers;
using WelraTor.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Utility.Status;

namespace WelraTor.Api.Api.RentaRo
{
    public class ApiRequests
    {
        /// <summary>
        /// The client is shared with the caller: the login methods write Visitor and HasAccess on
        /// it, and Logout closes it.
        /// </summary>
        ApiClient m_cApiClient;

        public ApiRequests(ApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }

        /// <summary>
        /// API post request for Login in login controller
        /// </summary>
        /// <param name="csAccessToken">The visitor token</param>
        /// <returns>The visitor result object</returns>
        public async Task<ApiResults.VisitorResult> Login(string csAccessToken)
        {
            try
            {
                // A null, empty or whitespace token returns Warning without sending any request,
                // and the client state stays as it was.
                if (String.IsNullOrWhiteSpace(csAccessToken))
                {
                    return new ApiResults.VisitorResult(eStatus.Warning);
                }
                // Token login is a GET whose token travels in the query string built by
                // APICalls.Login.
                ApiResults.VisitorResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>(APICalls.Login(csAccessToken), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                // A JSON null Visitor converts to null and is caught by the check below. A missing
                // entry throws instead and ends in the catch, so both cases return Error.
                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                // The client is marked as having access only after a non-null visitor; every
                // earlier return leaves Visitor and HasAccess untouched.
                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// API post request for login by username and password
        /// </summary>
        /// <param name="csUsername">The username</param>
        /// <param name="csPassword">The password</param>
        /// <returns>The visitor result object</returns>
        public async Task<ApiResults.VisitorResult> Login(string csUsername, string csPassword)
        {
            try
            {
                // The credentials model is serialized at the top level of the body, not wrapped in
                // a named property as the other JSON posts are.
                LoginRestModel model = new LoginRestModel()
                {
                    Username = csUsername,
                    Password = csPassword,
                };
                ApiResults.VisitorResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(APICalls.LOGIN, JsonConvert.SerializeObject(model), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                // As in token login, a null visitor becomes an Error and the client keeps its
                // previous state.
                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// API post request for Login By Serial
        /// </summary>
        /// <param name="csSerial">The hardware serial / computer name</param>
        /// <returns>The Visitor result object</returns>
        public async Task<ApiResults.VisitorResult> LoginBySerial(string csSerial)
        {
            try
            {
                // Serial login sends a parameter dictionary (eResponse=1, csSerial) through
                // PostAsync instead of a JSON string.
                APICalls.LoginBySerial(csSerial, out string url, out Dictionary<string, object> @params);

                var cResult = await m_cApiClient.RestManager.PostAsync<ApiResults.VisitorResult>(url, @params, ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                // Both a missing entry (null from the indexer) and an explicit JSON null are
                // tested before conversion, so each becomes a "Visitor empty" Error here instead
                // of reaching the catch.
                if (cResult.Result["Visitor"] != null && cResult.Result["Visitor"].Type != JTokenType.Null)
                {
                    cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                }
                else
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                // Client state is written only on this success path.
                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// API request to get current visitor
        /// </summary>
        /// <returns>Visitor result object</returns>
        public async Task<ApiResults.VisitorDetailResult> GetCurrentVisitorDetail()
        {
            try
            {
                // Passing true asks the server for visitor detail, which the method then reads
                // from the Person and User entries.
                APICalls.GetCurrentVisitor(true, out string url, out Dictionary<string, object> @params);

                var cResult = await m_cApiClient.RestManager.PostAsync<ApiResults.VisitorDetailResult>(url, @params, ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                // Visitor is required; without it the result becomes an Error and Person and User
                // are not read.
                if (cResult.Result["Visitor"] != null)
                {
                    cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                }
                else
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }
                // Person and User are optional. When either entry is absent its field stays null
                // and the result stays Ok.
                if (cResult.Result["Person"] != null)
                {
                    cResult.Person = cResult.Result["Person"].ToObject<PersonRestModel>();
                }
                if (cResult.Result["User"] != null)
                {
                    cResult.User = cResult.Result["User"].ToObject<UserRestModel>();
                }
                // Unlike GetCurrentVisitor, this method never writes ApiClient.Visitor or
                // HasAccess, so it reads details without changing the session state.
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorDetailResult(eStatus.Error, ex);
            }
        }
                /// <summary>
        /// API calls for the login with firebase
        /// </summary>
        /// <param name="cPersonModel">The person model.</param>
        /// <param name="csFirebaseIdToken">Firebase user id token</param>
        /// <returns>Visitor instance.</returns>
        public async Task<ApiResults.VisitorResult> AccessWithFirebase(PersonRestModel cPersonModel, string csFirebaseIdToken)
        {
            try
            {
                // The body has the form {"person": ..., "firebaseLogin": <id token>}; the property
                // names come from the anonymous type.
                ApiResults.VisitorResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(APICalls.LOGIN_FIREBASE_PERSON, JsonConvert.SerializeObject(new { person = cPersonModel, firebaseLogin = csFirebaseIdToken }), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                // Firebase login ends like the other logins and stores the visitor on the client.
                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// API calls to confirm the credentials
        /// </summary>
        /// <returns> The visitor result object </returns>
        public async Task<ApiResults.VisitorResult> GetCurrentVisitor()
        {
            try
            {
                // The method sends no token or credentials of its own. The path is GET_PROFILE
                // with eResponse=1 written inline, not taken from the constant.
                ApiResults.VisitorResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>("Account/GetCurrentVisitor?eResponse=1", ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }
                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// Gets logout result object
        /// </summary>
        /// <returns>The visitor result object.</returns>
        public async Task<RestResult> Logout()
        {
            try
            {
                // Cookies, Visitor and HasAccess are cleared only when the server confirms the
                // sign-out. On failure the session remains.
                var cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>(APICalls.LOGOUT, ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                // Close runs only after an Ok reply. The returned result is a VisitorResult, but
                // its Visitor is never filled here.
                m_cApiClient.Close();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.VisitorResult(eStatus.Error, ex);
            }
        }
        
        /// <summary>
        /// The subject is identified by visitor type and oid. Default Json.NET settings keep null
        /// members, so omitted nLifetimeHours and cAdditionalClaims are sent as JSON null, and the
        /// enum is sent as its number.
        /// </summary>
        public async Task<ApiResults.JwtTokenResult> GenerateJwtToken(VisitorRestModel.eVisitorType eVisitorType, int nVisitorOid, int? nLifetimeHours = null, Dictionary<string, string> cAdditionalClaims = null)
        {
            try
            {
                ApiResults.JwtTokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.JwtTokenResult>(APICalls.GENERATE_JWT_TOKEN, JsonConvert.SerializeObject( new { eVisitorType,  nVisitorOid, nLifetimeHours, cAdditionalClaims }), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                // Both strings are read before the check. Only a null JwtToken turns the result
                // into an Error; a null JwtTokenGuid is accepted.
                cResult.JwtToken = cResult.Result["JwtToken"].ToObject<String>();
                cResult.JwtTokenGuid = cResult.Result["JwtTokenGuid"].ToObject<String>();
                
                if (cResult.JwtToken == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("JwtToken empty");
                    return cResult;
                }

                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.JwtTokenResult(eStatus.Error, ex);
            }
        }


        /// <summary>
        /// Same flow as the visitor overload, but the subject is a serial, so the body carries
        /// csSerial instead of eVisitorType and nVisitorOid.
        /// </summary>
        public async Task<ApiResults.JwtTokenResult> GenerateJwtToken(string csSerial, int? nLifetimeHours = null, Dictionary<string, string> cAdditionalClaims = null)
        {
            try
            {
                ApiResults.JwtTokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.JwtTokenResult>(APICalls.GENERATE_JWT_TOKEN, JsonConvert.SerializeObject( new { csSerial, nLifetimeHours, cAdditionalClaims }), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                cResult.JwtToken = cResult.Result["JwtToken"].ToObject<String>();
                cResult.JwtTokenGuid = cResult.Result["JwtTokenGuid"].ToObject<String>();
                
                if (cResult.JwtToken == null)
                {
                    cResult.Status = eStatus.Error;
                    cResult.Error = new Exception("JwtToken empty");
                    return cResult;
                }

                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.JwtTokenResult(eStatus.Error, ex);
            }
        }

        /// <summary>
        /// The server does the hashing: the plain string is posted as {"csPlainString": ...} and
        /// the hash comes back in the MD5String entry.
        /// </summary>
        public async Task<ApiResults.MD5Result> EncodeStringAsMd5(string csPlainString)
        {
            try
            {
                ApiResults.MD5Result cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.MD5Result>(APICalls.ENCODE_STRING_MD5, JsonConvert.SerializeObject( new { csPlainString }), ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                cResult.MD5String = cResult.Result["MD5String"].ToObject<String>();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.MD5Result(eStatus.Error, ex);
            }
        }

        public async Task<ApiResults.TokenResult> GenerateAccessToken()
        {
            try
            {
                // An empty string is posted as the body; the endpoint path already carries
                // eResponse=1.
                ApiResults.TokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.TokenResult>(APICalls.ACCOUNT_GENERATE_TOKEN, string.Empty, ResultType.JSON);

                if (cResult.Status != eStatus.Ok)
                {
                    return cResult;
                }

                // The token is taken from the "Token" entry; a missing entry throws and is caught
                // below as an Error.
                cResult.Token = cResult.Result["Token"].ToObject<String>();
                return cResult;
            }
            catch (Exception ex)
            {
                return new ApiResults.TokenResult(eStatus.Error, ex);
            }
        }
    }
}
