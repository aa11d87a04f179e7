/*
 * Wraps a remote licensing REST client in static, synchronous calls. InitLicenseCloud builds the
 * shared client. The login, customer-detail and license methods each block on one async request,
 * map a non-ok status or a missing payload to false, and copy the JSON payload into model objects.
 * Those API methods report failures through the shared LastError text instead of throwing. A
 * serial stored in the current user's registry can be read back, and license expiry is checked
 * against a network time source, with the local clock as fallback.
 */
using System;
using System.Threading.Tasks;
using Utility.Status;
using WelraTor.Api;
using static WelraTor.Api.Api.MPLicenseWeb.ApiResults;
using WelraTor.Api.Models;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Net.Sockets;
using Microsoft.Win32;
using WelraTor.Api.Managers;
using static WelraTor.Api.Api.RentaRo.ApiResults;
using System.Collections.Generic;

namespace Norrimex.Class.Support
{
    public class AnRentaRoApiMngr
    {
        /// <summary>
        /// Base REST address handed to the client in InitLicenseCloud.
        /// </summary>
        public const string MELBELIX_GROUP_CLOUD = "https://cloud.licensing.example";

        /// <summary>
        /// Subkey path under HKEY_CURRENT_USER read by RegGetSerial; KEY_QSERIAL names the value
        /// that holds the serial.
        /// </summary>
        public const string ANLIC_KEY = @"SOFTWARE\Melbelix Group\Serial\CurrentVersion";
        public const string KEY_QSERIAL = "QSerial";

        /// <summary>
        /// Message of the most recent failure from any method here. It is shared by all callers and
        /// never reset on success, so read it only right after a false return.
        /// </summary>
        public static string LastError;


        /// <summary>
        /// Set only by InitLicenseCloud. Until then every API call hits a null reference, which the
        /// catch blocks turn into false with the exception message in LastError.
        /// </summary>
        static ApiClient m_cLicenseAGClient;

        /// <summary>
        /// Must run before any login or license call; calling it again replaces the client for all
        /// later calls.
        /// </summary>
        public static void InitLicenseCloud()
        {
            m_cLicenseAGClient = new ApiClient(new ApiClientSettings()
            {
                RestUrl = MELBELIX_GROUP_CLOUD
            });
        }

