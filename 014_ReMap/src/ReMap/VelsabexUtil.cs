using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AcadInt=Autodesk.AutoCAD.Interop;
using AcadComm=Autodesk.AutoCAD.Interop.Common;
using AcadOld=Autodesk.AutoCAD.Interop;
using AcadDb=Autodesk.AutoCAD.DatabaseServices;
using AcadGeo=Autodesk.AutoCAD.Geometry;
using AuCol=Autodesk.AutoCAD.Colors;


namespace ReMap
{
  /// <summary>
  /// Static helpers shared by the add-in commands: parsing, point lists, geometry tests, heights,
  /// colours and slope labels.
  /// </summary>
  public class VelsabexUtil
  {
    /// <summary>
    /// Imposta il focus nuovamente su AutoCAD
    /// </summary>
    [DllImport("user32.dll")]
    static extern IntPtr SetFocus(IntPtr hwnd);

    /// <summary>
    /// Returns at once when the active document has been destroyed; otherwise it currently does
    /// nothing either.
    /// </summary>
    public static void AcSetFocus()
    {
      if (Program.Document.DocumentDestroyed)
        return;
    }

    /// <summary>
    /// Converte un numero in formato stringa in un numero double
    /// </summary>
    /// <param name="csExpression"></param>
    /// <returns></returns>
    public static double ConvertToDouble(String csExpression)
    {
      System.Globalization.CultureInfo cCultureInfo;
      System.Globalization.NumberFormatInfo cNumberFormatInfo;

      cCultureInfo = new System.Globalization.CultureInfo("en-US");
      cNumberFormatInfo = cCultureInfo.NumberFormat;
      // Null or empty input yields 0, the same value as an unparsable string.
      if (string.IsNullOrEmpty(csExpression)) return 0;            

      // Commas become dots so both "3,5" and "3.5" parse as 3.5 with the en-US format, whatever
      // the machine culture.
      csExpression = csExpression.Replace(',', '.');

      double dValue;
      // A failed parse is ignored and leaves dValue at 0, so "abc" and "0" both return 0.
      Double.TryParse(Convert.ToString(csExpression),
                                  System.Globalization.NumberStyles.Any,
                                  cNumberFormatInfo,
                                  out dValue);
      return dValue;
    }

    /// <summary>
    /// Traduce una lista di punti 3D in punti Velsabex
    /// </summary>
    /// <param name="cPointsIn"></param>
    /// <param name="cPointType"></param>
    /// <param name="cPointsOut"></param>
    public static void GetVelsabexPoints(List<AcadGeo.Point3d> cPointsIn, VelsabexPointType cPointType, out List<VelsabexPoint> cPointsOut)
    {
      cPointsOut = new List<VelsabexPoint>();       
      for (int cnt = 0; cnt < cPointsIn.Count; cnt++)
      {
        AcadGeo.Point3d csPointIn = cPointsIn[cnt];
        VelsabexPoint cVelsabexPoint = new VelsabexPoint("", csPointIn, cPointType);
        cPointsOut.Add(cVelsabexPoint);
      }
    }
    /// <summary>
    /// restituisce la lista di punti Velsabex  da una lista di punti 
    /// </summary>
    /// <param name="cPointsIn"></param>
    /// <param name="cPointsOut"></param>
    public static void GetPoints(List<VelsabexPoint> cPointsIn,  out List<AcadGeo.Point3d> cPointsOut)
    {
      cPointsOut = new List<AcadGeo.Point3d>();
      for (int cnt = 0; cnt < cPointsIn.Count; cnt++)
      {
        VelsabexPoint csPointIn = cPointsIn[cnt];
        cPointsOut.Add(csPointIn.Point);
      }
    }
    /// <summary>
    /// Function to check if a point is in the rectangle of a segment
    /// </summary>
    /// <param name="cP"></param>
    /// <param name="cPointSeg1"></param>
    /// <param name="cPointSeg2"></param>
    /// <returns></returns>
    public static Boolean PointInSegment(AcadGeo.Point3d cP,
      AcadGeo.Point3d cPointSeg1,
      AcadGeo.Point3d cPointSeg2
      )
    {
      // Bounding-box test only: the point must lie inside the rectangle spanned by the two ends,
      // not on the line itself. Coordinates are rounded to 2 decimals first, so 1.004 counts as
      // equal to 1.00.
      if (cPointSeg1.X < cPointSeg2.X)
      {
        if (Math.Round(cP.X, 2) > Math.Round(cPointSeg2.X, 2)
        || (Math.Round(cP.X, 2) < Math.Round(cPointSeg1.X, 2))) return false;
      }
      else
      {
        if (Math.Round(cP.X, 2) > Math.Round(cPointSeg1.X, 2)
        || (Math.Round(cP.X, 2) < Math.Round(cPointSeg2.X, 2)))  return false;
      }
      if (cPointSeg1.Y < cPointSeg2.Y)
      {
        if (Math.Round(cP.Y, 2) > Math.Round(cPointSeg2.Y, 2)
        || (Math.Round(cP.Y, 2) < Math.Round(cPointSeg1.Y, 2))) return false;
      }
      else
      {
        if (Math.Round(cP.Y, 2) > Math.Round(cPointSeg1.Y, 2)
        || (Math.Round(cP.Y, 2) < Math.Round(cPointSeg2.Y, 2))) return false;
      }
      return true;
    }

