/*
 * eProvider names external AI services; eHolderType lists entity kinds, starting with None at
 * value 0.
 */
namespace WelraTor.Api.Models.Request
{
    public enum eProvider 
	{
        OpenAI,
        Bfl,
        GeminiAI,
        GoogleCloud
	}

    public enum eHolderType
    {
        None,
        User,
        Person,
        Device,
        Instanteat,
        Company,
        Session,
        Browser,
        Chat
    }
}
