/*
 * A ticket is an activity tied to a project: it adds project id and name and replaces the
 * inherited default Command with its own dialog command.
 */
namespace WelraTor.Api.Models
{
    public class TicketRestModel : ActivityRestModel
    {
        #region Constants

        public const string SESSION_TICKET = "SessionTicket";
        #endregion

        public int ProjectOid { get; set; }        
        public string ProjectName { get; set; }
        public override string Command { get; set; } = "EDIT_CRM_ACTIVITY_DLG";

    }
}