    /// <summary>
    /// controlla se una polyline è contenuta in un'altra
    /// </summary>
    /// <param name="cPolyIn"></param>
    /// <param name="cPolyOut"></param>
    /// <returns></returns>
    public static Boolean PolyLineInPolygon(List<AcadGeo.Point3d> cPolyIn, List<AcadGeo.Point3d> cPolyOut)
    {
      // An empty inner list returns true; only the vertices are tested, so edges that cross the
      // outer polygon are not detected.
      foreach(AcadGeo.Point3d csPoint in cPolyIn)
        {
          if (PointInPolygon(csPoint, cPolyOut) == false) return false;
        }
      return true;
    }
    /// <summary>
    /// Controlla se un puntosi trova all'interno di una polylinea
    /// </summary>
    /// <param name="p"></param>
    /// <param name="poly"></param>
    /// <returns></returns>
    public static Boolean PointInPolygon(AcadGeo.Point3d p, List<AcadGeo.Point3d> poly)
    {
      int i;
      double dy;
      int rcross, ccross;
      bool curr, prev = false;
      bool rflag = false;
      bool cflag = false;

      rflag = false;
      //3DRuntime error divide by zero
      if (poly.Count<2) return false;
      // Starts from the last vertex so the closing edge back to the first vertex is included.
      AcadGeo.Point3d q = poly[poly.Count - 1];
      AcadGeo.Point3d qq = q;  
      // This first flag is computed from the untruncated dy, like the later tests.
      prev = (dy = q.Y - p.Y) >= 0;
      rcross = 0;
      ccross = 0;
      for (i = 0; i < poly.Count; i++)
      {
        // Odd indices load q and even indices load qq, so q and qq always hold two consecutive
        // vertices as the loop walks the edges.
        if ((i & 1) != 0)
        {
          q = poly[i];
          prev = (dy = q.Y - p.Y) >= 0;

        }
        else
        {
          qq = poly[i];
          cflag = qq.Y >= p.Y;
        }
        // The edge does not straddle the horizontal line through p, so it cannot be crossed.
        if (prev == cflag) continue;
        // Both ends are on the same side in X: the edge is crossed only if both lie at or right of
        // p.
        if ((curr = (q.X >= p.X)) == (qq.X >= p.X))
        {
          if (curr)  rcross++;
          continue;

        }
        // Computes the X where the edge meets the horizontal line through p and counts a crossing
        // when it lies at or right of p.
        if (q.X - dy * (qq.X - q.X) / (qq.Y - q.Y) >= p.X)  rcross++;
      }
      // An odd number of crossings means the point is inside.
      return (rcross & 1) != 0;
    }

    /// <summary>
    /// Restituisce la class Color  in base all'indice colore
    /// </summary>
    /// <param name="nIndex"></param>
    /// <returns></returns>
    public static System.Drawing.Color GetColor(Int16 nIndex)
    {
      // ColorMethod.None is passed with the index; the RGB value comes from the AutoCAD colour
      // object.
      AuCol.Color cColor = AuCol.Color.FromColorIndex(AuCol.ColorMethod.None, nIndex);
      return cColor.ColorValue;
    }

