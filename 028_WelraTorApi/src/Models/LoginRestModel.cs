/*
 * Carries login input as four strings: username, password, a serial and the RedirectTo target.
 * Each stays null until set.
 */
namespace WelraTor.Api.Models
{
    public class LoginRestModel
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Serial {  get; set; }
        public string RedirectTo { get; set; }
    }
}
