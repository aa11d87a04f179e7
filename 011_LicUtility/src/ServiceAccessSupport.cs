namespace LicUtility
{
    /// <summary>
    /// Credenziali di accesso al servizio licenze, inviate nell'header SOAP (MyHeader) delle
    /// operazioni sulle chiavi hardware. Vuote finché il programma non le imposta.
    /// </summary>
    public static class ServiceAccessSupport
    {
        public static string ServiceLogin = string.Empty;
        public static string ServicePassword = string.Empty;

        public static string GetServiceLogin()
        {
            return ServiceLogin;
        }

        public static string GetServicePassword()
        {
            return ServicePassword;
        }
    }
}
