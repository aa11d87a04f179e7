using System;
using System.Windows.Forms;
using System.Diagnostics;                  // Per poter chiamare GPSBabel
using System.Collections.Generic;                // Per poter walor usare le liste (List).
using Autodesk.AutoCAD.DatabaseServices;
using System.IO;

namespace ReMap
{
   /// <summary>
   /// Classe per il trasferimento dati con il palmare.
   /// </summary>
   public class TrGpsBabelMng
   {
      //===============//
      // ATTRIBUTI     //
      //===============//
      // Attributi privati //
      private Process m_cProcessGpsBabel = null;
      private System.Windows.Forms.Timer m_cTimer = new System.Windows.Forms.Timer();
      //
      // Gettable Attributes //
      public System.Windows.Forms.Timer Timer
      {
         get { return m_cTimer; }
         set { m_cTimer = value; }
      }
      //
      //==============//
      // COSTRUTTORI  //
      //==============//
      /// <summary>
      /// Costruttore di default
      /// </summary>
      public TrGpsBabelMng()
      {
      }
      //
      //===============//
      // METODI        //
      //===============//
      // Public //
      /// <summary>
      /// Fa partire gpsbable.
      /// </summary>
      /// <param name="nInterval"></param>
      public bool StartGpsBabel(int nInterval)
      {
         // The interval is taken in seconds and the Windows Forms timer wants milliseconds, so 5
         // becomes 5000. The timer is only enabled here; what its Tick does is wired elsewhere.
         m_cTimer.Interval = nInterval * 1000;
         m_cTimer.Enabled = true;
         return StartGpsBabel();
      }
      /// <summary>
      /// Fa partire gpsbable.
      /// </summary>
      public bool StartGpsBabel()
      {
         // Any process named gpsbabel counts, even one not started by this class, and then no new
         // download is started and true is returned.
         if (IsGpsBabelStarted())
            return true;
         
         // Cancello il file di intercambio prima di partire.
         if (File.Exists(SgCommon.GarminFilePath))
            File.Delete(SgCommon.GarminFilePath);
         //
         ProcessStartInfo startInfo = new ProcessStartInfo();
         {
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.FileName = SgCommon.GpsBabelPath;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // -T asks GPSBabel for continuous realtime tracking from the USB Garmin, written as
            // CSV to the exchange file, so the file keeps growing while the process runs.
            string cs = "-T -i garmin -f usb: -o csv -F \"" + SgCommon.GarminFilePath + "\"";
            startInfo.Arguments = cs;
         }
         m_cProcessGpsBabel = Process.Start(startInfo);
         //
         // Attendo che il dispositivo si sia connesso
         Program.PROGRESSBAR = new AnProgressBar("Comunicazione con Dispositivo Gps in corso", "", false, 1, 11);
         Program.PROGRESSBAR.Show();
         System.Windows.Forms.Application.DoEvents();
         // Polls twelve times at 500 ms, so about six seconds, for the exchange file to appear;
         // the bar range is 1 to 11, so the twelfth value lies past its maximum.
         for (int i = 1; i <= 12; i++)
         {
            Program.PROGRESSBAR.SetProgressBarValue(i);
            if (File.Exists(SgCommon.GarminFilePath))
            {
               // Ho effettuato il download dei dati
               // In tal caso il loop ha termine e il pc resta in attesa di nuovi comandi.
               startInfo.UseShellExecute = true; // variazione da false a true il 10/02/2017 per un problema capitatomi con la trasmissione percorso su dvr 250
               Program.PROGRESSBAR.Close();
               return true;
            }
            // Sleeping on the calling thread freezes the UI between polls; only the DoEvents
            // before the loop lets the bar paint.
            System.Threading.Thread.Sleep(500);
         }
         Program.PROGRESSBAR.Close();
         // False means no file appeared in time, but the GPSBabel process is left running and
         // StopGpsBabel can still kill it.
         return false;
      }
      /// <summary>
      /// Scarica i waypoints dal dispositivo GPS.
      /// </summary>
      /// <param name="cWayPointsList"></param>
      public bool GetWayPoints(out List<TrWayPoint> cWayPointsList)
      {
         // The list is created before any early return, so callers always get an empty list rather
         // than null on failure.
         cWayPointsList = new List<TrWayPoint>();
         //
         if (IsGpsBabelStarted())
            return false;
         // Cancello il file di intercambio prima di partire.
         if (File.Exists(SgCommon.WayPointsFilePath))
            File.Delete(SgCommon.WayPointsFilePath);
         //
         // Estraggo i waypoint con GPSBabel
         ProcessStartInfo startInfo = new ProcessStartInfo();
         {
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = true;
            startInfo.FileName = SgCommon.GpsBabelPath;
            startInfo.WindowStyle = ProcessWindowStyle.Hidden;
            // -w selects waypoints only, written once to a separate file rather than streamed.
            string cs = "-w -i garmin -f usb: -o csv -F \"" + SgCommon.WayPointsFilePath + "\"";
            startInfo.Arguments = cs;
         }
         m_cProcessGpsBabel = Process.Start(startInfo);
         //
         if (m_cProcessGpsBabel != null)
            m_cProcessGpsBabel.WaitForExit();
         if (!File.Exists(SgCommon.WayPointsFilePath))
            return false;
         //
         // Carico i waypoint nella struttura static.
         using (StreamReader cStream = new StreamReader(SgCommon.WayPointsFilePath))
         {
            string cs;
            int nId = 1;
            while( (cs=cStream.ReadLine()) != null )
            {
               // Each line must split on single spaces into exactly four fields: latitude,
               // longitude and two date/time parts. One malformed line makes the whole call return
               // false, with the points read so far still in the list.
               string[] cArray = cs.Split(' ');
               if (cArray.Length != 4)
                  return false;
               // The trailing CSV comma is turned into a space before conversion.
               double dLat = AnpUtil.ConvertToDouble(cArray[0].Replace(',', ' '));
               double dLon = AnpUtil.ConvertToDouble(cArray[1].Replace(',', ' '));
               string csDate = cArray[2] + " " + cArray[3];
               // Ids are the 1-based line order, and elevation is always 0 here.
               TrWayPoint cWayPoint = new TrWayPoint(nId.ToString(), dLat, dLon, 0, csDate);
               cWayPointsList.Add(cWayPoint);
               nId++;
            }
         }
         return true;
      }
      /// <summary>
      /// Verifica che gpsbabel sia stato già fatto partire.
      /// </summary>
      /// <returns></returns>
      private bool IsGpsBabelStarted()
      {
         Process[] arrayProcesses = Process.GetProcesses();
         foreach (Process cProcess in arrayProcesses)
         {
            string cs = cProcess.ProcessName;
            if (cs == "gpsbabel")
               return true; // Già startato
         }
         return false;
      }
      /// <summary>
      /// Ferma il client gpsbabel
      /// </summary>
      public void StopGpsBabel()
      {
         // Only the last process started by this instance is killed; one found already running by
         // IsGpsBabelStarted is not tracked.
         if (m_cProcessGpsBabel != null && !m_cProcessGpsBabel.HasExited)
            m_cProcessGpsBabel.Kill();
      }
      /// <summary>
      /// Restituisce un string con i valori del file trasferito.
      /// </summary>
      /// <returns></returns>
      public string GetFileValues()
      {
         try
         {
            if (!File.Exists(SgCommon.GarminFilePath))
               return "";
            //
            if (File.Exists(SgCommon.GarminFileCopyPath))
               File.Delete(SgCommon.GarminFileCopyPath);
            // Reading a copy avoids the lock GPSBabel holds on the file it is still writing. Any
            // error, including a failed copy, yields an empty string.
            File.Copy(SgCommon.GarminFilePath, SgCommon.GarminFileCopyPath);
            //
            // Apro il file
            using (StreamReader cReader = new StreamReader(SgCommon.GarminFileCopyPath))
            {
               return cReader.ReadToEnd();
            }
         }
         catch
         {
            return "";
         }
      }
      /// <summary>
      /// Salva il file
      /// </summary>
      /// <param name="csPathFile"></param>
      public void SaveFile(string csPathFile)
      {
         if (!File.Exists(SgCommon.GarminFilePath))
         {
            // Nothing is saved when no download file exists; an existing destination file is
            // replaced.
            MessageBox.Show(AnpCustomResource.msgErrorSaveRoute);
            return;
         }
         if (File.Exists(csPathFile))
            File.Delete(csPathFile);
         File.Copy(SgCommon.GarminFilePath, csPathFile);
      }
      //
      // Private //
      /// <summary>
      /// Restituisce l'ultima linea del file trasferito.
      /// </summary>
      /// <returns></returns>
      private string GetLastLine()
      {
         try
         {
            if (!File.Exists(SgCommon.GarminFilePath))
               return "";
            //
            // Copio il file in uno secondario a causa dei locks
            if (File.Exists(SgCommon.GarminFileCopyPath))
               File.Delete(SgCommon.GarminFileCopyPath);
            File.Copy(SgCommon.GarminFilePath, SgCommon.GarminFileCopyPath);
            //
            // Apro il file
            int nCont = 0;
            using (StreamReader cReader = new StreamReader(SgCommon.GarminFileCopyPath))
            {
               string cs1;
               string cs = "";
               // Reads the whole copy to keep only the last line, which for the realtime stream is
               // the newest fix.
               while ((cs1 = cReader.ReadLine()) != null)
               {
                  cs = cs1;
                  nCont++;
               }
               return cs;
            }
         }
         catch
         {
            return "";
         }
      }
      /// <summary>
      /// Restituisce la latitudine e la longitudine.
      /// </summary>
      /// <param name="dLatitude"></param>
      /// <param name="dLongitude"></param>
      public void GetCoordinate(ref double dLatitude, ref double dLongitude)
      {
         string cs = GetLastLine();
         // On an empty file or a bad line the ref arguments keep their previous values, so callers
         // should preset them.
         if (string.IsNullOrEmpty(cs))
            return ;
         string[] arrayStr = cs.Split(' ');
         if (arrayStr.Length < 2)
            return ;
         //
         dLatitude = AnpUtil.ConvertToDouble(arrayStr[0].Replace(',', ' '));
         dLongitude = AnpUtil.ConvertToDouble(arrayStr[1].Replace(',', ' '));
      }
      public bool GetCoordinateFromLine(string csLine, ref double dLatitude, ref double dLongitude)
      {
         if (string.IsNullOrEmpty(csLine))
            return false;
         string[] arrayStr = csLine.Split(' ');
         // Unlike GetCoordinate, this requires exactly three space-separated fields and reports
         // failure through its return value.
         if (arrayStr.Length != 3)
            return false;
         //
         dLatitude = AnpUtil.ConvertToDouble(arrayStr[0].Replace(',', ' '));
         dLongitude = AnpUtil.ConvertToDouble(arrayStr[1].Replace(',', ' '));
         return true;
      }
   } // Fine classe
} // Fine namespace
