/*
 * Wraps a native comment object whose single text value is read and written through two
 * analistjobs.dll calls, with Name acting as a second route to that same text.
 */
using System.Text;
using System.Runtime.InteropServices;
namespace AnJobs
{
    public class AnCommento : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anCommentoSetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iCommentoSetData(UIntPtr hHandle, string csCom);

        [DllImport("analistjobs.dll", EntryPoint = "anCommentoGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        private static extern void iCommentoGetData(UIntPtr hHandle, System.Text.StringBuilder csbCom);

        //---------------------------------------------------------
        public void GetData(out string csCom)
        {
            // The native call fills a 2048-character buffer, larger than the 256-character buffers
            // used for names and comments in the other wrappers here.
            System.Text.StringBuilder csbCom = new System.Text.StringBuilder(2048);
            iCommentoGetData(m_hHandle, csbCom);
            csCom = csbCom.ToString();
        }
        //---------------------------------------------------------
        public void SetData(string csCom)
        {
            iCommentoSetData(m_hHandle, csCom);
        }
        //---------------------------------------------------------
        public string Name
        {
            // Name reads and writes the comment text through GetData and SetData, so it does not
            // hold a separate name field.
            get
            {
                string csName = string.Empty;
                GetData(out csName);
                return csName;
            }
            set
            {
                this.SetData(value);
            }
        }
        //--------------------------------------------------------
        public AnCommento(UIntPtr hHandle)
        {
            // A zero handle is not stored, so the object keeps whatever handle its AnObject base
            // left in place.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
        //--------------------------------------------------------
    }
}
