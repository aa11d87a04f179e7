/*
 * Estimates a lidar sensor's pose scan by scan against a point map that grows as it goes and is
 * hashed into cells. Register downsamples each scan and builds one or two seed poses from the last
 * two poses and an optional rotation prior. It then runs Align on each seed, first at the nominal
 * and then at the recovery correspondence radius, until a result passes both the inlier-ratio and
 * the RMSE bounds. Align repeats point-to-plane Gauss-Newton steps: it matches planes with
 * NearestK and FitPlane, sums normal equations per chunk and solves them with Solve6. The map, the
 * last two poses and the frame and lost-run counters persist between calls, so scans must arrive
 * in order; the first call only seeds the map.
 */
namespace Melbelix.SlamImport;

public sealed record TrackingInfo(int Inliers, double Rmse, bool Ok)
{
   /// <summary>
   /// Set by the failure paths of Align and Register; accepted results leave it at its default.
   /// </summary>
   public TrackFail Fail { get; init; }
   public int Iterations { get; init; }
   public int SourcePoints { get; init; }
   public double SourceVoxel { get; init; }
   /// <summary>
   /// One of "init", "lost" or "reset", or the tag of the accepted seed ("prev" or "gyro"), with
   /// "-recovery" appended when the recovery radius was used.
   /// </summary>
   public string Strategy { get; init; } = "";
   public int MapPoints { get; init; }
   public int MapCells { get; init; }

   /// Fraction of source points with a valid nearest neighbour.
   public double InlierRatio => SourcePoints <= 0 ? 0d : (double)Inliers / SourcePoints;
}

/// <remarks>Point-to-plane ICP: each source point is matched to the local plane
/// around its nearest neighbour in a global voxel map, and a 6×6 Gauss-Newton step
/// on the incremental SE(3) twist minimizes signed distance to those planes.
/// <para>A run of lost frames clears the map and restarts it from the current scan
/// (see <see cref="LidarOdometryOptions.ResetAfterLostFrames"/>).</para></remarks>
public sealed class LidarOdometry
{
   /// <summary>One mapped cell. Starts with room for 16 points and doubles when full.</summary>
   private sealed class Cell
   {
      /// <summary>
      /// Only the first N entries are valid; slots past N hold stale or default values.
      /// </summary>
      public Vec3[] P = new Vec3[16];

      public int N;

      public void Add(Vec3 v)
      {
         // Growth doubles the capacity: 16, then 32, then 64, and so on.
         if (N == P.Length)
         {
            Array.Resize(ref P, N * 2);
         }

         P[N++] = v;
      }
   }

   /// <summary>Per-chunk normal-equation accumulator, so the parallel pass shares no
   /// mutable state.</summary>
   private sealed class Partial
   {
      public int Inliers;
      public double Sse;
      public readonly double[] A = new double[36];   // 6×6 JᵀWJ, row-major
      public readonly double[] B = new double[6];    // 6 Jᵀ W r
      /// <summary>
      /// Scratch buffers that NearestK fills. Each chunk has its own, so parallel chunks never
      /// write to the same neighbour list.
      /// </summary>
      public readonly Vec3[] Nbr = new Vec3[K];
      public readonly double[] Nd = new double[K];
   }

   // K nearest map points per plane fit; fewer than MinNeighbours rejects the point.
   private const int K = 8;
   /// <summary>
   /// With K = 8, a plane needs at least 6 of the 8 neighbour slots filled within the search
   /// radius.
   /// </summary>
   private const int MinNeighbours = 6;

   /// <summary>
   /// Keys come from CellKey at _o.MapCell resolution, and cells hold map-frame points.
   /// InsertIntoMap and NearestK must use the same cell size so that their keys agree.
   /// </summary>
   private readonly Dictionary<long, Cell> _map = [];
   private readonly LidarOdometryOptions _o;
   /// <summary>
   /// _prev and _prevPrev are the last two returned poses, and they feed the constant-velocity
   /// prediction. Both are updated on lost frames too.
   /// </summary>
   private Pose _prev = Pose.Identity;
   private Pose _prevPrev = Pose.Identity;
   /// <summary>
   /// Zero until the first Register call, which seeds the map instead of aligning.
   /// </summary>
   private int _frames;
   /// <summary>
   /// Running total of points across all cells. InsertIntoMap, ClearMap and PruneMap keep it in
   /// step with the cells.
   /// </summary>
   private int _mapPoints;
   /// <summary>
   /// Number of consecutive frames that no seed could align; any accepted frame resets it to zero.
   /// </summary>
   private int _lostRun;

