using System.Windows.Forms;


namespace MasterActivationKeyCode
{
    // these constants define the crc-code calculation
    public enum CRCCode
    {
        CRC12 = 0,
        CRC_CCITT = 1,
        CRC16 = 2,
        CRC32 = 3
    }

    public enum CAP_CODE : short
    {
        CAP_CURVER = 1
    }
}
