// Stand-in for Emgu.CV.CvInvoke: the called image functions, each handed to OpenCvSharp.Cv2.
using System.Drawing;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public static class CvInvoke
    {
        public static void WarpPerspective(IInputArray src, IOutputArray dst, IInputArray mapMatrix, Size dsize, Inter interpolation, Warp warpType)
        {
            OpenCvSharp.Cv2.WarpPerspective(src.CvMat, dst.CvMat, mapMatrix.CvMat, new OpenCvSharp.Size(dsize.Width, dsize.Height),
                                            (OpenCvSharp.InterpolationFlags)((int)interpolation | (int)warpType));
        }

        public static void AbsDiff(IInputArray src1, IInputArray src2, IOutputArray dst)
        {
            OpenCvSharp.Cv2.Absdiff(src1.CvMat, src2.CvMat, dst.CvMat);
        }

        public static double Threshold(IInputArray src, IOutputArray dst, double threshold, double maxValue, ThresholdType thresholdType)
        {
            return OpenCvSharp.Cv2.Threshold(src.CvMat, dst.CvMat, threshold, maxValue, (OpenCvSharp.ThresholdTypes)thresholdType);
        }

        public static int CountNonZero(IInputArray arr) => OpenCvSharp.Cv2.CountNonZero(arr.CvMat);
    }
}
