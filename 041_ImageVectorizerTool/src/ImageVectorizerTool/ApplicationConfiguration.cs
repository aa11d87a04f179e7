namespace ImageVectorizerTool
{
    /// <summary>
    /// Application start-up settings of the program (visual styles, GDI+ text rendering).
    /// </summary>
    internal static class ApplicationConfiguration
    {
        public static void Initialize()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
        }
    }
}
