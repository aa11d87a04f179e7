using System;
using System.Runtime.InteropServices;

namespace SMARTKEY
{
    /// <summary>
    /// Entry point into the network-capable key driver. One struct is passed by ref both ways, so
    /// status and data are read back from it after each call.
    /// </summary>
    public class SKEYLINK
    {
        #region DLLImport
        /// <summary>
        /// Binds to the AnKeylink export with the stdcall convention. The DLL must be loadable from
        /// the process search path at the time of the first call.
        /// </summary>
        [DllImport("ankeylink.dll", EntryPoint = "AnKeylink", CallingConvention = CallingConvention.StdCall)]
        public extern static Int16 smartlink(ref KEY_NET key);
        #endregion
        #region Tipi
        /// <summary>
        /// Same packed layout as SKEY_DATA, with net_command and net_password in front. Field order
        /// and sizes must match the native struct exactly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_NET
        {
            public SK_NET_COMMANDS net_command; //net_command Open, Close or Access Smart Key Net chiavetta 
            // to reach. Only valid with Smart Key NET users. Ignored in all other situations.
            public Int32 net_password; //Smart Key Net chiavetta password. 
            //net_password Only valid with Smart Key Net users. Ignored in all other situations.
            public Int16 lpt;           //lpt       0x378 Specifies the target readers printer port address. 
            // When set null the request is directed through the LPT1
            public SK_COMMANDS command; //command   Driver command
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] label;        //label     The target key identifier. The key must possess 
            //              this ASCII string as its label
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] password;    //password  The key must be clear identified by the password in the appropriate key page 
            // (reserved only to Smart Key , Smart Port and Net key devices).
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] data;         //data        Pointer to the internal buffer for data exchange. 
            // The addressed pole is identified by the reading/writing commands.
            public Int16 fail_counter;  //fail_counter Failures number of don't - care code compare mode reading operations.
            /// <summary>
            /// Callers compare this against SO_OK cast to SK_NET_ERRORS, so both enums must share
            /// the numeric value for success.
            /// </summary>
            public SK_NET_ERRORS status;    //status Request result. See status codes for errors.
            /// <summary>
            /// Second 352-byte data page, used only by network and HF keys. It must still be
            /// allocated so that marshalling succeeds.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 352)]
            public byte[] ext_data;     //ext_data    2nd page of data exchange buffer (Smart Key Net chiavetta and HF Smart Key devices)
        };
        #endregion
    }
}
