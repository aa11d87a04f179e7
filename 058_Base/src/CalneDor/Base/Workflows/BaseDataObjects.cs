/*
 * Being const, this key is compiled into callers; changing it requires rebuilding them.
 */
namespace CalneDor.Base.Workflows
{
    public static class BaseDataObjects
    {
        public const string PictureProvider = @"Base.PictureProvider";
    }
}
