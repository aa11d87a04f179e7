namespace RentaRo.Api.Models
{
    /// <summary>
    /// Holds the holder type read by VisitorRelationRestModel; the members are those of the service's
    /// holder type (as in 028's WelraTor.Api.Models.Request.eHolderType), None (0) when unset.
    /// </summary>
    public class NotificationRestModel
    {
        public enum eHolderType
        {
            None,
            User,
            Person,
            Device,
            Instanteat,
            Company,
            Session,
            Browser,
            Chat
        }
    }
}
