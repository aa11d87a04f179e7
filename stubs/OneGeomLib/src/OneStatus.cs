// Stand-in for OneGeomLib.OneStatus (OneRay SDK): the result code of host calls.
namespace OneGeomLib
{
    public enum OneStatus
    {
        Success = 0,
        Error = 1
    }
}
