using System.Configuration;

namespace EvroTec.Support.Manager
{
    /// <summary>Settings of the plug-in: appSettings of its own .dll.config (empty when absent).</summary>
    public static class ConfigReader
    {
        public static string GetValue(string key)
        {
            try
            {
                var cfg = ConfigurationManager.OpenExeConfiguration(typeof(ConfigReader).Assembly.Location);
                return cfg.AppSettings.Settings[key]?.Value ?? "";
            }
            catch (ConfigurationErrorsException) { return ""; }
        }
    }
}
