// Stand-in for OneRayPlug.OneRayCommander (OneRay SDK): a command button of the host's pane lists.
namespace OneRayPlug
{
    public class OneRayCommander
    {
        /// <summary>The pane name the command opens.</summary>
        public string CMD { get; set; }
        public string Label { get; set; }
        public string Image { get; set; }
        public string ImageGray { get; set; }
        public bool IsCurrent { get; set; }
        public OneRayContext.PluginSide Side { get; set; }

        public static OneRayCommander CreateOperation(string csCmd, string csLabel, string csImage, string csImageGray, bool bIsCurrent, OneRayContext.PluginSide eSide)
        {
            return new OneRayCommander { CMD = csCmd, Label = csLabel, Image = csImage, ImageGray = csImageGray, IsCurrent = bIsCurrent, Side = eSide };
        }

        public override string ToString()
        {
            return Label ?? CMD;
        }
    }
}
