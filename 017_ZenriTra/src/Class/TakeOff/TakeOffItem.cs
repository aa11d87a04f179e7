/*
 * Declares TakeOffItem, an empty class with no members.
 */
namespace ZenriTra.Class.TakeOff
{
    public class TakeOffItem
    {
       
    }
}
