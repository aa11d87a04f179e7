/*
 * Grid display modes and grid scales; each defaults to its first member.
 */
namespace Cyotek.Windows.Forms {
    public enum ImageBoxGridDisplayMode { None, Client, Image }
    public enum ImageBoxGridScale { Small, Medium, Large }
}
