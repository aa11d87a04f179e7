/*
 * Collects relative endpoint paths for login, logout, profile, JWT, MD5 and token calls; some
 * already carry eResponse=1 in their query. Two helpers return a url and a parameter dictionary
 * through out parameters, and Login builds a query string that embeds the token.
 */
using System.Collections.Generic;
using System;
using WelraTor.Api.Models;

namespace WelraTor.Api.Api.RentaRo
{
    public class APICalls
    {
        public const string LOGIN = "Login/Login";

        public const string LOGIN_BY_SERIAL = "Login/LoginBySerial";
        
        /// <summary>
        /// The token is escaped, so "a+b/c" is sent as "a%2Bb%2Fc". A null token makes
        /// Uri.EscapeDataString throw.
        /// </summary>
        public static string Login(string csToken)
        {
            return $"Account/GetCurrentVisitor?eResponse=1&TOKEN={Uri.EscapeDataString(csToken)}";
        }
        public const string LOGIN_FIREBASE_PERSON = "Login/FirebaseLogin";

        public const string LOGOUT = "Login/Logout";

        public const string GET_PROFILE = "Account/GetCurrentVisitor";

        public const string GENERATE_JWT_TOKEN = "Utility/GenerateJwtToken?eResponse=1";

        public const string ENCODE_STRING_MD5 = "Utility/EncodeStringAsMd5?eResponse=1";
        
        public const string ACCOUNT_GENERATE_TOKEN = "Account/GenerateToken?eResponse=1";

        public static void LoginBySerial(string csSerial, out string url, out Dictionary<string, object> @params)
        {
            url = LOGIN_BY_SERIAL;
            // Here eResponse goes in the parameter dictionary, not in the path string as in the
            // constants above.
            @params = new()
            {
                { "eResponse", "1" },
                { "csSerial", csSerial }
            };
        }

        public static void GetCurrentVisitor(bool bGetVisitorDetail, out string url, out Dictionary<string, object> @params)
        {
            url = GET_PROFILE;
            // The flag is passed as a bool object, and the RestManager decides how it is encoded.
            @params = new()
            {
                { "eResponse", "1" },
                { "bGetVisitorDetail", bGetVisitorDetail }
            };
        }
    }
}
