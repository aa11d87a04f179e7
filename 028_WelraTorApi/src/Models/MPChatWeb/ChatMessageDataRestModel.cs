/*
 * Holds message state logs, each pairing a message state with a member Oid. The constant gives the
 * parameter name used for this data.
 */
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class ChatMessageDataRestModel
    {
        public const string XDATA_PARAM = "MessageData";

        #region public property

        /// <summary>
        /// This list has no initializer and stays null until set, so check it before iterating.
        /// </summary>
        public List<StateLogRestModel> StateLogs { get; set; }

        #endregion

        #region public sub

        public class StateLogRestModel
        {
            public eMessageState State { get; set; }
            public Int32 MemberOid { get; set; }
        }

        #endregion
    }
}
