/*
 * Declares a public class with only an empty public constructor.
 */
namespace ZenteTix.Class;

public class AnpPromptMng
{
    public AnpPromptMng()
    {
    }
}
