/*
 * Carries sign-up input: nickname, username, email, password, device id, an optional gender and
 * birthdate, and an address. The nullable gender and birthdate stay null unless set.
 */
using System;

namespace WelraTor.Api.Models
{
    public class RegisterRestModel
    {
        public string Nickname { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public PersonRestModel.eGenderPerson? Gender { get; set; }
        public DateTime? Birthdate { get; set; }
        public AddressRestModel Address { get; set; }
    }
}
