/*
 * Decides whether the program may run: first a local check of stored activation data, then online
 * activation with credentials kept under the current user's registry, and last an activation form.
 * PDVerifyLicenseAsync drives this, while ActiveProgramAsync checks connectivity, logs in through
 * ApiClient, reads the customer's serial, fetches its licenses and picks one whose code matches
 * the context's ActivationCode and that has free activations and has not expired. When
 * SaveInRegistry is set, the serial and credentials are written to the registry and a remote
 * response code is validated by CRC before the local check runs again. Failures surface as false
 * plus a LastError message rather than as exceptions, and InitLicenseCloud must run before the
 * private cloud helpers, which all use m_cLicenseAGClient.
 */
using RentaRo.Api;
using RentaRo.Api.Models;
using MPVisitorRestModel = WelraTor.Api.Models.MPVisitorRestModel;
using PersonRestModel = WelraTor.Api.Models.PersonRestModel;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Linq;
using RalleRix.License.Models;
using RalleRix.License.Resources;

namespace RalleRix.License.Managers {
    
    
    /// <summary>
    /// Manager class for license verification and activation.
    /// </summary>
    public class PDLicenseMngr {
        
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER holding the stored e-mail, Base64 token and
        /// serial; read and written by the Reg* methods and RequestWithSerial.
        /// </summary>
        public const string ANLIC_KEY = "SOFTWARE\\Melbelix Group\\Serial\\CurrentVersion";

        /// <summary>
        /// Value names under ANLIC_KEY; the token value holds the password as Base64 text of its
        /// UTF-8 bytes.
        /// </summary>
        public const string KEY_QMAIL = "QMail";

        public const string KEY_QTOKEN = "QToken";

        /// <summary>
        /// Base URL handed to ApiClientSettings.RestUrl by InitLicenseCloud.
        /// </summary>
        public const string MELBELIX_GROUP_CLOUD = "https://cloud.licensing.example";

        /// <summary>
        /// Null until InitLicenseCloud runs, and rebuilt on every ActiveProgramAsync call, so
        /// LoginCustomer, GetCustomerDetail and GetLicenseBySeriale must only be reached after it.
        /// </summary>
        private ApiClient m_cLicenseAGClient;

        /// <summary>
        /// Shared with the activation form: supplies program name, activation code and registry
        /// paths, and receives Username and Password once a cloud login succeeds.
        /// </summary>
        private PDLicenseContext m_cContext;

        /// <summary>
        /// Zero-based index of the dash-separated field read as a CRC in OnRequestCodeCalc, counted
        /// after the leading field has been removed.
        /// </summary>
        private const int CUR_FIELD = 7;

        /// <summary>
        /// Written by each failing step and never cleared on success, so it may still hold a
        /// message from an earlier call.
        /// </summary>
        public string LastError { get; set; }

        public PDLicenseMngr(PDLicenseContext cContext) {
            this.m_cContext = cContext;
        }

