// Stand-in for OneRayPlug.OneRayUC (OneRay SDK): the base of a plug-in pane, named by its command.
using System.Windows.Controls;

namespace OneRayPlug
{
    public class OneRayUC : UserControl
    {
        /// <summary>The host context the pane works in.</summary>
        public OneRayContext Context { get; set; }

        /// <summary>Called by the host when the views are updated; a pane overrides it to refresh.</summary>
        public virtual void OnUpdate(object sender, int nInt, int nParam)
        {
        }
    }
}
