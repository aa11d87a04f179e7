/*
 * Holds the inputs and results of one license check, shared by PDLicenseMngr and the activation
 * form; Username and Password are filled in after a successful cloud login.
 */
namespace RalleRix.License.Models {
    
    
    public class PDLicenseContext {
        
        public bool DoLogin { get; set; } = true;

        public string ProgramName { get; set; }

        public string ActivationCode { get; set; }

        public string FileRegFirstInstall { get; set; }

        public string FileRegProgram { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool SaveInRegistry { get; set; }
    }
}
