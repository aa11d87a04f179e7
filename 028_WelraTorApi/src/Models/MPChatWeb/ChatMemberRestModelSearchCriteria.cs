namespace WelraTor.Api.Models.MPChatWeb
{
    /// <summary>
    /// Each filter is nullable so that null leaves that field out of the search, while zero is
    /// still a value to match.
    /// </summary>
    public class ChatMemberRestModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        #region Constructor

        public ChatMemberRestModelSearchCriteria()
        {
        }

        #endregion

        #region public property

        /// <summary>
        /// Id record della Chat
        /// </summary>
        public int? ChatOid { get; set; }

        /// <summary>
        /// Id record dellutente
        /// </summary>
        public int? UserOid { get; set; }

        /// <summary>
        /// Id record della persona
        /// </summary>
        public int? PersonOid { get; set; }

        #endregion
    }
}
