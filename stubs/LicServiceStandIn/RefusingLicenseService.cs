// Stand-in for the licence SOAP service (Service.asmx, namespace http://tempuri.org/) that the
// licence client LicUtility.LicRemoteService calls over HTTPS. It listens on 127.0.0.1 only and
// ALWAYS refuses: every operation is answered with the status ACCESS_DENIED and no data
// (IsHardwareKeyActive answers false). It issues nothing and accepts nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;

namespace LicServiceStandIn
{
    public sealed class RefusingLicenseService : IDisposable
    {
        public const string Refusal = "ACCESS_DENIED";

        // One throw-away certificate per process: making an RSA key takes a while.
        private static readonly Lazy<X509Certificate2> s_cCertificate = new Lazy<X509Certificate2>(MakeCertificate);

        private readonly TcpListener m_cListener;
        private readonly X509Certificate2 m_cCertificate;
        private readonly Thread m_cThread;
        private readonly List<string> m_cOperations = new List<string>();
        private volatile bool m_bStopped;

        public RefusingLicenseService()
        {
            m_cCertificate = s_cCertificate.Value;
            m_cListener = new TcpListener(IPAddress.Loopback, 0);
            m_cListener.Start();
            m_cThread = new Thread(Serve) { IsBackground = true, Name = "RefusingLicenseService" };
            m_cThread.Start();
        }

        /// <summary>Address to put in the client's own setting (LicRemoteService.ServiceUrl).</summary>
        public string Url
        {
            get { return "https://127.0.0.1:" + ((IPEndPoint)m_cListener.LocalEndpoint).Port + "/Service.asmx"; }
        }

        /// <summary>Operations received so far (their SOAPAction names), each refused.</summary>
        public string[] Operations
        {
            get { lock (m_cOperations) return m_cOperations.ToArray(); }
        }

        /// <summary>Certificate validation for the client side: trusts only this stand-in's certificate.</summary>
        public bool IsOwnCertificate(X509Certificate cCert)
        {
            return cCert != null && cCert.GetCertHashString() == m_cCertificate.GetCertHashString();
        }

        private void Serve()
        {
            while (!m_bStopped)
            {
                TcpClient cClient;
                try { cClient = m_cListener.AcceptTcpClient(); }
                catch (SocketException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(_ => Answer(cClient));
            }
        }

        private void Answer(TcpClient cClient)
        {
            try
            {
                using (cClient)
                using (SslStream cSsl = new SslStream(cClient.GetStream(), false))
                {
                    cSsl.AuthenticateAsServer(m_cCertificate, false, System.Security.Authentication.SslProtocols.Tls12, false);
                    while (true)
                    {
                        string csAction = ReadRequest(cSsl);
                        if (csAction == null)
                            return;
                        string csOperation = csAction.Trim('"');
                        csOperation = csOperation.Substring(csOperation.LastIndexOf('/') + 1);
                        lock (m_cOperations) m_cOperations.Add(csOperation);

                        string csResult = csOperation == "IsHardwareKeyActive" ? "false" : Refusal;
                        string csBody = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                            "<" + csOperation + "Response xmlns=\"http://tempuri.org/\">" +
                            "<" + csOperation + "Result>" + csResult + "</" + csOperation + "Result>" +
                            "</" + csOperation + "Response></soap:Body></soap:Envelope>";
                        byte[] baBody = Encoding.UTF8.GetBytes(csBody);
                        byte[] baHead = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " +
                            baBody.Length + "\r\n\r\n");
                        cSsl.Write(baHead, 0, baHead.Length);
                        cSsl.Write(baBody, 0, baBody.Length);
                        cSsl.Flush();
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (System.Security.Authentication.AuthenticationException) { }
        }

        /// <summary>Reads one HTTP request; returns its SOAPAction, or null at end of stream.</summary>
        private static string ReadRequest(Stream cStream)
        {
            StringBuilder cHead = new StringBuilder();
            while (!cHead.ToString().EndsWith("\r\n\r\n"))
            {
                int n = cStream.ReadByte();
                if (n < 0)
                    return null;
                cHead.Append((char)n);
            }
            string csAction = string.Empty;
            int nLength = 0;
            foreach (string csLine in cHead.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int nColon = csLine.IndexOf(':');
                if (nColon < 0)
                    continue;
                string csName = csLine.Substring(0, nColon).Trim();
                string csValue = csLine.Substring(nColon + 1).Trim();
                if (csName.Equals("SOAPAction", StringComparison.OrdinalIgnoreCase))
                    csAction = csValue;
                else if (csName.Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
                    nLength = int.Parse(csValue);
            }
            byte[] baBody = new byte[nLength];
            for (int nRead = 0; nRead < nLength; )
            {
                int n = cStream.Read(baBody, nRead, nLength - nRead);
                if (n <= 0)
                    return null;
                nRead += n;
            }
            return csAction;
        }

        private static X509Certificate2 MakeCertificate()
        {
            RSA cKey = new RSACryptoServiceProvider(2048);
            Mono.Security.X509.X509CertificateBuilder cBuilder = new Mono.Security.X509.X509CertificateBuilder(3);
            cBuilder.SerialNumber = BitConverter.GetBytes(Environment.TickCount);
            cBuilder.IssuerName = "CN=127.0.0.1";
            cBuilder.SubjectName = "CN=127.0.0.1";
            cBuilder.NotBefore = DateTime.UtcNow.AddDays(-1);
            cBuilder.NotAfter = DateTime.UtcNow.AddDays(1);
            cBuilder.SubjectPublicKey = cKey;
            cBuilder.Hash = "SHA256";
            byte[] baCert = cBuilder.Sign(cKey);

            Mono.Security.X509.PKCS12 cPfx = new Mono.Security.X509.PKCS12();
            cPfx.Password = "stand-in";
            cPfx.AddCertificate(new Mono.Security.X509.X509Certificate(baCert));
            cPfx.AddPkcs8ShroudedKeyBag(cKey);
            return new X509Certificate2(cPfx.GetBytes(), "stand-in", X509KeyStorageFlags.Exportable);
        }

        public void Dispose()
        {
            m_bStopped = true;
            m_cListener.Stop();
        }
    }
}
