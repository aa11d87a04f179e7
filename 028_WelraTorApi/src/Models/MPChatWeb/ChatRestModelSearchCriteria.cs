/*
 * Narrows chat searches by identifier, chat type, name and nested member criteria, and inherits
 * the load flags of ChatCastOptions.
 */
namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatRestModelSearchCriteria : ChatCastOptions
    {
        #region Constructor

        public ChatRestModelSearchCriteria()
        {
        }

        #endregion

        #region public property

        public string Identifier { get; set; }
        /// <summary>
        /// Nullable, so an unset chat type can be told apart from the enum's default value.
        /// </summary>
        public eChatType? ChatType { get; set; }
        public ChatMemberRestModelSearchCriteria ChatMemberCriteria { get; set; }
        public string Name { get; set; }

        #endregion
    }
}
