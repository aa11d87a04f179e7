/*
 * Three chat kinds with implicit values 0 to 2; Single is the default.
 */
using System;
using System.Text.Json.Serialization;

namespace WelraTor.Api.Models.MPChatWeb
{
    public enum eChatType
    {
        Single, 
        Group,
        SingleToMulti
    }
}
