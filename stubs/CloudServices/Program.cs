// Stand-in for the cloud services of 020_RentaRoApi, 028_WelraTorApi and 025_AiApi, run by hand:
//   mono stubs/CloudServices/bin/Release/CloudServices.exe [--port N] [--user NAME:PASSWORD]... [--service-key KEY] [--seed FILE.json]
// It prints its base URL; set the clients' RestUrl to it. FILE.json holds records by kind,
// e.g. {"Pricing":[{...}],"PricingChapter":[{...}]}. Stops on Enter (or end of input).
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int nPort = 0;
            var cUsers = new System.Collections.Generic.List<string>();
            string csKey = null, csSeed = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--port": nPort = int.Parse(args[i + 1]); break;
                    case "--user": cUsers.Add(args[i + 1]); break;
                    case "--service-key": csKey = args[i + 1]; break;
                    case "--seed": csSeed = args[i + 1]; break;
                    default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
                }
            }
            if (cUsers.Count == 0) cUsers.Add("demo:demo");

            using (var cServer = new StandInServer(nPort))
            {
                foreach (string csUser in cUsers)
                {
                    int nColon = csUser.IndexOf(':');
                    cServer.AddUser(csUser.Substring(0, nColon), csUser.Substring(nColon + 1));
                }
                if (csKey != null) cServer.ServiceKey = csKey;
                if (csSeed != null)
                    foreach (JProperty cKind in JObject.Parse(File.ReadAllText(csSeed)).Properties())
                        foreach (JObject cRecord in cKind.Value)
                            cServer.Store.Save(cKind.Name, cRecord);
                cServer.Answered += Console.WriteLine;
                cServer.Start();
                Console.WriteLine("Cloud services stand-in listening on " + cServer.BaseUrl);
                Console.WriteLine("Users: " + string.Join(", ", cUsers) + "; CDE service key: " + cServer.ServiceKey + ". Enter stops.");
                Console.ReadLine();
            }
            return 0;
        }
    }
}
