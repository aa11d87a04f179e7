// Stand-in for Emgu.CV.Image<TColor, TDepth>.MIplImage and Emgu.CV.Structure.MIplImage: the IplImage header of an
// image, with the one field the callers read (the row length in bytes of the pixel buffer).

namespace Emgu.CV
{
    public partial class Image<TColor, TDepth>
    {
        /// <summary>The IplImage header of this image. Its WidthStep is the row length of <see cref="Bytes"/>,
        /// which this stand-in hands out row after row without padding.</summary>
        public Structure.MIplImage MIplImage => new Structure.MIplImage { WidthStep = Cols * (int)CvMat.ElemSize() };
    }
}

namespace Emgu.CV.Structure
{
    public struct MIplImage
    {
        /// <summary>Size of an image row in bytes.</summary>
        public int WidthStep;
    }
}
