/*
 * Checks a remote JSON manifest for a newer version and for a link to open, and raises the static
 * Callback event for each. UpdateCheck downloads the manifest into a folder under the common
 * application data path, and it sets WorkingPath there. The settings helpers build the path of
 * Norrimex027.cfg from WorkingPath, so they need UpdateCheck to have run first. The config file
 * keeps the last manifest version seen and how many more times the link may be opened. Listeners
 * tell the two events apart by the CurCommand string, which is "update" or "openurl".
 */
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Norrimex.Class;

namespace Norrimex.Tasks
{
    /// <summary>
    /// Carries the URL to act on and the command that says what to do with it.
    /// </summary>
    public class AnUpdateEvent
    {
        public string DownloadUrl { get; set; }
        public string CurCommand { get; set; }

        public AnUpdateEvent(string csUrl, string csCommand)
        {
            this.DownloadUrl = csUrl;
            this.CurCommand = csCommand;
        }

        public void ShowMe()
        {
        }
    }

    public class AnUpdateMngr
    {
        /// <summary>
        /// The manifest's "ver" is compared with this number, and an update is offered only when
        /// the manifest's number is strictly greater.
        /// </summary>
        static int CurVer = 19;
        static string DownloadUrl = @"https://downloads.example/melbelix/norrimex027.json";
        public static string? WorkingPath { get; set; }
        public static string? LastError { get; private set; }

        /// <summary>
        /// Raised with a null sender; every raise first checks that a handler is attached.
        /// </summary>
        public static event EventHandler<AnUpdateEvent>? Callback;

        /// <summary>
        /// Only ConfigurationErrorsException is handled here, so any other exception, such as a
        /// null WorkingPath, reaches the caller. Inside UpdateCheck, that catch turns it into
        /// LastError.
        /// </summary>
        public static void AddOrUpdateAppSettings(string key, string value)
        {
            try
            {
                string csPathCfg = Path.Combine(WorkingPath, "Norrimex027.cfg");
                ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = csPathCfg};

                System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

                var settings = config.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }

                config.Save(ConfigurationSaveMode.Modified);
                // Refreshing the section makes a later GetAppSettings call read the value just
                // saved.
                ConfigurationManager.RefreshSection(config.AppSettings.SectionInformation.Name);
            }
            catch (ConfigurationErrorsException)
            {
                System.Console.WriteLine("Error writing app settings");
            }
        }

        /// <summary>
        /// A missing key gives an empty string, and errors are not caught here.
        /// </summary>
        public static string GetAppSettings(string key)
        {
            string csPathCfg = Path.Combine(WorkingPath, "Norrimex027.cfg");
            ExeConfigurationFileMap fileMap = new ExeConfigurationFileMap { ExeConfigFilename = csPathCfg };
            System.Configuration.Configuration config = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);

            var settings = config.AppSettings.Settings;
            if (settings[key] == null)
            {
                return "";
            }
            else
            {
                return settings[key].Value;
            }
        }

        /// <summary>
        /// Any exception, including a failed download or bad JSON, is stored in LastError and gives
        /// false.
        /// </summary>
        public static bool UpdateCheck()
        {
            try
            {
                string csAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                csAppDataPath = Path.Combine(csAppDataPath, "Melbelix Group\\Melbelix 2027");
                WorkingPath = csAppDataPath;
                Directory.CreateDirectory(csAppDataPath);
                string csPath = Path.Combine(csAppDataPath, "norrimex027.json");
                // The old copy is removed first so that the File.Exists check below only sees a
                // file from this download.
                File.Delete(csPath);
                using (var client = new WebClient())
                {
                    client.DownloadFile(DownloadUrl, csPath);
                }
                if (File.Exists(csPath))
                {
                    using (StreamReader sr = new StreamReader(csPath))
                    {
                        string csInfo = sr.ReadToEnd();
                        var node = System.Text.Json.Nodes.JsonNode.Parse(csInfo);
                        int? iVer = (int?)node["ver"];
                        // With no "ver" in the manifest, the current version is used, so no update
                        // event is raised.
                        if (iVer == null) iVer = CurVer;
                        if (iVer != null)
                        {
                            if (CurVer < iVer)
                            {
                                // For example, with CurVer 19 and "ver" 20, a non-empty
                                // "urlupdate" is passed on as an "update" event.
                                string csUrlUpdate = (string)node["urlupdate"];
                                if (!String.IsNullOrEmpty(csUrlUpdate) && Callback != null) Callback(null, new AnUpdateEvent(csUrlUpdate, "update"));
                            }
                        }
                        string csUrl = (string)node["url"];
                        if (!String.IsNullOrEmpty(csUrl))
                        {
                            // Unless "urlTimes" says otherwise, the link is opened once for each
                            // new manifest version.
                            int? iVerToOpen = (int?)node["urlTimes"];
                            if (iVerToOpen == null) iVerToOpen = 1;
                            string csVer = iVer.ToString();
                            string csCurVer = GetAppSettings("ver");
                            if (String.IsNullOrEmpty(csCurVer)) csCurVer = "";
                            // On a new version, the count comes from "urlTimes". With the same
                            // version, it is the remaining count that was saved. With urlTimes 2:
                            // the first run opens the link and saves 1, the next run opens it and
                            // saves 0, and later runs open nothing.
                            if (csCurVer != csVer)
                            {
                                //nuova versione
                                AddOrUpdateAppSettings("ver", csVer);
                            }
                            else
                            {
                                //stessa versione
                                string csTimes = GetAppSettings("TimesToOpenUrl");
                                // If nothing was saved, -1 stops the link from opening again.
                                if (String.IsNullOrEmpty(csTimes)) iVerToOpen = -1;
                                else
                                    iVerToOpen = Convert.ToInt32(csTimes);
                            }
                            if (Callback != null)
                            {
                                if (iVerToOpen > 0)
                                {
                                    Callback(null, new AnUpdateEvent(csUrl, "openurl"));
                                    iVerToOpen = iVerToOpen - 1;
                                    AddOrUpdateAppSettings("TimesToOpenUrl", iVerToOpen.ToString());
                                }
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    throw new Exception("File non downloaded");
                }
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Gives false if the check does not finish within 2.5 seconds or if it throws. Result is
        /// only read after Wait has returned true.
        /// </summary>
        public static bool CheckForInternetConnection()
        {
            try
            {
                var checkTask = Task.Run(() => NetworkTimeService.CheckInternetConnectionAsync());
                return checkTask.Wait(TimeSpan.FromSeconds(2.5)) && checkTask.Result;
            }
            catch
            {
                return false;
            }
        }
    }
}
