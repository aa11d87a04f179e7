/*
 * Carries Apple sign-in data: a token, an auth code, the Apple user id, an email, and a first and
 * last name.
 */
using RentaRo.Api.Support;

namespace RentaRo.Api.Models
{
	public class AppleLoginRestModel
	{
		public string Token { get; set; }
		public string AuthCode { get; set; }
		public string AppleUserID { get; set; }
		public string Email { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}
}
