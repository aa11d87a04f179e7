/*
 * Abstract base for resize jobs that declares which bit depths, color spaces and size combinations
 * a resizer accepts, and passes DisposeNone to the PictureJob base.
 */
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Licensing;

namespace CalneDor.Base.Imaging.Jobs
{
    public abstract class ResizerJob : Commands.PictureJob
    {

        public abstract BitDepths SupportedBitDepths
        {
            get;
        }

        public abstract ColorSpaces SupportedColorSpaces
        {
            get;
        }

        public abstract bool CanResize(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight);

        protected ResizerJob() : base(Commands.OutputImageDisposing.DisposeNone)
        {
        }

    }
}
