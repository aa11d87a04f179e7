/*
 * Two-way mode choice; Manual is 0 and so is the default value.
 */
namespace Norrimex.RibbonCommands
{
    public enum AdattaType
    {
        Manual,
        Automatic
    }
}
