/*
 * Defines the relative endpoint paths for getting, saving and deleting CRM activities, all of
 * which are posted to as JSON.
 */
using WelraTor.Api.Models;
using WelraTor.Api.Managers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Utility.Status;

namespace WelraTor.Api.Api.MPCrmWeb
{
    public class APICalls
    {
        public const string ACTIVITIES_GET = "MPCrmWeb/Activity/GetActivities";
        public const string ACTIVITY_SAVE = "MPCrmWeb/Activity/SaveActivity";
        public const string ACTIVITY_DELETE = "MPCrmWeb/Activity/Delete";
    }
}