   public LidarOdometry(LidarOdometryOptions? options = null) => _o = options ?? new();

   /// <summary>
   /// The last pose Register returned. On a lost frame this is the unaligned seed pose.
   /// </summary>
   public Pose Current => _prev;

   /// <summary>Packed 21 bits per axis, offset by 2²⁰. Coordinates beyond ±1,048,576
   /// cells alias silently.</summary>
   private static long VoxelKey(double x, double y, double z, double inv)
   {
      // Each axis is floored to a cell index, shifted by 2²⁰ and placed into bits 42, 21 and 0.
      // For example, x = 0.37 with inv = 10 floors to 3 and is stored as 1048579, while x = −0.05
      // floors to −1 and is stored as 1048575.
      return ((long)((int)Math.Floor(x * inv) + (1 << 20)) << 42) | ((long)((int)Math.Floor(y * inv) + (1 << 20)) << 21) | (long)((int)Math.Floor(z * inv) + (1 << 20));
   }

   /// <summary>
   /// Uses the same packing as VoxelKey, but takes cell indices that the caller has already
   /// computed.
   /// </summary>
   private long CellKey(int x, int y, int z) => ((long)(x + (1 << 20)) << 42) | ((long)(y + (1 << 20)) << 21) | (long)(z + (1 << 20));

   /// <summary>
   /// Keeps the first point that lands in each voxel, in input order. Later points in an occupied
   /// voxel are dropped, not averaged.
   /// </summary>
   public static List<Vec3> Downsample(IEnumerable<Vec3> pts, double voxel)
   {
      var seen = new HashSet<long>();
      var outp = new List<Vec3>();
      double inv = 1d / voxel;

      foreach (Vec3 p in pts)
      {
         if (seen.Add(VoxelKey(p.X, p.Y, p.Z, inv)))
         {
            outp.Add(p);
         }
      }
      return outp;
   }

