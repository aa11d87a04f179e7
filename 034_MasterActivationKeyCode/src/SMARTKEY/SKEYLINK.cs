/*
 * Binds to the native AnKeylink function, which takes a single packed KEY_NET struct by reference.
 * The same struct carries the request (commands, label, password) in and the response (status,
 * data) back out.
 */
using System;
using System.Runtime.InteropServices;

namespace SMARTKEY
{
    public class SKEYLINK
    {
        /// <summary>
        /// Pack = 1 removes all padding, so the field order and sizes must match the native struct
        /// byte for byte.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct KEY_NET
        {
            public SK_NET_COMMANDS  net_command;
            public Int32   net_password;
            public Int16   lpt;
            public SK_COMMANDS command;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] label;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public Byte[] password;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public Byte[] data;
            public Int16   fail_counter;
            public SK_NET_ERRORS  status;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 352)]
            public Byte[] ext_data;
        }


        /// <summary>
        /// Callers read the outcome from the struct's status field after the call returns.
        /// </summary>
        [DllImport("ankeylink.dll", EntryPoint = "AnKeylink", CallingConvention = CallingConvention.StdCall)]
        public static extern short smartlink(ref KEY_NET key);
    }
}
