using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;

namespace Norrimex
{
   /// <summary>
   /// classe per la gestione dei punti noti
   /// </summary>
   public class AnPuntoNoto
   {
      private string m_csName;
      
      /// <summary>
      /// Nome del punto noto
      /// </summary>
      public string Name
      {
         get { return m_csName; }
         set { m_csName = value; }
      }

      private double m_dNord;
      
      /// <summary>
      /// valore del pinto noto N
      /// </summary>
      public double Nord
      {
         get { return m_dNord; }
         set { m_dNord = value; }
      }

      private double m_dEst;

      /// <summary>
      /// valore del pinto noto E
      /// </summary>
      public double Est
      {
         get { return m_dEst; }
         set { m_dEst = value; }
      }

      private double m_dQuota;
      /// <summary>
      /// valore del pinto noto Q
      /// </summary>
      public double Quota
      {
         get
         {
            return m_dQuota;
         }
         set
         {
            m_dQuota = value;
         }
      }

      private double m_dLatitudine;

      /// <summary>
      /// valore della Latitudine
      /// </summary>
      public double Latitudine
      {
         get { return m_dLatitudine; }
         set { m_dLatitudine = value; }
      }

      private double m_dLongitudine;

      /// <summary>
      /// Valore della Longitudine
      /// </summary>
      public double Longitudine
      {
         get { return m_dLongitudine; }
         set { m_dLongitudine = value; }
      }

      private string m_csCommento;

      /// <summary>
      /// Eventuale commenot
      /// </summary>
      public string Commento
      {
         get { return m_csCommento; }
         set { m_csCommento = value; }
      }

      /// <summary>
      /// New instances start with the placeholder text "Seleziona" rather than null, until a value
      /// is assigned.
      /// </summary>
      private string m_csMonografia = "Seleziona";

      /// <summary>
      /// MOnografia del punto noto
      /// </summary>
      public string Monografia
      {
         get { return m_csMonografia; }
         set { m_csMonografia = value; }
      }

      private string m_csGruppo;

      /// <summary>
      /// Gruppo in cui viene assegnato il punto
      /// </summary>
      public string Gruppo
      {
         get { return m_csGruppo; }
         set { m_csGruppo = value; }
      }

      private bool m_bIsSelected;

      /// <summary>
      /// se il punto da importare è selezionato
      /// </summary>
      public bool IsSelected
      {
         get { return m_bIsSelected; }
         set { m_bIsSelected = value; }
      }      

       /// <summary>
       /// costruttore
       /// </summary>
      public AnPuntoNoto()
      {         
      }

      /// <summary>
      /// Copstuttore parametrizzato
      /// </summary>
      /// <param name="csName">nome</param>
      /// <param name="dEst">EST</param>
      /// <param name="dNord">NORD</param>
      /// <param name="dQuota">QUOTA</param>
      /// <param name="csComm">commento</param>
      /// <param name="csMono">Monografia</param>
      /// <param name="csGruppo">Gruppo</param>
      /// <param name="dLat">LATITUDINE</param>
      /// <param name="dLong">LONGITUDINE</param>
      public AnPuntoNoto(string csName, double dEst, double dNord, double dQuota, string csComm, string csMono, string csGruppo, double dLat, double dLong)
      {
         m_csName = csName;
         m_dEst = dEst;
         m_dNord = dNord;
         m_dQuota = dQuota;
         m_csCommento = csComm;
         m_csMonografia = csMono;
         m_csGruppo = csGruppo;
         m_dLatitudine = dLat;
         m_dLongitudine = dLong;
      }
   }
}