   /// <summary>Aligns a sensor-frame scan to the map and returns the pose (laser→map)
   /// and tracking quality. A relative rotation prior, when given, seeds an extra
   /// hypothesis.</summary>
   public (Pose Pose, TrackingInfo Info) Register(IReadOnlyList<Vec3> sensorPoints, Pose? relPrior = null)
   {
      double voxel = _o.SourceVoxel;
      // deep stays at the configured voxel size and is what goes into the map. src may be
      // coarsened further, and is used only for alignment.
      List<Vec3> deep = Downsample(sensorPoints, voxel);
      List<Vec3> src = deep;

      // The local function reads src, voxel and the map counters at the time it is called. It
      // therefore reports the final source voxel and the map size before the current scan is
      // inserted.
      TrackingInfo Stamp(TrackingInfo info, string strategy) => info with
      {
         SourcePoints = src.Count, SourceVoxel = voxel, Strategy = strategy,
         MapPoints = _mapPoints, MapCells = _map.Count,
      };

      // Coarsens by 25 % per pass. For example 0.2 becomes 0.25, then 0.3125, and so on. The voxel
      // < 5 test runs before the multiply, so 4.9 can still grow to 6.125.
      while (src.Count > _o.MaxSourcePoints && voxel < 5d)
      {
         voxel *= 1.25;
         src = Downsample(deep, voxel);
      }

      // The first scan defines the map frame. It is inserted at identity and reported as Ok with
      // zero RMSE, and _prev stays at identity.
      if (_frames == 0)
      {
         InsertIntoMap(deep, Pose.Identity);
         _frames = 1;
         return (Pose.Identity, Stamp(new(src.Count, 0d, true), "init"));
      }

      // Applies the last frame-to-frame motion (_prevPrev⁻¹·_prev) once more on top of _prev.
      // After only the seeding frame, both poses are identity, so this equals _prev.
      Pose cv = _o.ConstantVelocityPrediction && _frames > 1 ? _prev * (_prevPrev.Inverse * _prev) : _prev;
      // Hypotheses: a large gyro delta is tried before prev.
      var hyps = new List<(string Tag, Pose Seed)>();

      if (relPrior is {} gap)
      {
         // The prior's rotation angle, converted to degrees. Rotations of at least
         // LargeRotationPriorDeg put the gyro seed first. Rotations under 0.3° drop the gyro seed
         // altogether, leaving only "prev".
         double angle = Pose.Identity.RotationAngleTo(gap) * 180d / Math.PI;
         // The gyro seed composes the prior onto _prev, not onto the constant-velocity prediction.
         Pose gyro = _prev * gap;

         if (angle >= _o.LargeRotationPriorDeg)
         {
            hyps.Add(("gyro", gyro));     // a large sensor gyro delta is a fact
            hyps.Add(("prev", cv));
         }
         else
         {
            hyps.Add(("prev", cv));
            if (angle >= 0.3)
            {
               hyps.Add(("gyro", gyro));
            }
         }
      }
      else
      {
         hyps.Add(("prev", cv));
      }

      // Acceptance demands both an inlier ratio and an RMSE bound. The recovery radius
      // is tried only when the nominal one accepts nothing.
      TrackingInfo? accepted = null;
      Pose bestPose = cv;
      string bestTag = "";
      TrackingInfo? last = null;
      // Both radii are tried in this order, and the second runs only if no seed was accepted at
      // the first.
      var radii = new[] {_o.MaxCorrespondenceDist, _o.RecoveryCorrespondenceDist};

      foreach (double radius in radii)
      {
         bool extended = radius != _o.MaxCorrespondenceDist;
         foreach ((string tag, Pose seed) in hyps)
         {
            // SourcePoints is stamped here so that InlierRatio is measured against the scan
            // actually aligned.
            TrackingInfo info = Align(src, seed, radius, out Pose pose) with {SourcePoints = src.Count};
            if (info.Ok && info.InlierRatio >= _o.MinInlierRatio && info.Rmse <= _o.MaxAcceptRmse)
            {
               // Among accepted results the one with the most inliers wins; on a tie the earlier
               // seed is kept.
               if (accepted is null || info.Inliers > accepted.Inliers)
               {
                  accepted = info; bestPose = pose; bestTag = extended ? $"{tag}-recovery" : tag;
               }
               // A good enough ratio skips the remaining seeds. The outer loop then stops as well,
               // because accepted is set.
               if (accepted.InlierRatio >= _o.GoodInlierRatio)
               {
                  break;
               }
            }
            else
            {
               // Only the first rejection is kept. If Align succeeded but the bounds failed, a low
               // inlier ratio is reported before a high residual; otherwise Align's own Fail is
               // kept.
               last ??= info with {Ok = false, Fail = info.Ok ? info.InlierRatio < _o.MinInlierRatio ? TrackFail.LowInlierRatio : TrackFail.HighResidual : info.Fail};
            }
         }
         if (accepted is not null)
         {
            break;
         }
      }

      Pose result;
      TrackingInfo info2;

      if (accepted is not null)
      {
         result = bestPose;
         info2 = Stamp(accepted, bestTag);
         _lostRun = 0;
      }
      else
      {
         // A lost frame takes the first seed as its pose, so a large gyro prior still moves the
         // pose when alignment fails.
         result = hyps[0].Seed;
         info2 = Stamp(last ?? new(0, 0d, false), "lost");
         // A value of 0 turns reset off. With 3, the third consecutive lost frame clears the map
         // and re-seeds it from this scan at the seed pose. info2 stays not-Ok, so the insert
         // further down does not add the scan a second time.
         if (_o.ResetAfterLostFrames > 0 && ++_lostRun >= _o.ResetAfterLostFrames)
         {
            ClearMap();
            InsertIntoMap(deep, result);
            _lostRun = 0;
            info2 = Stamp(info2, "reset");
         }
      }

      // The pose history advances on every frame, lost ones included.
      _prevPrev = _prev;
      _prev = result;
      _frames++;

      // Only accepted frames grow the map. A lost pose is unverified and would corrupt the map.
      if (info2.Ok)
      {
         InsertIntoMap(deep, result);   // deep, so later frames anchor to real geometry
      }

      // _frames counts the seeding frame too, so pruning happens on every 20th registered scan,
      // centred on the newest position.
      if (_frames % 20 == 0)
      {
         PruneMap(result.Translation);
      }

      return (result, info2);
   }

