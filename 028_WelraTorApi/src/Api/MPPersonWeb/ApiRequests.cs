/*
 * Wraps the person service's REST endpoints as async methods. They post JSON bodies to literal
 * paths through the shared ApiClient's RestManager and convert each reply into a typed result from
 * ApiResults. Each call returns a non-OK reply unchanged, extracts named entries on success and
 * turns any exception into an ERROR result. Only the two login methods change shared state: after
 * an OK reply with a non-null Visitor they store that visitor on the ApiClient and set its
 * HasAccess flag. SaveAccessToken and SaveCredentials check their arguments first and return
 * NO_DATA without sending any request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraTor.Api.Managers;
using WelraTor.Api.Models;

namespace WelraTor.Api.Api.MPPersonWeb
{
    /// <summary>
    /// Public class ApiRequests contains methods to call rest API
    /// </summary>
    public class ApiRequests
    {
        /// <summary>
        /// This field holds the shared client whose RestManager sends every request. The login
        /// methods also write its Visitor and HasAccess.
        /// </summary>
        private ApiClient m_cApiClient;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cApiClient">This is a ApiClient instance</param>
        public ApiRequests(ApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }

        /// <summary>
        /// Posts the Facebook user id and access token under snake_case keys. The ApiClient is
        /// updated only after an OK reply that contains a visitor, so a failed login leaves any
        /// earlier Visitor and HasAccess as they were.
        /// </summary>
        public async Task<ApiResults.VisitorResult> LoginWithFacebook(string csUserId, string csAccessToken)
        {
            try
            {
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(
                    "Site/MPPersonWeb/Person/FacebookLogin?eResponse=1",
                    JsonConvert.SerializeObject(new { user_id = csUserId, access_token = csAccessToken }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                // A Visitor entry holding JSON null converts to null, and the check below turns
                // that case into ERROR before the client is touched. A missing entry instead
                // throws and is caught below.
                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = Utility.Status.eStatus.ERROR;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                //-- Set api rest clientvisitor
                m_cApiClient.Visitor = cResult.Visitor;
                // HasAccess is set after Visitor and only to true. Neither login clears it, so a
                // later failed login does not revoke access granted earlier.
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.VisitorResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Follows the same flow as the Facebook login, but the only credential sent is the Google
        /// ID token, under id_token.
        /// </summary>
        public async Task<ApiResults.VisitorResult> LoginWithGoogle(string csGoogleIdToken)
        {
            try
            {
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.VisitorResult>(
                    "Site/MPPersonWeb/Person/GoogleLogin?eResponse=1",
                    JsonConvert.SerializeObject(new { id_token = csGoogleIdToken }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Visitor = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cResult.Visitor == null)
                {
                    cResult.Status = Utility.Status.eStatus.ERROR;
                    cResult.Error = new Exception("Visitor empty");
                    return cResult;
                }

                //-- Set api rest clientvisitor
                m_cApiClient.Visitor = cResult.Visitor;
                m_cApiClient.HasAccess = true;

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.VisitorResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get persons list
        /// </summary>
        public async Task<ApiResults.PersonsResult> GetPersons(PersonRestModelSearchCriteria cCriteria)
        {
            try
            {
                // Total and Persons are read independently. On success Persons is always a fresh
                // list, empty when the reply has no Persons entry, and Total is set only when
                // present.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PersonsResult>(
                    "admin/MPPersonWeb/Home/Index",
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                //-- Get Total
                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                //-- Get Persons
                cResult.Persons = new List<PersonRestModel>();
                if (cResult.Result.ContainsKey("Persons"))
                {
                    foreach (JToken cItem in cResult.Result["Persons"])
                    {
                        cResult.Persons.Add(cItem.ToObject<PersonRestModel>());
                    }
                }

                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.PersonsResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Get person
        /// </summary>
        /// <param name="cCriteria">This is a PersonRestModelSearchCriteria</param>
        /// <returns>Return PersonResult</returns>
        public async Task<ApiResults.PersonResult> GetPerson(PersonRestModelSearchCriteria cCriteria)
        {
            try
            {
                // Returns a single person matching the criteria. The Person entry is read without
                // a key check, so a reply missing it comes back as ERROR.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PersonResult>(
                    "admin/MPPersonWeb/Person/GetPersonByCriteria",
                    JsonConvert.SerializeObject(new { Criteria = cCriteria }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Person = cResult.Result["Person"].ToObject<PersonRestModel>();
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.PersonResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Save Access Token
        /// </summary>
        public async Task<ApiResults.PersonResult> SaveAccessToken(int nPersonOid, string csAccessToken)
        {
            // This guard runs before the try. An oid of 0 or below, or a null or empty token,
            // returns NO_DATA without contacting the server; for example, both SaveAccessToken(0,
            // "x") and SaveAccessToken(5, "") return NO_DATA.
            if (nPersonOid <= 0 || String.IsNullOrEmpty(csAccessToken))
            {
                // The cast selects the Exception constructor overload, because a bare null would
                // match both the Exception and the string overloads.
                return new ApiResults.PersonResult(Utility.Status.eStatus.NO_DATA, (Exception)null);
            }

            try
            {
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PersonResult>(
                    "admin/MPPersonWeb/Person/SaveToken",
                    JsonConvert.SerializeObject(new { person_oid = nPersonOid, access_token = csAccessToken }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Person = cResult.Result["Person"].ToObject<PersonRestModel>();
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.PersonResult(Utility.Status.eStatus.ERROR, e);
            }
        }

        /// <summary>
        /// Call Save Credentials
        /// </summary>
        public async Task<ApiResults.PersonResult> SaveCredentials(int nPersonOid, string csUsername, string csPassword)
        {
            // All three values must be present. Only null or empty strings are rejected, so a
            // whitespace-only username or password still gets sent.
            if (nPersonOid <= 0 || String.IsNullOrEmpty(csUsername) || String.IsNullOrEmpty(csPassword))
            {
                return new ApiResults.PersonResult(Utility.Status.eStatus.NO_DATA, (Exception)null);
            }

            try
            {
                // The oid, password and username go under the snake_case keys person_oid, password
                // and username. The reply's Person entry is required, as in SaveAccessToken.
                var cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PersonResult>(
                    "admin/MPPersonWeb/Person/SaveCredentials",
                    JsonConvert.SerializeObject(new { person_oid = nPersonOid, password = csPassword, username = csUsername }), ResultType.JSON
                );

                //-- Check response status
                if (cResult.Status != Utility.Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Person = cResult.Result["Person"].ToObject<PersonRestModel>();
                return cResult;
            }
            catch (Exception e)
            {
                return new ApiResults.PersonResult(Utility.Status.eStatus.ERROR, e);
            }
        }
    }
}
