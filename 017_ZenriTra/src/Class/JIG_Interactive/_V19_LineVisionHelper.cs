/*
 * Line colour and pattern options; each enum defaults to its first member.
 */
namespace ZenriTra.Class.JIG_Interactive
{
    public enum LineColorMode
    {
        AutoContrast,
        Red
    }

    public enum LinePattern
    {
        Continuous,
        Dashed,
        Dotted
    }
}