   /// <param name="result">Laser→map pose, mapping sensor points into the map frame.</param>
   private TrackingInfo Align(List<Vec3> src, Pose start, double radius, out Pose result)
   {
      Pose cur = start;
      int n = src.Count;
      // Coordinates are copied into separate arrays, which the chunks read concurrently without
      // writing to them.
      double[] sx = new double[n], sy = new double[n], sz = new double[n];

      for (int i = 0; i < n; i++)
      {
         sx[i] = src[i].X;
         sy[i] = src[i].Y;
         sz[i] = src[i].Z;
      }

      // Uses one chunk per 256 points, at most one per processor and never more than 64. For
      // example, 1000 points on 8 cores give min(8, 3) = 3 chunks, and fewer than 512 points
      // always give one chunk.
      int chunks = _o.Parallel ? Math.Clamp(Math.Min(Environment.ProcessorCount, n / 256), 1, 64) : 1;
      // Matched plane per source point, kept between search iterations.
      double[] pcx = new double[n], pcy = new double[n], pcz = new double[n];
      double[] pnx = new double[n], pny = new double[n], pnz = new double[n];
      // Marks points that have a usable plane. Each chunk writes only its own index range, so
      // these arrays are shared between chunks without conflict.
      bool[] pOk = new bool[n];
      var parts = new Partial[chunks];
      for (int c = 0; c < chunks; c++)
      {
         parts[c] = new();
      }

      int inliers = 0;
      double sse = 0d;
      int iters = 0;
      var A = new double[6, 6];
      var Bv = new double[6];

      // Point-to-plane Gauss-Newton. Planes are re-matched only on search iterations
      // and reused in between.
      for (int iter = 0; iter < _o.MaxIterations; iter++)
      {
         iters = iter + 1;
         // Freezes the pose for this whole pass, because cur is replaced only after every chunk
         // has finished.
         Pose at = cur;
         // For example, with InitialSearchIterations = 3 and SearchPeriod = 2, planes are
         // re-matched on iterations 0, 1, 2, 3, 5, 7 and so on. The other iterations reuse the
         // stored planes.
         bool search = iter < _o.InitialSearchIterations || (iter - _o.InitialSearchIterations) % Math.Max(1, _o.SearchPeriod) == 0;

         void Accumulate(int c)
         {
            Partial part = parts[c];
            Array.Clear(part.A);
            Array.Clear(part.B);
            part.Inliers = 0;
            part.Sse = 0d;
            Span<double> j = stackalloc double[6];
            // Products are taken in long to avoid int overflow. For example, n = 1000 in 3 chunks
            // gives the ranges [0,333), [333,666) and [666,1000).
            int begin = (int)((long)n * c / chunks);
            int end = (int)((long)n * (c + 1) / chunks);

            for (int i = begin; i < end; i++)
            {
               Vec3 q = at.Apply(new Vec3(sx[i], sy[i], sz[i]));
               Vec3 centroid, normal;

               if (search)
               {
                  // pOk is cleared before the search, so a point that fails now is also skipped on
                  // the reuse iterations that follow.
                  pOk[i] = false;
                  int found = NearestK(q, radius, part.Nbr, part.Nd);
                  if (found < MinNeighbours || !FitPlane(part.Nbr, found, _o.PlaneFitTolerance, out centroid, out normal))
                  {
                     continue;
                  }
                  pOk[i] = true;
                  pcx[i] = centroid.X; pcy[i] = centroid.Y; pcz[i] = centroid.Z;
                  pnx[i] = normal.X; pny[i] = normal.Y; pnz[i] = normal.Z;
               }
               else
               {
                  if (!pOk[i])
                  {
                     continue;
                  }
                  centroid = new Vec3(pcx[i], pcy[i], pcz[i]);
                  normal = new Vec3(pnx[i], pny[i], pnz[i]);
               }

               double r = normal.Dot(q - centroid);
               // Reused planes can fall behind the moving pose. On those iterations a point whose
               // plane distance exceeds the radius is dropped.
               if (!search && Math.Abs(r) > radius)
               {
                  continue;
               }

               // Cauchy weight with a 10 cm scale; Jacobian row is [q×n, n].
               double w = 1d / (1d + r / 0.1 * (r / 0.1));
               // The weight falls off with the plane distance: r = 0.1 gives w = 0.5 and r = 0.3
               // gives w = 0.1. The Jacobian is taken at the map-frame point q, matching the
               // left-multiplied update.
               j[0] = q.Y * normal.Z - q.Z * normal.Y;
               j[1] = q.Z * normal.X - q.X * normal.Z;
               j[2] = q.X * normal.Y - q.Y * normal.X;
               j[3] = normal.X;
               j[4] = normal.Y;
               j[5] = normal.Z;

               // Only the upper triangle (v ≥ u) is summed; it is mirrored after the chunks are
               // merged.
               for (int u = 0; u < 6; u++)
               {
                  // B accumulates −JᵀWr, so the solved step reduces the signed distances.
                  part.B[u] -= w * j[u] * r;
                  for (int v = u; v < 6; v++)
                  {
                     part.A[u * 6 + v] += w * j[u] * j[v];
                  }
               }

               part.Inliers++;
               // Sse is unweighted, so the reported RMSE is a plain distance that the Cauchy
               // weight does not change.
               part.Sse += r * r;
            }
         }

         if (chunks > 1)
         {
            Parallel.For(0, chunks, Accumulate);
         }
         else
         {
            Accumulate(0);
         }

         Array.Clear(A);
         Array.Clear(Bv);
         inliers = 0;
         sse = 0d;

         // Partials are merged in a fixed order, so the sums do not depend on how the threads were
         // scheduled.
         foreach (Partial p in parts)
         {
            for (int u = 0; u < 6; u++)
            {
               Bv[u] += p.B[u];
               for (int v = u; v < 6; v++)
               {
                  A[u, v] += p.A[u * 6 + v];
               }
            }

            inliers += p.Inliers;
            sse += p.Sse;
         }

         // Every failure exit returns the starting seed pose, not the partly refined cur.
         if (inliers < _o.MinInliers)
         {
            result = start;
            return new(inliers, 0d, false) {Fail = TrackFail.TooFewInliers, Iterations = iters};
         }

         for (int k = 0; k < 6; k++)
         {
            // A small diagonal damping keeps weakly constrained directions solvable, and the lower
            // triangle is then mirrored from the upper one.
            A[k, k] += 1e-6;
            for (int m = 0; m < k; m++)
            {
               A[k, m] = A[m, k];
            }
         }

         double[]? step = Solve6(A, Bv);
         if (step is null)
         {
            result = start;
            return new(inliers, 0d, false) {Fail = TrackFail.SingularSystem, Iterations = iters};
         }

         // rot is the norm of the rotation vector in radians; trans is in map units.
         double rot = Math.Sqrt(step[0] * step[0] + step[1] * step[1] + step[2] * step[2]);
         double trans = Math.Sqrt(step[3] * step[3] + step[4] * step[4] + step[5] * step[5]);

         if (!double.IsFinite(rot + trans))
         {
            result = start;
            return new(inliers, 0d, false) {Fail = TrackFail.NotFinite, Iterations = iters};
         }

         // A step is rejected when it exceeds 0.3 rad (about 17°) of rotation or 1 unit of
         // translation.
         if (rot > 0.3 || trans > 1d)
         {
            result = start;
            return new(inliers, 0d, false) {Fail = TrackFail.StepTooLarge, Iterations = iters};
         }

         // The increment is left-multiplied, so it acts in the map frame where q and the planes
         // live.
         cur = Pose.FromRotationVector(step[0], step[1], step[2], step[3], step[4], step[5]) * cur;

         if (rot < _o.ConvergenceThreshold && trans < _o.ConvergenceThreshold)
         {
            break;
         }
      }

      // Inliers and Sse come from the last accumulation pass, which ran at the pose before the
      // final step was applied.
      result = cur;
      // Root-mean-square point-to-plane distance over inliers.
      return new(inliers, Math.Sqrt(sse / Math.Max(1, inliers)), true) {Iterations = iters};
   }

