/*
 * Declares SKEY_DATA, a packed struct laid out like KEY_NET but without the net_command and
 * net_password fields. No function in this class takes it.
 */
using System.Runtime.InteropServices;

namespace SMARTKEY
{
    public class SKEYDRV
    {
        /// <summary>
        /// With Pack = 1 and sequential layout, the fields sit back to back in the order they are
        /// declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct SKEY_DATA
        {
            public short lpt;
            public SK_COMMANDS command;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] label;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] password;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
            public byte[] data;

            public short fail_counter;

            public SK_ERRORS status;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 352)]
            public byte[] ext_data;
        }
    }
}
