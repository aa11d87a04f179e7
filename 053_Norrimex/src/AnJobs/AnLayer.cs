/*
 * Wraps a native layer handle, such as those produced by AnCad.GetLayers, and exposes the layer's
 * visibility and name through analistjobs.dll. Visibility has its own get and set calls, while the
 * name comes from a combined call that also reports a visibility flag.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace AnJobs
{
    public class AnLayer : AnObject
    {
        [DllImport("analistjobs.dll", EntryPoint = "anLayerGetData", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern void iLayerGetData(UIntPtr hHandle, System.Text.StringBuilder csbName, out int nVisible);

        [DllImport("analistjobs.dll", EntryPoint = "anLayerIsVisible", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int iIsVisible(UIntPtr hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anLayerSetVisible", CharSet = CharSet.Unicode, SetLastError = false, ExactSpelling = true)]
        public static extern int iSetVisible(UIntPtr hHandle, bool bVisible);

        public AnLayer(UIntPtr hHandle)
        {
            // Stores the handle as given; there is no zero check here.
            m_hHandle = hHandle;
        }

        public bool IsVisible()
        {
            // Only a native result of exactly 1 counts as visible; 0, 2 or a negative value all
            // give false.
            int n = iIsVisible(m_hHandle);
            if (n == 1)
                return true;
            return false;
        }
        public bool SetVisible(bool bVisible)
        {
            // Any nonzero result counts as success, a looser test than the exact-1 check in
            // IsVisible.
            int n = iSetVisible(m_hHandle, bVisible);
            if (n == 0)
                return false;
            return true;
        }
        public string Name
        {
            get
            {
                string csName = string.Empty;
                int nVisible = 0;
                // The visibility flag from the combined call is fetched along with the name and
                // then discarded.
                GetData(out csName, out nVisible);
                return csName;
            }
        }
        public void GetData(out string csName, out int nVisible)
        {
            csName = string.Empty;
            nVisible = 1;
            // The native call writes the layer name into this 256-character buffer.
            System.Text.StringBuilder csbName = new System.Text.StringBuilder(256);
            AnLayer.iLayerGetData(m_hHandle, csbName, out nVisible);
            csName = csbName.ToString();
        }
        private void SetData(string csName, int nVisible)
        {
        }
    }
}