   /// <summary>K nearest map points within <paramref name="radius"/>, written to
   /// <paramref name="best"/> sorted ascending by squared distance.</summary>
   private int NearestK(Vec3 p, double radius, Vec3[] best, double[] bestD2)
   {
      int c = 0;
      // The search covers every cell that overlaps the cube of half-width radius around p.
      double inv = 1d / _o.MapCell;
      double r2 = radius * radius;
      // For example, with MapCell = 1, p.X = 2.3 and radius = 0.5, the scan runs over cells x0 = 1
      // to x1 = 2.
      int x0 = (int)Math.Floor((p.X - radius) * inv), x1 = (int)Math.Floor((p.X + radius) * inv);
      int y0 = (int)Math.Floor((p.Y - radius) * inv), y1 = (int)Math.Floor((p.Y + radius) * inv);
      int z0 = (int)Math.Floor((p.Z - radius) * inv), z1 = (int)Math.Floor((p.Z + radius) * inv);

      for (int ix = x0; ix <= x1; ix++)
      {
         for (int iy = y0; iy <= y1; iy++)
         {
            for (int iz = z0; iz <= z1; iz++)
            {
               if (!_map.TryGetValue(CellKey(ix, iy, iz), out Cell? cell))
               {
                  continue;
               }
               Vec3[] pts = cell.P;

               for (int j = 0, count = cell.N; j < count; j++)
               {
                  Vec3 q = pts[j];
                  double dx = q.X - p.X, dy = q.Y - p.Y, dz = q.Z - p.Z, d = dx * dx + dy * dy + dz * dz;
                  // A point is skipped if it lies outside the radius, or if the buffer is full and
                  // the point is no closer than the current K-th neighbour.
                  if (d >= r2 || c == K && d >= bestD2[K - 1])
                  {
                     continue;
                  }

                  // Insertion into a K-slot sorted buffer, shifting farther entries up.
                  int i = c < K ? c++ : K - 1;
                  while (i > 0 && bestD2[i - 1] > d)
                  {
                     bestD2[i] = bestD2[i - 1];
                     best[i] = best[i - 1]; --i;
                  }
                  bestD2[i] = d;
                  best[i] = q;
               }
            }
         }
      }
      // Returns at most K, and 0 when no mapped point lies within the radius.
      return c;
   }

