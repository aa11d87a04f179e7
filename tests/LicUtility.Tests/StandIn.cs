using System;
using System.Net;
using LicServiceStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LicUtility.Tests
{
    /// <summary>Points the client's own setting (LicRemoteService.ServiceUrl) at the refusing stand-in on 127.0.0.1.</summary>
    public sealed class StandIn : IDisposable
    {
        public readonly RefusingLicenseService Service = new RefusingLicenseService();
        private readonly string m_csOldUrl = LicRemoteService.ServiceUrl;

        public StandIn()
        {
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => Service.IsOwnCertificate(c);
            LicRemoteService.ServiceUrl = Service.Url;
        }

        /// <summary>
        /// A licence call is refused when it ends with a status other than SUCCESS or with an
        /// exception.
        /// </summary>
        public static bool Refused(Func<LicService.eStatus> fnCall)
        {
            try { return fnCall() != LicService.eStatus.SUCCESS; }
            catch (Exception) { return true; }
        }

        /// <summary>
        /// True once the stand-in has received (and refused) the operation. Under Mono the client
        /// can fail before the request has reached the stand-in, so this waits a little.
        /// </summary>
        public bool Received(string csOperation)
        {
            for (int i = 0; i < 100; i++)
            {
                if (Array.IndexOf(Service.Operations, csOperation) >= 0)
                    return true;
                System.Threading.Thread.Sleep(50);
            }
            return false;
        }

        public void Dispose()
        {
            LicRemoteService.ServiceUrl = m_csOldUrl;
            ServicePointManager.ServerCertificateValidationCallback = null;
            Service.Dispose();
        }
    }
}
