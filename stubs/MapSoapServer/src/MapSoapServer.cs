// Stand-in for the SOAP service that SelraVo.ServiceConnectHelper connects to (BasicHttpBinding,
// "Login" header in namespace "MAP_NS" carrying SelraVo.OblaLix). It answers only on 127.0.0.1:
// it checks the header's credentials against its own accounts and keeps values per user.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using SelraVo;

namespace MapSoapServer
{
    [ServiceContract(Namespace = "MAP_NS")]
    public interface IMapService
    {
        /// <summary>The header as the server read it, with the id of the account it matched.</summary>
        [OperationContract]
        OblaLix WhoAmI();

        [OperationContract]
        void SetValue(string csKey, string csValue);

        [OperationContract]
        string GetValue(string csKey);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class MapService : IMapService
    {
        private readonly Dictionary<string, KeyValuePair<string, int>> m_cAccounts = new Dictionary<string, KeyValuePair<string, int>>();
        private readonly Dictionary<string, string> m_cValues = new Dictionary<string, string>();

        /// <summary>Adds an account (login, password) and returns its user id.</summary>
        public int AddAccount(string csLogin, string csPsw)
        {
            lock (m_cAccounts)
            {
                int nId = m_cAccounts.Count + 1;
                m_cAccounts[csLogin] = new KeyValuePair<string, int>(csPsw, nId);
                return nId;
            }
        }

        /// <summary>Reads the Login header and checks it; a missing header or a wrong password is a fault.</summary>
        private OblaLix Authenticate()
        {
            var cHeaders = OperationContext.Current.IncomingMessageHeaders;
            int nIdx = cHeaders.FindHeader("Login", "MAP_NS");
            if (nIdx < 0)
                throw new FaultException("Login header missing");

            OblaLix cLogin = cHeaders.GetHeader<OblaLix>(nIdx);
            KeyValuePair<string, int> cAccount;
            lock (m_cAccounts)
            {
                if (cLogin.Login == null || !m_cAccounts.TryGetValue(cLogin.Login, out cAccount) || cAccount.Key != cLogin.Psw)
                    throw new FaultException("Invalid login");
            }
            cLogin.LoggedUserId = cAccount.Value;
            return cLogin;
        }

        public OblaLix WhoAmI()
        {
            return Authenticate();
        }

        public void SetValue(string csKey, string csValue)
        {
            OblaLix cLogin = Authenticate();
            lock (m_cValues) m_cValues[cLogin.LoggedUserId + "/" + csKey] = csValue;
        }

        public string GetValue(string csKey)
        {
            OblaLix cLogin = Authenticate();
            string csValue;
            lock (m_cValues) return m_cValues.TryGetValue(cLogin.LoggedUserId + "/" + csKey, out csValue) ? csValue : null;
        }
    }

    public static class Server
    {
        /// <summary>
        /// Hosts cService on 127.0.0.1 at a free port (or nPort) and returns the host; its address is
        /// host.BaseAddresses[0], to be given to the client as its service URL.
        /// </summary>
        public static ServiceHost Start(MapService cService, int nPort = 0)
        {
            if (nPort == 0)
            {
                TcpListener cProbe = new TcpListener(IPAddress.Loopback, 0);
                cProbe.Start();
                nPort = ((IPEndPoint)cProbe.LocalEndpoint).Port;
                cProbe.Stop();
            }

            Uri cUri = new Uri("http://127.0.0.1:" + nPort + "/MapService.svc");
            ServiceHost cHost = new ServiceHost(cService, cUri);
            cHost.AddServiceEndpoint(typeof(IMapService), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, "");
            cHost.Open();
            return cHost;
        }

        /// <summary>MapSoapServer [port] [login password]...: serves until Enter is pressed.</summary>
        public static void Main(string[] args)
        {
            MapService cService = new MapService();
            for (int i = 1; i + 1 < args.Length; i += 2)
                cService.AddAccount(args[i], args[i + 1]);

            ServiceHost cHost = Start(cService, args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(cHost.BaseAddresses[0]);
            Console.ReadLine();
            cHost.Close();
        }
    }
}
