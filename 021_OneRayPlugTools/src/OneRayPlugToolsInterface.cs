/*
 * Adds a tools pane to the OneRay host as a client-side plug-in. The host passes its context to
 * Create, gets the pane from GetUcPanes and sends update notifications through OnUpdate, which
 * forwards them to that pane. OnUpdate uses the stored pane, so GetUcPanes must run first.
 */
using System.Collections.Generic;
using OneRayPlug;

namespace OneRayPlugTools
{
    public class OneRayPlugToolsInterface : IOneRayPlugin
    {
        // Held as object: a field of the WPF pane type stops the plug-in from loading where WPF is missing.
        private object cControlUC=null;
        private OneRayContext m_cContext=null;

        public OneRayContext.PluginSide OneRayPluginType()
        {
            return OneRayContext.PluginSide.CLIENTSIDE;
        }

        public void Create(OneRayContext cContext)
        {
            m_cContext=cContext;
        }

        public List<OneRayUC> GetUcPanes(OneRayContext cContext)
        {
            List<OneRayUC> cList=new List<OneRayUC>();

            // Each call builds a new pane and replaces the stored one, so OnUpdate reaches only
            // the latest pane.
            cControlUC=new OneRayPlugToolsUC(cContext);
            cList.Add((OneRayUC)cControlUC);

            return cList;
        }

        public List<OneRayCommander> GetOperationList(string csCmd)
        {
            List<OneRayCommander> cOps=new List<OneRayCommander>();

            // csCmd is ignored and the list is always empty.
            return cOps;
        }

        public void OnUpdate(object sender,int nInt,int nParam)
        {
            ((OneRayUC)cControlUC).OnUpdate(sender,nInt,nParam);
        }
    }
}
