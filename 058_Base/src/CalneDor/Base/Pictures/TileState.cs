/*
 * Values are implicit, 0 to 4 in order, so reordering changes them.
 */
using System.Xml.Serialization;

namespace CalneDor.Base.Pictures
{
    public enum TileState
    {
        Default,
        Loaded,
        LoadedDirty,
        Cached,
        Disposed
    }
}
