using OneRayPlug;
using System.Collections.Generic;

namespace OneRayPlugMapContourPanel
{
    public class OneRayPlugMapContourInterface : IOneRayPlugin
    {
        private UserControl1 cControlUC = null;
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

            // Each call builds a new panel and replaces the stored one, so updates go to the
            // latest pane only.
            cControlUC = new UserControl1(cContext);
            cResult.Add(cControlUC);
            return cResult;
        }
        public List<OneRayCommander> GetOperationList(string csCmd)
        {
            return new List<OneRayCommander>();
        }
        public void OnUpdate(object sender, int nInt,int nParam)
        {
            // Only valid after GetUcPanes has run; before that cControlUC is null and this call
            // throws.
            cControlUC.OnUpdate(sender, nInt, nParam);
        }
    }
}
