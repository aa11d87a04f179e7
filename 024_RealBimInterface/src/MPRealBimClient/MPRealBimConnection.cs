using System;
using System.Net;
using System.ServiceModel;
using System.Text;
using MPRealBimClient.MPRealBimService;

namespace MPRealBimClient
{
    /// <summary>
    /// Connection to the RealBim web service: binding, address and proxy are built here, the
    /// texts of the messages travel base64 encoded.
    /// </summary>
    public static class MPRealBimConnection
    {
        /// <summary>
        /// Creates the client of the service at csServiceUrl (the service page, with or without
        /// "?wsdl"). bAllowCookies keeps the session cookie of MAPLogin for the calls after it.
        /// </summary>
        public static bim_wsdlPortTypeClient ConnectService(string csServiceUrl, string csServiceEndPoint, bool bUseProxy, string csProxyIp, string csProxyLogin, string csProxyPsw, bool bAllowCookies)
        {
            Uri cUri = new Uri(csServiceUrl);
            BasicHttpBinding cBinding = new BasicHttpBinding(cUri.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            cBinding.Name = csServiceEndPoint;
            cBinding.AllowCookies = bAllowCookies;
            cBinding.MaxReceivedMessageSize = Int32.MaxValue;
            cBinding.MaxBufferSize = Int32.MaxValue;
            cBinding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            cBinding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            cBinding.SendTimeout = TimeSpan.FromMinutes(10);
            cBinding.ReceiveTimeout = TimeSpan.FromMinutes(10);

            if (bUseProxy)
            {
                cBinding.UseDefaultWebProxy = false;
                cBinding.BypassProxyOnLocal = false;
                cBinding.ProxyAddress = new Uri(csProxyIp.Contains("://") ? csProxyIp : "http://" + csProxyIp);
                if (!string.IsNullOrEmpty(csProxyLogin))
                    cBinding.Security.Transport.ProxyCredentialType = HttpProxyCredentialType.Basic;
            }

            // The port answers on the service page itself; "?wsdl" only asks for its description.
            UriBuilder cAddress = new UriBuilder(cUri) { Query = string.Empty };
            bim_wsdlPortTypeClient cClient = new bim_wsdlPortTypeClient(cBinding, new EndpointAddress(cAddress.Uri));
            if (bUseProxy && !string.IsNullOrEmpty(csProxyLogin))
            {
                cClient.ClientCredentials.UserName.UserName = csProxyLogin;
                cClient.ClientCredentials.UserName.Password = csProxyPsw;
            }
            return cClient;
        }

        public static string Base64Encode(string csText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(csText ?? string.Empty));
        }

        public static string Base64Decode(string csBase64)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(csBase64 ?? string.Empty));
        }
    }
}
