/*
 * Builds a license context from this program's fixed name, activation code and two registry paths,
 * then has PDLicenseMngr verify it and passes the nullable result through. Any exception becomes
 * false.
 */
using RalleRix.License.Managers;
using RalleRix.License.Models;

namespace IxriVo.Core.License
{
    public class PVLicenseMngr
    {
        public const string MELBELIX_PROVEC = "ProVec";
        public const string COD_PROD_MELBELIX_PROVEC = "6013";
        public const string FILE_REG_FIRST_INSTALL_MELBELIX_PROVEC = "SOFTWARE\\Microsoft\\Windows\\MelbelixProVecInch\\DataInst";
        public const string FILE_REG_PROGRAM_MELBELIX_PROVEC = "Software\\Melbelix Group\\MelbelixProVec\\CurrentVersion";

        public static async Task<bool?> PVVerifyLicenseAsync()
        {
            try
            {
                PDLicenseContext oPDLicenseContext = new()
                {
                    ProgramName = MELBELIX_PROVEC,
                    ActivationCode = COD_PROD_MELBELIX_PROVEC,
                    FileRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX_PROVEC,
                    FileRegProgram = FILE_REG_PROGRAM_MELBELIX_PROVEC,
                    SaveInRegistry = true,
                };
                // Awaiting inside the try matters: a faulted verification task then lands in the
                // catch instead of escaping to the caller.
                return await new PDLicenseMngr(oPDLicenseContext).PDVerifyLicenseAsync();
            }
            catch (Exception)
            {
                // Callers therefore only see true, false or null.
                return false;
            }
        }
    }
}
