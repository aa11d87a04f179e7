// Stand-in for the Emgu.CV.CvEnum enumerations the callers use; values are OpenCV's own.
namespace Emgu.CV.CvEnum
{
    public enum ImreadModes { Unchanged = -1, Grayscale = 0, ColorBgr = 1, AnyDepth = 2, AnyColor = 4 }
    public enum Inter { Nearest = 0, Linear = 1, Cubic = 2, Area = 3 }
    public enum Warp { Default = 0, FillOutliers = 8, InverseMap = 16 }
    public enum ThresholdType { Binary = 0, BinaryInv = 1, Trunc = 2, ToZero = 3, ToZeroInv = 4 }
    public enum AccessType { Read = 1 << 24, Write = 1 << 25, ReadWrite = (1 << 24) | (1 << 25) }
    public enum DepthType { Cv8U = 0, Cv8S = 1, Cv16U = 2, Cv16S = 3, Cv32S = 4, Cv32F = 5, Cv64F = 6 }
    public enum DistanceType { L1 = 2, L2 = 4, Hamming = 6, Hamming2 = 7 }
}
