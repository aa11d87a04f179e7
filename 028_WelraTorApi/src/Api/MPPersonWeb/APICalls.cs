using WelraTor.Api.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using Utility.Status;

namespace WelraTor.Api.Api.MPPersonWeb
{
    /// <summary>
    /// MPPersonWeb API calls
    /// </summary>
    public class APICalls
    {
        /// <summary>
        /// Login url for front users with Facebook login
        /// </summary>
        public const string FACEBOOK_PERSON_LOGIN = "Site/MPPersonWeb/Person/FacebookLogin?eResponse=1";//eRespone=1, for redirecting to MPPersonWeb

        /// <summary>
        /// Login url for front users with Google login
        /// </summary>
        public const string GOOGLE_PERSON_LOGIN = "Site/MPPersonWeb/Person/GoogleLogin?eResponse=1";

        /// <summary>
        /// Get users
        /// </summary>
        public const string PERSON_GET = "admin/MPPersonWeb/Person/GetPersonByCriteria";

        /// <summary>
        /// Get people page
        /// </summary>
        public const string PERSONS_GET = "admin/MPPersonWeb/Home/Index";

        /// <summary>
        /// For setting the person bearer token
        /// </summary>
        public const string PERSON_TOKEN_SAVE = "admin/MPPersonWeb/Person/SaveToken";

        /// <summary>
        /// For saving the person credentials
        /// </summary>
        public const string PERSON_CREDENTIALS_SAVE = "admin/MPPersonWeb/Person/SaveCredentials";
    }
}
