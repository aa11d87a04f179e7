using System.Collections.Generic;
using Autodesk.AutoCAD;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace ReMap
{
   /// <summary>
   /// Classe che rappresenta una traccia.
   /// </summary>
   public class TrTrack
   {
      //================//
      // .ATRIBUTI      //
      //================//
      // Privati        //
      private string m_csName;
      /// <summary>
      /// Flat copy of the points of every segment, in segment order, kept in step by AddSegment and
      /// the Segments setter.
      /// </summary>
      private List<TrWayPoint> m_cPoints = new List<TrWayPoint>();
      private bool m_bDraw = true;
      private List<TrTrackSeg> m_cSegments = new List<TrTrackSeg>();
      //
      // Gettable       //
      /// <summary>
      /// Nome della traccia.
      /// </summary>
      public string Name
      {
         get { return m_csName; }
         set { m_csName = value; }
      }
      /// <summary>
      /// Per debug e simili.
      /// </summary>
      public bool Draw
      {
         get { return m_bDraw; }
         set { m_bDraw = value; }
      }
      /// <summary>
      /// Segmenti Estratti dal gps.
      /// </summary>
      internal List<TrTrackSeg> Segments
      {
         get { return m_cSegments; }
         set
         {
            // Replacing the segments rebuilds the flat list from scratch; changes made later to a
            // segment's Points are not reflected.
            m_cSegments = value;
            //
            // Carico i punti
            m_cPoints = new List<TrWayPoint>();
            foreach (TrTrackSeg cSegment in m_cSegments)
            {
               m_cPoints.AddRange(cSegment.Points);
            }
         }
      }
      //
      //==============//
      // Costruttori  //
      //==============//
      /// <summary>
      /// Costruttore di default.
      /// </summary>
      public TrTrack()
      {}
      //
      //===============//
      // METODI        //
      //===============//
      // Publici   //
      /// <summary>
      /// Aggiunge un segmento alla traccia
      /// </summary>
      /// <param name="cSegment"></param>
      public void AddSegment(TrTrackSeg cSegment)
      {
         m_cSegments.Add(cSegment);
         // The points are copied into the flat list now, so points added to this segment
         // afterwards do not appear in GetWayPoints.
         m_cPoints.AddRange(cSegment.Points);
      }
      /// <summary>
      /// Restituisce tutti i punti della linea.
      /// </summary>
      /// <returns></returns>
      public List<TrWayPoint> GetWayPoints()
      {
         // Returns the internal list itself, so changes by the caller alter the track.
         return m_cPoints;
      }
   }
   /// <summary>
   /// Classe per i segmenti di traccia.
   /// </summary>
   public class TrTrackSeg
   {
      /// <summary>
      /// Punti del segmento.
      /// </summary>
      public List<TrWayPoint> Points
      {
         get { return m_Points; } 
         set { m_Points = value; } 
      }
      //
      private List<TrWayPoint> m_Points = new List<TrWayPoint>();
   }
   /// <summary>
   /// Classe per i punti.
   /// </summary>
   public class TrWayPoint
   {
      //============//
      // Attributi  //
      //============//

      // Private Attributes //
      private string m_csNamePoint = "";
      /// <summary>
      /// Coordinates default to 0 and the date to an empty string; Descr and Sym stay null until
      /// set.
      /// </summary>
      private double m_dLongitude = 0;
      private double m_dLatitude = 0;
      private double m_dElevation = 0;
      private string m_csDate = "";
      private string m_csDescr;
      private string m_csSym;

      // Gettable Attributes //
      /// <summary>
      /// Nome del punto.
      /// </summary>
      public string NamePoint
      {
         get { return m_csNamePoint; }
         set { m_csNamePoint = value; }
      }
      /// <summary>
      /// Longitudine in mercatore.
      /// </summary>
      public double Longitude
      {
         get { return m_dLongitude; }
         set { m_dLongitude = value; }
      }
      /// <summary>
      /// Latitudine in mercatore.
      /// </summary>
      public double Latitude
      {
         get { return m_dLatitude; }
         set { m_dLatitude = value; }
      }
      /// <summary>
      /// Elevazione del punto.
      /// </summary>
      public double Elevation
      {
         get { return m_dElevation; }
         set { m_dElevation = value; }
      }
      /// <summary>
      /// Data.
      /// </summary>
      public string Date
      {
         get { return m_csDate; }
         set { m_csDate = value; }
      }
      /// <summary>
      /// Descrizione.
      /// </summary>
      public string Descr
      {
         get { return m_csDescr; }
         set { m_csDescr = value; }
      }
      /// <summary>
      /// Simbolo.
      /// </summary>
      public string Sym
      {
         get { return m_csSym; }
         set { m_csSym = value; }
      }
      /// <summary>
      /// Per debug e simili.
      /// </summary>
      public bool Draw
      {
         get { return m_bDraw; }
         set { m_bDraw = value; }
      }
      private bool m_bDraw = true;
      //
      //===========//
      // Costruttori   //
      //===========//
      /// <summary>
      /// Costruttore di default.
      /// </summary>
      public TrWayPoint(string csName, double dLatitude,
         double dLongitude, double dElevation, string csDate)
      {
         m_csNamePoint = csName;
         m_dLatitude = dLatitude;
         m_dLongitude = dLongitude;
         m_dElevation = dElevation;
         m_csDate = csDate;
      }
   }
} // Fine Namespace
