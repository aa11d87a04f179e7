namespace BeldaLio
{
    /// <summary>
    /// Texts of the progress window, from ANCustomResource.resx.
    /// </summary>
    internal class ANCustomResource
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new System.Resources.ResourceManager("BeldaLio.ANCustomResource", typeof(ANCustomResource).Assembly);
                return resourceMan;
            }
        }

        internal static string csLblCreaDoc
        {
            get { return ResourceManager.GetString("csLblCreaDoc"); }
        }

        internal static string csLblCreaDocCorso
        {
            get { return ResourceManager.GetString("csLblCreaDocCorso"); }
        }
    }
}
