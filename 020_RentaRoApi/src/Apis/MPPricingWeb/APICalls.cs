/*
 * Relative route constants for the four pricing endpoints, which ApiRequests in the same namespace
 * passes to PostJSONAsync as the target path of each JSON POST.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using Newtonsoft.Json;

namespace RentaRo.Api.Apis.MPPricingWeb
{
    public class APICalls
    {
        #region Methods

        public const string PRICING_GET = "admin/MPPricingWeb/Pricing/Get";
        public const string PRICING_SEARCH_VOICES = "admin/MPPricingWeb/Pricing/SearchVoices";
        public const string PRICING_GET_ROWS = "admin/MPPricingWeb/Pricing/GetRows";
        /// <summary>
        /// Route that ApiRequests.Search posts to.
        /// </summary>
        public const string PRICING_SEARC = "admin/MPPricingWeb/Pricing/Search";

        #endregion
    }
}