        /// <summary>
        /// Returns true on a passing local check or online activation, false on missing
        /// ProgramName/ActivationCode or any exception, and otherwise the activation form's
        /// ShowDialog result, hence the nullable bool.
        /// </summary>
        public async Task<bool?> PDVerifyLicenseAsync()
        {
            bool l_bRet = true;
            try
            {
                if (string.IsNullOrEmpty(m_cContext.ProgramName) || string.IsNullOrEmpty(m_cContext.ActivationCode))
                {
                    LastError = Resources.Resource.msgInvalidProgramParameter;
                    return false;
                }
                // The local check runs only when both registry paths are set; if it passes, the
                // network is never touched.
                if (!string.IsNullOrEmpty(m_cContext.FileRegFirstInstall) && !string.IsNullOrEmpty(m_cContext.FileRegProgram))
                {
                    l_bRet = new ActivationKeyCode.AnlLicServiceSupp(m_cContext.ActivationCode, false).IsEnabled(m_cContext.FileRegFirstInstall, m_cContext.FileRegProgram);
                    if (l_bRet)
                    {
                        return l_bRet;
                    }
                }
                string csMail = RegGetEmail();
                string csToken = RegGetPassword();
                // Either stored value is enough to try online activation; a missing one arrives as
                // an empty string.
                if (!string.IsNullOrEmpty(csMail) || !string.IsNullOrEmpty(csToken))
                {
                    l_bRet = await ActiveProgramAsync(csMail, csToken);
                }
                if (!l_bRet)
                {
                    // The form gets the same context object, and its dialog result is returned
                    // unchanged.
                    return new Forms.PDActivationForm(m_cContext).ShowDialog();
                }
                return l_bRet;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the stored e-mail, or an empty string when the key is absent or the value is
        /// missing (ToString on a null value throws, and the catch returns empty).
        /// </summary>
        public string RegGetEmail() {
            try {
                if (!ExistKeysRegistro(ANLIC_KEY)) {
                    return string.Empty;
                }
                return Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true).GetValue(KEY_QMAIL).ToString();
            }
            catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Like RegGetEmail, but decodes the token from Base64; an empty value or malformed Base64
        /// both give an empty string.
        /// </summary>
        public string RegGetPassword() {
            try {
                if (!ExistKeysRegistro(ANLIC_KEY)) {
                    return string.Empty;
                }
                string cPassB64 = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true).GetValue(KEY_QTOKEN).ToString();
                if (string.IsNullOrEmpty(cPassB64)) {
                    return string.Empty;
                }
                return PDUtilities.Base64Decode(cPassB64);
            }
            catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Creates the key if absent, overwrites both values and returns true; any registry error
        /// gives false, and the key is closed in finally either way.
        /// </summary>
        public bool? RegSetUsernameAndPassword(string csUsername, string csPassword) {
            RegistryKey oReg = null;
            try {
                if (!ExistKeysRegistro(ANLIC_KEY)) {
                    oReg = Registry.CurrentUser.CreateSubKey(ANLIC_KEY);
                }
                else {
                    oReg = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true);
                }
                oReg.SetValue(KEY_QMAIL, csUsername);
                string cPassB64 = PDUtilities.Base64Encode(csPassword);
                oReg.SetValue(KEY_QTOKEN, cPassB64);
                return true;
            }
            catch (Exception) {
                return false;
            }
            finally {
                if (oReg != null) {
                    oReg.Close();
                }
            }
        }

        /// <summary>
        /// Opens the key writable just to test it exists: false only when OpenSubKey returns null,
        /// otherwise the key is closed and true returned; registry exceptions reach the caller.
        /// </summary>
        public bool ExistKeysRegistro(string csKey) {
            try {
                RegistryKey oRegKey = null;
                oRegKey = Registry.CurrentUser.OpenSubKey(csKey, true);
                if (oRegKey==null) {
                    return false;
                }
                oRegKey.Close();
            }
            catch (Exception e) {
                throw e;
            }
            return true;
        }

        /// <summary>
        /// Any success status from a fixed public site within 5 seconds counts as connectivity;
        /// timeouts and network errors give false.
        /// </summary>
        public async Task<bool> CheckInternetConnectionAsync()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(5);
                    using (HttpResponseMessage response = await client.GetAsync("https://www.google.com"))
                    {
                        return response.IsSuccessStatusCode;
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Replaces any earlier client, so each activation attempt starts with a new one.
        /// </summary>
        private void InitLicenseCloud() {
            ApiClientSettings cSettings = new ApiClientSettings();
            cSettings.RestUrl = MELBELIX_GROUP_CLOUD;
            m_cLicenseAGClient = new ApiClient(cSettings);
        }

        /// <summary>
        /// Blocks on the login call via Task.Run(...).Result; the customer is read from the
        /// result's "Visitor" entry, and any exception's message lands in LastError.
        /// </summary>
        private bool LoginCustomer(string csLogin, string csPassword, out MPVisitorRestModel cCustomer) {
            cCustomer = null;
            try {
                var cResult = Task.Run(() => m_cLicenseAGClient.RentaRo.Login(csLogin, csPassword)).Result;
                if (cResult.Status != Utility.Status.eStatus.OK) {
                    LastError = "Invalid Login";
                    return false;
                }
                cCustomer = cResult.Result["Visitor"].ToObject<MPVisitorRestModel>();
                if (cCustomer == null) {
                    LastError = "Invalid customer";
                    return false;
                }
                return true;
            }
            catch (Exception e) {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Passes no credentials, so it is only meaningful on the same client after LoginCustomer;
        /// the record comes from the "Person" entry.
        /// </summary>
        private bool GetCustomerDetail(out PersonRestModel cDetails) {
            cDetails = null;
            try {
                var cResult =Task.Run(async() => await m_cLicenseAGClient.RentaRo.GetCurrentVisitorDetail()).Result;
                if (cResult.Status != Utility.Status.eStatus.OK) {
                    LastError = "Invalid customer";
                    return false;
                }
                cDetails = cResult.Result["Person"].ToObject<PersonRestModel>();
                if (cDetails == null) {
                    LastError = "Invalid customer";
                    return false;
                }
                return true;
            }
            catch (Exception e) {
                LastError = e.Message;
                return false;
            }
        }

        private bool GetLicenseBySeriale(string csCustomerSerial, out List<LicenseRestModel> cLicenses) {
            cLicenses = null;
            try {
                // Take = -1 with From = 0 requests every license for the serial, with attributes
                // but without relationships.
                LicenseRestModelSearchCriteria cCriteria = new LicenseRestModelSearchCriteria() { CustomerSerial = csCustomerSerial, LoadRelationships = false, LoadAttributes = true, Take = -1, From = 0 };
                var cResult = Task.Run(() => m_cLicenseAGClient.MPLicenseWeb.Get(cCriteria)).Result;
                if (cResult.Status != Utility.Status.eStatus.OK) {
                    LastError = "Error on retrive license";
                    return false;
                }
                cLicenses = cResult.Result["Licenses"].ToObject<List<LicenseRestModel>>();
                // An empty license list is treated as a failure, just like a null one.
                if (cLicenses == null || cLicenses.Count <= 0) {
                    LastError = "Invalid License";
                    return false;
                }
                return true;
            }
            catch (Exception e) {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Uses the Date header of a HEAD response so expiry is not judged by the local clock
        /// alone; on error, timeout or a missing header it falls back to local DateTime.Now.
        /// </summary>
        public static async Task<DateTime> GetSecureDateAsync()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    client.Timeout = TimeSpan.FromSeconds(5);
                    HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Head, "https://www.google.com");
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        if (response.Headers.Date.HasValue)
                        {
                            return response.Headers.Date.Value.LocalDateTime;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return DateTime.Now;
            }
            return DateTime.Now;
        }

        /// <summary>
        /// Each step stops with its own LastError and false; exceptions, including the one thrown
        /// when no activations are free, are caught at the end and their message becomes LastError.
        /// </summary>
        public async Task<bool> ActiveProgramAsync(string csEmail, string csPassword) {
            try {

                if(!await CheckInternetConnectionAsync())
                {
                    LastError = Resources.Resource.msgNoInternet;
                    return false;
                }

                InitLicenseCloud();
                // Login uses the trimmed password, while the context (and later the registry) gets
                // it as passed in.
                if (!LoginCustomer(csEmail, csPassword.Trim(), out MPVisitorRestModel cCustomer) || cCustomer == null || cCustomer.Oid <= 0) {
                    LastError = Resources.Resource.msgLoginKO;
                    return false;
                }
                if (!GetCustomerDetail(out PersonRestModel cCustomerDetails) || cCustomerDetails == null || cCustomerDetails.Oid <= 0) {
                    LastError = Resources.Resource.msgCustomerKO;
                    return false;
                }
                // This serial keys both the license search and the activation request.
                string csSerialCode = cCustomerDetails.Serial;
                if (string.IsNullOrEmpty(csSerialCode)) {
                    LastError = Resources.Resource.msgSerialKO;
                    return false;
                }
                // Stored before the license lookup so RequestWithSerial can write them to the
                // registry.
                m_cContext.Username = csEmail;
                m_cContext.Password = csPassword;
                if (!GetLicenseBySeriale(csSerialCode, out List<LicenseRestModel> cCustomerLicenses) || cCustomerLicenses == null || cCustomerLicenses.Count <= 0) {
                    LastError = Resources.Resource.msgNoLicenseForYou;
                    return false;
                }
                // Only licenses whose LicenseCode equals the context's ActivationCode are
                // considered.
                List<LicenseRestModel> cLicensesProgram = cCustomerLicenses.Where(l => l.LicenseCode == m_cContext.ActivationCode).ToList();
                if (cLicensesProgram.Count <= 0) {
                    LastError = Resources.Resource.msgNoLicenseForYou;
                    return false;
                }
                bool bLicenseOK = false;
                bool bExiparation = false;
                bool bNoLicensesAvailable = false;
                string csMessage = string.Empty;
                // Stops at the first license with free activations and no past expiry. Example:
                // Total 5, Current 5 gives nFreeSlot 0 and message "No licenses available 5/5", so
                // the next license is tried; Total 5, Current 3 gives 2 free and moves on to the
                // date check.
                foreach (LicenseRestModel cCurLicense in cLicensesProgram) {
                    int nFreeSlot = cCurLicense.TotalActivations - cCurLicense.CurrentActivations;
                    if (nFreeSlot <= 0) {
                        csMessage = $"No licenses available {cCurLicense.CurrentActivations}/{cCurLicense.TotalActivations}";
                        bNoLicensesAvailable = true;
                        bLicenseOK = false;
                        continue;
                    }
                    // A null ExpirationDate means no expiry; a date equal to now already counts as
                    // expired.
                    DateTime dNow = await GetSecureDateAsync();
                    if (cCurLicense.ExpirationDate != null && cCurLicense.ExpirationDate <= dNow) {
                        bExiparation = true;
                        bLicenseOK = false;
                        continue;
                    }
                    if (nFreeSlot > 0) {
                        cLicensesProgram.Add(cCurLicense);
                        bLicenseOK = true;
                        bExiparation = false;
                        bNoLicensesAvailable = false;
                        break;
                    }
                }
                // When both kinds of rejection happened, the expiry message wins; exhaustion is
                // thrown so the outer catch puts the "No licenses available x/y" text into
                // LastError.
                if (!bLicenseOK) {
                    if (bExiparation) {
                        LastError = Resources.Resource.msgLicenseExpired;
                        return false;
                    }
                    if (bNoLicensesAvailable) {
                        throw new Exception(csMessage);
                    }
                }
                if (cLicensesProgram.Count <= 0) {
                    LastError = Resources.Resource.msgNoLicenseForYou;
                    return false;
                }
                // Without SaveInRegistry, the cloud check alone decides and nothing is written
                // locally.
                if (m_cContext.SaveInRegistry) {
                    // The command string goes unchanged through RequestWithSerial to
                    // LicRemoteService.ExecuteCommand.
                    string csCmd = "1000";
                    if (!DoActivation(csSerialCode, csCmd)) {
                        LastError = Resources.Resource.msgNoLicenseForYou;
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e) {
                LastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// Maps both a false result and an exception from RequestWithSerial to false.
        /// </summary>
        private bool DoActivation(string csSerialCode, string csCmd) {
            try {
                if (!RequestWithSerial(csSerialCode, csCmd)) {
                    return false;
                }
                return true;
            }
            catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Writes serial, e-mail and Base64 password under ANLIC_KEY before the remote request, so
        /// these stay stored even when the request fails. On a valid response it stores the serial
        /// and validated text under FileRegProgram, then requires the local IsEnabled check to
        /// pass; both keys are closed in finally.
        /// </summary>
        private bool RequestWithSerial(string csSeriale, string csCommand) {
            RegistryKey oReg = null;
            RegistryKey oRegFile = null;
            try {
                ActivationKeyCode.AnlLicServiceSupp cAnlServc = new ActivationKeyCode.AnlLicServiceSupp(m_cContext.ActivationCode, false);
                if (!ExistKeysRegistro(ANLIC_KEY)) {
                    oReg = Registry.CurrentUser.CreateSubKey(ANLIC_KEY);
                }
                else {
                    oReg = Registry.CurrentUser.OpenSubKey(ANLIC_KEY, true);
                }
                oReg.SetValue("QSerial", csSeriale);
                oReg.SetValue(KEY_QMAIL, m_cContext.Username);
                string cTokenB64 = PDUtilities.Base64Encode(m_cContext.Password);
                oReg.SetValue(KEY_QTOKEN, cTokenB64);
                string csMessageOut = string.Empty;
                // The code computed from the serial is the parameter sent with the remote command.
                string csCalc = cAnlServc.LicCalcCode(csSeriale);
                if (OnRequestCodeCalc(csCalc, csSeriale, csCommand, ref csMessageOut)) {
                    if (!ExistKeysRegistro(m_cContext.FileRegProgram)) {
                        oRegFile = Registry.CurrentUser.CreateSubKey(m_cContext.FileRegProgram);
                    }
                    else {
                        oRegFile = Registry.CurrentUser.OpenSubKey(m_cContext.FileRegProgram, true);
                    }
                    oRegFile.SetValue("QSerial", csSeriale);
                    oRegFile.SetValue("QOut", csMessageOut);
                    if (!cAnlServc.IsEnabled(m_cContext.FileRegFirstInstall, m_cContext.FileRegProgram)) {
                        return false;
                    }
                }
                else {
                    return false; // Request Code fail
                }
                return true;
            }
            catch (Exception) {
                return false;
            }
            finally {
                if (oReg != null) {
                    oReg.Close();
                }
                if (oRegFile != null) {
                    oRegFile.Close();
                }
            }
        }

        /// <summary>
        /// Sends the command and validates a dash-separated response with two CRCs. Example:
        /// response "AAAA-f0-f1-f2-f3-f4-f5-f6-BBBB" gives csSerialNum "AAAA"; removing "AAAA-"
        /// leaves fields f0..f6 and "BBBB" at index 7; removing "-BBBB" leaves "f0-...-f6", whose
        /// CRC must format to "BBBB", and that text becomes csMsgOut.
        /// </summary>
        private bool OnRequestCodeCalc(string csParam, string csSerial, string csCommand, ref string csMsgOut) {
            csSerial = csSerial.Trim();
            if (string.IsNullOrEmpty(csSerial)) {
                return false;
            }
            bool bRet = false;
            string csCmd = string.Empty;
            string csOut = string.Empty;
            string csSerialOut = string.Empty;
            string csSerialNum = string.Empty;
            string csSubStringCRC = string.Empty;
            csCmd = csCommand;
            ushort nCRC = 0;
            long nRet;
            LicUtility.LicRemoteService cLicService = new LicUtility.LicRemoteService();
            if (cLicService.ExecuteCommand(csCmd, csParam, out csOut) != LicUtility.LicService.eStatus.SUCCESS) {
                nRet = 0;
                csOut = "ERROR-" + csOut;
            }
            else {
                nRet = 1;
            }
            csSerialOut = csOut;
            if (nRet == 1) {
                csSerialOut = csOut;
                // With too few fields, AfxExtractSubString leaves the target empty, and the
                // IsNullOrEmpty tests below then reject the response.
                AfxExtractSubString(ref csSerialNum, csSerialOut, 0, '-');
                csSerialOut = csSerialOut.Replace(csSerialNum + "-", "");
                AfxExtractSubString(ref csSubStringCRC, csSerialOut, CUR_FIELD, '-');
                csSerialOut = csSerialOut.Replace("-" + csSubStringCRC, "");
                nRet = ActivationKeyCode.AnlLicServiceWrapper.AnlCalcCrc(csSerialOut, ref nCRC);
                if (nRet == 1) {
                    // {0:X4} yields four uppercase hex digits, e.g. 0x1A2B becomes "1A2B", and the
                    // comparison is case-sensitive.
                    if ((string.Format("{0:X4}", nCRC) == csSubStringCRC && !string.IsNullOrEmpty(csSubStringCRC))) {
                        csMsgOut = csSerialOut;
                        bRet = true;
                    }
                }
            }
            else {
                return false;
            }
            if (!bRet) {
                csMsgOut = "Codice non valido";
                return false;
            }
            // Second check: the CRC of the trimmed serial that was sent must equal the response's
            // first field.
            nRet = ActivationKeyCode.AnlLicServiceWrapper.AnlCalcCrc(csSerial, ref nCRC);
            if (nRet == 1) {
                if (string.Format("{0:X4}", nCRC) == csSerialNum && !string.IsNullOrEmpty(csSerialNum)) {
                    bRet = true;
                }
            }
            else {
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// Splits on cChar and copies the zero-based nPos-th piece into csTemp, e.g. "A-B-C" at 1
        /// gives "B"; with too few pieces, csTemp is left unchanged and false returned.
        /// </summary>
        private static bool AfxExtractSubString(ref string csTemp, string csValue, int nPos, char cChar) {
            string[] cTemp = csValue.Split(cChar);
            if (cTemp.Length <= nPos) {
                return false;
            }
            csTemp = cTemp[nPos];
            return true;
        }
    }
}
