/*
 * Wraps the handle of a native particella object, declaring private imports that set and get its
 * string value.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnDbParticella : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anDbParticellaSetVal", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iSetVal(UIntPtr hHandle, string csbVal);

        [DllImport("analistjobs.dll", EntryPoint = "anDbParticellaGetVal", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iGetVal(UIntPtr hHandle, System.Text.StringBuilder csbVal);

        public AnDbParticella(UIntPtr hHandle)
        {
            // A zero handle is ignored, leaving the handle set by the AnObject base unchanged.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    }
}
