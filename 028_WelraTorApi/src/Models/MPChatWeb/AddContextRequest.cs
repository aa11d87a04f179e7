/*
 * Request body listing context entries to add to one chat, found by its string identifier, within
 * a numbered project.
 */
using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models.MPChatWeb
{
    public class AddContextRequest
    {
        public string ChatIdentifier { get; set; } = string.Empty;
        public Int32 ProjectIdentifier { get; set; }
        public List<ContextRequest> Context { get; set; } = new List<ContextRequest>();
    }
}
