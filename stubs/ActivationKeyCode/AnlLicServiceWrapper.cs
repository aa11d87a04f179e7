// Stand-in for ActivationKeyCode.AnlLicServiceWrapper (vendor native wrapper, can't be had):
// AnlCalcCrc computes the CRC-CCITT (poly 0x1021, init 0xFFFF) of the ASCII text, the checksum
// the licence service's replies carry as four hex digits. Returns 1 on success, 0 otherwise.
using System;
using System.Text;

namespace ActivationKeyCode
{
    public static class AnlLicServiceWrapper
    {
        public static long AnlCalcCrc(string csValue, ref ushort nCrc)
        {
            if (csValue == null)
                return 0;
            ushort nAcc = 0xFFFF;
            foreach (byte b in Encoding.ASCII.GetBytes(csValue))
            {
                nAcc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    nAcc = (nAcc & 0x8000) != 0 ? (ushort)((nAcc << 1) ^ 0x1021) : (ushort)(nAcc << 1);
            }
            nCrc = nAcc;
            return 1;
        }
    }
}
