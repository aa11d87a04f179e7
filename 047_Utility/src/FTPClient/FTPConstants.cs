/*
 * Enumerations for FTP connection mode and file transfer type, each numbered from one.
 */
namespace FTPClient
{
    public enum FTPMode
    {
        Passive = 1,
        Active
    };

    public enum FTPFileTransferType
    {
        ASCII = 1,
        Binary
    }
}
