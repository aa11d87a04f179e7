namespace RentaRo.Api.Models
{
    /// <summary>
    /// Holds the menu enums read by InstanteatRestModel. Their members are not known here: the
    /// values travel as numbers and are kept as received.
    /// </summary>
    public class MenuRestModel
    {
        public enum eTypology
        {
        }

        public enum ePaymentMode
        {
        }

        public enum SharedType
        {
        }
    }
}
