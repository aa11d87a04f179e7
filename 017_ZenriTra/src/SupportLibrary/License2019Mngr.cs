/*
 * Works out which edition of the licensed program is active and runs its activation. Each
 * eActiveVersion value maps to a product code, a display name and two registry paths. The
 * subscription editions reuse the code and paths of their base edition and differ only in the
 * name. The CheckActivation methods record the edition in ActiveVersion, then ask
 * AnlLicServiceSupp whether it is enabled. ShowActivationForm reads ActiveVersion to set up
 * ActivationFrm, which is either shown as a dialog or, given a serial code, driven directly so the
 * request result is written under HKCU. Other helpers test registry keys, licence dates,
 * subscription days left and the current time fetched over HTTP or NTP.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ActivationKeyCode;
using System.Windows.Forms;
using System.Net.Sockets;

using System.IO;
using System.Net.Cache;
using ActivationKeyCode.Event;
using Newtonsoft.Json;
using Microsoft.Win32;

using LicUtility;

using System.Text.RegularExpressions;

namespace SupportLibrary
{
    public static class License2019Mngr
    {
        //*********************************** DEFINE CONSTANT ***********************************//
        public const string ANALIST = "Analist 2019";
        public const string ANALIST_CLOUD = "Analist 2019 Cloud";
        public const string ANALIST_SUB = "Analist 2019 Subscription";
        public const string ANALIST_CLOUD_SUB = "Analist 2019 Cloud Subscription";

        /// <summary>
        /// Product codes passed to AnlLicServiceSupp. Both subscription editions share the code of
        /// their base edition.
        /// </summary>
        public const string COD_PROD_ANALIST = "2727";
        public const string COD_PROD_CLOUD = "2768";
       
        public const string FILE_REG_FIRST_INSTALL_ANALIST = @"SOFTWARE\Microsoft\Windows\AnalistOEMInch19\DataInst";
        public const string FILE_REG_PROGRAM_ANALIST = @"Software\Analist Group\Norrimex019\CurrentVersion";

        public const string FILE_REG_FIRST_INSTALL_CLOUD = "SOFTWARE\\Microsoft\\Windows\\AnalistOEMCldInch19\\DataInst";
        public const string FILE_REG_PROGRAM_CLOUD = "Software\\Analist Group\\Norrimex019Cld\\CurrentVersion";

        public const string LICENSE_SERVICE = "";

        /// <summary>
        /// The numeric values follow switch order only. Nothing in this class relies on them.
        /// </summary>
        public enum eActiveVersion
        {
            Analist = 0, AnalistCloud = 1, AnalistSub = 2, AnalistCloudSub = 3
        }

        /// <summary>
        /// Edition whose parameters are pushed into the activation form. Every public entry point
        /// overwrites it before use, so its initial value is not read by the calls shown.
        /// </summary>
        private static eActiveVersion m_eCurrentProve = eActiveVersion.AnalistCloud;
        /// <summary>
        /// Null until a CheckActivation method or ShowActivationForm runs. A successful _isActive*
        /// check, including the one inside _checkActiveVersion, also overwrites it.
        /// </summary>
        public static eActiveVersion? ActiveVersion { get; private set; }

        //-------------------------------------------------------------------------
        public static bool IsAnalist()
        {
            // Returns false before any check has run, so callers cannot tell "not checked yet"
            // from "other edition".
            if (!ActiveVersion.HasValue) return false;
            return ActiveVersion.Value == eActiveVersion.Analist;
        }

        //-------------------------------------------------------------------------
        public static bool IsAnalistCloud()
        {
            if (!ActiveVersion.HasValue) return false;
            return ActiveVersion.Value == eActiveVersion.AnalistCloud;
        }

        public static bool CheckActivation()
        {
            string csVariazioni = String.Empty;
            // ActiveVersion is set before the check and stays set when the check fails.
            // ShowActivationForm later relies on this to offer activation for the edition the
            // caller asked about.
            m_eCurrentProve = eActiveVersion.Analist;
            ActiveVersion = eActiveVersion.Analist;
            return _isActiveAnalist();
        }

        public static bool CheckActivationSub()
        {
            string csVariazioni = String.Empty;
            m_eCurrentProve = eActiveVersion.AnalistSub;
            ActiveVersion = eActiveVersion.AnalistSub;
            return _isActiveAnalistSub();
        }

        public static bool CheckActivationCloud()
        {
            string csVariazioni = String.Empty;
            m_eCurrentProve = eActiveVersion.AnalistCloud;
            ActiveVersion = eActiveVersion.AnalistCloud;
            return _isActiveCloud();
        }

        public static bool CheckActivationCloudSub()
        {
            string csVariazioni = String.Empty;
            m_eCurrentProve = eActiveVersion.AnalistCloudSub;
            ActiveVersion = eActiveVersion.AnalistCloudSub;
            return _isActiveCloudSub();
        }

        private static bool _isActiveAnalist()
        {
            // The false flag is the same one CheckDateActivation forwards as bCheckSentinelKey, so
            // enablement is checked here without it.
            AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(License2019Mngr.COD_PROD_ANALIST, false);

            bool bRes = cLicServiceSupp.IsEnabled(FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);

            if (bRes) ActiveVersion = eActiveVersion.Analist;

            return bRes;
        }

        private static bool _isActiveAnalistSub()
        {
            // Runs the same IsEnabled check as _isActiveAnalist. The only difference is the
            // edition stored on success.
            AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(License2019Mngr.COD_PROD_ANALIST, false);

            bool bRes = cLicServiceSupp.IsEnabled(FILE_REG_FIRST_INSTALL_ANALIST, FILE_REG_PROGRAM_ANALIST);

            if (bRes) ActiveVersion = eActiveVersion.AnalistSub;

            return bRes;
        }

        private static bool _isActiveCloud()
        {
            AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(License2019Mngr.COD_PROD_CLOUD, false);

            bool bRes = cLicServiceSupp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);

            if (bRes) ActiveVersion = eActiveVersion.AnalistCloud;

            return bRes;
        }

        private static bool _isActiveCloudSub()
        {
            // Cloud edition check with the cloud code and registry paths. On success it records
            // the subscription variant.
            AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(License2019Mngr.COD_PROD_CLOUD, false);

            bool bRes = cLicServiceSupp.IsEnabled(FILE_REG_FIRST_INSTALL_CLOUD, FILE_REG_PROGRAM_CLOUD);

            if (bRes) ActiveVersion = eActiveVersion.AnalistCloudSub;

            return bRes;
        }


        //-------------------------------------------------------------------------
        public static bool ShowActivationForm()
        {
            string csCodProd = string.Empty;
            string csProgram = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            // When no check has run yet, the dialog defaults to the ANALIST edition.
            if (!ActiveVersion.HasValue)
                ActiveVersion = eActiveVersion.Analist;

            // Kept in step with ActiveVersion so _onCheckActivation configures the form for the
            // same edition.
            m_eCurrentProve = ActiveVersion.Value;
            switch (m_eCurrentProve)
            {
                case eActiveVersion.Analist:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistSub:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                case eActiveVersion.AnalistCloudSub:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                default:
                    throw new NotSupportedException();
            } //switch...

            // Passes true to skip the early "already active" exit, so the dialog always opens, and
            // false to bAllowDemo.
            return _onCheckActivation(csCodProd, csProgram, csRegFirstInstall, csRegProgram, true, false);
        }

        //-------------------------------------------------------------------------
        public static bool ShowActivationForm(string csSerialCode)
        {
            string csCodProd = string.Empty;
            string csProgram = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            if (!ActiveVersion.HasValue)
                ActiveVersion = eActiveVersion.Analist;

            m_eCurrentProve = ActiveVersion.Value;
            switch (m_eCurrentProve)
            {
                case eActiveVersion.Analist:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistSub:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                case eActiveVersion.AnalistCloudSub:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                default:
                    throw new NotSupportedException();
            } //switch...

            // Same edition selection as the overload without a serial. The serial goes to the
            // overload that never shows the dialog.
            return _onCheckActivation(csCodProd, csProgram, csRegFirstInstall, csRegProgram, csSerialCode, true, false);
        }

        //-------------------------------------------------------------------------
        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram,
            bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                // Both callers pass true, so in practice this short-circuit is bypassed. Note that
                // _checkActiveVersion also updates ActiveVersion.
                if (!bIgnoreInitialCheck && _checkActiveVersion())
                    return true;
                //si effettua solo se il prodotto non è ancora attivato

                ActivationFrm cActivationForm = new ActivationFrm(
                    csCodeProd, //Code Product
                    csProgramName, //Program Name
                    csRegFirstInstall, //Reg First install App
                    csRegProgram, //Reg Program
                    bAllowDemo, //bAllowDemo
                    bAllowDemo,
                    true)
                {
                    TopMost = true
                }; //Validation

                // Overwrites the form's code, name and paths with those derived from
                // m_eCurrentProve, which the public callers set to match the arguments.
                _setActivationParameters(cActivationForm, m_eCurrentProve, false);

                cActivationForm.OnSoftwareActivationCompleted +=
                    new SoftwareActivationEventArgs.SoftwareActivationEventHandler(cActivationForm_OnSoftwareActivationCompleted);

                // Modal: execution resumes only after the user closes the form.
                cActivationForm.ShowDialog();

                // Re-reads the licence state so ActiveVersion reflects any activation the user
                // just completed.
                _checkActiveVersion();

                // The result comes from the form's BValid, not from the check just run.
                return cActivationForm.BValid;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        //-------------------------------------------------------------------------
        private static bool _onCheckActivation(string csCodeProd, string csProgramName, string csRegFirstInstall, string csRegProgram, string csSerialCode,
            bool bIgnoreInitialCheck = false, bool bAllowDemo = true)
        {
            try
            {
                // Same bypass as in the dialog overload, since the only caller passes true.
                if (!bIgnoreInitialCheck && _checkActiveVersion())
                    return true;
                //si effettua solo se il prodotto non è ancora attivato

                ActivationFrm cActivationForm = new ActivationFrm(
                    csCodeProd, //Code Product
                    csProgramName, //Program Name
                    csRegFirstInstall, //Reg First install App
                    csRegProgram, //Reg Program
                    bAllowDemo, //bAllowDemo
                    bAllowDemo,
                    true); //Validation

                _setActivationParameters(cActivationForm, m_eCurrentProve, false);

                cActivationForm.OnSoftwareActivationCompleted +=
                    new SoftwareActivationEventArgs.SoftwareActivationEventHandler(cActivationForm_OnSoftwareActivationCompleted);

                // Unlike the _isActive* checks, this instance is created with the sentinel-key
                // flag set.
                AnlLicServiceSupp cLic = new AnlLicServiceSupp(csCodeProd, true);

                // The command code sent with the request depends on the form's CheckSentinelKey
                // and on what AnlSentinelKey.ExistKey returns. "8000" is used only when both
                // conditions hold.
                if (cActivationForm.CheckSentinelKey == true && AnlSentinelKey.ExistKey() == 0) { cActivationForm.Cmd = "8000"; }
                else { cActivationForm.Cmd = "1000"; }

                RegistryKey cRegistrySerialKey = null;
                RegistryKey cRegistryProgramKey = null;

                // Creates the serial key under HKCU when missing, otherwise opens it writable, so
                // SetValue below always has a key to write to.
                if (!ExistKeysRegistro("SOFTWARE\\Analist Group\\Serial\\CurrentVersion"))
                {
                    cRegistrySerialKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Analist Group\\Serial\\CurrentVersion");
                }
                else
                {
                    cRegistrySerialKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Analist Group\\Serial\\CurrentVersion", true);
                }

                // The serial is stored here before the request is made, so it is kept even when
                // the request fails.
                cRegistrySerialKey.SetValue("QSerial", csSerialCode);

                string csOutCode = string.Empty;
                // Derives the request code from the serial for this product. GetManualRequestCodes
                // computes the same value.
                string cCodice = cLic.LicCalcCode(csSerialCode);

                // On success, csOutCode receives the answer, which is stored next to the serial
                // under the edition's program key.
                if (cLic.OnRequestCodeCalc(cCodice, csSerialCode, cActivationForm.Cmd, ref csOutCode))
                {
                    if (!ExistKeysRegistro(csRegProgram))
                    {
                        cRegistryProgramKey = Registry.CurrentUser.CreateSubKey(csRegProgram);
                    }
                    else
                    {
                        cRegistryProgramKey = Registry.CurrentUser.OpenSubKey(csRegProgram, true);
                    }

                    cRegistryProgramKey.SetValue("QSerial", csSerialCode);
                    cRegistryProgramKey.SetValue("QOut", csOutCode);

                    // After storing QSerial and QOut, the licence dates are checked with the
                    // sentinel flag on. A failing date check turns the whole activation into
                    // false.
                    if (!CheckDateActivation(csCodeProd, csRegFirstInstall, csRegProgram, true))
                        return false;

                    return true;
                }

                // Failure path: the request did not succeed, so the licence state is refreshed and
                // the form's BValid is returned. ShowDialog is not called on this path.
                _checkActiveVersion();

                return cActivationForm.BValid;
            }
            catch (Exception ex) { throw ex; }
        }

        //-------------------------------------------------------------------------
        public static bool GetManualRequestCodes(string csSerialCode, out List<string> cCodeList)
        {
            // Always returns true with exactly two codes: index 0 for COD_PROD_ANALIST, index 1
            // for COD_PROD_CLOUD.
            cCodeList = new List<string>();

            string cCodice = new AnlLicServiceSupp(COD_PROD_ANALIST, true).LicCalcCode(csSerialCode);
            cCodeList.Add(cCodice);

            cCodice = new AnlLicServiceSupp(COD_PROD_CLOUD, true).LicCalcCode(csSerialCode);
            cCodeList.Add(cCodice);

            return true;
        }

        //-------------------------------------------------------------------------
        public static bool CheckDateActivation(string csCodProd, string csRegFirstInstall, string csRegProgram, bool bCheckSentinelKey)
        {
            try
            {
                AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(csCodProd, bCheckSentinelKey);

                // Order matters: the install-date check runs first, and the expiry check runs only
                // if it passes. Either one failing gives false.
                if (!cLicServiceSupp.ChkDateInstall(csRegFirstInstall, csRegProgram))
                    return false;

                if (cLicServiceSupp.IsLicScaduta(csRegFirstInstall, csRegProgram))
                    return false;
                
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        //-------------------------------------------------------------------------
        public static bool ExistKeysRegistro(string csKey)
        {
            try
            {
                RegistryKey cRegistryKey = null;
                // Opened writable under HKCU, so a key that exists but cannot be opened for
                // writing raises an exception rather than returning false.
                cRegistryKey = Registry.CurrentUser.OpenSubKey(csKey, true);

                // A null return means the key does not exist.
                if (cRegistryKey == null) return false;

                cRegistryKey.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }

        //-------------------------------------------------------------------------
        private static void cActivationForm_OnSoftwareActivationCompleted(object sender, SoftwareActivationEventArgs e)
        {
            // The event result is read into a local and not used further. Callers rely on BValid
            // instead.
            bool bSuccess = e.Success;
        }

        //-------------------------------------------------------------------------
        private static void _setActivationParameters(ActivationFrm cActivationForm, eActiveVersion eVersion, bool bSilentServiceResult)
        {
            string csCodProd = string.Empty;
            string csProgram = string.Empty;
            string csRegFirstInstall = string.Empty;
            string csRegProgram = string.Empty;

            // Same edition-to-parameters table as in ShowActivationForm. It has to stay in sync
            // with it.
            switch (eVersion)
            {
                case eActiveVersion.Analist:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistSub:
                    csCodProd = COD_PROD_ANALIST;
                    csProgram = ANALIST_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_ANALIST;
                    csRegProgram = FILE_REG_PROGRAM_ANALIST;
                    break;

                case eActiveVersion.AnalistCloud:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                case eActiveVersion.AnalistCloudSub:
                    csCodProd = COD_PROD_CLOUD;
                    csProgram = ANALIST_CLOUD_SUB;
                    csRegFirstInstall = FILE_REG_FIRST_INSTALL_CLOUD;
                    csRegProgram = FILE_REG_PROGRAM_CLOUD;
                    break;

                default:
                    throw new NotSupportedException();
            } //switch...

            // Pushed as properties after construction, so these values win over the ones given to
            // the ActivationFrm constructor.
            cActivationForm.RegFirstInstall = csRegFirstInstall;
            cActivationForm.RegProgram = csRegProgram;
            cActivationForm.CodProd = csCodProd;
            cActivationForm.ProgramName = csProgram;
            cActivationForm.SetLabelProgramName(csProgram);
            cActivationForm.SilentServiceResult = bSilentServiceResult;
        }

        //-------------------------------------------------------------------------
        private static bool _checkActiveVersion()
        {
            // Short-circuit: the cloud check runs only if the ANALIST check fails, so when both
            // are enabled ActiveVersion ends as Analist. Subscription editions are not tested
            // here.
            return (_isActiveAnalist() || _isActiveCloud());
        }

        //-------------------------------------------------------------------------
        public static bool IsSubscription(string csCodProg, string csRegFistInstall, string csRegProgram, out double dDayLeft)
        {
            // Stays 0 whenever IsDemo returns false.
            dDayLeft = 0;
            AnlLicServiceSupp cLicServiceSupp = new AnlLicServiceSupp(csCodProg, false);
            bool bRes = cLicServiceSupp.IsDemo(csRegProgram, csRegFistInstall);

            if (bRes)
            {
                long lTime = 0;
                string csQSerial = string.Empty;
                string csQOut = string.Empty;

                // Reads the stored QSerial and QOut for the program key. Only QOut is used, to
                // extract the expiry as a long.
                cLicServiceSupp.ReadProgramRegistryKey(csRegProgram, ref csQSerial, ref csQOut);
                cLicServiceSupp.GetDataScadFromCodice(csQOut, ref lTime);

                // The long is treated as an OLE Automation date, whole days only.
                DateTime scadDateTime = GetDateFromLong(lTime);
                DateTime systemDateTime = DateTime.Now;

                // Network time is preferred when a connection test passes, so changing the local
                // clock does not change the result. GetNetworkTime has no catch, so NTP failures
                // propagate to the caller.
                if (CheckInternetConnection())
                {
                    systemDateTime = GetNetworkTime();
                    TimeSpan diff = scadDateTime.Subtract(systemDateTime);
                    // TimeSpan.Days truncates toward zero. For example, 2 days 23 hours left gives
                    // 2, and 12 hours past expiry gives 0 rather than -1.
                    dDayLeft = diff.Days;
                    return bRes;
                }

                systemDateTime = DateTime.Now;
                TimeSpan oDiffDateTime = scadDateTime.Subtract(systemDateTime);
                // Offline fallback with the same arithmetic on the local clock.
                dDayLeft = oDiffDateTime.Days;
            }
            return bRes;
        }

        //-------------------------------------------------------------------------
        public static bool CheckServiceKeepAlive()
        {
            try
            {
                bool bValue = true;

                // Any exception, including a failure to create the request, falls into the catch
                // below.
                HttpWebResponse response = (HttpWebResponse)WebRequest
                    .Create(LICENSE_SERVICE)
                    .GetResponse();

                // Only a 200 status counts as alive. Other statuses that do not throw return false
                // without a message.
                if (response == null || response.StatusCode != HttpStatusCode.OK)
                {
                    bValue = false;
                }
                return bValue;
            }
            catch (Exception)
            {
                // Shows a WPF message box before returning false, so this method can block until
                // the user dismisses it.
                ShowConnectionError();
                return false;
                // Local function declared after the return. C# permits this because local
                // functions are hoisted.
                void ShowConnectionError() => System.Windows.MessageBox.Show("Connection Error License Web Service");
            }
        }


        //-------------------------------------------------------------------------         
        public static bool CheckInternetConnection()
        {
            try
            {
                // Success means only that the response stream opened. Nothing is read from it.
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead("http://clients3.google.com/generate_204"))
                    {
                        return true;
                    }
                }
            }
            catch
            {
                // Any failure, such as DNS, a timeout or an HTTP error, is reported as no
                // connection.
                return false;
            }

        }

        //-------------------------------------------------------------------------
        //Converte data da long
        public static DateTime GetDateFromLong(long lTime)
        {
            // The value is read as a count of days from the OLE Automation base date. For example,
            // lTime 45000 gives the day 45000 days after that base.
            return System.DateTime.FromOADate(System.Convert.ToDouble(lTime));
        }


        /// <summary>
        /// Returns DateTime.MinValue when the status is not OK, and the local clock on any
        /// exception.
        /// </summary>
        public static DateTime GetNistTime()
        {
            DateTime dateTime = DateTime.MinValue;
            try
            {

                // These ServicePointManager settings are process-wide and stay in effect for every
                // later web request in the application.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                System.Net.ServicePointManager.DefaultConnectionLimit = 9999;

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create
                    ("http://nist.time.gov/actualtime.cgi?lzbc=siqm9b");
                request.Method = "GET";
                request.Accept = "text/html, application/xhtml+xml, */*";
                request.UserAgent = "Mozilla/5.0 (compatible; MSIE 10.0; Windows NT 6.1; Trident/6.0)";
                request.ContentType = "application/x-www-form-urlencoded";
                // Disables caching so each call gets a fresh timestamp.
                request.CachePolicy = new RequestCachePolicy(RequestCacheLevel.NoCacheNoStore);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    using (var stream = new StreamReader(response.GetResponseStream()))
                    {
                        var html = stream.ReadToEnd();//<timestamp time="1395772696469995" delay="1395772696469995"/>
                        // Takes the text of the time attribute up to its closing quote. If there
                        // is no match, Value is empty, Convert throws, and the catch returns local
                        // time.
                        string time = Regex.Match(html, @"(?<=\btime="")[^""]*").Value;
                        // The attribute holds microseconds since the Unix epoch. Dividing by 1000
                        // gives milliseconds, so "1500000000000000" becomes 1,500,000,000,000 ms
                        // before conversion to local time.
                        double milliseconds = Convert.ToInt64(time) / 1000.0;
                        dateTime = new DateTime(1970, 1, 1).AddMilliseconds(milliseconds).ToLocalTime();
                    }
                }

            }
            catch (Exception)
            {
                dateTime = DateTime.Now;
            }

            return dateTime;

        }



        /// <summary>
        /// Reverses the four low bytes. NTP fields are big-endian while BitConverter reads in
        /// machine order, so 0x11223344 becomes 0x44332211. Higher bits of x are dropped by the
        /// masks.
        /// </summary>
        private static UInt32 SwapEndianness(ulong x)
        {
            return (UInt32)(((x & 0x000000ff) << 24) +
                           ((x & 0x0000ff00) << 8) +
                           ((x & 0x00ff0000) >> 8) +
                           ((x & 0xff000000) >> 24));
        }

        public static DateTime GetNetworkTime()
        {
            // A 48-byte NTP packet. The same buffer is reused for the reply.
            var ntpData = new byte[48];
            // First header byte of an NTP client request, as defined by the NTP standard.
            ntpData[0] = 0x1B;

            // Uses the first resolved address on the standard NTP port. An empty address list
            // throws here.
            var addresses = Dns.GetHostEntry("time.windows.com").AddressList;
            var ipEndPoint = new IPEndPoint(addresses[0], 123);


            ulong intPart;
            ulong fractPart;
            DateTime networkDateTime;
            using (var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Connect(ipEndPoint);
                // Set after Connect but before Receive, so a missing reply throws after 3 seconds
                // instead of blocking.
                socket.ReceiveTimeout = 3000;
                socket.Send(ntpData);
                socket.Receive(ntpData);
                socket.Close();
            }

            // Bytes 40 to 47 of the reply hold the transmit timestamp: whole seconds, then a
            // 32-bit binary fraction.
            uint intPart2 = BitConverter.ToUInt32(ntpData, 40);
            fractPart = BitConverter.ToUInt32(ntpData, 44);

            intPart = SwapEndianness(intPart2);
            fractPart = SwapEndianness(fractPart);
            // The fraction is scaled from units of 2^32 to milliseconds. For example, seconds
            // 3,900,000,000 and fraction 0x80000000 give 3,900,000,000,000 + 500 ms.
            var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

            // NTP counts from its own epoch in UTC. The result is converted to local time to match
            // DateTime.Now elsewhere in this class.
            networkDateTime = (new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);
            return networkDateTime.ToLocalTime();
        }
    }
}
