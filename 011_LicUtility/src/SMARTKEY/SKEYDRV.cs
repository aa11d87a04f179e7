using System;
using System.Runtime.InteropServices;

namespace SMARTKEY
{
    public class SKEYDRV
    {
        /// <summary>
        /// Pack = 1 removes padding so the field offsets match the driver's packed native struct.
        /// Field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SKEY_DATA
        {
            /// <summary>
            /// Printer port address of the reader. When it is zero, the request goes through LPT1.
            /// </summary>
            public Int16 lpt;//lpt       0x378 Specifies the target readers printer port address. 
                             //            When set null the request is directed through the LPT1
            public SK_COMMANDS command; //command   Driver command
            /// <summary>
            /// The SizeConst values fix the native buffer sizes: 16, 16, 64 and 352 bytes. Managed
            /// arrays must be allocated at these lengths before the call.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] label;        //label     The target key identifier. The key must possess this ASCII string as its label
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] password;    //password  The key must be clear identified by the password in the appropriate key page (reserved only to Smart Key , Smart Port and Net key devices).
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] data;         //data        Pointer to the internal buffer for data exchange. The addressed pole is identified by the reading/writing commands.
            public Int16 fail_counter;  //fail_counter Failures number of don't-care code compare mode reading operations.
            /// <summary>
            /// Here the status is typed SK_ERRORS, while KEY_NET uses SK_NET_ERRORS.
            /// </summary>
            public SK_ERRORS status;    //status      Status code
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 352)]
            public byte[] ext_data;     //ext_data    2nd page of data exchange buffer (Smart Key Net Network and HF Smart Key devices)
        };
    }
}