    /// <summary>
    /// Restituisce il codice ByColor a partire dalla class Color
    /// </summary>
    /// <param name="cColor"></param>
    /// <returns></returns>
    public static Int16 GetColorIndex(System.Drawing.Color cColor)
    {
      // The index returned is whatever AutoCAD gives for an RGB colour, which may not be a close
      // palette match.
      AuCol.Color cAcColor = AuCol.Color.FromRgb(cColor.R, cColor.G, cColor.B);
      return cAcColor.ColorIndex;
    }

    /// <summary>
    /// Each point becomes a double[3] {X, Y, Z}, the layout the ActiveX interop expects for
    /// coordinates.
    /// </summary>
    public static void ConvertPoints3DinXYZ(List<AcadGeo.Point3d> cPointsIn, out System.Collections.ArrayList cPointsOut)
    {
      cPointsOut= new System.Collections.ArrayList();  
      foreach (AcadGeo.Point3d cPoint in cPointsIn)
      {
        double[] dPointOut = new double[3] ;
        dPointOut[0] = cPoint.X;
        dPointOut[1] = cPoint.Y;
        dPointOut[2] = cPoint.Z;
        cPointsOut.Add(dPointOut);
      }
    }
    /// <summary>
    /// ritorna un alfanumerico che eprime la posizione di un punto rispetto a un triangolo
    /// </summary>
    /// <param name="cPointa"></param>
    /// <param name="cPointb"></param>
    /// <param name="cPointc"></param>
    /// <param name="cPointp"></param>
    /// <returns></returns>
    public static int PointInTriangle(AcadGeo.Point3d cPointa, 
                                               AcadGeo.Point3d cPointb,
                                               AcadGeo.Point3d cPointc,
                                               AcadGeo.Point3d cPointp)
    {
      int nRes;
      // Collinear vertices form no triangle, so every point counts as outside.
      if (Segno(cPointa,cPointb,cPointc)==0 ) return 0;
      // Uso il prodotto scalare come criterio determinare su che lato della retta si trova il punto.
      double byase = Segno(cPointa,cPointb, cPointc) * Segno(cPointa,cPointb, cPointp);
      double cyase  = Segno(cPointb, cPointc, cPointa) * Segno(cPointb, cPointc, cPointp);
      double ayase = Segno(cPointc, cPointa, cPointb) * Segno(cPointc, cPointa, cPointp);
      // Se il prodotto scalare è <0 significa che il vertice contatore è in senso opposta agli altri due (punto p all'esterno del triangolo)
      // Se =0 significa che il vertice p è nel verso della retta che passa per gli altri due.
      if (byase<0 || cyase < 0 || ayase < 0)
      {
        nRes = 0;
      }
      else
      {
        if (byase == 0 || cyase == 0 || ayase == 0)
        {
          nRes = 1; ////'sul bordo
        }
        else
        {
          nRes = 2; ////dentro
        }
      }
      return nRes;
    }
    /// <summary>
    ///  ritorna 0 il vertice è over 1 segno positivo, segno negativo -1 
    /// </summary>
    /// <param name="cPointa"></param>
    /// <param name="cPointb"></param>
    /// <param name="cPointp"></param>
    /// <returns></returns>
    private static int Segno(AcadGeo.Point3d cPointa,
                                      AcadGeo.Point3d cPointb,
                                      AcadGeo.Point3d cPointp)
    {
      // Tolerance below which p is treated as lying on the line through a and b.
      double d1 = Math.Pow(18 , -6);
      double d2 = cPointp.X * (cPointa.Y - cPointb.Y) - cPointp.Y * (cPointa.X - cPointb.X) + cPointa.X * cPointb.Y - cPointa.Y * cPointb.X;
      // Se il prodotto scalare è <0 significa che il vertice contatore è in senso opposta agli altri due (punto p all'esterno del triangolo)
      if (Math.Abs(d2) < d1) return 0;
      if (d2 > 0) return 1; else return -1;
      
    }
    /// <summary>
    /// restituisce la Quota minima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static double GetQuotaMin(List<AcadGeo.Point3d> cPointsList,
                                                   Boolean bGetZero)
    {
      // Sentinel 9999: any height at or above it is never taken as the minimum.
      double dQuota = 9999;
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if ((bGetZero==false ) && cPoint.Z == 0) continue;
        if (dQuota > cPoint.Z) dQuota= cPoint.Z;
      }
      if (dQuota == 9999) dQuota= 0;
      return dQuota;
    }
    /// <summary>
    /// restituisce la Quota media
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static double GetQuotaMedia(List<AcadGeo.Point3d> cPointsList)
    {
      double dQuota=0.0;
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        dQuota = dQuota + cPoint.Z;
      }
      dQuota = dQuota / cPointsList.Count;
      return dQuota;
    }
    /// <summary>
    /// restituisce la Quota massima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static double GetQuotaMax(List<AcadGeo.Point3d> cPointsList)
    {
      double dQuota = -9999;
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if (cPoint.Z == 0) continue;
        if (dQuota < cPoint.Z)
          dQuota = cPoint.Z;
      }
      if (dQuota == -9999) dQuota = 0;
      return dQuota;
    }
    /// <summary>
    /// trova il punto con la Y massima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static AcadGeo.Point3d GetMaxPointY(List<AcadGeo.Point3d> cPointsList)
    {
      AcadGeo.Point3d cPointRes = cPointsList[0];
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if (cPoint.Y > cPointRes.Y) cPointRes= cPoint;
      }
      return cPointRes;
    }
    /// <summary>
    /// trova il punto con la Y minima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static AcadGeo.Point3d GetMinPointY(List<AcadGeo.Point3d> cPointsList)
    {
      // Only this one of the four extreme-point helpers handles an empty list, by returning the
      // origin.
      if (cPointsList.Count == 0) return AcadGeo.Point3d.Origin;  
      AcadGeo.Point3d cPointRes = cPointsList[0];
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if (cPoint.Y < cPointRes.Y) cPointRes = cPoint;
      }
      return cPointRes;
    }
    /// <summary>
    /// trova il punto con la X massima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static AcadGeo.Point3d GetMaxPointX(List<AcadGeo.Point3d> cPointsList)
    {
      AcadGeo.Point3d cPointRes = cPointsList[0];
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if (cPoint.X > cPointRes.X) cPointRes = cPoint;
      }
      return cPointRes;
    }
    /// <summary>
    /// trova il punto con la X minima
    /// </summary>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static AcadGeo.Point3d GetMinPointX(List<AcadGeo.Point3d> cPointsList)
    {
      AcadGeo.Point3d cPointRes = cPointsList[0];
      foreach (AcadGeo.Point3d cPoint in cPointsList)
      {
        if (cPoint.X < cPointRes.X) cPointRes = cPoint;
      }
      return cPointRes;
    }
    /// <summary>
    /// trova l'array di punti che sono compresi in un tratto di retta
    /// </summary>
    /// <param name="cPointStart"></param>
    /// <param name="cPointEnd"></param>
    /// <param name="cPointsList"></param>
    /// <returns></returns>
    public static List<AcadGeo.Point3d> FindPointsInterval(AcadGeo.Point3d cPointStart,
                                                                                           AcadGeo.Point3d cPointEnd,
                                                                                           List<VelsabexPoint> cPointsList,
                                                                                           out List<VelsabexPoint> cPointsListRes
                                                                                           )
    {
      List<AcadGeo.Point3d> csPointsList = new List<AcadGeo.Point3d>();
      List<VelsabexPoint> csVelsabexPointsList = new List<VelsabexPoint>();
      foreach (VelsabexPoint cPointFind in cPointsList)
      {
          
          if (cPointFind.Point == cPointStart ||
          cPointFind.Point == cPointEnd)
          {
              continue;
          }

          // A point sharing an end's X is skipped if a point with that X was already taken, so at
          // most one point is kept per end X.
          if (   cPointFind.Point.X == cPointStart.X 
               || cPointFind.Point.X == cPointEnd.X)
          {
              //VERIFICO X doppie
              bool bXTrovata = false;
              foreach (AcadGeo.Point3d cPointFindX in csPointsList)
              {
                  if (cPointFindX.X == cPointFind.Point.X ||
                      cPointFindX.X == cPointFind.Point.X)
                  {
                      bXTrovata = true;
                      break;
                  }
              }

              if(bXTrovata == true) continue;
          }
          // Requires start.X <= end.X; with the ends reversed, nothing is found.
          if (cPointFind.Point.X >= cPointStart.X &&
              cPointFind.Point.X <= cPointEnd.X)
          {
              if (!csPointsList.Contains(cPointFind.Point))
              {
                  csPointsList.Add(cPointFind.Point);
                  csVelsabexPointsList.Add(cPointFind);
              }
          }
      }
      
      // Picked points are removed after the scan, since removing inside the foreach would
      // invalidate the enumerator.
      foreach(VelsabexPoint cPoint in csVelsabexPointsList)
      { 
          cPointsList.Remove(cPoint);
      }
      cPointsListRes = cPointsList;
        return csPointsList;
    }
    /// <summary>
    /// trasforma i radianti in gradi
    /// </summary>
    /// <param name="dRad"></param>
    /// <returns></returns>
    public static double GetGradi(double dRad)
    {
        double gGradi;
        gGradi = dRad * 180 / Math.PI;
        return gGradi;
    }
    /// <summary>
    /// trasforma i gradi in radianti
    /// </summary>
    /// <param name="dGradi"></param>
    /// <returns></returns>
    public static double GetRadianti(double dGradi)
    {
        double dRadianti;
        dRadianti = dGradi * Math.PI / 180;
        return dRadianti;
    }
    /// <summary>
    /// inverte l'ordine della lista di punti
    /// </summary>
    /// <param name="cPoints"></param>
    /// <returns></returns>
    public static List<AcadGeo.Point3d> InvertList(List<AcadGeo.Point3d> cPoints)
    {
        if (cPoints.Count > 0)
        {
            List<AcadGeo.Point3d> cPointsNuovi = new List<AcadGeo.Point3d>();
            for (int nCnt =cPoints.Count-1;nCnt >=0 ;nCnt--)
            {
                cPointsNuovi.Add(cPoints[nCnt]);
            }
            return cPointsNuovi;
        }
        else return cPoints;
    }

    /// <summary>
    /// Aggiunge un  velsabexPoint a una una lista di punti Velsabex
    /// </summary>
    /// <param name="cVelsabexP"></param>
    /// <param name="cPointslList"></param>
    public static void AddVelsabexPoint(VelsabexPoint cVelsabexP,
                                                       ref List<VelsabexPoint> cPointslList)
    {
        Boolean bInsert = true;
        foreach (VelsabexPoint p in cPointslList)
        {
            if (cVelsabexP.Point == p.Point) bInsert= false;
        }
        if (bInsert)
        {
            cPointslList.Add(cVelsabexP);
        }
    }

    /// <summary>
    /// Rinfresca video
    /// </summary>
    public static void Flush()
    {
      Autodesk.AutoCAD.ApplicationServices.Core.Application.UpdateScreen();
    }
    /// <summary>
    /// genera una stringa di caratteri compatibile con il nome di un file di sistema
    /// </summary>
    /// <param name="csName"></param>
    /// <returns></returns>
    public static string GetCorrectName( String csName)
    {
      csName = csName.Replace("\\", "");
      csName = csName.Replace("\"", "");
      csName = csName.Replace("/", "");
      csName = csName.Replace(":", "");
      csName = csName.Replace("*", "");
      csName = csName.Replace("?", "");
      csName = csName.Replace("<", "");
      csName = csName.Replace(">", "");
      csName = csName.Replace("|", "");
      return csName;
    }
    /// <summary>
    /// ritorna true se la stringa passata compatibile con il nome di un file di sistema
    /// </summary>
    /// <param name="csName"></param>
    /// <returns></returns>
    public static Boolean IsCorrectName(String csName)
    {
      if (csName.Contains("\\")) return false;
      if (csName.Contains("\"")) return false;
      if (csName.Contains("/")) return false;
      if (csName.Contains(":")) return false;
      if (csName.Contains("*")) return false;
      if (csName.Contains("?")) return false;
      if (csName.Contains("<")) return false;
      if (csName.Contains(">")) return false;
      if (csName.Contains("|")) return false;
      return true;
    }
    /// <summary>
    /// crea una linea perpendicolare alla polilinea passata
    /// </summary>
    /// <param name="cPointSegStart"></param>
    /// <param name="cPointCenter"></param>
    /// <param name="cPointSegEnd"></param>
    /// <param name="cPointLineStart"></param>
    /// <param name="cPointLineEnd"></param>
    public static Boolean GetPerpendicolare(AcadGeo.Point3d cPointSegStart,
                                                    AcadGeo.Point3d cPointCenter,
                                                    AcadGeo.Point3d cPointSegEnd,
                                                    double dProfondSin,
                                                    double dProfondDex,
                                                    out AcadGeo.Point3d cPointLineStart,
                                                    out AcadGeo.Point3d cPointLineEnd)
    {

      cPointLineStart = AcadGeo.Point3d.Origin; 
      cPointLineEnd = AcadGeo.Point3d.Origin; 
      try
      {
        double dProf;
        if (dProfondSin > dProfondDex) dProf = dProfondSin; else dProf = dProfondDex;
        AcadDb.Line cLine = new AcadDb.Line(cPointSegStart, cPointSegEnd);
        double dDeltaX = cPointSegEnd.X - cPointSegStart.X;
        // Nudges a vertical segment so the slope stays finite.
        if (dDeltaX == 0)
          dDeltaX = 0.001;
        double dCoefAngolare = (cPointSegEnd.Y - cPointSegStart.Y) / dDeltaX;
        // Nudges a horizontal segment so -1/slope stays finite.
        if (dCoefAngolare == 0)
          dCoefAngolare = 0.001;
        // The helper line extends 10 + the larger depth in X to either side of the centre, long
        // enough to reach both offsets.
        double dX = cPointCenter.X + 10 + dProf;
        double dY = (-1 / dCoefAngolare) * (dX - cPointCenter.X) + cPointCenter.Y;
        AcadGeo.Point3d cP1 = new AcadGeo.Point3d(dX, dY, 0);
        dX = cPointCenter.X - 10 - dProf;
        dY = (-1 / dCoefAngolare) * (dX - cPointCenter.X) + cPointCenter.Y;
        AcadGeo.Point3d cP2 = new AcadGeo.Point3d(dX, dY, 0);

        AcadDb.Line cLinep = new AcadDb.Line(cP1, cP2);
        // Negative offset gives the side for dProfondDex; positive gives the side for dProfondSin,
        // per AutoCAD's offset sign convention.
        AcadDb.DBObjectCollection coLinesOverL2 = cLine.GetOffsetCurves(-dProfondDex);
        AcadDb.DBObjectCollection coLinesUnderL2 = cLine.GetOffsetCurves(dProfondSin);
        if (coLinesUnderL2 != null && coLinesOverL2 != null &&
            coLinesUnderL2.Count > 0 && coLinesOverL2.Count > 0)
        {
          AcadDb.Line cLUnder = coLinesUnderL2[0] as AcadDb.Line;
          AcadDb.Line cLOver = coLinesOverL2[0] as AcadDb.Line;

          if (cLUnder != null && cLOver != null)
          {
            // A vertical plane through the helper line; its intersections with each offset line
            // are the ends of the perpendicular.
            AcadGeo.BoundedPlane cPlane = new AcadGeo.BoundedPlane(cLinep.EndPoint, cLinep.StartPoint,
            new AcadGeo.Point3d(cLinep.EndPoint.X, cLinep.EndPoint.Y, cLinep.EndPoint.Z + 100000));

            AcadGeo.Line3d cLine3d = new AcadGeo.Line3d(cLUnder.StartPoint, cLUnder.EndPoint);
            AcadGeo.Point3d[] cRes = cPlane.IntersectWith(cLine3d);
            AcadGeo.Line3d cLine3dA = new AcadGeo.Line3d(cLOver.StartPoint, cLOver.EndPoint);
            AcadGeo.Point3d[] cResA = cPlane.IntersectWith(cLine3dA);
            if (cRes != null && cRes.Length > 0
                && cResA != null && cResA.Length > 0
                )
            {
              cPointLineStart = cRes[0];
              cPointLineEnd = cResA[0];
              // sempre zero (piano) su Z
              cPointLineStart = new AcadGeo.Point3d(cPointLineStart.X, cPointLineStart.Y, 0.0);
              cPointLineEnd = new AcadGeo.Point3d(cPointLineEnd.X, cPointLineEnd.Y, 0.0);
              return true;
            }
          }
        }
        return true;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// ltrova l'agolo di rotazione del testo in funzione di un segmento sopra o sotto il quale deve risiedere
    /// </summary>
    /// <param name="cMidPoint"></param>
    /// <param name="cAPoint"></param>
    /// <returns></returns>
    public static double GetAzimut(AcadGeo.Point3d cMidPoint,
                            AcadGeo.Point3d cAPoint)
    {
      AcadGeo.LineSegment3d cLineSegment =  new AcadGeo.LineSegment3d();
      cLineSegment.Set(cMidPoint, cAPoint);
      AcadGeo.Vector3d cVectRef = new AcadGeo.Vector3d(1,0,0) ;
      AcadGeo.Vector3d cVectNormal = new AcadGeo.Vector3d(0, 0, 1);
      AcadGeo.Vector3d cVectLineSegment = cLineSegment.Direction ;
      return  cVectRef.GetAngleTo(cVectLineSegment, cVectNormal);
    }

    /// <summary>
    /// restituisce una lista di colori man mano sfumata in funzione dei parametri passati 
    /// </summary>
    /// <param name="sColor"></param>
    /// <param name="eColor"></param>
    /// <param name="bGamma"></param>
    /// <param name="gamma"></param>
    /// <param name="width"></param>
    /// <param name="cColorsGradient"></param>
    public static void GetGradientColors(System.Drawing.Color sColor,
                              System.Drawing.Color eColor,
                              bool bGamma, double gamma, int width,
                              out List<System.Drawing.Color> cColorsGradient)
    {
      cColorsGradient = new List<System.Drawing.Color>();
      width++;
      Byte r, g, b;
      // To draw a gradient bar that smoothly follows dark tones, use a non-linear 
      // progression of the red, green, and blue color components and use gamma values.
      double f = 0.0; // a high proportion of the start color
      for (int i = 0; i < width - 1; i++)
      {
        // With width = 5 (6 after the increment), f runs 1, 0.75, 0.5, 0.25, 0.
        f = 1.0 - (double)i / (double)(width - 2);
        r = (Byte)((sColor.R * f) + (eColor.R * (1-f )));
        g = (Byte)((sColor.G * f) + (eColor.G * (1 - f)));
        b = (Byte)((sColor.B * f) + (eColor.B * (1 - f)));
        if (bGamma)
        {
          // Gamma is applied after blending; gamma < 1 lightens and > 1 darkens.
          r = (Byte)(Math.Pow(r / 255.0, gamma) * 255);
          g = (Byte)(Math.Pow(g / 255.0, gamma) * 255);
          b = (Byte)(Math.Pow(b / 255.0, gamma) * 255);
        }
        System.Drawing.Color cCol = System.Drawing.Color.FromArgb(r, g, b);
        cColorsGradient.Add(cCol);
      }
    }
    /// <summary>
    /// inserisce nel disegno attivo le pendenze associate 
    /// ai vertici di una polilinea prima selezionata
    /// </summary>
    /// <returns></returns>
    public static Boolean DrawPendenze(double dScaleX,
                                                     double dScaleY,
                                                     double dTextHeight
                                                    )
    {
      AcadDb.Entity cEnt;
      int nRes;
      do
      {
        nRes = VelsabexPromptMng.SelectEntity(out cEnt,
                                                                  "LWPOLYLINE,POLYLINE",
                                                                  VelsabexCustomResource.msgSelPolyline);
        if (nRes == 1)
        {
          Program.Document.ActiveEditor.WriteMessage(" Trovate 0");
        }
        else if (nRes == 2)
        {

          return false;
        }
      } while (nRes == 1);

      Program.Document.ActiveAcadDocument.StartUndoMark();
      // The slope is rescaled by the ratio of vertical to horizontal drawing scale, e.g. Y 1:100
      // over X 1:1000 gives 0.1.
      double dFactor = dScaleY / dScaleX;
      String csLayer = cEnt.Layer;
      List<AcadGeo.Point3d> cPoints = VelsabexPolylineMng.GetPoints3DFromPolyline(cEnt.ObjectId);
      foreach (AcadGeo.Point3d cPoint in cPoints)
      {
        VelsabexPromptMng.DrawCircle(cPoint, 1.0 * dScaleX, csLayer);
        VelsabexPromptMng.DrawLine(new AcadGeo.Point3d(cPoint.X, cPoint.Y + (2.0 * dScaleX), 0),
                                       new AcadGeo.Point3d(cPoint.X, cPoint.Y - (7.0 * dScaleX), 0), csLayer);
      }
      for (int cnt = 1; cnt <cPoints.Count ; cnt++)
      {
        AcadGeo.Point3d cPoint = cPoints[cnt - 1];
        AcadGeo.Point3d cPointp1 = cPoints[cnt];
        AcadDb.Line linea = new AcadDb.Line (cPoint, cPointp1);
        // A vertical segment has no defined slope, so it is shown as 2, i.e. 200 % before scaling.
        double dPendenza = 2;
        
        if ((cPointp1.X - cPoint.X) != 0)
          dPendenza = (cPointp1.Y - cPoint.Y) / (cPointp1.X - cPoint.X);
        
        // For example, rise 1 over run 50 with factor 1 gives "2 %".
        string csDisplay = (Math.Round(dPendenza * dFactor * 100, 2)).ToString() + " %";
        double dRotate =Math.Atan(dPendenza);
       // csDisplay.Length / 2 is integer division, so a 5-character label gives 2 character
       // widths.
       double dLenght = ((csDisplay.Length / 2) *(dTextHeight * dScaleX));
       double dlW = dLenght * Math.Sin(dRotate); 
       AcadGeo.Point3d cPointText =
                new AcadGeo.Point3d(((cPoint.X + cPointp1.X) / 2.0) - dLenght,
          (((cPoint.Y + cPointp1.Y) / 2.0) + (1.0 * dScaleX)) - dlW,
          0);
       AcadComm.AcadText cAcadText =VelsabexPromptMng.DrawText(csDisplay, cPointText, dTextHeight * dScaleX, csLayer);
       // Turns the ActiveX object id into a managed ObjectId so the text can be rotated through
       // the .NET API.
       AcadDb.ObjectId csAcadId = new AcadDb.ObjectId(new IntPtr( cAcadText.ObjectID));
       // Rotation in degrees, following the segment's slope.
       dRotate =   GetGradi(Math.Atan(dPendenza));
       VelsabexPromptMng.RotateByEntityId(csAcadId, cPointText, dRotate);
      }
      Program.Document.ActiveAcadDocument.EndUndoMark();
      return true;
    }
    /// <summary>
    /// Converte  una stringa in un double se ce la fa
    /// </summary>
    /// <param name="csExpression"></param>
    /// <param name="retNum"></param>
    /// <returns></returns>
    public static bool IsNumeric(string csExpression, out double retNum)
    {
      System.Globalization.CultureInfo cCultureInfo;
      System.Globalization.NumberFormatInfo cNumberFormatInfo;

      cCultureInfo = new System.Globalization.CultureInfo("en-US");
      cNumberFormatInfo = cCultureInfo.NumberFormat;

      csExpression = csExpression.Replace(',', '.');

      bool success = double.TryParse(Convert.ToString(csExpression),
                                  System.Globalization.NumberStyles.Any,
                                  cCultureInfo,
                                  out retNum);
      return success;
    }
    /// <summary>
    /// Same check as the overload above, with the parsed value discarded. A null string throws.
    /// </summary>
    public static bool IsNumeric(string csExpression)
    {
      System.Globalization.CultureInfo cCultureInfo;
      System.Globalization.NumberFormatInfo cNumberFormatInfo;

      cCultureInfo = new System.Globalization.CultureInfo("en-US");
      cNumberFormatInfo = cCultureInfo.NumberFormat;

      csExpression = csExpression.Replace(',', '.');

      double dRetNum = 0;
      bool success = double.TryParse(Convert.ToString(csExpression),
                                  System.Globalization.NumberStyles.Any,
                                  cCultureInfo,
                                  out dRetNum);
      return success;
    }
  }
}
