using System.Windows.Forms;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace ReMap
{
   /// <summary>
   /// Coppia di punti.
   /// </summary>
   public class AnpPairPoints
   {
      //=================//
      // ATTRIBUTI       //
      //=================//
      // Private Attributes //
      private string m_csName;
      private AnpPoint m_cPointFrom;
      private AnpPoint m_cPointTo;
      /// <summary>
      /// New pairs start checked.
      /// </summary>
      private bool m_bChecked = true;
      //
      // Gettable Attributes //
      /// <summary>
      /// Nome della coppia di punti.
      /// </summary>
      public string Name
      {
         get { return m_csName; }
         set { m_csName = value; }
      }
      /// <summary>
      /// Punto di partenza.
      /// </summary>
      public AnpPoint PointFrom
      {
         get { return m_cPointFrom; }
         set { m_cPointFrom = value; }
      }
      /// <summary>
      /// Punto di destinazione.
      /// </summary>
      public AnpPoint PointTo
      {
         get { return m_cPointTo; }
         set { m_cPointTo = value; }
      }
      /// <summary>
      /// Ritorna se è checked.
      /// </summary>
      public bool Checked
      {
         get { return m_bChecked; }
         set { m_bChecked = value; }
      }
      //

      //===================//
      // COSTRUTTORI       //
      //===================//
      /// <summary>
      /// Costruttore di default.
      /// </summary>
      public AnpPairPoints(string csName, AnpPoint cPointFrom, AnpPoint cPointTo)
      {
         m_csName = csName;
         m_cPointFrom = cPointFrom;
         m_cPointTo = cPointTo;
      }
   }
} // Fine namespace
