/*
 * Declares three event delegate signatures, each receiving the sender as its source argument.
 */
namespace Virtual
{
    /// <summary>
    /// Also passes a message string and a boolean step flag.
    /// </summary>
    public delegate void exportStepEventHandler(object source, string csMessage, bool bStepEnd);

    public delegate void documentDestroyedEventHandler(object source);

    public delegate void formSurfacesClosedEventHandler(object source);

}
