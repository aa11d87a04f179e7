// Stand-in for Emgu.CV.Util.VectorOfKeyPoint and VectorOfVectorOfDMatch: plain managed lists of
// OpenCvSharp key points and matches.
using System.Collections.Generic;

namespace Emgu.CV.Util
{
    public class VectorOfKeyPoint : System.IDisposable
    {
        internal OpenCvSharp.KeyPoint[] Points = new OpenCvSharp.KeyPoint[0];
        public int Size => Points.Length;
        public void Dispose() { }
    }

    public class VectorOfVectorOfDMatch : System.IDisposable
    {
        internal List<OpenCvSharp.DMatch[]> Matches = new List<OpenCvSharp.DMatch[]>();
        public int Size => Matches.Count;
        public void Dispose() { }
    }
}
