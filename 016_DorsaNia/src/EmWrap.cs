/*
 * Aligns a scene image to a model image and marks where they differ. Align loads both files and
 * calls FindMatch, which finds CUDA ORB features, keeps the distinct and geometrically consistent
 * matches, and fits a homography from them. Align then warps the scene into the model's frame,
 * takes the per-pixel absolute difference and thresholds it. The result is returned as a bitmap
 * and also saved beside the scene. Return codes are 0 for success, 1 for failure and 2 for an
 * empty path, with exception messages kept in LastError.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Emgu.CV;
using Emgu.CV.Cuda;
using Emgu.CV.Features2D;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;
using Emgu.CV.Util;
using System.Drawing;

namespace DorsaNia
{
    public class EmWrap
    {
        private static string LastErrorBase;
        public static string LastError
        {
            get { return LastErrorBase; }
            private set { LastErrorBase = value; }
        }
        public static int Align(string csModel, string csScene, out string csOutImage,out Bitmap cBitmap)
        {
            cBitmap = null;
            string ext = Path.GetExtension(csScene);
            // For example, the scene "D:\s\scene.jpg" gives the output path "D:\s\scene-out.jpg".
            csOutImage = Path.Combine(Path.GetDirectoryName(csScene), Path.GetFileNameWithoutExtension(csScene) + "-out" + ext);
            if (String.IsNullOrEmpty(csModel) == true || String.IsNullOrEmpty(csScene) == true) return 2;

            try
            {
                VectorOfKeyPoint pModelPoints, pSheknPoints; ;
                Mat cMask, cHomography;
                Mat modelImage = new Mat(csModel, ImreadModes.AnyColor);
                Mat guideImage = new Mat(csScene, ImreadModes.AnyColor);
                Mat outImage = new Mat();
                VectorOfVectorOfDMatch matches = new VectorOfVectorOfDMatch();
                using (Mat matchImage = new Mat())
                {
                    if (FindMatch(modelImage, guideImage, out pModelPoints, out pSheknPoints, matches, out cMask, out cHomography) != 0)
                        return 1;
                    // The homography maps model coordinates to scene coordinates. With InverseMap,
                    // each output pixel at model position p samples the scene at H·p, and the
                    // output is sized to match the model. That makes the two images pixel-aligned
                    // for AbsDiff.
                    CvInvoke.WarpPerspective(guideImage, outImage, cHomography, modelImage.Size, Inter.Linear, Warp.InverseMap);
                    CvInvoke.AbsDiff(modelImage, outImage, matchImage);
                    // Differences above 80 become 255 and the rest become 0, so only strong
                    // changes remain marked. Small misalignment and noise are suppressed.
                    CvInvoke.Threshold(matchImage, matchImage, 80, 255, ThresholdType.Binary);
                    cBitmap = matchImage.ToBitmap(false);
                    matchImage.Save(csOutImage);
                }
            }
            catch(Exception ce)
            {
                LastError = ce.Message;
                return 1;
            }
            return 0;
        }
        public static int FindMatch(Mat modelImage, Mat observedImage, out VectorOfKeyPoint modelKeyPoints, out VectorOfKeyPoint observedKeyPoints, VectorOfVectorOfDMatch matches, out Mat mask, out Mat homography)
        {
            mask = null;
            // Two nearest neighbours per descriptor are needed so that the uniqueness vote can
            // compare the best match with the runner-up.
            int nKnn = 2;
            // A match is kept only when its best distance is small relative to the second-best.
            // For example, distances 40 and 60 give a ratio of 0.67, which is kept, while 50 and
            // 55 give 0.91, which is rejected.
            double uniquenessThreshold = 0.8;
            homography = null;
            modelKeyPoints = new VectorOfKeyPoint();
            observedKeyPoints = new VectorOfKeyPoint();

            try
            {
                using (UMat uGrayModel = modelImage.GetUMat(AccessType.Read))
                using (UMat uGrayObserved = observedImage.GetUMat(AccessType.Read))
                {
                    // The ORB detector runs on the CUDA device and keeps up to 9000 features over
                    // 8 pyramid levels, with each level scaled by 1.2. A CUDA-capable GPU is
                    // required, and failing to create the detector lands in the catch.
                    CudaORBDetector cReducer = new CudaORBDetector(9000, 1.2f, 8, 31, 0, 2, ORB.ScoreType.Harris, 31, 20, false);

                    Mat modelDescriptors = new Mat();
                    cReducer.DetectAndCompute(uGrayModel, null, modelKeyPoints, modelDescriptors, false);

                    Mat observedDescriptors = new Mat();
                    cReducer.DetectAndCompute(uGrayObserved, null, observedKeyPoints, observedDescriptors, false);

                    using (BFMatcher matcher = new BFMatcher(DistanceType.Hamming, false))
                    {
                            
                        // Model descriptors form the train set and scene descriptors are the
                        // queries. In each match, TrainIdx therefore indexes modelKeyPoints and
                        // QueryIdx indexes observedKeyPoints.
                        matcher.Add(modelDescriptors);
                        matcher.KnnMatch(observedDescriptors, matches, nKnn, null, false);
                        // The mask has one row per scene descriptor, and every row starts at 255,
                        // meaning the match is accepted. Each vote below clears the rows it
                        // rejects.
                        mask = new Mat(matches.Size, 1, DepthType.Cv8U, 1);
                        mask.SetTo(new MCvScalar(255));
                        Features2DToolbox.VoteForUniqueness(matches, uniquenessThreshold, mask);

                        int nCountFeature = CvInvoke.CountNonZero(mask);
                        // A homography needs at least four point pairs, so the fit is attempted
                        // only when at least four matches survive both votes.
                        if (nCountFeature >= 4)
                        {
                            // Survivors must agree in scale, with bins of factor 1.5, and in
                            // rotation, with 20 bins. The method returns the count still set in
                            // the mask.
                            nCountFeature = Features2DToolbox.VoteForSizeAndOrientation(modelKeyPoints, observedKeyPoints, matches, mask, 1.5, 20);
                            if (nCountFeature >= 4)
                                homography = Features2DToolbox.GetHomographyMatrixFromMatchedFeatures(modelKeyPoints, observedKeyPoints, matches, mask, 2);
                        }
                    }                    
                }
            }
            catch(Exception ce)
            {
                LastError=ce.Message; 
                return 1;
            }
            // 0 is returned even when too few matches survived, so homography can still be null at
            // this point.
            return 0;
        }
    }
}
