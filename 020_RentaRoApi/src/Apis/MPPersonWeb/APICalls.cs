/*
 * String constants for six person endpoint routes, relative paths with no host. The two
 * Site-prefixed social-login routes carry eResponse=1 in their query string, and the four
 * admin-prefixed routes carry no query.
 */
using WelraTor.Api.Managers;
using RentaRo.Api.Models;
using System;

namespace RentaRo.Api.Apis.MPPersonWeb
{
    public class APICalls
    {
        #region Methods

        public const string FACEBOOK_PERSON_LOGIN    =   "Site/MPPersonWeb/Person/FacebookLogin?eResponse=1";
        public const string GOOGLE_PERSON_LOGIN      =   "Site/MPPersonWeb/Person/GoogleLogin?eResponse=1";
        public const string PERSON_GET               =   "admin/MPPersonWeb/Person/GetPersonByCriteria";
        public const string PERSONS_GET              =   "admin/MPPersonWeb/Home/Index";
        public const string PERSON_TOKEN_SAVE        =   "admin/MPPersonWeb/Person/SaveToken";
        public const string PERSON_CREDENTIALS_SAVE  =   "admin/MPPersonWeb/Person/SaveCredentials";

        #endregion
    }
}
