/*
 * Pairs a SignalR endpoint address with a list of notification topics; both start empty rather
 * than null.
 */
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    public class SignalRRestModel
    {
        public string SignalRUrl { get; set; } = string.Empty;
        public List<string> NotificationTopics { get; set; } = new List<string>();
    }
}
