/*
 * Async wrappers for the four pricing endpoints. Each method serializes its search model to JSON,
 * POSTs it through the shared client's RestManager, and turns the raw Result of a successful reply
 * into a typed Chapters or Pricings list plus a Total count. A non-OK status is handed back as
 * received. Any exception thrown while sending or parsing is caught and returned as a SystemError
 * result, so callers test Status instead of catching. GetRows also filters the returned chapters
 * on the client by parent and then blanks the raw entries it consumed.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPPricingWeb
{
    public class ApiRequests
    {
        #region Fields

        /// <summary>
        /// Client given to the constructor. Only its RestManager is used, once per call.
        /// </summary>
        private ApiClient m_cApiClient;

        #endregion

        #region Constructors   

        public ApiRequests(ApiClient cApiClient)
        {
            m_cApiClient = cApiClient;
        }

        #endregion

        #region Methods

        #region Public        

        /// <summary>
        /// The criteria object is serialized whole as the body, not wrapped under a key, which
        /// differs from the product requests.
        /// </summary>
        public async Task<ApiResults.PricingBaseResult> Get(PricingBaseRestModelSearchCriteria cSearch)
        {
            try
            {
                ApiResults.PricingBaseResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PricingBaseResult>(
                    APICalls.PRICING_GET,
                    JsonConvert.SerializeObject(cSearch), ResultType.JSON
                ); ;

                // On a non-OK status, Pricings and Total are not filled here, so callers must
                // check Status before reading them.
                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // The list is created before the loop, so an OK reply with an empty Pricings array
                // gives an empty list rather than null.
                cResult.Pricings = new List<PricingBaseRestModel>();
                // Total is the server's figure and is independent of how many pricings the loop
                // adds.
                cResult.Total = Convert.ToInt32(cResult.Result["Total"]);

                // Each token is mapped to the model by ToObject; a token that does not fit the
                // model throws, and the catch turns that into SystemError.
                foreach (JToken cProductPerson in cResult.Result["Pricings"])
                {
                    cResult.Pricings.Add(
                        cProductPerson.ToObject<PricingBaseRestModel>()
                    );
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                // Wraps the exception so the caller gets a result object in every case.
                return new ApiResults.PricingBaseResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Same request-and-parse steps as Search, differing only in the route it posts to.
        /// </summary>
        public async Task<ApiResults.PricingChapterResult> SearchVoices(PricingSearchRestModel cSearch)
        {
            try
            {
                ApiResults.PricingChapterResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PricingChapterResult>(
                    APICalls.PRICING_SEARCH_VOICES,
                    JsonConvert.SerializeObject(cSearch), ResultType.JSON
                ); ;

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Chapters = new List<PricingChapterBaseRestModel>();
               // Read with Convert.ToInt32, so a numeric string in Total is accepted as well as a
               // number.
               cResult.Total = Convert.ToInt32(cResult.Result["Total"]); 

                foreach (JToken cRow in cResult.Result["Chapters"])
                {
                    cResult.Chapters.Add(
                        cRow.ToObject<PricingChapterBaseRestModel>()
                    );
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.PricingChapterResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Identical to SearchVoices apart from the route; the chapters come back unfiltered.
        /// </summary>
        public async Task<ApiResults.PricingChapterResult> Search(PricingSearchRestModel cSearch)
        {
            try
            {
                ApiResults.PricingChapterResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PricingChapterResult>(
                    APICalls.PRICING_SEARC,
                    JsonConvert.SerializeObject(cSearch), ResultType.JSON
                ); ;

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }
                cResult.Chapters = new List<PricingChapterBaseRestModel>();
                cResult.Total = Convert.ToInt32(cResult.Result["Total"]); 
                foreach (JToken cRow in cResult.Result["Chapters"])
                {
                    cResult.Chapters.Add(
                        cRow.ToObject<PricingChapterBaseRestModel>()
                    );
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.PricingChapterResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Posts the criteria and keeps only some of the returned chapters, chosen per record. With
        /// a positive Oid every record is kept. Otherwise, with ParentIsNull false, only records
        /// whose IDPAR equals ParentOid are kept, and with ParentIsNull true only records whose
        /// IDPAR is 0. Example: Oid null, ParentIsNull false, ParentOid 5, and records with IDPAR
        /// 5, 0, 5 give two chapters.
        /// </summary>
        public async Task<ApiResults.PricingChapterResult> GetRows(PricingRowRestModelSearchCriteria cSearch)
        {
            try
            {
                ApiResults.PricingChapterResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.PricingChapterResult>(
                    APICalls.PRICING_GET_ROWS,
                    JsonConvert.SerializeObject(cSearch), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Chapters = new List<PricingChapterBaseRestModel>();

                // Total is taken before filtering and is never adjusted, so it can exceed
                // Chapters.Count; in the example above it stays at the server's count while
                // Chapters holds two.
                cResult.Total = Convert.ToInt32(cResult.Result["Total"]);
                
                foreach (JToken cRow in cResult.Result["Chapters"])
                {
                    PricingChapterBaseRestModel cRecord = cRow.ToObject<PricingChapterBaseRestModel>();
                    

                    // A null, zero or negative Oid falls through to the parent tests below.
                    if (cSearch.Oid.HasValue && cSearch.Oid.Value > 0) 
                    {
                        cResult.Chapters.Add(
                            cRecord
                        );
                    }
                    else
                    {
                        // Compares ParentOid against each record's IDPAR.
                        if (!cSearch.ParentIsNull)
                        {
                            if (cSearch.ParentOid == cRecord.IDPAR)
                            {
                                cResult.Chapters.Add(
                                cRecord
                                );
                            }
                        }
                        else
                        {
                            // IDPAR 0 is treated as having no parent.
                            if (cRecord.IDPAR == 0)
                            {
                                cResult.Chapters.Add(
                                    cRecord
                                );
                            }
                        }
                    }                    
                }
                // The raw Chapters and Total entries are overwritten with empty strings once
                // parsed, so on the returned object the typed Chapters and Total properties are
                // the only copy of that data.
                cResult.Result["Chapters"] = string.Empty;
                cResult.Result["Total"] = string.Empty;
                return cResult;
            }
            catch (Exception cEx)
            {
                // Same error shape as the other pricing calls.
                return new ApiResults.PricingChapterResult(Status.eStatus.SystemError, cEx);
            }
        }

        #endregion
        #region Private

        #endregion

        #endregion

    }
}
