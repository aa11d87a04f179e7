// Stand-in for OneRayPlug.IOneRayPlugin (OneRay SDK): what a plug-in assembly offers the host.
using System.Collections.Generic;

namespace OneRayPlug
{
    public interface IOneRayPlugin
    {
        OneRayContext.PluginSide OneRayPluginType();
        void Create(OneRayContext cContext);
        List<OneRayUC> GetUcPanes(OneRayContext cContext);
        List<OneRayCommander> GetOperationList(string csCmd);
        void OnUpdate(object sender, int nInt, int nParam);
    }
}
