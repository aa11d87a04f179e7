/*
 * Chat enums for recipient kind, user role and message direction; eRole values rise from 50 to 200
 * in steps of 50.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eRecipientTypology
    {
        Individual,
        Group
    }

    public enum eRole
    {
        Guest = 50,
        User = 100,
        Manager = 150,
        Admin = 200
    };

    public enum eTypology
    {
        Incoming,
        Outgoing,
        Command
    };
}
