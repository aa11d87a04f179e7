/*
 * Registers a plug-in that supplies a single contour pane to the host. Create only stores the
 * context; GetUcPanes builds a new UserControl1 on each call and keeps the latest one, and
 * OnUpdate forwards host updates to that pane, so it relies on GetUcPanes having run first.
 */
using OneRayPlug;
using System.Collections.Generic;

namespace OneRayPlugMapContourPanel
{
    public class OneRayPlugMapContourInterface : IOneRayPlugin
    {
        // Held as object: a field of the WPF pane type stops the plug-in from loading where WPF is missing.
        private object cControlUC = null;
        private OneRayContext m_cContext;

        public OneRayContext.PluginSide OneRayPluginType()
        {
            return OneRayContext.PluginSide.OneRayPlug;
        }
        public void Create(OneRayContext cContext)
        {
            m_cContext = cContext;
        }
        public List<OneRayUC> GetUcPanes(OneRayContext cContext)
        {
            List<OneRayUC> cResult = new List<OneRayUC>();

            // The pane is created here from the context passed in, not the one stored by Create.
            cControlUC = new UserControl1(cContext);
            cResult.Add((OneRayUC)cControlUC);
            return cResult;
        }
        /// <summary>
        /// No commands are offered, whatever csCmd holds.
        /// </summary>
        public List<OneRayCommander> GetOperationList(string csCmd)
        {
            return new List<OneRayCommander>();
        }
        public void OnUpdate(object sender, int nInt,int nParam)
        {
            ((OneRayUC)cControlUC).OnUpdate(sender, nInt, nParam);
        }
    }
}
