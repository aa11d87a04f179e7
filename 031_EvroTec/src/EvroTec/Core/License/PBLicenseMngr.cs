/*
 * Wraps two product licence checks, one for the main product and one for the BHO component. Each
 * builds a licence context from the product name and activation-code constants and hands
 * verification to PDLicenseMngr. An exception from building or verifying becomes false, so callers
 * get true, false or a null that only the manager's own result can carry.
 */
namespace EvroTec.Core.License;

using RalleRix.License.Managers;
using System;
using global::System.Threading.Tasks;

public class PBLicenseMngr
{
    public const string MELBELIX_EVROTEC = "EvroTec";
    public const string COD_PROD_MELBELIX_EVROTEC = "6010";
    public const string FILE_REG_FIRST_INSTALL_MELBELIX_EVROTEC = @"SOFTWARE\Microsoft\Windows\MelbelixEvroTecInch\DataInst";
    public const string FILE_REG_PROGRAM_MELBELIX_EVROTEC = @"Software\Melbelix Group\MelbelixEvroTec\CurrentVersion";

    public const string MELBELIX_BHO = "BHO";
    public const string COD_PROD_MELBELIX_BHO = "5714";

    public static async Task<bool?> PBVerifyLicenseAsync()
    {
        try
        {
            // The EvroTec check keeps its state in the registry under the two keys given above.
            var licMngr = new PDLicenseMngr(new RalleRix.License.Models.PDLicenseContext()
            {
                ProgramName = MELBELIX_EVROTEC,
                ActivationCode = COD_PROD_MELBELIX_EVROTEC,
                FileRegFirstInstall = FILE_REG_FIRST_INSTALL_MELBELIX_EVROTEC,
                FileRegProgram = FILE_REG_PROGRAM_MELBELIX_EVROTEC,
                SaveInRegistry = true
            });
            return await licMngr.PDVerifyLicenseAsync();
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Unlike the main check, this context carries no registry keys and sets SaveInRegistry to
    /// false.
    /// </summary>
    public static async Task<bool?> PBVerifyBHOLicenseAsync()
    {
        try
        {
            var licMngr = new PDLicenseMngr(new RalleRix.License.Models.PDLicenseContext()
            {
                ProgramName = MELBELIX_BHO,
                ActivationCode = COD_PROD_MELBELIX_BHO,
                SaveInRegistry = false
            });
            return await licMngr.PDVerifyLicenseAsync();
        }
        catch (Exception)
        {
            // As in the main check, a failure reads as unlicensed rather than being rethrown.
            return false;
        }
    }
}
