// Stand-in for Emgu.CV's array types (IInputArray family, Mat, UMat, MCvScalar): each wraps an
// OpenCvSharp.Mat that does the work.
using System;
using System.Drawing;
using System.IO;
using Emgu.CV.CvEnum;

namespace Emgu.CV
{
    public interface IInputArray { OpenCvSharp.Mat CvMat { get; } }
    public interface IOutputArray : IInputArray { }
    public interface IInputOutputArray : IOutputArray { }

    public class Mat : IInputOutputArray, IDisposable
    {
        public OpenCvSharp.Mat CvMat { get; internal set; }

        public Mat() { CvMat = new OpenCvSharp.Mat(); }

        public Mat(string fileName, ImreadModes mode)
        {
            CvMat = OpenCvSharp.Cv2.ImRead(fileName, (OpenCvSharp.ImreadModes)mode);
            if (CvMat.Empty())
                throw new ArgumentException("Unable to read image " + fileName);
        }

        public Mat(int rows, int cols, DepthType type, int channels)
        {
            CvMat = new OpenCvSharp.Mat(rows, cols, OpenCvSharp.MatType.MakeType((int)type, channels));
        }

        internal Mat(OpenCvSharp.Mat m) { CvMat = m; }

        public Size Size => new Size(CvMat.Cols, CvMat.Rows);

        public void SetTo(Structure.MCvScalar value)
        {
            CvMat.SetTo(new OpenCvSharp.Scalar(value.V0, value.V1, value.V2, value.V3));
        }

        public UMat GetUMat(AccessType access) => new UMat(CvMat);

        public void Save(string fileName)
        {
            if (!OpenCvSharp.Cv2.ImWrite(fileName, CvMat))
                throw new IOException("Unable to save image " + fileName);
        }

        /// <summary>Copy of the pixels as a GDI+ bitmap (PNG round trip).</summary>
        public Bitmap ToBitmap(bool shareData)
        {
            byte[] png = CvMat.ImEncode(".png");
            using (var ms = new MemoryStream(png))
            using (var tmp = new Bitmap(ms))
                return new Bitmap(tmp);
        }

        public void Dispose() { CvMat?.Dispose(); }
    }

    /// <summary>Read view of a Mat; disposing it leaves the Mat alone.</summary>
    public class UMat : IInputArray, IDisposable
    {
        public OpenCvSharp.Mat CvMat { get; }
        internal UMat(OpenCvSharp.Mat m) { CvMat = m; }
        public void Dispose() { }
    }
}

namespace Emgu.CV.Structure
{
    public struct MCvScalar
    {
        public double V0, V1, V2, V3;
        public MCvScalar(double v0, double v1 = 0, double v2 = 0, double v3 = 0) { V0 = v0; V1 = v1; V2 = v2; V3 = v3; }
    }
}