   /// <summary>PCA plane fit; rejects line-like neighbourhoods whose middle eigenvalue is
   /// below 2 % of the largest, and any neighbourhood with a point farther than
   /// <paramref name="tol"/> from the plane.</summary>
   private static bool FitPlane(Vec3[] pts, int n, double tol, out Vec3 centroid, out Vec3 normal)
   {
      centroid = default;
      normal = default;
      double a = 0, b = 0, c = 0;

      for (int i = 0; i < n; i++)
      {
         a += pts[i].X; b += pts[i].Y; c += pts[i].Z;
      }

      // The caller only passes n ≥ MinNeighbours, so the division is always by at least 6.
      a /= n; b /= n; c /= n;
      double xx = 0, xy = 0, xz = 0, yy = 0, yz = 0, zz = 0;

      for (int i = 0; i < n; i++)
      {
         double dx = pts[i].X - a;
         double dy = pts[i].Y - b;
         double dz = pts[i].Z - c;
         // Builds the unnormalized scatter matrix. Its scale does not affect the eigenvector or
         // the 2 % eigenvalue ratio.
         xx += dx * dx; xy += dx * dy; xz += dx * dz;
         yy += dy * dy; yz += dy * dz; zz += dz * dz;
      }

      if (!SmallestEigenvector(xx, xy, xz, yy, yz, zz, out Vec3 V, out double largest, out double middle))
      {
         return false;
      }

      // For example, largest = 1.0 and middle = 0.015 fail this test, because the points spread
      // along a line rather than a plane.
      if (middle < 0.02 * largest)
      {
         return false;
      }

      centroid = new(a, b, c);
      for (int i = 0; i < n; i++)
      {
         // Every neighbour must lie within tol of the plane through the centroid; a single outlier
         // rejects the whole fit.
         if (Math.Abs(V.X * (pts[i].X - a) + V.Y * (pts[i].Y - b) + V.Z * (pts[i].Z - c)) > tol)
         {
            return false;
         }
      }
      normal = V;
      return true;
   }

