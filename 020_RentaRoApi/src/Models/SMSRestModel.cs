/*
 * Groups a sender, the message text and a phone number for one SMS.
 */
namespace RentaRo.Api.Models
{
    public class SMSRestModel
    {
        public string Sender { get; set; }
        public string Message { get; set; }
        public string PhoneNumber { get; set; }
    }
}
