/*
 * Holds a raw byte array payload next to the status members inherited from Result.
 */
using Utility.Status;

namespace WelraTor.Api.Managers
{
    public class DataResult : Result
    {
        public byte[] Data;

        public DataResult()
        {
        }
    }
}
