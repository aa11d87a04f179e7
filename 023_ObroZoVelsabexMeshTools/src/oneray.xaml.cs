/*
 * Provides the center render view. Its constructor creates the native control once at 400 by 400,
 * applies the stored render mode, checks the control's version and publishes its wrapper in
 * VelsabexMeshTools.Context.OneRay. Later size changes of the host resize both the control and the
 * renderer.
 */
using OneRayControl;
using System.Windows.Forms.Integration;
using System.Drawing;
using System.Windows;


namespace ObroZo.VelsabexMeshTools
{
    /// <summary>
    /// Logica di interazione per OneRay.xaml
    /// </summary>
    public partial class OneRay
    {
        bool m_bCreated;
        OneRayControl.OneRayWrap m_cOneRay = null;
        RenderMode m_nRenderMode = OneRayControl.RenderMode.FastLoBounce;

        public OneRay()
        {
            InitializeComponent();
            this.CreateOneRay(400, 400);
        }

        bool CreateOneRay(int nWidth, int nEight)
        {

            // A second call returns false and creates nothing.
            if (m_bCreated)
            {
                return false;
            }
            m_cOneRayCtr.Create(nWidth, nEight, 0x0074A064);
            m_cOneRay = m_cOneRayCtr.OneRayWrap;
            m_cOneRay.SetRenderMode(m_nRenderMode);
            int nVer = m_cOneRayCtr.GetVer();
            // A mismatch only warns, and creation still goes on to publish the wrapper.
            if (nVer != 100117)
            {
                MessageBox.Show("OneRay.dll not aligned");
            }

            m_bCreated = true;
            m_cOneRay = m_cOneRayCtr.OneRayWrap;
            VelsabexMeshTools.Context.OneRay = m_cOneRay;
            return m_bCreated;
        }

        private void m_Host_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The new WPF size is truncated to whole numbers and applied to the control, the
            // renderer and its gradient background.
            System.Drawing.Size cSize = new System.Drawing.Size((int)e.NewSize.Width, (int)e.NewSize.Height);
            m_cOneRayCtr.Size = cSize;
            m_cOneRay.Resize((int)e.NewSize.Width, (int)e.NewSize.Height);
            m_cOneRay.ResizeGradientBackground();
        }
    }
}
