/*
 * Wraps a native relazione object, exposing only its name string through analistjobs.dll.
 */
using System.Text;
using System.Runtime.InteropServices;


namespace AnJobs
{
    public class AnRelazione : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anRelazioneGetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void GetName(UIntPtr hHandle, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anRelazioneSetName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern
        void SetName(UIntPtr hHandle, string csName);
        /// <summary>
        /// Proprietà Name
        /// </summary>
        /// <returns></returns>
        public string
        Name
        {
            get
            {
                StringBuilder csbName;

                // The name is read into a 4096-character buffer, far larger than the other
                // wrappers use.
                csbName = new StringBuilder(4096);
                GetName(m_hHandle, csbName);
                return csbName.ToString();
            }
            set
            {
                SetName(m_hHandle, value);
            }
        }

        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="hHandle"></param>
        public
        AnRelazione(UIntPtr hHandle)
        {
            // A zero handle leaves m_hHandle unassigned.
            if (hHandle == UIntPtr.Zero) return;
            m_hHandle = hHandle;
        }
    }
}