   /// <summary>Unit eigenvector of the smallest eigenvalue of a symmetric 3×3 matrix,
   /// plus its largest and middle eigenvalues (closed-form trigonometric solution).</summary>
   internal static bool SmallestEigenvector(double a00, double a01, double a02, double a11, double a12, double a22, out Vec3 vec, out double largest, out double middle)
   {
      vec = default;
      largest = middle = 0d;
      // Sum of the squared off-diagonal terms, used to detect a matrix that is already diagonal.
      double off = a01 * a01 + a02 * a02 + a12 * a12;

      if (off < 1e-30)
      {
         // Already diagonal.
         double d0 = a00, d1 = a11, d2 = a22;
         if (d0 <= d1 && d0 <= d2)
         {
            vec = new Vec3(1d, 0d, 0d);
            largest = Math.Max(d1, d2);
            middle = Math.Min(d1, d2);
         }
         else if (d1 <= d2)
         {
            vec = new Vec3(0d, 1d, 0d);
            largest = Math.Max(d0, d2);
            middle = Math.Min(d0, d2);
         }
         else
         {
            vec = new Vec3(0d, 0d, 1d);
            largest = Math.Max(d0, d1);
            middle = Math.Min(d0, d1);
         }
         // This fails only when every eigenvalue is at or below 1e-12, as happens when all the
         // points coincide.
         return largest > 1e-12;
      }

      double mean = (a00 + a11 + a22) / 3d;
      // The matrix is shifted by its mean eigenvalue and scaled, so that det(B)/2 = cos 3φ. The
      // eigenvalues are then mean + 2·scale·cos(φ + 2πk/3).
      double scale = Math.Sqrt(((a00 - mean) * (a00 - mean) + (a11 - mean) * (a11 - mean) + (a22 - mean) * (a22 - mean) + 2d * off) / 6d);
      double b00 = (a00 - mean) / scale, b11 = (a11 - mean) / scale, b22 = (a22 - mean) / scale;
      double b01 = a01 / scale, b02 = a02 / scale, b12 = a12 / scale;
      double halfDet = (b00 * (b11 * b22 - b12 * b12) - b01 * (b01 * b22 - b12 * b02) + b02 * (b01 * b12 - b11 * b02)) / 2d;
      // The clamp absorbs rounding that would push the argument of Acos just outside [−1, 1].
      double phi = Math.Acos(Math.Clamp(halfDet, -1d, 1d)) / 3d;
      double e0 = mean + 2d * scale * Math.Cos(phi);
      double e2 = mean + 2d * scale * Math.Cos(phi + 2.0943951023931953);   // 2π/3
      // The middle eigenvalue comes from the trace, since the three eigenvalues sum to 3·mean.
      double e1 = 3d * mean - e0 - e2;
      largest = e0;
      middle = e1;

      if (e0 <= 1e-12)
      {
         return false;
      }

      // Eigenvector of e2: the largest cross product of the rows of (A − e2·I).
      double m00 = a00 - e2, m11 = a11 - e2, m22 = a22 - e2;
      // Each vector is the cross product of one pair of rows. Any such product is orthogonal to
      // both rows, and therefore lies in the null space of A − e2·I.
      var r0 = new Vec3(a01 * a12 - a02 * m11, a02 * a01 - m00 * a12, m00 * m11 - a01 * a01);
      var r1 = new Vec3(a01 * m22 - a02 * a12, a02 * a02 - m00 * m22, m00 * a12 - a01 * a02);
      var r2 = new Vec3(m11 * m22 - a12 * a12, a12 * a02 - a01 * m22, a01 * a12 - m11 * a02);
      double n0 = r0.Dot(r0), n1 = r1.Dot(r1), n2 = r2.Dot(r2);
      // The longest cross product is chosen because it is the least affected by cancellation.
      Vec3 pick = n0 >= n1 && n0 >= n2 ? r0 : n1 >= n2 ? r1 : r2;
      double len = pick.Norm;

      // A near-zero length means no pair of rows gives a stable direction, so no unit eigenvector
      // is returned.
      if (len < 1e-18)
      {
         return false;
      }

      vec = pick * (1d / len);
      return true;
   }

