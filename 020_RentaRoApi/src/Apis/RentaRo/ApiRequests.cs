/*
 * Client-side wrappers for the login, session, JWT, MD5 and access-token endpoints, all sent
 * through the RestManager of one shared ApiClient. Each method posts or gets, returns a
 * non-success result untouched, then reads named properties of the parsed JSON reply into typed
 * fields. Any exception, including one raised by a missing key, becomes a FAILURE result that
 * carries it. The login-style methods and GetCurrentVisitor write the returned visitor into the
 * shared client and set HasAccess only after the visitor is checked. Logout closes the client only
 * after the server reports success, so anything else holding that client sees the session change
 * at exactly those points.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RentaRo.Api.Models;
using Utility.Status;
using WelraTor.Api.Managers;
using static RentaRo.Api.Apis.RentaRo.ApiResults;
using RestSharp;
using System.Collections.Generic;
using Utility;
using System.Security.Cryptography;
using static RentaRo.Api.Models.VisitorRestModel;
using MPVisitorRestModel = WelraTor.Api.Models.MPVisitorRestModel;
using PersonRestModel = WelraTor.Api.Models.PersonRestModel;
using LoginRestModel = WelraTor.Api.Models.LoginRestModel;

namespace RentaRo.Api.Apis.RentaRo
{
    public class ApiRequests
    {
        #region Constructors
        public ApiRequests(ApiClient cApiClient) { m_cApiClient = cApiClient; }
        #endregion Constructors

        #region Functions (Public)
        /// <summary>
        /// A null, empty or whitespace token returns WARNING at once, with no request and no change
        /// to the client; otherwise the token is sent in the query string of a GET.
        /// </summary>
        public async Task<VisitorResult> Login(string csAccessToken)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(csAccessToken))
                    return new VisitorResult(eStatus.WARNING);

                VisitorResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>(
                    APICalls.Login(csAccessToken), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // A JSON null Visitor deserializes to null and ends as FAILURE with "Visitor
                // empty"; a missing Visitor key instead throws here and is caught below.
                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                // Client state changes only after the visitor check passes, so a failed attempt
                // leaves the previous Visitor and HasAccess in place.
                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }
        public async Task<VisitorResult> Login(string csUsername, string csPassword)
        {
            try
            {
                LoginRestModel cLoginModel = new LoginRestModel
                {
                    Username = csUsername,
                    Password = csPassword
                };

                // The credentials are nested under a "cLoginModel" key, giving
                // {"cLoginModel":{…}}, and the model's property names decide the inner keys. LOGIN
                // carries no eResponse query parameter, unlike the token login.
                VisitorResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(
                    APICalls.LOGIN,
                    JsonConvert.SerializeObject(new
                    { 
                        cLoginModel
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }

        /// <summary>
        /// Unlike the other logins, this uses PostAsync with the parameter dictionary from
        /// APICalls.LoginBySerial, so csSerial and eResponse=1 go as request parameters rather than
        /// as a JSON body.
        /// </summary>
        public async Task<VisitorResult> LoginBySerial(string csSerial)
        {
            try
            {
                APICalls.LoginBySerial(
                    csSerial,
                    out string csUrl,
                    out Dictionary<string, dynamic> cParams
                );

                VisitorResult cResult = await m_cApiClient.RestManager.PostAsync<ApiResults.VisitorResult>(
                    csUrl,
                    cParams, ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // Both a missing key and an explicit JSON null are handled here, so either one
                // ends as FAILURE with "Visitor empty" rather than as an exception.
                if (cResult.Result["Visitor"] != null && cResult.Result["Visitor"].Type != JTokenType.Null)
                {
                    cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                }
                else
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }

        /// <summary>
        /// Reads the current session's visitor, plus person and user details, without touching the
        /// client's Visitor or HasAccess. The parameters ask for detail by setting
        /// bGetVisitorDetail to true.
        /// </summary>
        public async Task<VisitorDetailResult> GetCurrentVisitorDetail()
        {
            try
            {
                APICalls.GetCurrentVisitor(
                    true, 
                    out string csUrl, 
                    out Dictionary<string, dynamic> cParams
                );

                VisitorDetailResult cResult = await m_cApiClient.RestManager.PostAsync<ApiResults.VisitorDetailResult>(
                    csUrl,
                    cParams, ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // Here only a missing Visitor key counts as failure; the value itself is not
                // tested for JSON null.
                if (cResult.Result["Visitor"] != null)
                {
                    cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                }
                else
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                // Person and User are optional: each stays null when its key is absent, and the
                // result still reports SUCCESS.
                if (cResult.Result["Person"] != null)
                {
                    cResult.Person = cResult.Result["Person"].ToObject<PersonRestModel>();
                }

                if (cResult.Result["User"] != null)
                {
                    cResult.User = cResult.Result["User"].ToObject<UserRestModel>();
                }

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorDetailResult(eStatus.FAILURE, cException);
            }
        }

        public async Task<VisitorResult> AccessWithFirebase(PersonRestModel cPersonModel, string csFirebaseIdToken)
        {
            try
            {
                // The body has two keys, cPersonModel and csFirebaseIdToken, taken from the
                // variable names; the endpoint already carries eResponse=1 in its path.
                VisitorResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(
                    APICalls.LOGIN_FIREBASE_PERSON,
                    JsonConvert.SerializeObject(new
                    {
                        cPersonModel,
                        csFirebaseIdToken
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }

        public async Task<VisitorResult> GetCurrentVisitor()
        {
            try
            {
                // GET_PROFILE has no query string of its own, so eResponse=1 is appended here. A
                // successful call refreshes the client's Visitor and sets HasAccess.
                VisitorResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>(
                    APICalls.GET_PROFILE + "?eResponse=1", ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }
        /// <summary>
        /// Cookies, Visitor and HasAccess are cleared only when the server confirms the logout;
        /// on failure the session remains.
        /// </summary>
        public async Task<RestResult> Logout()
        {
            try
            {
                // The reply is parsed as a VisitorResult, but its Visitor is never read; the
                // method hands it back as a plain RestResult.
                VisitorResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.VisitorResult>(
                    APICalls.LOGOUT, ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                m_cApiClient.Close();

                return cResult;
            }
            catch (Exception cException)
            {
                return new VisitorResult(eStatus.FAILURE, cException);
            }
        }

        public async Task<JwtTokenResult> GenerateJwtToken(
            VisitorRestModel.eVisitorType eVisitorType,
            int nVisitorOid,
            int? nLifetimeHours = null,
            Dictionary<string, string> cAdditionalClaims = null)
        {
            try
            {
                // The body keys are eVisitorType, nVisitorOid, nLifetimeHours and
                // cAdditionalClaims, taken from the parameter names. Under the default settings,
                // omitted optional values are serialized as null.
                JwtTokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.JwtTokenResult>(
                    APICalls.GENERATE_JWT_TOKEN,
                    JsonConvert.SerializeObject(new
                    {
                        eVisitorType,
                        nVisitorOid,
                        nLifetimeHours,
                        cAdditionalClaims
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // Both keys are read before the null check. A missing JwtToken or JwtTokenGuid key
                // therefore throws into the catch, while a JSON null token gives FAILURE with
                // "JwtToken empty"; a null JwtTokenGuid is accepted.
                cResult.JwtToken = cResult.Result["JwtToken"].ToObject<string>();
                cResult.JwtTokenGuid = cResult.Result["JwtTokenGuid"].ToObject<string>();
                if (cResult.JwtToken == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("JwtToken empty");
                    return cResult;
                }
                return cResult;
            }
            catch (Exception cException)
            {
                return new JwtTokenResult(eStatus.FAILURE, cException);
            }
        }

        /// <summary>
        /// Uses the same endpoint as the visitor overload, but the body identifies the subject by
        /// csSerial instead of eVisitorType and nVisitorOid. The overload is chosen by argument
        /// types, so a string first argument picks this one.
        /// </summary>
        public async Task<JwtTokenResult> GenerateJwtToken(
            string csSerial,
            int? nLifetimeHours = null,
            Dictionary<string, string> cAdditionalClaims = null)
        {
            try
            {
                JwtTokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.JwtTokenResult>(
                    APICalls.GENERATE_JWT_TOKEN,
                    JsonConvert.SerializeObject(new
                    {
                        csSerial,
                        nLifetimeHours,
                        cAdditionalClaims
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.JwtToken = cResult.Result["JwtToken"].ToObject<string>();
                cResult.JwtTokenGuid = cResult.Result["JwtTokenGuid"].ToObject<string>();
                if (cResult.JwtToken == null)
                {
                    cResult.Status = eStatus.FAILURE;
                    cResult.Error = new Exception("JwtToken empty");
                    return cResult;
                }
                return cResult;
            }
            catch (Exception cException)
            {
                return new JwtTokenResult(eStatus.FAILURE, cException);
            }
        }
        #endregion Functions

        #region Functions (Public) - Utility::CodeManagement
        public async Task<MD5Result> EncodeStringAsMd5(string csPlainString)
        {
            try
            {
                // The hashing happens on the server: the plain string leaves the client in a JSON
                // body under the key csPlainString, and MD5String is taken from the reply without
                // a null check.
                MD5Result cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.MD5Result>(
                    APICalls.ENCODE_STRING_MD5,
                    JsonConvert.SerializeObject(new
                    {
                        csPlainString
                    }), ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.MD5String = cResult.Result["MD5String"].ToObject<string>();

                return cResult;
            }
            catch (Exception cException)
            {
                return new ApiResults.MD5Result(eStatus.FAILURE, cException);
            }
        }
        #endregion Functions (Public) - Utility::CodeManagement

        #region Account
        public async Task<TokenResult> GenerateAccessToken()
        {
            try
            {
                // Posts an empty string as the body, so no arguments are sent. The token is read
                // from the reply's "Token" key, and a missing key ends in the catch.
                TokenResult cResult = await m_cApiClient.RestManager.PostJSONAsync<TokenResult>(
                    APICalls.ACCOUNT_GENERATE_TOKEN,
                    string.Empty, ResultType.JSON
                );
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                cResult.Token = cResult.Result["Token"].ToObject<string>();

                return cResult;
            }
            catch (Exception cException)
            {
                return new ApiResults.TokenResult(eStatus.FAILURE, cException);
            }
        }
        #endregion

        #region Members
        /// <summary>
        /// The one ApiClient this instance works on: the login methods write Visitor and HasAccess
        /// to it, and Logout calls Close on it.
        /// </summary>
        private ApiClient m_cApiClient;
        #endregion Members
    }
}
