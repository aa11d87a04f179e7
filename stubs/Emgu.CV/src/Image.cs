// Stand-in for Emgu.CV.Image<TColor, TDepth>, its colour types (Bgr, Gray, Ycc) and IImage: an image
// held in an OpenCvSharp.Mat, with the operations the callers use handed to OpenCvSharp.Cv2.
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace Emgu.CV
{
    public interface IImage : IDisposable
    {
        /// <summary>A GDI+ copy of the pixels, for display.</summary>
        Bitmap ToBitmap();
    }

    public partial class Image<TColor, TDepth> : IImage, IInputOutputArray
        where TColor : struct, Structure.IColor
        where TDepth : new()
    {
        public OpenCvSharp.Mat CvMat { get; private set; }

        static int Channels => default(TColor).Dimension;

        static int Depth
        {
            get
            {
                if (typeof(TDepth) == typeof(byte)) return OpenCvSharp.MatType.CV_8U;
                if (typeof(TDepth) == typeof(float)) return OpenCvSharp.MatType.CV_32F;
                if (typeof(TDepth) == typeof(double)) return OpenCvSharp.MatType.CV_64F;
                throw new NotSupportedException(typeof(TDepth).Name);
            }
        }

        internal Image(OpenCvSharp.Mat m) { CvMat = m; }

        public Image(Size size)
        {
            CvMat = new OpenCvSharp.Mat(size.Height, size.Width, OpenCvSharp.MatType.MakeType(Depth, Channels), OpenCvSharp.Scalar.All(0));
        }

        /// <summary>Reads an image file, converted to this colour type and depth.</summary>
        public Image(string fileName)
        {
            using (var src = OpenCvSharp.Cv2.ImRead(fileName, OpenCvSharp.ImreadModes.Color))
            {
                if (src.Empty())
                    throw new ArgumentException("Unable to read image " + fileName);
                CvMat = Convert(src, typeof(Structure.Bgr), typeof(TColor));
                if (Depth != OpenCvSharp.MatType.CV_8U)
                {
                    var d = new OpenCvSharp.Mat();
                    CvMat.ConvertTo(d, OpenCvSharp.MatType.MakeType(Depth, Channels));
                    CvMat.Dispose();
                    CvMat = d;
                }
            }
        }

        public int Cols => CvMat.Cols;
        public int Rows => CvMat.Rows;
        public int Width => CvMat.Cols;
        public int Height => CvMat.Rows;

        public Image<TColor, TDepth> Copy(Rectangle roi)
        {
            using (var sub = new OpenCvSharp.Mat(CvMat, new OpenCvSharp.Rect(roi.X, roi.Y, roi.Width, roi.Height)))
                return new Image<TColor, TDepth>(sub.Clone());
        }

        public Image<Structure.Gray, TDepth>[] Split()
        {
            var planes = OpenCvSharp.Cv2.Split(CvMat);
            var res = new Image<Structure.Gray, TDepth>[planes.Length];
            for (int i = 0; i < planes.Length; i++)
                res[i] = new Image<Structure.Gray, TDepth>(planes[i]);
            return res;
        }

        public Image<TColor, TDepth> AddWeighted(Image<TColor, TDepth> img2, double alpha, double beta, double gamma)
        {
            var dst = new OpenCvSharp.Mat();
            OpenCvSharp.Cv2.AddWeighted(CvMat, alpha, img2.CvMat, beta, gamma, dst);
            return new Image<TColor, TDepth>(dst);
        }

        /// <summary>Saturating difference this − img2.</summary>
        public Image<TColor, TDepth> Sub(Image<TColor, TDepth> img2)
        {
            var dst = new OpenCvSharp.Mat();
            OpenCvSharp.Cv2.Subtract(CvMat, img2.CvMat, dst);
            return new Image<TColor, TDepth>(dst);
        }

        public Image<TColor, TDepth> SmoothBlur(int width, int height, bool scale)
        {
            var dst = new OpenCvSharp.Mat();
            OpenCvSharp.Cv2.BoxFilter(CvMat, dst, -1, new OpenCvSharp.Size(width, height), new OpenCvSharp.Point(-1, -1), scale);
            return new Image<TColor, TDepth>(dst);
        }

        /// <summary>Replaces the pixels with the source converted to this colour type.</summary>
        public void ConvertFrom<TSrcColor, TSrcDepth>(Image<TSrcColor, TSrcDepth> srcImage)
            where TSrcColor : struct, Structure.IColor
            where TSrcDepth : new()
        {
            var m = Convert(srcImage.CvMat, typeof(TSrcColor), typeof(TColor));
            CvMat.Dispose();
            CvMat = m;
        }

        static OpenCvSharp.Mat Convert(OpenCvSharp.Mat src, Type from, Type to)
        {
            var dst = new OpenCvSharp.Mat();
            if (from == to) src.CopyTo(dst);
            else if (from == typeof(Structure.Bgr) && to == typeof(Structure.Gray)) OpenCvSharp.Cv2.CvtColor(src, dst, OpenCvSharp.ColorConversionCodes.BGR2GRAY);
            else if (from == typeof(Structure.Bgr) && to == typeof(Structure.Ycc)) OpenCvSharp.Cv2.CvtColor(src, dst, OpenCvSharp.ColorConversionCodes.BGR2YCrCb);
            else if (from == typeof(Structure.Ycc) && to == typeof(Structure.Bgr)) OpenCvSharp.Cv2.CvtColor(src, dst, OpenCvSharp.ColorConversionCodes.YCrCb2BGR);
            else if (from == typeof(Structure.Gray) && to == typeof(Structure.Bgr)) OpenCvSharp.Cv2.CvtColor(src, dst, OpenCvSharp.ColorConversionCodes.GRAY2BGR);
            else if (from == typeof(Structure.Ycc) && to == typeof(Structure.Gray)) OpenCvSharp.Cv2.ExtractChannel(src, dst, 0);
            else throw new NotSupportedException(from.Name + " to " + to.Name);
            return dst;
        }

        /// <summary>Copy of the pixels as [row, column, channel].</summary>
        public TDepth[,,] Data
        {
            get
            {
                var res = new TDepth[Rows, Cols, Channels];
                using (var c = CvMat.Clone())
                {
                    var h = GCHandle.Alloc(res, GCHandleType.Pinned);
                    try
                    {
                        int n = Rows * Cols * Channels * Marshal.SizeOf(typeof(TDepth));
                        var bytes = new byte[n];
                        Marshal.Copy(c.Data, bytes, 0, n);
                        Marshal.Copy(bytes, 0, h.AddrOfPinnedObject(), n);
                    }
                    finally { h.Free(); }
                }
                return res;
            }
        }

        /// <summary>The raw pixel bytes, row after row.</summary>
        public byte[] Bytes
        {
            get
            {
                using (var c = CvMat.Clone())
                {
                    var bytes = new byte[(int)(c.Total() * c.ElemSize())];
                    Marshal.Copy(c.Data, bytes, 0, bytes.Length);
                    return bytes;
                }
            }
        }

        public Bitmap ToBitmap()
        {
            byte[] png = CvMat.ImEncode(".png");
            using (var ms = new MemoryStream(png))
            using (var tmp = new Bitmap(ms))
                return new Bitmap(tmp);
        }

        public void Dispose()
        {
            // Callers may dispose the same image more than once.
            if (CvMat != null && !CvMat.IsDisposed)
                CvMat.Dispose();
        }
    }
}

namespace Emgu.CV.Structure
{
    public interface IColor { int Dimension { get; } }
    public struct Bgr : IColor { public int Dimension => 3; }
    public struct Gray : IColor { public int Dimension => 1; }
    public struct Ycc : IColor { public int Dimension => 3; }
}