   /// <summary>Solves the 6×6 system by Gaussian elimination with partial pivoting;
   /// null when a pivot vanishes.</summary>
   private static double[]? Solve6(double[,] A, double[] b)
   {
      // Works on an augmented copy, so the caller's A and b are left unchanged.
      var m = new double[6, 7];

      for (int row = 0; row < 6; row++)
      {
         for (int col = 0; col < 6; col++)
         {
            m[row, col] = A[row, col];
         }
         m[row, 6] = b[row];
      }

      for (int col = 0; col < 6; col++)
      {
         int pivot = col;
         for (int row = col + 1; row < 6; row++)
         {
            if (Math.Abs(m[row, col]) > Math.Abs(m[pivot, col]))
            {
               pivot = row;
            }
         }

         // The pivot test uses an absolute threshold, not one relative to the size of the matrix.
         if (Math.Abs(m[pivot, col]) < 1e-12)
         {
            return null;
         }

         if (pivot != col)
         {
            for (int j = 0; j < 7; j++)
            {
               (m[col, j], m[pivot, j]) = (m[pivot, j], m[col, j]);
            }
         }

         for (int row = col + 1; row < 6; row++)
         {
            double factor = m[row, col] / m[col, col];
            for (int j = col; j < 7; j++)
            {
               m[row, j] -= factor * m[col, j];
            }
         }
      }

      var x = new double[6];
      // Back substitution: the elimination above leaves an upper-triangular system.
      for (int row = 5; row >= 0; row--)
      {
         double sum = m[row, 6];
         for (int j = row + 1; j < 6; j++)
         {
            sum -= m[row, j] * x[j];
         }
         x[row] = sum / m[row, row];
      }
      return x;
   }

   private void InsertIntoMap(List<Vec3> sensorPts, Pose pose)
   {
      // A point closer than MapVoxel to an existing point in the same cell is dropped. Points in
      // neighbouring cells are not checked.
      double minDist2 = _o.MapVoxel * _o.MapVoxel;

      foreach (Vec3 p in sensorPts)
      {
         Vec3 m = pose.Apply(p);
         // Uses the same cell size and offset packing as NearestK, so inserted points can be found
         // again.
         long key = CellKey((int)Math.Floor(m.X / _o.MapCell), (int)Math.Floor(m.Y / _o.MapCell), (int)Math.Floor(m.Z / _o.MapCell));

         if (!_map.TryGetValue(key, out Cell? cell))
         {
            _map[key] = cell = new();
         }
         bool dup = false;

         for (int i = 0; i < cell.N; ++i)
         {
            Vec3 q = cell.P[i] - m;
            if (q.Dot(q) < minDist2)
            {
               dup = true;
               break;
            }
         }

         if (!dup)
         {
            cell.Add(m);
            _mapPoints++;
         }
      }
   }

   internal void ClearMap()
   {
      _map.Clear();
      _mapPoints = 0;
   }

   private void PruneMap(Vec3 center)
   {
      double maxR = _o.MaxMapRadius;
      // Keys are collected first, because the dictionary cannot be modified while it is being
      // enumerated.
      var dead = new List<long>();

      foreach (KeyValuePair<long, Cell> kv in _map)
      {
         // A cell's first point stands for its position. With MaxMapRadius = 100 and MapCell = 1,
         // cells whose first point lies more than 101 from the centre are removed, and empty cells
         // are removed too.
         if (kv.Value.N == 0 || (kv.Value.P[0] - center).Dot(kv.Value.P[0] - center) > (maxR + _o.MapCell) * (maxR + _o.MapCell))
         {
            dead.Add(kv.Key);
         }
      }
      foreach (long k in dead)
      {
         if (_map.TryGetValue(k, out Cell? cell))
         {
            _mapPoints -= cell.N;
         }
         _map.Remove(k);
      }
   }
}
