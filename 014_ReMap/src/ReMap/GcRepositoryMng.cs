/*
 * Loads and saves the list of known points in Program.PuntiNotiList, using a pipe-separated text
 * file at SgCommon.PuntiNotiFilePath. LoadOrigini rebuilds the list from that file and sorts it by
 * description. SavePuntiNoti overwrites the file with the list in its current order, one line per
 * point: name, latitude, longitude and province code.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace ReMap
{
    class GcRepositoryMng
    {
        public static void LoadOrigini()
        {
            // The list is replaced before the file check, so a missing file leaves an empty list
            // rather than the previous contents.
            Program.PuntiNotiList    = new List<AnPuntoGps>();
            if (!File.Exists(SgCommon.PuntiNotiFilePath))
                return;


            TextReader readFile = new StreamReader(SgCommon.PuntiNotiFilePath);
            string line;

            while ((line = readFile.ReadLine()) != null)
            {
                string[] campi = line.Split('|');
                // Lines with fewer than three fields are skipped; the fourth field, the province
                // code, is optional.
                if (campi.Length < 3)
                    continue;

                string nome          = campi[0];
                double lat           = AnpUtil.ConvertToDouble(campi[1]);
                double lon           = AnpUtil.ConvertToDouble(campi[2]);


                AnPuntoGps origine = new AnPuntoGps(nome, lat, lon);
                
                if (campi.Length >= 4)
                    origine.SiglaProv = campi[3];

                // For example, "Roma|41.9|12.5|RM" gives the description "(RM) - Roma". Sorting on
                // this text therefore groups points by province code first.
                origine.Descrizione = "(" + origine.SiglaProv + ") - " + nome;
                Program.PuntiNotiList.Add(origine);
            }

            Program.PuntiNotiList.Sort(delegate(AnPuntoGps cNum1, AnPuntoGps cNum2) { return cNum1.Descrizione.CompareTo(cNum2.Descrizione); });
            readFile.Close();
        }


        public static void SavePuntiNoti()
        {
            TextWriter writeFile = new StreamWriter(SgCommon.PuntiNotiFilePath);
            foreach (AnPuntoGps origine in Program.PuntiNotiList)
            {
                // The doubles are concatenated with default ToString, so the current culture's
                // number format is written to the file.
                string save = origine.Nome + "|" + origine.Latitudine + "|" + origine.Longitudine + "|" + origine.SiglaProv;
                writeFile.WriteLine(save);
            }

            writeFile.Close();
        }
    }
}
