using System;
using System.ServiceModel;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using System.Net;
using System.Linq;
using System.Threading;

namespace SelraVo
{
    /// <summary>
    /// Creates WCF client channels over BasicHttpBinding with a credentials header, and tracks
    /// OperationContextScope objects per managed thread id in a shared static dictionary.
    /// </summary>
    public class ServiceConnectHelper
    {
        private static WebProxy m_cWebProxy = null;
        private static Dictionary<int, List<OperationContextScope>> m_cContextScopeDictionary = new Dictionary<int, List<OperationContextScope>>();

        /// <summary>
        /// Restituisce un riferimento al servizio che ha l'url come parametro
        /// </summary>
        /// <typeparam name="Y">Tipo di binding client da implementare, es: IService, client deve essere settato a null</typeparam>
        /// <param name="csServiceUrl">Url del servizio, es: http://localhost:12345/2345/234325/service.svc</param>
        /// <param name="csServiceEndPoint">endpoint del servizio che deve essere configurato EX WS_PORT_TYPE </param>
        /// <param name="bUseProxy">true se ci si deve collegare ad un servizio esposto sulla stessa macchina da un admin server secondario</param>
        /// <param name="csProxyIp">ip del serveradmin primario su cui c'è il servizio</param>
        /// <param name="csProxyLogin">login per la autenticazione al serveradmin primario</param>
        /// <param name="csProxyPsw">psw per la autenticazione al serveradmin primario</param>
        /// <param name="nIdNation">id nazione da settare sulla SOAPHeader</param>
        /// <param name="csServiceLogin">login di base per accedere al servizio che può essere modificata poi in runtime. Settata sulla SoapHeader</param>
        /// <param name="csServicePassword">password di base per accedere al servizio che può essere modificata poi in runtime. Settata sulla SoapHeader</param>
        /// <param name="cService">output, reference del servizio</param>
        /// <param name="cScope">output, reference del scopo, deve essere dichiarato nel using e essere manualmente scollegato con OperationScope.Dispose()</param>
        public static void ConnectService<Y>(Int32 nIdNation, String csServiceUrl, Boolean bUseProxy, String csProxyIp, String csProxyLogin, String csProxyPsw, String csServiceEndPoint, String csServiceLogin, String csServicePassword, out Y cService, out OperationContextScope cScope)
        {
            // The out values are set first, so callers see default/null if construction fails.
            cService = default(Y);
            cScope = null;
            try
            {
                // The header built here leaves LoggedUserId null and ClientId empty.
                OblaLix cSoapHeader = new OblaLix() { IdNation = nIdNation, Login = csServiceLogin, Psw = csServicePassword };
                ConnectService<Y>(csServiceUrl, csServiceEndPoint, bUseProxy, csProxyIp, csProxyLogin, csProxyPsw, cSoapHeader, out cService, out cScope);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Restituisce un riferimento al servizio che ha l'url come parametro
        /// </summary>
        /// <typeparam name="Y">Tipo di binding client da implementare, es: IService, client deve essere settato a null</typeparam>
        /// <param name="csServiceUrl">Url del servizio, es: http://localhost:12345/2345/234325/service.svc</param>
        /// <param name="csServiceEndPoint">endpoint del servizio che deve essere configurato EX WS_PORT_TYPE </param>
        /// <param name="bUseProxy">true se ci si deve collegare ad un servizio esposto sulla stessa macchina da un admin server secondario</param>
        /// <param name="csProxyIp">ip del serveradmin primario su cui c'è il servizio</param>
        /// <param name="csProxyLogin">login per la autenticazione al serveradmin primario</param>
        /// <param name="csProxyPsw">psw per la autenticazione al serveradmin primario</param>
        /// <param name="cSoapHeader">header SOAP da settare sul canale</param>
        /// <param name="cChannel">output, reference del servizio</param>
        /// <param name="cScope">output, reference del scopo, deve essere dichiarato nel using e essere manualmente scollegato con OperationScope.Dispose()</param>
        public static void ConnectService<Y>(String csServiceUrl, String csServiceEndPoint, Boolean bUseProxy, String csProxyIp, String csProxyLogin, String csProxyPsw, OblaLix cSoapHeader, out Y cChannel, out OperationContextScope cScope)
        {
            // The out values are set first, so callers see default/null if construction fails.
            cChannel = default(Y);
            cScope = null;

            // A null header is rejected before the binding or channel is created.
            if (cSoapHeader == null)
            {
                throw new Exception("Custom Error: Object required");
            }

            try
            {
                Uri cUri = new Uri(csServiceUrl);
                BasicHttpSecurityMode bSecurityMode = BasicHttpSecurityMode.None;

                // Uri.Scheme is always lower case. An https URL gets transport security, and any
                // other scheme gets no security.
                if (cUri.Scheme == "https")
                {
                    bSecurityMode = BasicHttpSecurityMode.Transport;
                }

                // Message and buffer limits are set to the Int32 maximum (2147483647), so large
                // replies are not rejected by size.
                BasicHttpBinding cBinder = new BasicHttpBinding(bSecurityMode)
                {
                    Name = csServiceEndPoint,
                    MaxReceivedMessageSize = 2147483647,
                    MaxBufferSize = Int32.MaxValue,
                    MaxBufferPoolSize = 2147483647
                };

                cBinder.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                cBinder.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
                cBinder.ReaderQuotas.MaxDepth = Int32.MaxValue;
                cBinder.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
                cBinder.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
                cBinder.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
                // Each of the four timeouts is 10 minutes.
                cBinder.OpenTimeout = new TimeSpan(0, 10, 0);
                cBinder.CloseTimeout = new TimeSpan(0, 10, 0);
                cBinder.SendTimeout = new TimeSpan(0, 10, 0);
                cBinder.ReceiveTimeout = new TimeSpan(0, 10, 0);

                // The proxy is built only on the first call that asks for one. Later calls reuse
                // the cached static proxy and do not read csProxyIp, csProxyLogin or csProxyPsw
                // again.
                if (bUseProxy && m_cWebProxy == null)
                {
                    m_cWebProxy = new WebProxy(csProxyIp, true)
                    {
                        Credentials = new NetworkCredential(csProxyLogin, csProxyPsw)
                    };

                    // This sets the default proxy for the whole process, not only for this
                    // binding.
                    WebRequest.DefaultWebProxy = m_cWebProxy;
                    ServicePoint cPt = ServicePointManager.FindServicePoint(csServiceUrl, m_cWebProxy);
                    // This turns off the "Expect: 100-continue" handshake for this URL's service
                    // point, so the request body is sent straight away.
                    cPt.Expect100Continue = false;
                }

                ChannelFactory<Y> cFactory = new ChannelFactory<Y>(cBinder);
                cChannel = cFactory.CreateChannel(new EndpointAddress(new Uri(csServiceUrl)));
                // The scope makes this channel's context OperationContext.Current, so it has to
                // exist before SetSoapHeader, which writes to OperationContext.Current.
                cScope = new OperationContextScope(cChannel as IContextChannel);
                ServiceConnectHelper.SetSoapHeader(cSoapHeader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This disposes every tracked scope of the calling thread and removes the thread's entry.
        /// It does nothing when no scopes are recorded.
        /// </summary>
        public static void DisposeContextScopeByThread()
        {
            try
            {
                Int32 nIdThread = Thread.CurrentThread.ManagedThreadId;
                lock (m_cContextScopeDictionary)
                if (m_cContextScopeDictionary.Count > 0)
                {
                    IEnumerable<KeyValuePair<Int32, List<OperationContextScope>>> cDictionaryFilteredByThread = m_cContextScopeDictionary.Where(foo => foo.Key == nIdThread);

                    List<Int32> cListIdThread = new List<Int32>();
                    foreach (KeyValuePair<Int32, List<OperationContextScope>> cContextScopeValue in cDictionaryFilteredByThread)
                    {
                        Int32 nContextScopeIndex = (cContextScopeValue.Value.Count - 1);
                        // Scopes are disposed newest first, because OperationContextScope requires
                        // nested scopes to be disposed in the reverse order of their creation.
                        for (Int32 i = nContextScopeIndex; i >= 0; i--)
                        {
                            if (cContextScopeValue.Value[i] != null)
                            {
                                cContextScopeValue.Value[i].Dispose();
                                // Setting the entry to null means a later pass over the same list
                                // skips a scope that is already disposed.
                                cContextScopeValue.Value[i] = null;
                            }
                        }

                        // Keys are collected here and removed after the loop, because removing
                        // entries from a dictionary while enumerating it throws.
                        cListIdThread.Add(cContextScopeValue.Key);
                    }

                    foreach (Int32 nIdThreadRemove in cListIdThread)
                    {
                        m_cContextScopeDictionary.Remove(nIdThreadRemove);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This records a scope under the calling thread's managed id, so that
        /// DisposeContextScopeByThread, when called later from the same thread, can dispose it.
        /// </summary>
        public static void AddContextScopeByThread(OperationContextScope cScope)
        {
            Int32 nIdThread = Thread.CurrentThread.ManagedThreadId;

            List<OperationContextScope> cListScope = null;

            lock (m_cContextScopeDictionary)
            {
                KeyValuePair<Int32, List<OperationContextScope>> cListScoreByThread = m_cContextScopeDictionary.FirstOrDefault(foo => foo.Key == nIdThread);
                // When the thread has no entry, FirstOrDefault returns a default pair whose Value is
                // null, and that null selects the branch that adds a new entry.
                if (cListScoreByThread.Value != null)
                {
                    cListScope = cListScoreByThread.Value;
                    cListScope.Add(cScope);
                }
                else
                {
                    cListScope = new List<OperationContextScope>() { cScope };
                    m_cContextScopeDictionary.Add(nIdThread, cListScope);
                }
            }
        }

        public static void SetSoapHeader(OblaLix cSoapHeader)
        {
            // The header is added only when no "Login" header in namespace "MAP_NS" is already
            // present, so calling this again on the same context never adds a second copy.
            if (OperationContext.Current.OutgoingMessageHeaders.FindHeader("Login", "MAP_NS") < 0)
            {
                // The OblaLix object is serialized as the body of the "Login" header.
                MessageHeader cHeader = MessageHeader.CreateHeader("Login", "MAP_NS", cSoapHeader);
                OperationContext.Current.OutgoingMessageHeaders.Add(cHeader);
            }
        }

        /// <summary>
        /// Disconnette il servizio e il relativo scope
        /// </summary>
        /// <param name="cService">Reference al servizio</param>
        /// <param name="cScope">Reference al scopo</param>
        public static void Disconnect(ICommunicationObject cService, OperationContextScope cScope)
        {
            // A null service is rejected before the scope is touched, so in that case the scope is
            // not disposed.
            if (cService == null)
            {
                throw new Exception("Custom Error: Object required");
            }

            try
            {
                // The scope is disposed before the channel is closed, which restores the previous
                // OperationContext first.
                if (cScope != null)
                {
                    cScope.Dispose();
                    cScope = null;
                }
                if (cService != null)
                {
                    cService.Close();
                    cService = null;
                }
            }
            catch (Exception ex)
            {
                // Close on a faulted channel fails, so Abort is used to release it before the
                // exception is rethrown.
                if (cService != null && cService.State == CommunicationState.Faulted)
                {
                    cService.Abort();
                }

                throw ex;
            }
        }
    }

    /// <summary>
    /// This is the data contract sent as the "Login" SOAP header. Every property is a DataMember.
    /// </summary>
    [DataContract()]
    public class OblaLix
    {
        private String m_csLogin = String.Empty;
        private String m_csPsw = String.Empty;
        /// <summary>
        /// IdNation defaults to 1 when it is not set.
        /// </summary>
        private Int32 m_nIdNation = 1;
        private String m_csClientId = String.Empty;
        private Int32? m_nIdLoggedUser = null;

        [DataMember()]
        public Int32? LoggedUserId
        {
            get
            {
                return m_nIdLoggedUser;
            }

            set
            {
                m_nIdLoggedUser = value;
            }
        }

        [DataMember()]
        public String ClientId
        {
            get
            {
                return m_csClientId;
            }

            set
            {
                m_csClientId = value;
            }
        }

        [DataMember()]
        public String Psw
        {
            get
            {
                return m_csPsw;
            }

            set
            {
                m_csPsw = value;
            }
        }

        [DataMember()]
        public Int32 IdNation
        {
            get
            {
                return m_nIdNation;
            }

            set
            {
                m_nIdNation = value;
            }
        }

        [DataMember()]
        public String Login
        {
            get
            {
                return m_csLogin;
            }

            set
            {
                m_csLogin = value;
            }
        }
    }
}
