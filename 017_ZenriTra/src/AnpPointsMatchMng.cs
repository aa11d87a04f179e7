/*
 * Registers a point cloud onto a track by matching segments. Every pair of track points is
 * compared with pairs of sweep points whose length and absolute height rise lie within Tol. Create
 * drives the search through static fields: it writes p1/p2, and CheckSweep reads them, writes
 * op1/op2 and appends to Segments. Because Segments outlives each call, Create clears it first.
 * The match with the smallest length error is oriented by height, the cloud is aligned onto it,
 * and then it is moved vertically so its first sweep point sits DeltaStaz above the track.
 * Failures set LastError and return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;

namespace ZenriTra
{
    /// <summary>
    /// A candidate pairing of track segment p1-p2 with sweep segment op1-op2. Err is their length
    /// difference and Dist is the sweep length.
    /// </summary>
    public class AnpSegMatch
    {
        public Point3d p1;
        public Point3d p2;
        public Point3d op1;
        public Point3d op2;
        public double Err { get; set; }
        public double Dist;
        public double ErrZ { get; set; }
        /// <summary>
        /// Compares absolute rises and ignores direction. For example, p1.Z=0, p2.Z=1 against
        /// op1.Z=3, op2.Z=2.1 gives rises of 1 and 0.9, so ErrZ is 0.1.
        /// </summary>
        public void Orient()
        {
            double v1 = Math.Abs(p2.Z - p1.Z);
            double v2 = Math.Abs(op2.Z - op1.Z);
            ErrZ = Math.Abs(v1 - v2);
        }
        /// <summary>
        /// Returns the angle from the sweep vector to the track vector, measured about the Z axis,
        /// in radians.
        /// </summary>
        public double AngleTo()
        {
            Vector3d v1 = p2 - p1;
            double a = (op2 - op1).GetAngleTo(v1, Vector3d.ZAxis);

            return a;

        }
    }
    public class AnpPointsMatchMng
    {
        public static string LastError { get; set; }
        /// <summary>
        /// The same tolerance bounds both the length difference and the height-rise difference.
        /// </summary>
        public static double Tol = 0.2;
        static List<AnpSegMatch> Segments = new List<AnpSegMatch>();
        public static Point3d p1;
        public static Point3d p2;
        public static Point3d op1;
        public static Point3d op2;
        /// <summary>
        /// The extra height added in the final vertical move of the cloud.
        /// </summary>
        public static double DeltaStaz = 0.22;
        /// <summary>
        /// Stops at the first sweep pair whose length and height rise are both within Tol, and
        /// stores it. A pair that fails the height check does not end the search.
        /// </summary>
        private static bool CheckSweep(List<Point3d> cSweepPoints)
        {
            // The track segment length is computed once per call and compared against every sweep
            // pair.
            double dist = p1.DistanceTo(p2);

            int i = 2, j = 2;

            for (i = 0; i < cSweepPoints.Count - 1; i++)
            {
                op1 = cSweepPoints[i];

                for (j = i + 1; j < cSweepPoints.Count; j++)
                {
                    op2 = cSweepPoints[j];

                    double odist = op1.DistanceTo(op2);

                    double err = Math.Abs(dist - odist);

                    // Example: a track length of 10.0 and a sweep length of 10.15 give err 0.15,
                    // which is within 0.2 and passes.
                    if(err <= Tol)
                    {
                        AnpSegMatch cAnpSegMatch = new AnpSegMatch() { p1 = p1, p2 = p2, op1 = op1, op2 = op2, Dist = odist, Err = err };
                        cAnpSegMatch.Orient();
                        if (cAnpSegMatch.ErrZ <= Tol)
                        {
                            Segments.Add(cAnpSegMatch);

                            return true;
                        } 
                    }

                }
            }

            return false;
        }
        public static bool Create(List<Point3d> cTrackPoints, List<Point3d> cSweepPoints, ObjectId cCloudId )
        {
            try
            {
                // Segments is static, so matches left from an earlier call would otherwise
                // compete.
                Segments.Clear();

                if (cTrackPoints.Count < 2)
                {
                    throw (new Exception("Non enought Track Points"));
                }
                if (cSweepPoints.Count < 2)
                {
                    throw (new Exception("Non enought Sweep Points"));
                }

                // With n track points there are n(n-1)/2 pairs, for example 6 for 4 points. Each
                // pair rescans all sweep pairs.
                for (int i = 0; i < cTrackPoints.Count - 1; i++)
                {
                    p1 = cTrackPoints[i];

                    for (int j = i + 1; j < cTrackPoints.Count; j++)
                    {
                        p2 = cTrackPoints[j];

                        // The result is ignored. Each track pair adds at most one match to
                        // Segments.
                        CheckSweep(cSweepPoints);

                    }
                }

                if (Segments.Count() > 0)
                {
                    // The smallest Err wins, and on a tie the first stored match is kept.
                    double err = double.MaxValue;
                    AnpSegMatch cSegMatch = new AnpSegMatch();

                    foreach(AnpSegMatch cIMatch in Segments)
                    {
                        if(cIMatch.Err < err)
                        {
                            err = cIMatch.Err;
                            cSegMatch = cIMatch;
                        }
                    }

                    // 1 means the first end is lower; 2 covers a higher first end and equal
                    // heights.
                    int j1 = 2, j2 = 2;
                    if(cSegMatch.p1.Z < cSegMatch.p2.Z)
                    {
                        j1 = 1;
                    }
                    if (cSegMatch.op1.Z < cSegMatch.op2.Z)
                    {
                        j2 = 1;
                    }

                    //verifica orientamento del file APR rispetto al file APS
                    if (j1 != j2)
                    {
                        // The track ends are swapped so both segments rise the same way. Example:
                        // p1.Z=5, p2.Z=3 (j1=2) against op1.Z=1, op2.Z=2 (j2=1) makes p1 the Z=3
                        // end.
                        Point3d p3 = cSegMatch.p2;
                        cSegMatch.p2 = cSegMatch.p1;
                        cSegMatch.p1 = p3; 

                    }

                    List<Point3d> osweeep = new List<Point3d>();
                    osweeep.Add(cSegMatch.op1);
                    osweeep.Add(cSegMatch.op2);

                    // The target pair is in the same order, p1 then p2, against op1 then op2, so
                    // each sweep end lands on the track end it was paired with by height above.
                    List<Point3d> nsweeep = new List<Point3d>();
                    nsweeep.Add(cSegMatch.p1);
                    nsweeep.Add(cSegMatch.p2);

                    // pz shares X and Y with p1, so the move below is purely vertical, by p1.Z −
                    // op1.Z + DeltaStaz.
                    Point3d pz = new Point3d(cSegMatch.p1.X, cSegMatch.p1.Y, cSegMatch.op1.Z);

                    AnpPromptMng.AlignEntity(osweeep, nsweeep, cCloudId, true);
                    AnpPromptMng.MoveEntity(cCloudId, pz, new Point3d(cSegMatch.p1.X, cSegMatch.p1.Y, cSegMatch.p1.Z + DeltaStaz), null);

                    return true;
                }
                else
                {
                    // No stored match reaches the catch below, which puts this message into
                    // LastError.
                    throw (new Exception("No alignment"));
                }
                
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }
    }
}
