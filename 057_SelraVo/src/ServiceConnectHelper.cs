/*
 * Builds WCF client channels over BasicHttpBinding and attaches an OblaLix SOAP header, carrying
 * credentials and a nation id, to outgoing calls. ConnectService creates the channel and opens an
 * OperationContextScope on it, so OperationContext.Current refers to that channel; SetSoapHeader
 * then adds the header to the current outgoing headers. Callers get back both the channel and the
 * scope. They release them through Disconnect, or register scopes per managed thread with
 * AddContextScopeByThread and dispose them later, on the same thread, with
 * DisposeContextScopeByThread. The web proxy and the thread-to-scopes dictionary are static and
 * shared by all callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace SelraVo
{
    /// <summary>
    /// Service Connection Helper
    /// </summary>
    public class ServiceConnectHelper
    {
		/// <summary>
		/// Oggetto servizio
		/// </summary>
		public static void ConnectService<Y>(
			int nIdNation,
			string csServiceUrl, bool bUseProxy,
			string csProxyIp, string csProxyLogin, string csProxyPsw,
			string csServiceEndPoint, string csServiceLogin, string csServicePassword,
			out Y cService, out OperationContextScope cScope
			
		)
        {
			// The out parameters are assigned before the try because C# requires every out
			// parameter to be set before the method can leave by a throw.
			cService = default(Y);
			cScope = null;
			try
			{
				// Only IdNation, Login and Psw are filled in, so ClientId stays empty and
				// LoggedUserId stays null in the header that is sent.
				OblaLix cSoapHeader = new OblaLix
				{ 
					IdNation = nIdNation,
					Login = csServiceLogin,
					Psw = csServicePassword
				};


				ConnectService(
					csServiceUrl, csServiceEndPoint, bUseProxy,
					csProxyIp, csProxyLogin, csProxyPsw,
					cSoapHeader,
					out cService, out cScope
				);


			}
			catch (Exception ex)
			{
				throw ex;
			}
		}
        /// <summary>
        /// Restituisce il client del servizio
        /// </summary>
        public static void ConnectService<Y>(
			string csServiceUrl, string csServiceEndPoint, bool bUseProxy,
			string csProxyIp, string csProxyLogin, string csProxyPsw,
			OblaLix cSoapHeader,
			out Y cChannel, out OperationContextScope cScope
		)
        {

			cChannel = default(Y);
			cScope = null;

            // A null header is rejected before any binding or channel is built, leaving cChannel
            // at default and cScope null.
            if(cSoapHeader == null)
            {
                throw new Exception("Custom Error: Object required");
            }

            try
            {
				//Recupero scheme da url
				Uri cUri = new Uri(csServiceUrl);

				//Imposto security mode
				BasicHttpSecurityMode cBasicHttpSecMode;
				if (cUri.Scheme == "https")
				{
					cBasicHttpSecMode = BasicHttpSecurityMode.Transport;
				}
				else
				{
					cBasicHttpSecMode = BasicHttpSecurityMode.None;
				}

				// The size limits are int.MaxValue (2147483647), which lifts the binding's default
				// caps on message and buffer size.
				BasicHttpBinding binding = new BasicHttpBinding(cBasicHttpSecMode)
				{
					Name = csServiceEndPoint,
					MaxReceivedMessageSize = 2147483647,
					MaxBufferSize = 2147483647,
					MaxBufferPoolSize = 2147483647
				};
				// The reader quotas are raised to int.MaxValue as well, so large arrays, strings
				// and deeply nested replies are not rejected while they are deserialized.
				binding.ReaderQuotas.MaxArrayLength = 2147483647;
				binding.ReaderQuotas.MaxBytesPerRead = 2147483647;
				binding.ReaderQuotas.MaxDepth = 2147483647;
				binding.ReaderQuotas.MaxNameTableCharCount = 2147483647;
				binding.ReaderQuotas.MaxArrayLength = 2147483647;
				binding.ReaderQuotas.MaxStringContentLength = 2147483647;

				//Settaggio timespan
				binding.OpenTimeout = new TimeSpan(0, 10, 0);
				// All four timeouts, including the open timeout set just above, are ten minutes (0
				// h, 10 min, 0 s).
				binding.CloseTimeout = new TimeSpan(0, 10, 0);
				binding.SendTimeout = new TimeSpan(0, 10, 0);
				binding.ReceiveTimeout = new TimeSpan(0, 10, 0);

				//Eventuale proxy
				if (bUseProxy && m_cWebProxy == null)
				{
                    // The proxy is created only on the first call that asks for one. Later calls
                    // reuse the static proxy and ignore the csProxyIp, csProxyLogin and csProxyPsw
                    // they pass; the true argument makes local addresses bypass the proxy.
                    m_cWebProxy = new WebProxy(csProxyIp, true)
                    {
                        Credentials = new NetworkCredential(csProxyLogin, csProxyPsw)
                    };
                    // Setting the process-wide default proxy makes every WebRequest use it, not
                    // only this channel.
                    WebRequest.DefaultWebProxy = m_cWebProxy;

					// Turning off Expect100Continue on this URL's service point sends request
					// bodies without first waiting for a 100-Continue reply through the proxy.
					var cServicePoint = ServicePointManager.FindServicePoint(csServiceUrl, m_cWebProxy);
					cServicePoint.Expect100Continue = false;
				}

				//Creazione servizio
				cChannel = ChannelFactory<Y>.CreateChannel(binding, new EndpointAddress(new Uri(csServiceUrl)));

				//Inizializzazione header personalizzato
				cScope = new OperationContextScope(cChannel as IContextChannel);

				// This must run after the scope above is created, since the header is written to
				// OperationContext.Current, which the scope has just pointed at cChannel.
				SetSoapHeader(cSoapHeader);	

            }
            catch (Exception ex)            
            {
                throw ex;
            }

        }

		/// <summary>
		/// Dispose
		/// </summary>
		public static void DisposeContextScopeByThread()
		{
			try
			{
				// Scopes are keyed by managed thread id, so this call only releases scopes that
				// were registered from the same thread.
				int nIdThread = System.Threading.Thread.CurrentThread.ManagedThreadId;

				//Controllo se ho memorizzato almeno uno scope per il thread
				lock (m_cContextScopeDictionary)
				if (m_cContextScopeDictionary.Count > 0)
				{

					// The keys of a dictionary are unique, so this matches at most one entry; the
					// loop below therefore runs zero or one time.
					var cMatchThreadScopes =
						m_cContextScopeDictionary
						.Where(foo => foo.Key == nIdThread)
						;

					int nCountScopesToRemove = cMatchThreadScopes.Count();
					List<int> cKeyToRemoveList = new List<int>();
					foreach (var kvPair in cMatchThreadScopes)
					{
						//Secondo il principio LIFO
						int nMax = kvPair.Value.Count - 1;
						// The scopes are disposed from last to first, because nested
						// OperationContextScopes must be closed in the reverse order of their
						// creation.
						for (int i = nMax; i >= 0; i--)
						{
							//Dispose OperationContextScope
							if (kvPair.Value[i] != null)
							{
								kvPair.Value[i].Dispose();
								kvPair.Value[i] = null;
							}
						}
						// Keys are gathered first and removed after the loop, because removing
						// entries while the query is still enumerating the dictionary would throw.
						cKeyToRemoveList.Add(kvPair.Key);
					}

					//RimuovoScopes
					foreach (int nKeyToRemove in cKeyToRemoveList)
					{
						m_cContextScopeDictionary.Remove(nKeyToRemove);
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}
		}

		/// <summary>
		/// Aggiunge il context scope memorizzato per thread
		/// </summary>
		/// <param name="cScope"></param>
		public static void AddContextScopeByThread(OperationContextScope cScope)
		{
			// Reading the thread id outside the lock is enough, since it only identifies the
			// calling thread.
			int nIdThread = System.Threading.Thread.CurrentThread.ManagedThreadId;
			List<OperationContextScope> cContextScopeList = null;

			lock (m_cContextScopeDictionary)
			{
				//Recupero eventuale scope per thread
				var cMatchThreadScope =
					m_cContextScopeDictionary
					.Where(foo => foo.Key == nIdThread)
					.FirstOrDefault();

				//Se la lista degli scope esiste gia
				if (cMatchThreadScope.Value != null)
				{
					// When no entry matches, FirstOrDefault returns a default pair whose Value is
					// null, which sends control to the else branch.
					cContextScopeList = cMatchThreadScope.Value;
					cContextScopeList.Add(cScope);
				}
				else
				{
					//La creo
					cContextScopeList = new List<OperationContextScope>( new OperationContextScope[] { cScope } );
					// A new entry starts a list holding just this scope; later scopes from the
					// same thread are appended, keeping creation order for the reverse-order
					// disposal.
					m_cContextScopeDictionary.Add(nIdThread, cContextScopeList);
				}
			}


		}

		/// <summary>
		/// Imposta al volo header soap
		/// </summary>
		/// <param name="cSoapHeader"></param>
		public static void SetSoapHeader(OblaLix cSoapHeader)
		{
			// FindHeader returns a negative index when no header with this name and namespace
			// exists, so the header is added at most once per context. OperationContext.Current
			// must already be set by an active scope.
			if (OperationContext.Current.OutgoingMessageHeaders.FindHeader("Login", "MAP_NS") < 0)
			{
				//Intestazione soap con namespace "MAP_NS"
				MessageHeader messageHeaderSoap
				= MessageHeader.CreateHeader(
					"Login",
					"MAP_NS",
					cSoapHeader
				);
				//Aggiungo intestazione al messaggio in uscita
				OperationContext.Current.OutgoingMessageHeaders.Add(messageHeaderSoap);
			}

		}
        /// <summary>
        /// Disconnect Service
        /// </summary>
        /// <param name="cService"></param>
        /// <param name="cScope"></param>
        public static void Disconnect(ICommunicationObject cService, OperationContextScope cScope)
        {
            // A null service throws at once, before cScope is touched, so a scope passed with a
            // null service is not disposed here.
            if (cService == null)
            {
                throw new Exception("Custom Error: Object required");
            }

            try
            {
				if(cScope != null)
				{
					// The scope is disposed before the channel is closed, restoring the previous
					// OperationContext first.
					cScope.Dispose();
					cScope = null;
				}

                if (cService != null)
                {
                    // Close ends the channel gracefully; if it throws, the catch below aborts the
                    // channel when it is Faulted and then rethrows.
                    cService.Close();
					cService = null;
                }                
            }
            catch (Exception ex)            
            {
                if (cService != null && cService.State == CommunicationState.Faulted)
                {
                    cService.Abort();
                }

                throw ex;
            }

        }
		#region Membri

		/// <summary>
		/// Web Proxy
		/// </summary>
		private static WebProxy m_cWebProxy;

		/// <summary>
		/// Dizionario thread - OCS
		/// </summary>
		private static Dictionary<int, List<OperationContextScope>> m_cContextScopeDictionary = new Dictionary<int, List<OperationContextScope>>();

		#endregion
	}

	/// <summary>
	/// Classe usata per l'intestazione SOAP
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public class OblaLix
	{
		#region Membri

		/// <summary>
		/// Stays null unless a caller sets LoggedUserId, in which case the header carries no user
		/// id.
		/// </summary>
		private int? m_nIdLoggedUser;
		private string m_csLogin = string.Empty;
		private string m_csPsw = string.Empty;
		/// <summary>
		/// IdNation defaults to 1 when the header is built without an explicit nation.
		/// </summary>
		private int m_nIdNation = 1;
		private string m_csClientId = string.Empty;

		#endregion

		#region Proprietà

		/// <summary>
		/// Each property is a DataMember, so all five values, including empty and null ones, are
		/// serialized into the Login header.
		/// </summary>
		[System.Runtime.Serialization.DataMember]
		public int? LoggedUserId
		{
			get { return m_nIdLoggedUser; }
			set { m_nIdLoggedUser = value; }
		}

		[System.Runtime.Serialization.DataMember]
		public string ClientId
		{
			get { return m_csClientId; }
			set { m_csClientId = value; }
		}

		[System.Runtime.Serialization.DataMember]
		public string Psw
		{
			get { return m_csPsw; }
			set { m_csPsw = value; }
		}

		[System.Runtime.Serialization.DataMember]
		public int IdNation
		{
			get { return m_nIdNation; }
			set { m_nIdNation = value; }
		}

		[System.Runtime.Serialization.DataMember]
		public string Login
		{
			get { return m_csLogin; }
			set { m_csLogin = value; }
		}

		#endregion
	}
}
