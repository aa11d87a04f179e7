namespace MasterMap
{
   /// <summary>
   /// Coppia di punti: punto dell'estratto (PointFrom) e punto rilevato (PointTo).
   /// </summary>
   public class AnpPairPoints
   {
      private string m_csName;
      private AnpPoint m_cPointFrom;
      private AnpPoint m_cPointTo;
      // Le coppie nuove partono spuntate.
      private bool m_bChecked = true;

      public string Name { get { return m_csName; } set { m_csName = value; } }
      public AnpPoint PointFrom { get { return m_cPointFrom; } set { m_cPointFrom = value; } }
      public AnpPoint PointTo { get { return m_cPointTo; } set { m_cPointTo = value; } }
      public bool Checked { get { return m_bChecked; } set { m_bChecked = value; } }

      public AnpPairPoints(string csName, AnpPoint cPointFrom, AnpPoint cPointTo)
      {
         m_csName = csName;
         m_cPointFrom = cPointFrom;
         m_cPointTo = cPointTo;
      }
   }
}
