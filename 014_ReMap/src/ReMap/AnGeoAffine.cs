/*
 * Fits a 2D rotation, uniform scale and translation between matched point sets by least squares,
 * then applies it to coordinates and drawing points. CreateFrom stores the local XY of the source
 * points. CreateToNew2 must come after it: it reads the targets, solves the fit and loads the
 * coefficients into the shared AnAttTransform. Each ApplyTo overload and ApplyRototraslazione go
 * through that one transform.
 */
using System;
using System.Collections.Generic; // List
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace ReMap
{
   /// <summary>
   /// Classe per la rototraslazione.
   /// </summary>
   public class AnGeoAffine
   {
      //=================//
      // ATTRIBUTI       //
      //=================//
      // Attributi privati //
      private Point2d[] g_ptFrom = new Point2d[3];
      private Point2d[] g_ptTo = new Point2d[3];
      /// <summary>
      /// Scale 1 and angle 0 stay until a fit gives non-NaN values; a NaN fit leaves the last good
      /// values here.
      /// </summary>
      private double m_dScale = 1;
      private double m_dAngle;
      private AnAttTransform at = new AnAttTransform();

      //
      // Gettable Attributes //
      /// <summary>
      /// Rotazione calcolata.
      /// </summary>
      public double AN
      {
         get { return m_dAngle; }
      }
      /// <summary>
      /// Scala calcolata.
      /// </summary>
      public double SC
      {
         get { return m_dScale; }
      }
      //

      //===============//
      // METODI        //
      //===============//
      // Public //
      public void CreateFrom(List<AnpPoint> cPointsFrom)
      {
         g_ptFrom = new Point2d[cPointsFrom.Count];
         for (int i = 0; i < cPointsFrom.Count; i++)
         {
            Point3d p = cPointsFrom[i].PointLocal;
            g_ptFrom[i] = new Point2d(p.X, p.Y);
         }
      }

      public void CreateToNew2(List<AnpPoint> cPointsTo)
      {
         // Pairs are matched by index, target i with source i, so CreateFrom must have stored at
         // least this many points; extra source points are ignored.
         int nCounter = cPointsTo.Count;
         g_ptTo = new Point2d[nCounter];
         // Carico i punti.
         for (int i = 0; i < nCounter; i++)
         {
            Point3d p = cPointsTo[i].Point;
            g_ptTo[i] = new Point2d(p.X, p.Y);
         }
         //
         // Inizializzo allocando lo spazio
         double[] x1 = new double[nCounter];
         for (int i = 0; i < nCounter; i++)
         {
            x1[i] = g_ptFrom[i].X;
         }
         double[] y1 = new double[nCounter];
         for (int i = 0; i < nCounter; i++)
         {
            y1[i] = g_ptFrom[i].Y;
         }
         double[] xt = new double[nCounter];
         for (int i = 0; i < nCounter; i++)
         {
            xt[i] = g_ptTo[i].X;
         }
         double[] yt = new double[nCounter];
         for (int i = 0; i < nCounter; i++)
         {
            yt[i] = g_ptTo[i].Y;
         }

         // Baricentri
         double dXmed = 0;
         double dYmed = 0;
         double dXtmed = 0;
         double dYtmed = 0;
         for (int i = 0; i < nCounter; i++)
         {
            dXmed = dXmed + x1[i];
            dYmed = dYmed + y1[i];
            dXtmed = dXtmed + xt[i];
            dYtmed = dYtmed + yt[i];
         }
         // With an empty list these are 0/0 and give NaN, which spreads to every coefficient and
         // makes AnAttTransform.ApplyTo leave points unchanged.
         dXmed = dXmed / nCounter;
         dYmed = dYmed / nCounter;
         dXtmed = dXtmed / nCounter;
         dYtmed = dYtmed / nCounter;

         // Calcolo le coordinate delta.
         double[] dU = new double[nCounter];
         double[] dV = new double[nCounter];
         double[] dUt = new double[nCounter];
         double[] dVt = new double[nCounter];
         // Centring both sets removes the translation, so rotation and scale are solved on the
         // deltas alone.
         for (int i = 0; i < nCounter; i++)
         {
            dU[i] = x1[i] - dXmed;
            dV[i] = y1[i] - dYmed;
            dUt[i] = xt[i] - dXtmed;
            dVt[i] = yt[i] - dYtmed;
         }

         // Calcolo le funzioni di variabile complessa.
         double dSumuut = 0;
         double dSumvvt = 0;
         double dSumuvt = 0;
         double dSumvut = 0;
         double dSumuu = 0;
         double dSumvv = 0;
         for (int i = 0; i < nCounter; i++)
         {
            dSumuut = dSumuut + dU[i] * dUt[i];
            dSumvvt = dSumvvt + dV[i] * dVt[i];
            dSumuvt = dSumuvt + dU[i] * dVt[i];
            dSumvut = dSumvut + dV[i] * dUt[i];
            dSumuu = dSumuu + dU[i] * dU[i];
            dSumvv = dSumvv + dV[i] * dV[i];
         }
         // Modelling the target delta as (a·u + b·v, −b·u + a·v), least squares gives a = s·cos θ
         // and b = s·sin θ; if all source points coincide the denominator is zero and both are
         // NaN. Example: source (0,0),(1,0) to target (0,0),(0,1) gives u = −0.5, 0.5 and vt =
         // −0.5, 0.5, so a = 0, b = −0.5/0.5 = −1, θ = −90° and s = 1: a counter-clockwise turn
         // comes out negative.
         double dConstant = (dSumuut + dSumvvt) / (dSumuu + dSumvv);
         double dLineare = (dSumvut - dSumuvt) / (dSumuu + dSumvv);
         // Atan2 keeps the quadrant, so a rotation beyond −90° to +90° is not folded and the
         // scale stays positive.
         double dAngle = System.Math.Atan2(dLineare, dConstant);
         if (!double.IsNaN(dAngle))
            m_dAngle = dAngle;
         double dScale = System.Math.Sqrt(System.Math.Pow(dConstant, 2) + System.Math.Pow(dLineare, 2));
         if (!double.IsNaN(dScale))
            m_dScale = dScale;

         // Calcolo gli scostamenti.
         double dXspost = dXtmed - dXmed * dScale * System.Math.Cos(dAngle) - dYmed * dScale * System.Math.Sin(dAngle);
         double dYspost = dYtmed + dXmed * dScale * System.Math.Sin(dAngle) - dYmed * dScale * System.Math.Cos(dAngle);

         // Applico quanto ricercato alla funzione di rototraslazione.
         at.fAXx = System.Math.Cos(dAngle) * dScale;
         at.fAXy = System.Math.Sin(dAngle) * dScale;
         at.fAYx = -System.Math.Sin(dAngle) * dScale;
         at.fAYy = System.Math.Cos(dAngle) * dScale;
         at.fBX = dXspost;
         at.fBY = dYspost;
      }

      public void ApplyTo(ref double x1, ref double y1)
      {
         at.ApplyTo(ref x1, ref y1);
      }

      public void ApplyTo(ref Point3d cPoint)
      {
         double dx = cPoint.X;
         double dy = cPoint.Y;
         at.ApplyTo(ref dx, ref dy);
         cPoint = new Point3d(dx, dy, cPoint.Z);
      }

      /// <summary>
      /// Applica ai punti le tranformazioni necessarie.
      /// </summary>
      /// <param name="cPointsFromList"></param>
      public void ApplyRototraslazione(ref List<AnpPoint> cPointsFromList)
      {
         for (int i = 0; i < cPointsFromList.Count; i++)
         {
            AnpPoint cPoint = cPointsFromList[i];
            // The input is always the local position; the result moves the drawing object and
            // becomes Point.
            Point3d p = cPoint.PointLocal;// Locale
            double x = p.X;
            double y = p.Y;
            at.ApplyTo(ref x, ref y);
            // Map
            AnpPromptMng.SetPosition(cPoint.ObjectId, new Point3d(x, y, p.Z));
            cPoint.Point = new Point3d(x, y, p.Z);
            // Writing the item back keeps the update whether AnpPoint is a class or a struct.
            cPointsFromList[i] = cPoint;
         }
      }
   } // Fine Classe
} //Fine namespace
