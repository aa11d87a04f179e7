/*
 * Asks WinINet whether the machine has a connection and returns only its true or false answer. The
 * connection-kind bits the call writes are read into a local and then discarded.
 */
using System.Runtime.InteropServices;

namespace Norrimex
{
    public class NetSupport
    {
        public enum InetConnState
        {
            INTERNET_CONN_MODEM = 0x01,
            INTERNET_CONN_LAN = 0x02,
            INTERNET_CONN_PROXY = 0x04,
            INTERNET_RAS = 0x10,
            INTERNET_CONN_OFFLINE = 0x20,
            INTERNET_CONN_CONFIGURED = 0x40
        }
        [DllImport("wininet.dll", CharSet = CharSet.Auto)]
        private static extern bool InternetGetConnectedState(ref InetConnState lpdwFlags, int dwReserved);
        public static bool IsConnectedToInternet()
        {
            // Starts with no bits set, and the native call overwrites it through the ref
            // parameter.
            var flags = (InetConnState)0;
            return InternetGetConnectedState(ref flags, 0);
        }
    }
}
