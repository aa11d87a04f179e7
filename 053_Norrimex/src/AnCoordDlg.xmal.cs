using System.Windows;
using System.Windows.Controls;
using System.IO;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using AnJobs;

namespace Norrimex
{
  class AnCoordMng
  {
    ///<summary>
    /// Legge un file di punti con Codici e Sequenze
    ///</summary>
    ///<param name="csFilePath">File path</param>
    ///<param name="cSep">Separatore dei campi</param>
    ///<param name="cPointsList">Result list</param>
    public static void LoadFileCoordinate(string csFilePath, char cSep, out ObservableCollection<AnGlobalPoint> cPointsList)
    {
      // Istanzia la lista
      cPointsList = new ObservableCollection<AnGlobalPoint>();
      // Controllo se il file esiste
      if (!System.IO.File.Exists(csFilePath))
      {
       // A missing file yields an empty list, never null, the same as a file with no valid lines.
       return;
      }

      AnData cCData;
      ObservableCollection<AnData> cCodiciList;
      // Carico i codici dal file di controllo
      AnCodiciMng.LoadCodici(AnCommon.GestCodiciFilePath, out cCodiciList);

      // Apro il file e lo leggo
      string csLine;
      using (System.IO.StreamReader file = new System.IO.StreamReader(csFilePath))
      {
        while ((csLine = file.ReadLine()) != null)
        {
          // A blank line splits into a single field, so the length check skips it.
          string[] acStr = csLine.Split(cSep);
          // Field order is name, X, Y, Z, code. Lines with fewer than five fields are skipped, and
          // fields after the fifth are ignored.
          if (acStr.Length >= 5)
          {
            string csName = acStr[0];
            string csCode = acStr[4];
            bool bIsCode = AnCodiciMng.GetCode(cCodiciList, csCode, out cCData);
            if (bIsCode)
            {
              // A code found in the codes file is replaced by its Value text. An unknown code is
              // kept as read.
              csCode = cCData.Value.ToString();
            }
            double dX = AnUtility.ConvertToDouble(acStr[1]);
            double dY = AnUtility.ConvertToDouble(acStr[2]);
            double dZ = AnUtility.ConvertToDouble(acStr[3]);

            AnGlobalPoint cNewPoint = new AnGlobalPoint(csName, csCode);
            cNewPoint.Position = new AnPoint3d(dX, dY, dZ);
            cPointsList.Add(cNewPoint);
          }
        }
      }
     }


  }
}
