/*
 * Adds two flags to activity search criteria, choosing whether each result also brings back its
 * last message and its member list.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatCastOptions : ActivityRestModelSearchCriteria
    {
        #region Constructor

        public ChatCastOptions()
        {
        }

        #endregion

        #region public property

        public bool LoadLastMessage { get; set; }
        public bool LoadMembers { get; set; }

        #endregion
    }
}
