/*
 * Relative endpoint paths for login, account and utility calls, plus helpers that return a path
 * together with its parameters. Some constants already carry eResponse=1 in their query string,
 * while LOGIN, LOGIN_BY_SERIAL and GET_PROFILE do not. Those three get eResponse only where a
 * caller adds it, as the helpers below do in their parameter dictionaries.
 */
using System.Collections.Generic;
using System;

namespace RentaRo.Api.Apis.RentaRo
{
    public class APICalls
    {
        #region Login
        public const string LOGIN = "admin/Login/Login";
        public const string LOGIN_BY_SERIAL = "admin/Login/LoginBySerial";
        public const string LOGIN_FIREBASE_PERSON = "admin/Login/FirebaseLogin?eResponse=1";
        /// <summary>
        /// The token is escaped with Uri.EscapeDataString so that characters such as +, / or = stay
        /// part of the value; a token "a+b=" becomes TOKEN=a%2Bb%3D.
        /// </summary>
        public static string Login(string csToken) { return "admin/Account/GetCurrentVisitor?eResponse=1&TOKEN=" + Uri.EscapeDataString(csToken); }
        /// <summary>
        /// Returns the path and a parameter dictionary through out arguments rather than building a
        /// query string.
        /// </summary>
        public static void LoginBySerial(string csSerial, out string url, out Dictionary<string, dynamic> @params)
        {
            url = LOGIN_BY_SERIAL;
            @params = new Dictionary<string, dynamic>
                {
                    { "eResponse", "1" },
                    { "csSerial", csSerial },
                };
        }
        #endregion Login

        #region Account
        public const string LOGOUT = "admin/Login/Logout?eResponse=1";
        public const string GET_PROFILE = "admin/Account/GetCurrentVisitor";

        public static void GetCurrentVisitor(
            bool bGetVisitorDetail,
            out string url,
            out Dictionary<string, dynamic> @params)
        {
            url = APICalls.GET_PROFILE;
            // bGetVisitorDetail is stored as a bool, not a string, because the dictionary's values
            // are dynamic.
            @params = new Dictionary<string, dynamic>
                {
                    { "eResponse", "1" },
                    { "bGetVisitorDetail", bGetVisitorDetail}
                };
        }

        public const string GENERATE_JWT_TOKEN = "admin/Utility/GenerateJwtToken?eResponse=1";

        #endregion Account

        #region CodeManagement.Utility

        public const string ENCODE_STRING_MD5 = "admin/Utility/EncodeStringAsMd5?eResponse=1";
        #endregion

        public const string ACCOUNT_GENERATE_TOKEN = "admin/Account/GenerateToken?eResponse=1";
    }
}
