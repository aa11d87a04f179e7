/*
 * Distorts a picture of coordinates in place, where each pixel stores a point's X, Y and W in
 * planes 0, 1 and 2, through a rotationally symmetric distortion. A subclass supplies the forward
 * radius curve, an iterative inverse taking a start value, point distortion and an identity test.
 * Exact forward mode distorts each point directly. The other modes sample the forward curve on [0,
 * 1], fit a cubic spline, and rescale each point's (X, Y) by the interpolated radius over its own.
 */
using System;
using CalneDor.Base;
using CalneDor.Base.Math;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Jobs;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra;

namespace CalneDor.Stitching
{
  public abstract class RadialLensDistortion : LensDistortion
  {
    /// <summary>
    /// Upper end of the sampled source radius; forward interpolation zeros points beyond it.
    /// </summary>
    protected const double MaximumRadiusSource = 1;

    protected abstract bool IsIdentityTransform
    {
      get;
    }

    public override void DistortCoords
    (
      CoordsPicture pictureCoords,
      bool forward,
      bool approximate,
      ProcessingOptions processingOptions = null
    )
    {

      CalneDor.Base.Checks.CheckPicture(pictureCoords, true);

      // An identity distortion leaves the data untouched and skips building the table.
      if (IsIdentityTransform)
        return;

      var distortRadiusForward = GetDistortRadiusForward();
      var distortRadiusInverse = GetDistortRadiusInverse();

      int width = pictureCoords.Width;
      int height = pictureCoords.Height;

      var data = (float[,,])pictureCoords.Data;

      if (forward && !approximate)
      {

        for
        (
          int iy = 0;
          iy < height;
          iy++
        )
        {
          for
          (
            int ix = 0;
            ix < width;
            ix++
          )
          {

            var p = new Point
            (
              data[0, iy, ix],
              data[1, iy, ix],
              data[2, iy, ix]
            );

            // Exact forward mode applies no radius limit, and undefined points keep their stored
            // values in every mode.
            if (!p.IsUndefined)
            {

              p = DistortPointForward(p);

              data[0, iy, ix] = (float)p.X;
              data[1, iy, ix] = (float)p.Y;
              data[2, iy, ix] = (float)p.W;

            }

          }
        }


        return;

      }

      // The sample count follows the picture diagonal: 640×480 gives d = 400, n = 800 and 801
      // samples at 0, 1/800, …, 1.
      double d =
        MathUtils.Norm
        (
          width,
          height
        )
        /
        2;

      int n = (int)
        Math.Ceiling
        (
          d * 2
        );

      int count = n + 1;

      var interpolationCurvesX = new double[count];
      var interpolationCurvesY = new double[count];

      if (forward)
      {

        for
        (
          int i = 0;
          i < count;
          i++
        )
        {

          double x = i * 1.0 / n;

          interpolationCurvesX[i] = x;
          interpolationCurvesY[i] = distortRadiusForward(x);

        }

      }
      else
      {

        for
        (
          int i = 0;
          i < count;
          i++
        )
        {

          // The inverse table swaps the roles, so the spline maps distorted radius back to source
          // radius; its knots rise only while the forward curve increases on [0, 1].
          double x = i * 1.0 / n;

          interpolationCurvesX[i] = distortRadiusForward(x);
          interpolationCurvesY[i] = x;

        }

      }

      var lensDistortionInterpolation = Interpolate.CubicSpline
      (
        interpolationCurvesX,
        interpolationCurvesY
      );

      // The spline covers only [0, 1] in source or [0, f(1)] in target radius. Points beyond that,
      // or at the centre where the ratio is undefined, become (0, 0, 0), W included.
      double maximumRadiusDistorted = forward ?
        MaximumRadiusSource :
        GetMaximumRadiusTarget();

      if (forward)
      {

        for
        (
          int iy = 0;
          iy < height;
          iy++
        )
        {
          for
          (
            int ix = 0;
            ix < width;
            ix++
          )
          {
            var pSource = new Point
            (
              data[0, iy, ix],
              data[1, iy, ix],
              data[2, iy, ix]
            );

            if (!pSource.IsUndefined)
            {
              double px = MathUtils.Norm(pSource.X, pSource.Y);

              if (Precision.AlmostEqual(px, 0) || px > maximumRadiusDistorted)
              {
                data[0, iy, ix] = 0;
                data[1, iy, ix] = 0;
                data[2, iy, ix] = 0;
              }
              else
              {
                double py = lensDistortionInterpolation.Interpolate(px);
                // Scaling both coordinates by py/px keeps the direction and changes only the
                // radius.
                double qq = py / px;

                data[0, iy, ix] = (float)(pSource.X * qq);
                data[1, iy, ix] = (float)(pSource.Y * qq);
                data[2, iy, ix] = (float)pSource.W;
              }
            }
          }
        }

        return;

      }

      // Inverse direction.

      if (approximate)
      {

        // The approximate inverse takes the swapped spline's value as the final radius.
        for
        (
          int iy = 0;
          iy < height;
          iy++
        )
        {
          for
          (
            int ix = 0;
            ix < width;
            ix++
          )
          {
            var pSource = new Point
            (
              data[0, iy, ix],
              data[1, iy, ix],
              data[2, iy, ix]
            );

            if (!pSource.IsUndefined)
            {
              double px = MathUtils.Norm(pSource.X, pSource.Y);

              if (Precision.AlmostEqual(px, 0) || px > maximumRadiusDistorted)
              {
                data[0, iy, ix] = 0;
                data[1, iy, ix] = 0;
                data[2, iy, ix] = 0;
              }
              else
              {
                double py = lensDistortionInterpolation.Interpolate(px);
                double qq = py / px;

                data[0, iy, ix] = (float)(pSource.X * qq);
                data[1, iy, ix] = (float)(pSource.Y * qq);
                data[2, iy, ix] = (float)pSource.W;
              }
            }
          }
        }

        return;

      }

      for
      (
        int iy = 0;
        iy < height;
        iy++
      )
      {
        for
        (
          int ix = 0;
          ix < width;
          ix++
        )
        {

          var pSource = new Point
          (
            data[0, iy, ix],
            data[1, iy, ix],
            data[2, iy, ix]
          );

          if (!pSource.IsUndefined)
          {

            double px = MathUtils.Norm(pSource.X, pSource.Y);

            if (Precision.AlmostEqual(px, 0) || px > maximumRadiusDistorted)
            {
              data[0, iy, ix] = 0;
              data[1, iy, ix] = 0;
              data[2, iy, ix] = 0;
            }
            else
            {

              double py = lensDistortionInterpolation.Interpolate(px);

              // The exact inverse uses the spline value as the starting guess for the subclass's
              // iterative inverse, so its fixed iterations begin near the answer.
              py = distortRadiusInverse(px, py);

              double qq = py / px;

              data[0, iy, ix] = (float)(pSource.X * qq);
              data[1, iy, ix] = (float)(pSource.Y * qq);
              data[2, iy, ix] = (float)pSource.W;

            }
          }

        }
      }

    }

    /// <summary>
    /// Forward radius curve that is sampled to build the lookup table.
    /// </summary>
    protected abstract Func<double, double> GetDistortRadiusForward();

    /// <summary>
    /// Inverse radius taking the distorted radius and a starting guess.
    /// </summary>
    protected abstract Func<double, double, double> GetDistortRadiusInverse();

  }
}
