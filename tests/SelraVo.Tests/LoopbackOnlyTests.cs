using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using MapSoapServer;
using Xunit;

namespace SelraVo.Tests
{
    /// <summary>The stand-in service answers on 127.0.0.1 only.</summary>
    public class LoopbackOnlyTests
    {
        /// <summary>The machine's first non-loopback IPv4 address (hostname -I), or null when it has none.</summary>
        internal static IPAddress OtherAddress()
        {
            var cInfo = new ProcessStartInfo("hostname", "-I") { RedirectStandardOutput = true, UseShellExecute = false };
            using (Process cProc = Process.Start(cInfo))
            {
                string csOut = cProc.StandardOutput.ReadToEnd();
                cProc.WaitForExit();
                return csOut.Split(new[] { ' ', '\n' }, System.StringSplitOptions.RemoveEmptyEntries)
                    .Select(IPAddress.Parse).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
            }
        }

        [Fact]
        public void Service_IsNotReachableOnTheMachinesOtherAddress()
        {
            IPAddress cOther = OtherAddress();
            if (cOther == null)
                return; // no other address to try
            ServiceHost cHost = Server.Start(new MapService());
            try
            {
                using (var cClient = new TcpClient())
                    Assert.Throws<SocketException>(() => cClient.Connect(cOther, cHost.BaseAddresses[0].Port));
            }
            finally
            {
                cHost.Close();
            }
        }
    }
}
