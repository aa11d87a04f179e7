// Stand-in for the RealBim web service (the bim_wsdl port that MPRealBimClient calls). It answers
// only on 127.0.0.1: MAPLogin checks the base64 user name and password against its own accounts and
// opens a session held in a cookie; MAPProjectsList and MAPProjectResourceUpload need that session,
// list the projects it was given and keep the uploaded files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using MPRealBimClient.MPRealBimService;
using Newtonsoft.Json.Linq;

namespace RealBimServer
{
    /// <summary>A file received by MAPProjectResourceUpload.</summary>
    public class Upload
    {
        public int ProjectId;
        public string FileName;
        public byte[] Bytes;
        public string Date;
        public string Type;
        public string User;
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public class RealBimService : bim_wsdlPortType
    {
        private const string SessionCookie = "RBSESSION";
        private readonly Dictionary<string, string> m_cAccounts = new Dictionary<string, string>();
        private readonly Dictionary<string, string> m_cSessions = new Dictionary<string, string>();
        private readonly List<item> m_cProjects = new List<item>();
        public List<Upload> Uploads { get; } = new List<Upload>();

        public void AddAccount(string csLogin, string csPwd)
        {
            lock (m_cAccounts) m_cAccounts[csLogin] = csPwd;
        }

        /// <summary>Adds a project; with fixed dates (dd/MM/yyyy) its slots are only those dates.</summary>
        public void AddProject(int nOid, string csTitle, params string[] fixedDates)
        {
            JArray cExt = new JArray();
            cExt.Add(new JObject { ["Key"] = "DateSelect", ["Value"] = fixedDates.Length > 0 ? "fixed" : "free" });
            if (fixedDates.Length > 0)
                cExt.Add(new JObject { ["Key"] = "DateCustomJson", ["Value"] = new JArray(fixedDates).ToString() });
            JObject cExtended = new JObject { ["ExtensionField"] = cExt };

            lock (m_cProjects)
                m_cProjects.Add(new item
                {
                    itemfields = new[]
                    {
                        Field("Oid", nOid.ToString(CultureInfo.InvariantCulture)),
                        Field("Title", csTitle),
                        Field("ExtendedFields", cExtended.ToString()),
                    }
                });
        }

        private static datafield Field(string csName, string csValue)
        {
            return new datafield { name = csName, value = Convert.ToBase64String(Encoding.UTF8.GetBytes(csValue)) };
        }

        private static string Value(datafield[] data, string csName, bool bDecode = true)
        {
            datafield cField = data?.FirstOrDefault(f => f.name == csName);
            if (cField == null)
                return null;
            return bDecode ? Encoding.UTF8.GetString(Convert.FromBase64String(cField.value)) : cField.value;
        }

        /// <summary>The user of the session cookie sent with the request, or null.</summary>
        private string SessionUser()
        {
            object oProp;
            if (!OperationContext.Current.IncomingMessageProperties.TryGetValue(HttpRequestMessageProperty.Name, out oProp))
                return null;
            string csCookies = ((HttpRequestMessageProperty)oProp).Headers[HttpRequestHeader.Cookie] ?? string.Empty;
            foreach (string csCookie in csCookies.Split(';'))
            {
                string[] cPair = csCookie.Trim().Split(new[] { '=' }, 2);
                string csUser;
                lock (m_cSessions)
                    if (cPair.Length == 2 && cPair[0] == SessionCookie && m_cSessions.TryGetValue(cPair[1], out csUser))
                        return csUser;
            }
            return null;
        }

        public MAPLoginResponse MAPLogin(datafield[] data, string token)
        {
            string csUser = Value(data, "username");
            string csPwd = Value(data, "password");
            string csKnown;
            lock (m_cAccounts)
                if (csUser == null || !m_cAccounts.TryGetValue(csUser, out csKnown) || csKnown != csPwd)
                    return new MAPLoginResponse { state = "1", ErrorMessage = "Invalid user name or password" };

            string csSession = Guid.NewGuid().ToString("N");
            lock (m_cSessions) m_cSessions[csSession] = csUser;
            HttpResponseMessageProperty cResponse = new HttpResponseMessageProperty();
            cResponse.Headers[HttpResponseHeader.SetCookie] = SessionCookie + "=" + csSession + "; path=/";
            OperationContext.Current.OutgoingMessageProperties[HttpResponseMessageProperty.Name] = cResponse;
            return new MAPLoginResponse { state = "0", ErrorMessage = string.Empty };
        }

        public MAPProjectsListResponse MAPProjectsList(datafield[] data, string token)
        {
            if (SessionUser() == null)
                return new MAPProjectsListResponse { state = "2", ErrorMessage = "Not logged in" };
            lock (m_cProjects)
                return new MAPProjectsListResponse { state = "0", ErrorMessage = string.Empty, projects = m_cProjects.ToArray() };
        }

        public MAPProjectResourceUploadResponse MAPProjectResourceUpload(datafield[] data, string token)
        {
            string csUser = SessionUser();
            if (csUser == null)
                return new MAPProjectResourceUploadResponse { state = "2", ErrorMessage = "Not logged in" };

            int nProject;
            if (!int.TryParse(Value(data, "ProjectId"), out nProject))
                return new MAPProjectResourceUploadResponse { state = "3", ErrorMessage = "Missing project" };
            lock (m_cProjects)
                if (!m_cProjects.Any(p => Value(p.itemfields, "Oid") == nProject.ToString(CultureInfo.InvariantCulture)))
                    return new MAPProjectResourceUploadResponse { state = "3", ErrorMessage = "Unknown project " + nProject };

            Upload cUpload = new Upload
            {
                ProjectId = nProject,
                FileName = Value(data, "FileName"),
                Bytes = Convert.FromBase64String(Value(data, "FileBytes", false) ?? string.Empty),
                Date = Value(data, "Date"),
                Type = Value(data, "Type"),
                User = csUser,
            };
            lock (Uploads) Uploads.Add(cUpload);
            return new MAPProjectResourceUploadResponse { state = "0", ErrorMessage = string.Empty };
        }
    }

    public static class Server
    {
        /// <summary>
        /// Hosts cService on 127.0.0.1 at a free port (or nPort) under /realbim/services; the address
        /// is host.BaseAddresses[0], given to the client as its service URL.
        /// </summary>
        public static ServiceHost Start(RealBimService cService, int nPort = 0)
        {
            if (nPort == 0)
            {
                TcpListener cProbe = new TcpListener(IPAddress.Loopback, 0);
                cProbe.Start();
                nPort = ((IPEndPoint)cProbe.LocalEndpoint).Port;
                cProbe.Stop();
            }

            ServiceHost cHost = new ServiceHost(cService, new Uri("http://127.0.0.1:" + nPort + "/realbim/services"));
            cHost.AddServiceEndpoint(typeof(bim_wsdlPortType), new BasicHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, "");
            cHost.Open();
            return cHost;
        }

        /// <summary>RealBimServer [port] [login password]...: one sample project; serves until Enter is pressed.</summary>
        public static void Main(string[] args)
        {
            RealBimService cService = new RealBimService();
            for (int i = 1; i + 1 < args.Length; i += 2)
                cService.AddAccount(args[i], args[i + 1]);
            cService.AddProject(1, "Sample project", DateTime.Today.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture));

            ServiceHost cHost = Start(cService, args.Length > 0 ? int.Parse(args[0]) : 0);
            Console.WriteLine(cHost.BaseAddresses[0] + "?wsdl");
            Console.ReadLine();
            cHost.Close();
        }
    }
}
