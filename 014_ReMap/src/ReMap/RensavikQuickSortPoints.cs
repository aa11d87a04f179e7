using System;
using System.Collections.Generic;
using VelsabexA=Autodesk.AutoCAD.ApplicationServices;
using AcadInt=Autodesk.AutoCAD.Interop;
using AcadComm=Autodesk.AutoCAD.Interop.Common;
using AcadOld=Autodesk.AutoCAD.Interop;
using AcadDb=Autodesk.AutoCAD.DatabaseServices;
using AcadGeo=Autodesk.AutoCAD.Geometry;

namespace ReMap
{
  /// <summary>
  /// classe che gestisce un algoritmo di ordinamento rapido di punti 3D
  /// </summary>
   public class RensavikQuickSortPoints
    {
    /// <summary>
    /// il vettore di input
    /// </summary>
   private List<AcadGeo.Point3d> input;
    /// <summary>
    /// costruttore
    /// </summary>
    /// <param name="values"></param>
   public RensavikQuickSortPoints(List<AcadGeo.Point3d> values)
   {
       // Copies the input so sorting does not reorder the caller's list.
       input = new List<AcadGeo.Point3d>();
       for (int c = 0; c < values.Count; c++)
       {
           input.Add(values[c]);
       }
   }

   /// <summary>
   /// restituisce l'array in output
   /// </summary>
   public  List<AcadGeo.Point3d> Output
   {
       get
       {
           return input;
       }
   }

   /// <summary>
   /// funzione che gesitsce l'algoritmo vero e proprio
   /// </summary>
   public void Sort()
   {
       Sorting(0, input.Count - 1);
   }

   /// <param name="begPoint"></param>
   /// <param name="endPoint"></param>
   /// <returns></returns>
   public int getPivotPoint(int begPoint, int endPoint)
   {
       int b = begPoint;
       int  left = begPoint + 1;
       int right = endPoint;
       
       
       double _left = input[b].X;
       double _begPoint = input[left].X ;
       while (left < endPoint && _left.CompareTo(_begPoint) >= 0)
       {
           left++;
           _begPoint = input[left].X;
       }


       double _right  = input[right].X;
       while (right > begPoint && _left.CompareTo( _right) <= 0)
       {
           right--;
           _right = input[right].X;
       }
       while (left < right)
       {
           AcadGeo.Point3d temp = input[left];
           input[left] = input[right];
           input[right] = temp;
           _begPoint=input[left].X ;
           while (left < endPoint && _left.CompareTo(_begPoint) >= 0)
           {
               left++;
               _begPoint = input[left].X;
           }
           _right = input[right].X;
           while (right > begPoint && _left.CompareTo(_right) <= 0)
           {
               right--;
               _right = input[right].X;
           }
       }

       // Moves the pivot into its final slot.
       if (b != right)
       {
           AcadGeo.Point3d temp = input[right];
           input[right] = input[b];
           input[b] = temp;
       }
       return right;
   }
   /// <param name="beg"></param>
   /// <param name="end"></param>
   public  void Sorting(int beg, int end)
   {
       // Recursion goes only into the smaller part, so depth stays logarithmic; the middle
       // element is used as the pivot.
       while (end > beg)
       {
           int mid = beg + (end - beg) / 2;
           AcadGeo.Point3d temp = input[mid];
           input[mid] = input[beg];
           input[beg] = temp;

           int pivot = getPivotPoint(beg, end);

           if (pivot - beg < end - pivot)
           {
               Sorting(beg, pivot - 1);
               beg = pivot + 1;
           }
           else
           {
               Sorting(pivot + 1, end);
               end = pivot - 1;
           }
       }
   }
  }
}
