// Stand-in for the account services of the RentaRo cloud (Login, Account, Utility, MPPersonWeb) called by
// 020_RentaRoApi and 028_WelraTorApi: sign-in against a plain user list, sessions, access tokens, signed
// JWTs, MD5 and person records. Sign-in by licence serial is licence-related and always refused.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed partial class StandInServer
    {
        const int VISITOR_USER = 0, VISITOR_PERSON = 1;

        void RegisterAccountRoutes()
        {
            Route("Login/Login", c =>
            {
                string csUser = c.Str("Username"), csPassword = c.Str("Password");
                if (string.IsNullOrEmpty(csUser) || !m_cUsers.TryGetValue(csUser, out string csKnown) || csKnown != csPassword)
                    return Fail("INVALID_LOGIN", "Wrong username or password.");
                OpenSession(c, VisitorFor(csUser, VISITOR_USER, null));
                return Ok("Visitor", c.Visitor);
            });
            Route("Login/LoginBySerial", Refuse);
            Route("Login/FirebaseLogin", c => SocialLogin(c, c.Str("csFirebaseIdToken", "firebaseLogin"), c.Arg("cPersonModel", "person") as JObject));
            Route("MPPersonWeb/Person/FacebookLogin", c => SocialLogin(c, c.Str("access_token"), new JObject { ["Username"] = c.Str("user_id") }));
            Route("MPPersonWeb/Person/GoogleLogin", c => SocialLogin(c, c.Str("id_token"), null));
            Route("Login/Logout", c =>
            {
                CloseSession(c);
                return Ok();
            });
            Route("Account/GetCurrentVisitor", c =>
            {
                string csToken = c.Query["TOKEN"];
                if (csToken != null)
                {
                    if (!m_cAccessTokens.TryGetValue(csToken, out JObject cOwner)) return Fail("INVALID_LOGIN", "Unknown access token.");
                    OpenSession(c, cOwner);
                }
                if (c.Visitor == null) return NotLogged();
                JObject cAnswer = Ok("Visitor", c.Visitor);
                if (c.Bool("bGetVisitorDetail"))
                {
                    cAnswer["Person"] = Store.Get("Person", c.Visitor.Value<int>("PersonOid"));
                    cAnswer["User"] = new JObject { ["Oid"] = c.Visitor["Oid"], ["Username"] = c.Visitor["Username"], ["Email"] = c.Visitor["Email"] };
                }
                return cAnswer;
            });
            Route("Account/GenerateToken", c =>
            {
                if (c.Visitor == null) return NotLogged();
                string csToken = Guid.NewGuid().ToString("N");
                m_cAccessTokens[csToken] = c.Visitor;
                return Ok("Token", csToken);
            });
            Route("Utility/GenerateJwtToken", c =>
            {
                if (c.Visitor == null) return NotLogged();
                // A token for a licence serial is licence-related: refused.
                if (!string.IsNullOrEmpty(c.Str("csSerial"))) return Refuse(c);
                int nOid = c.Int("nVisitorOid");
                if (Store.Get("Visitor", nOid) == null) return Fail("NO_ITEM_FIND", $"No visitor {nOid}.");
                int nHours = c.Int("nLifetimeHours");
                string csGuid = Guid.NewGuid().ToString();
                var cClaims = new JObject
                {
                    ["sub"] = nOid,
                    ["typ"] = c.Int("eVisitorType"),
                    ["jti"] = csGuid,
                    ["exp"] = DateTimeOffset.UtcNow.AddHours(nHours > 0 ? nHours : 24).ToUnixTimeSeconds(),
                };
                if (c.Arg("cAdditionalClaims") is JObject cExtra)
                    foreach (JProperty cClaim in cExtra.Properties()) cClaims[cClaim.Name] = cClaim.Value;
                return Ok("JwtToken", MakeJwt(cClaims), "JwtTokenGuid", csGuid);
            });
            Route("Utility/EncodeStringAsMd5", c =>
            {
                using (MD5 cMd5 = MD5.Create())
                    return Ok("MD5String", string.Concat(cMd5.ComputeHash(Encoding.UTF8.GetBytes(c.Str("csPlainString") ?? string.Empty)).Select(b => b.ToString("x2"))));
            });

            // Persons
            Route("MPPersonWeb/Home/Index", c =>
            {
                if (c.Visitor == null) return NotLogged();
                var cPersons = Store.Find("Person", c.Model("Criteria"), out int nTotal);
                return Ok("Persons", cPersons, "Total", nTotal);
            });
            Route("MPPersonWeb/Person/GetPersonByCriteria", c =>
            {
                if (c.Visitor == null) return NotLogged();
                JObject cPerson = Store.Find("Person", c.Model("Criteria"), out _).FirstOrDefault();
                return cPerson == null ? Fail("NO_ITEM_FIND", "No person matches.") : Ok("Person", cPerson);
            });
            Route("MPPersonWeb/Person/SaveToken", c => UpdatePerson(c, p => p["Token"] = c.Str("access_token")));
            Route("MPPersonWeb/Person/SaveCredentials", c => UpdatePerson(c, p =>
            {
                // The new credentials sign in from now on.
                p["Username"] = c.Str("username");
                m_cUsers[c.Str("username")] = c.Str("password");
            }));
        }

        /// <summary>The visitor record of a user (made on first sign-in), with its person record.</summary>
        JObject VisitorFor(string csUsername, int nType, JObject cPerson)
        {
            JObject cVisitor = Store.All("Visitor").FirstOrDefault(v => string.Equals(v.Value<string>("Username"), csUsername, StringComparison.OrdinalIgnoreCase));
            if (cVisitor != null) return cVisitor;
            cPerson = cPerson ?? new JObject();
            cPerson["Oid"] = 0;
            cPerson["Username"] = csUsername;
            if (cPerson["Email"] == null && csUsername.Contains("@")) cPerson["Email"] = csUsername;
            cPerson = Store.Save("Person", cPerson);
            return Store.Save("Visitor", new JObject
            {
                ["Type"] = nType,
                ["Username"] = csUsername,
                ["Name"] = cPerson["Name"],
                ["Surname"] = cPerson["Surname"],
                ["Email"] = cPerson["Email"],
                ["PersonOid"] = cPerson["Oid"],
            });
        }

        /// <summary>Social sign-in: the provider cannot be asked here, so any non-empty token is taken as valid.</summary>
        JObject SocialLogin(Call c, string csToken, JObject cPerson)
        {
            if (string.IsNullOrEmpty(csToken)) return Fail("INVALID_LOGIN", "Missing sign-in token.");
            string csUser = cPerson?.Value<string>("Email") ?? cPerson?.Value<string>("Username");
            if (string.IsNullOrEmpty(csUser)) csUser = "social-" + csToken.GetHashCode().ToString("x8");
            OpenSession(c, VisitorFor(csUser, VISITOR_PERSON, cPerson));
            return Ok("Visitor", c.Visitor);
        }

        JObject UpdatePerson(Call c, Action<JObject> cChange)
        {
            if (c.Visitor == null) return NotLogged();
            JObject cPerson = Store.Get("Person", c.Int("person_oid"));
            if (cPerson == null) return Fail("NO_ITEM_FIND", "No such person.");
            cChange(cPerson);
            return Ok("Person", Store.Save("Person", cPerson));
        }
    }
}
