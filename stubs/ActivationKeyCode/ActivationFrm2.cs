// Stand-in for ActivationKeyCode.ActivationFrm2, the vendor's newer activation dialog (the real library can't be had):
// the same dialog and members as ActivationFrm; no activation ever succeeds.
namespace ActivationKeyCode
{
    public class ActivationFrm2 : ActivationFrm
    {
        public ActivationFrm2(string csCodProd, string csProgramName, string csRegFirstInstall, string csRegProgram, bool bAllowDemo, bool bAllowDemo2, bool bValidation)
            : base(csCodProd, csProgramName, csRegFirstInstall, csRegProgram, bAllowDemo, bAllowDemo2, bValidation)
        {
        }
    }
}