        public static Boolean LoginCustomer(string csLogin, string csPassword, out MPVisitorRestModel cCustomer)
        {
            cCustomer = null;
            try
            {
                // Running the async call on the thread pool and blocking on Result keeps the
                // caller synchronous without resuming on the caller's context. A failure surfaces
                // as an AggregateException whose message lands in LastError.
                var Result = Task.Run(async () =>
                    await m_cLicenseAGClient.RentaRo.Login(csLogin, csPassword)).Result;

                if (Result.Status != eStatus.ok)
                {
                    LastError = "Invalid Login";
                    return false;
                }

                // The payload's "Visitor" node is deserialized into the out model; a null result
                // is reported as an invalid customer rather than as success.
                cCustomer = Result.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cCustomer == null)
                {
                    LastError = "Invalid customer";
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Same flow as LoginCustomer, but the server identifies the visitor from a serial alone,
        /// such as the one RegGetSerial returns.
        /// </summary>
        public static Boolean LoginCustomerBySerial(string csSerial, out MPVisitorRestModel cCustomer)
        {
            cCustomer = null;
            try
            {
                var Result = Task.Run(async () =>
                    await m_cLicenseAGClient.RentaRo.LoginBySerial(csSerial)).Result;

                if (Result.Status != eStatus.ok)
                {
                    LastError = "Invalid Login";
                    return false;
                }

                cCustomer = Result.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cCustomer == null)
                {
                    LastError = "Invalid customer";
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Asks for the visitor of the current session, so it relies on an earlier successful login
        /// on the same client.
        /// </summary>
        public static bool GetCustomerDetail(out PersonRestModel cDetails)
        {
            cDetails = null;
            try
            {
                var Result = Task.Run(async () =>
                    await m_cLicenseAGClient.RentaRo.GetCurrentVisitorDetail()).Result;

                if (Result.Status != eStatus.ok)
                {
                    LastError = "Invalid customer";
                    return false;
                }

                cDetails = Result.Result["Person"].ToObject<PersonRestModel>();
                if (cDetails == null)
                {
                    LastError = "Invalid customer";
                    return false;
                }

                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Opens the current user's subkey only to test that it exists, and closes it again at
        /// once; registry errors propagate to the caller.
        /// </summary>
        public static bool ExistKeysRegistro(string csKey)
        {
            try
            {
                RegistryKey _key = null;
                _key = Registry.CurrentUser.OpenSubKey(csKey, true);
                if (_key == null)
                {
                    return false;
                }


                _key.Close();
            }
            catch (Exception t)
            {
                throw t;
            }

            return true;
        }

        /// <summary>
        /// Returns an empty string when the key is absent. A missing QSerial value makes GetValue
        /// return null, and the exception thrown by ToString is caught and also yields an empty
        /// string.
        /// </summary>
        internal static string RegGetSerial()
        {
            try
            {
                if (!ExistKeysRegistro(ANLIC_KEY))
                {
                    return string.Empty;
                }

                return Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true).GetValue(KEY_QSERIAL).ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Reads the daytime text from the time server on port 13 and parses it as UTC; any network
        /// or parse failure falls back to the local clock.
        /// </summary>
        public static DateTime GetNowDateTime()
        {
            try
            {
                var client = new TcpClient("time.nist.gov", 13);
                using (var streamReader = new StreamReader(client.GetStream()))
                {
                    // Characters 7 through 23 of the reply hold the two-digit year, the date and
                    // the time in yy-MM-dd HH:mm:ss form, which ParseExact reads with the
                    // invariant culture.
                    return DateTime.ParseExact(streamReader.ReadToEnd().Substring(7, 17), "yy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AssumeUniversal);
                }
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
        }

        /// <summary>
        /// Searches licenses by serial and product code and judges only the first match.
        /// </summary>
        public static bool VerifyLicenseInfo(string csCustomerSerial, string csProductCode)
        {
            try
            {
                var cCriteria = new LicenseRestModelSearchCriteria { 
                    CustomerSerial = csCustomerSerial, 
                    LoadRelationships = false, 
                    LoadAttributes = true,
                    Take = -1, 
                    From = 0,
                    LicenseCode = csProductCode,
                };

                var Result = Task.Run(async () =>
                    await m_cLicenseAGClient.MPLicenseWeb.Get(cCriteria)).Result;

                if (Result.Status != eStatus.ok)
                {
                    LastError = "Error on retrive license";
                    return false;
                }
                
                // A missing "Licenses" node fails here. An empty array passes this check and then
                // throws on index 0, which the catch reports with its message.
                var cLicenseResults = Result.Result["Licenses"];

                if (cLicenseResults==null)
                {
                    LastError = "Invalid License";
                    return false;
                }

                var iOid = (int)cLicenseResults[0]["Oid"];
                var cExpire = (DateTime)cLicenseResults[0]["ExpirationDate"];
                // A non-positive Oid means no usable license. Otherwise the expiration is compared
                // to network time, so an expiration earlier than the current time returns false
                // with "License expired!".
                if (iOid<=0)
                {
                    LastError = "no license for you or expired";
                    return false;
                }
                else if(cExpire < GetNowDateTime())
                {
                    LastError = "License expired!";
                    return false;
                }
                
                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                return false;
            }
        }

        /// <summary>
        /// Runs the same search as VerifyLicenseInfo without the product code, so every license of
        /// the serial is returned.
        /// </summary>
        public static bool GetLicenseBySeriale(string csCustomerSerial, out List<LicenseRestModel> cLicenses)
        {
            try
            {
                var cCriteria = new LicenseRestModelSearchCriteria
                {
                    CustomerSerial = csCustomerSerial,
                    LoadRelationships = false,
                    LoadAttributes = true,
                    Take = -1,
                    From = 0
                };

                var Result = Task.Run(async () =>
                    await m_cLicenseAGClient.MPLicenseWeb.Get(cCriteria)).Result;

                if (Result.Status != eStatus.ok)
                {
                    LastError = "Error on retrive license";
                    cLicenses = null;
                    return false;
                }

                cLicenses = Result.Result["Licenses"].ToObject<List<LicenseRestModel>>();
                // On an empty list the out value is that empty list rather than null, while the
                // other failure paths set it to null.
                if (cLicenses == null || cLicenses.Count<=0)
                {
                    LastError = "Invalid License";
                    return false;
                }
                
                return true;
            }
            catch (Exception exc)
            {
                LastError = exc.Message;
                cLicenses = null;
                return false;
            }
        }

        

    }
}
