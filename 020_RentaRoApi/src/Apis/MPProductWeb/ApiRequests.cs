/*
 * Async client methods for product, product-person-row, product download link and category
 * endpoints, all sent through the shared client's RestManager. Most of them POST a JSON body built
 * from an anonymous object with a single property named after the method's parameter, so the
 * server receives keys such as nProductOid or cCriteria and renaming a parameter changes the wire
 * format. GetProductExt instead sends a GET with the product id in the query string. On a non-OK
 * status the reply is returned as received. Otherwise list methods convert Result entries into
 * typed lists and a Total, and save methods read back the stored record. Any exception is caught
 * and returned as a SystemError result.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Status = Utility.Status;

namespace RentaRo.Api.Apis.MPProductWeb
{
    public class ApiRequests
    {
        #region Fields

        /// <summary>
        /// Client given to the constructor; every request goes through its RestManager.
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
        /// Posts {"nProductOid": n}. Unlike the criteria overload further down, it reads
        /// DownloadLinks without checking that the key exists, and it returns no Total.
        /// </summary>
        public async Task<ApiResults.DownloadLinksResult> GetProductDownloadLinks(int nProductOid)
        {
            try
            {
                ApiResults.DownloadLinksResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.DownloadLinksResult>(
                    "admin/MPProductWeb/Product/GetDownloadLinksByProductOid",
                    JsonConvert.SerializeObject(new
                    {
                        nProductOid
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // Created before the loop, so an empty DownloadLinks array on an OK reply gives an
                // empty list.
                cResult.DownloadLinks = new List<DownloadLinkRestModel>();

                foreach (JToken cRow in cResult.Result["DownloadLinks"])
                {
                    cResult.DownloadLinks.Add(
                        cRow.ToObject<DownloadLinkRestModel>()
                    );
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                // Every catch here returns the matching result type with SystemError and the
                // caught exception.
                return new ApiResults.DownloadLinksResult(Status.eStatus.SystemError, cEx);
            }
        }


        /// <summary>
        /// The criteria go under a cCriteria key rather than as the body root.
        /// </summary>
        public async Task<ApiResults.ProductsGetResult> Get(ProductRestModelSearchCriteria cCriteria)
        {
            try
            {
                ApiResults.ProductsGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductsGetResult>(
                    "admin/MPProductWeb/Product/Index",
                    JsonConvert.SerializeObject(new
                    {
                        cCriteria
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Products = new List<ProductRestModel>();

                // Products is read without a ContainsKey check, so its presence is assumed on an
                // OK reply.
                foreach (JToken cRow in cResult.Result["Products"])
                {
                    cResult.Products.Add(
                        cRow.ToObject<ProductRestModel>()
                    );
                }

                // Total is optional; when the key is missing, the field keeps its default of 0.
                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductsGetResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// The product id travels in the query string with eResponse=1, for example nProductOid=42
        /// gives a URL ending in eResponse=1&amp;nProductOid=42.
        /// </summary>
        public async Task<ApiResults.ProductExtResult> GetProductExt(int nProductOid)
        {
            try
            {
                ApiResults.ProductExtResult cResult = await m_cApiClient.RestManager.GetAsync<ApiResults.ProductExtResult>(
                    "admin/MPProductWeb/Product/GetProductExt?eResponse=1&nProductOid=" + nProductOid.ToString(), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // Converts the ProductExtData entry to the nested ProductRestModel.ProductExtData
                // type.
                cResult.ProductExtData = cResult.Result["ProductExtData"].ToObject<ProductRestModel.ProductExtData>();

                // An OK reply whose ProductExtData converts to null is turned into SystemError
                // with a "ProductExtData empty" exception, so a returned OK status always comes
                // with non-null data.
                if (cResult.ProductExtData == null)
                {
                    cResult.Status = Status.eStatus.SystemError;
                    cResult.Error = new Exception("ProductExtData empty");
                    return cResult;
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductExtResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends the product under a cProduct key. On OK, Product holds the record read back from
        /// the reply, not the argument passed in.
        /// </summary>
        public async Task<ApiResults.ProductsSaveResult> Save(ProductRestModel cProduct)
        {
            try
            {
                ApiResults.ProductsSaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductsSaveResult>(
                    "admin/MPProductWeb/Product/SaveProduct",
                    JsonConvert.SerializeObject(new
                    {
                        cProduct
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Product = cResult.Result["Product"].ToObject<ProductRestModel>();
                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductsSaveResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends {"nProductOids": [...]}. No payload is read back, so callers learn only Status and
        /// Error, and both the OK and non-OK paths return the same object.
        /// </summary>
        public async Task<ApiResults.ProductsDeleteResult> Delete(List<int> nProductOids)
        {
            try
            {
                ApiResults.ProductsDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductsDeleteResult>(
                    "admin/MPProductWeb/Product/DeleteProductsByOids",
                    JsonConvert.SerializeObject(new
                    {
                        nProductOids
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductsDeleteResult(Status.eStatus.SystemError, cEx);
            }
        }



        /// <summary>
        /// Same request shape as Get, under a cCriteria key.
        /// </summary>
        public async Task<ApiResults.ProductPersonRowsGetResult> GetProductPersonRows(ProductPersonRowRestModelSearchCriteria cCriteria)
        {
            try
            {
                ApiResults.ProductPersonRowsGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductPersonRowsGetResult>(
                    "admin/MPProductWeb/ProductPersonRow/Index",
                    JsonConvert.SerializeObject(new
                    {
                        cCriteria
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // Both ProductPersonRows and Total are optional here, so an OK reply missing them
                // gives an empty list and a Total of 0.
                cResult.ProductPersonRows = new List<ProductPersonRowRestModel>();

                if (cResult.Result.ContainsKey("ProductPersonRows"))
                {
                    foreach (JToken cRow in cResult.Result["ProductPersonRows"])
                    {
                        cResult.ProductPersonRows.Add(
                            cRow.ToObject<ProductPersonRowRestModel>()
                        );
                    }
                }

                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductPersonRowsGetResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends the row under a cRow key; the stored row is read back from the ProductPersonRow
        /// entry.
        /// </summary>
        public async Task<ApiResults.ProductPersonRowSaveResult> SaveProductPersonRow(ProductPersonRowRestModel cRow)
        {
            try
            {
                ApiResults.ProductPersonRowSaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductPersonRowSaveResult>(
                    "admin/MPProductWeb/ProductPersonRow/Save",
                    JsonConvert.SerializeObject(new
                    {
                        cRow
                    }), ResultType.JSON
                );
                 
                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.ProductPersonRow = cResult.Result["ProductPersonRow"].ToObject<ProductPersonRowRestModel>();

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductPersonRowSaveResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends {"nOids": [...]}; like the other deletes, only the status is meaningful.
        /// </summary>
        public async Task<ApiResults.ProductPersonRowsDeleteResult> DeleteProductPersonRows(List<int> nOids)
        {
            try
            {
                ApiResults.ProductPersonRowsDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductPersonRowsDeleteResult>(
                    "admin/MPProductWeb/ProductPersonRow/Delete",
                    JsonConvert.SerializeObject(new
                    {
                        nOids
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductPersonRowsDeleteResult(Status.eStatus.SystemError, cEx);
            }
        }






        /// <summary>
        /// An overload of the int version above with a different route and result type; here both
        /// the list and Total keys are optional.
        /// </summary>
        public async Task<ApiResults.ProductDownloadLinksGetResult> GetProductDownloadLinks(ProductDownloadLinkRestModelSearchCriteria cCriteria)
        {
            try
            {
                ApiResults.ProductDownloadLinksGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductDownloadLinksGetResult>(
                    "admin/MPProductWeb/ProductDownloadLink/Index",
                    JsonConvert.SerializeObject(new
                    {
                        cCriteria
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // The list is named ProductDownloadLinkRows but is filled from the
                // ProductDownloadLinks entry.
                cResult.ProductDownloadLinkRows = new List<ProductDownloadLinkRestModel>();

                if (cResult.Result.ContainsKey("ProductDownloadLinks"))
                {
                    foreach (JToken cRow in cResult.Result["ProductDownloadLinks"])
                    {
                        cResult.ProductDownloadLinkRows.Add(
                            cRow.ToObject<ProductDownloadLinkRestModel>()
                        );
                    }
                }

                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductDownloadLinksGetResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Uses the same cRow body key as SaveProductPersonRow; only the route and the model type
        /// differ.
        /// </summary>
        public async Task<ApiResults.ProductDownloadLinkSaveResult> SaveProductDownloadLink(ProductDownloadLinkRestModel cRow)
        {
            try
            {
                ApiResults.ProductDownloadLinkSaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductDownloadLinkSaveResult>(
                    "admin/MPProductWeb/ProductDownloadLink/Save",
                    JsonConvert.SerializeObject(new
                    {
                        cRow
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                // The saved link comes back in the ProductDownloadLink entry.
                cResult.ProductDownloadLink = cResult.Result["ProductDownloadLink"].ToObject<ProductDownloadLinkRestModel>();






                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductDownloadLinkSaveResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Same body shape as DeleteProductPersonRows ({"nOids": [...]}), posted to the
        /// download-link route.
        /// </summary>
        public async Task<ApiResults.ProductDownloadLinksDeleteResult> DeleteProductDownloadLinks(List<int> nOids)
        {
            try
            {
                ApiResults.ProductDownloadLinksDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.ProductDownloadLinksDeleteResult>(
                    "admin/MPProductWeb/ProductDownloadLink/Delete",
                    JsonConvert.SerializeObject(new
                    {
                        nOids
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.ProductDownloadLinksDeleteResult(Status.eStatus.SystemError, cEx);
            }
        }




        /// <summary>
        /// Goes to an MPConfigWeb route, not MPProductWeb. Categories is required in the reply,
        /// while Total is optional.
        /// </summary>
        public async Task<ApiResults.CategoryGetResult> GetCategories(CategoryRestModelSearchCriteria cCriteria)
        {
            try
            {
                ApiResults.CategoryGetResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CategoryGetResult>(
                "admin/MPConfigWeb/Category/Categories",
                    JsonConvert.SerializeObject(new
                    {
                        cCriteria
                    }), ResultType.JSON
                 );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                cResult.Categories = new List<CategoryRestModel>();

                foreach (JToken cRow in cResult.Result["Categories"])
                {
                    cResult.Categories.Add(
                        cRow.ToObject<CategoryRestModel>()
                    );
                }

                if (cResult.Result.ContainsKey("Total"))
                {
                    cResult.Total = cResult.Result["Total"].ToObject<int>();
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.CategoryGetResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends the category under a cModel key and reads the stored copy from the Category entry.
        /// </summary>
        public async Task<ApiResults.CategorySaveResult> SaveCategory(CategoryRestModel cModel)
        {
            try
            {
                ApiResults.CategorySaveResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CategorySaveResult>(
                    "admin/MPConfigWeb/Category/SaveCategory",
                    JsonConvert.SerializeObject(new
                    {
                        cModel
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }
                cResult.Category = cResult.Result["Category"].ToObject<CategoryRestModel>();
                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.CategorySaveResult(Status.eStatus.SystemError, cEx);
            }
        }

        /// <summary>
        /// Sends {"cOids": [...]}; the key name follows the parameter, not the nOids name used by
        /// the other deletes.
        /// </summary>
        public async Task<ApiResults.CategoryDeleteResult> DeleteCategory(List<int> cOids)
        {
            try
            {
                ApiResults.CategoryDeleteResult cResult = await m_cApiClient.RestManager.PostJSONAsync<ApiResults.CategoryDeleteResult>(
                    "admin/MPConfigWeb/Category/DeleteCategories",
                    JsonConvert.SerializeObject(new
                    {
                        cOids
                    }), ResultType.JSON
                );

                if (cResult.Status != Status.eStatus.OK)
                {
                    return cResult;
                }

                return cResult;
            }
            catch (Exception cEx)
            {
                return new ApiResults.CategoryDeleteResult(Status.eStatus.SystemError, cEx);
            }
        }

        #endregion
        #region Private

        #endregion

        #endregion

    }
}
