/*
 * Match actions Equal and Contains; Equal is zero and the default.
 */
namespace ZenriTra.Matterport {
    public enum MTAction { Equal, Contains }
}
