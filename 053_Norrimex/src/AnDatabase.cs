/*
 * Stores the program's per-drawing state as extended data, read and written by key on named blocks
 * obtained through Program.PromptMng.CreateBlock. The block named AppBlockName holds single-string
 * values: adapted points, excluded points, estratto and libretto names, libretto state, and
 * particelle for each estratto. A numbered series of blocks, AppBlockName_0, _1 and so on, holds
 * the Pregeo document in chunks of ten lines. Records are joined with '@', and fields with '$' or
 * '?'. Most readers return false when a block cannot be obtained or its data is missing or empty,
 * and they treat an empty string the same as absent data.
 */
namespace Norrimex
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using AnJobs;


    //********************************************************************
    //*
    //*                              ANDATABASE
    //*
    //********************************************************************
    class AnDatabase
    {

        //****************************************************************
        //*
        //****************************************************************
        public bool SetXData(long cId, string csApp, string csKey, string csData)
        {
            // The success flag from the prompt manager is passed back unchanged.
            return Program.PromptMng.SetXData(cId, csApp, csKey, csData);
        }

        //****************************************************************
        //*
        //****************************************************************
        public bool GetXData(long nId, string csApp, string csKey, out string csData)
        {
            csData = "";

            return Program.PromptMng.GetXData(nId, csApp, csKey, out csData);
        }

        //****************************************************************
        //*
        //****************************************************************
        public void Clear()
        {
            // Writes empty values for both point lists and both names, and "I" as the state.
            // Because the readers treat empty data as missing, IsDocumentLocked is false after
            // this call. The empty exclusion write also triggers a redraw.
            SetAdattaPoints(new List<AnGlobalPoint>());
            SetAdattaPointsEsl(new ObservableCollection<AnGlobalPoint>());

            SetAEstrattoName("");
            SetLibrettoName("");
            SetStatoLibretto("I");
        }


        //****************************************************************
        //*
        //****************************************************************
        public void ClearAdattaPoints()
        {
            // Resets only the two point lists and leaves the names and the libretto state
            // untouched.
            SetAdattaPoints(new List<AnGlobalPoint>());
            SetAdattaPointsEsl(new ObservableCollection<AnGlobalPoint>());
        }


        //****************************************************************
        //*
        //****************************************************************
        public bool GetPregeoDocument(out List<string> cLinesList)
        {
            cLinesList = new List<string>();

            int i = 0;

            // Reads the chunks _0, _1 and so on in order until one has no data. If a block cannot
            // be obtained, the whole read returns false, even when lines have already been
            // collected.
            while (true)
            {
                long nId;

                bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName + "_" + i.ToString(), out nId);
                if (!bScs) return false;

                string csData = "";

                bScs = Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_PREGEO_DOC", out csData);
                // An empty chunk ends the sequence. This is why SetPregeoDocument blanks older
                // chunks instead of leaving them in place.
                if (!bScs || string.IsNullOrEmpty(csData)) break;

                // Each line ends with '@', so the trailing empty element after the split is
                // skipped below.
                string[] cStrList = csData.Split(new char[] { '@' });
                foreach (string cLine in cStrList)
                {
                    if (string.IsNullOrEmpty(cLine)) continue;

                    // Undoes the '|'-to-'$' swap made when writing. For example, "A$B" comes back
                    // as "A|B".
                    string csLine = cLine.Replace("$", "|");

                    cLinesList.Add(csLine);
                }

                i++;
            }


            // Blocks that contain no non-empty lines still count as no document.
            if (cLinesList.Count == 0) return false;

            return true;
        }


        //****************************************************************
        //*
        //****************************************************************
        public void SetPregeoDocument(List<string> cLinesList)
        {
            // The first pass blanks every existing chunk, stopping at the first block that cannot
            // be obtained or read. Without it, a shorter new document would leave stale chunks
            // that the reader would keep reading.
            int i = 0;
            string csData;
            while (true)
            {
                long nId;

                bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName + "_" + i.ToString(), out nId);
                if (bScs == false) break;

                bScs = GetXData(nId, AnCommon.AppXDataName, "AN_PREGEO_DOC", out csData);
                if (bScs == false) break;

                SetXData(nId, AnCommon.AppXDataName, "AN_PREGEO_DOC", "");

                i++;
            }


            i = 0;
            csData = "";
            for (int j = 1; j <= cLinesList.Count; j++)
            {
                // Because '@' ends each line, a line containing '@' is read back as two lines, and
                // a '$' already in a line comes back as '|'.
                string line = cLinesList[j - 1].Replace("|", "$");
                csData += line + "@";

                // j counts from 1, so the chunk is written after every tenth line.
                if (j % 10 == 0)
                {
                    long nId;

                    Program.PromptMng.CreateBlock(AnCommon.AppBlockName + "_" + i.ToString(), out nId);

                    SetXData(nId, AnCommon.AppXDataName, "AN_PREGEO_DOC", csData);

                    csData = "";
                    i++;
                }
            }

            // Writes the leftover lines. An empty list writes nothing here, so chunk _0 stays
            // blank from the first pass and the reader returns false.
            if (cLinesList.Count % 10 != 0)
            {
                long nId;

                Program.PromptMng.CreateBlock(AnCommon.AppBlockName + "_" + i.ToString(), out nId);

                SetXData(nId, AnCommon.AppXDataName, "AN_PREGEO_DOC", csData);
            }
        }


        //****************************************************************
        //*
        //****************************************************************
        public bool GetPointName(long nId, out string csName)
        {
            csName = "";

            // The result of the read is returned as is, with csName holding whatever the read
            // produced.
            if (Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_POINT_NAME", out csName))
            {
                return true;
            }

            return false;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetPointName(long nPointId, long nCircleId, long nTextId, string csName)
        {
            // The same name is stored on the point, the circle and the text, so any of the three
            // resolves it. Only the circle is registered for modification events.
            SetXData(nPointId, AnCommon.AppXDataName, "AN_POINT_NAME", csName);
            SetXData(nCircleId, AnCommon.AppXDataName, "AN_POINT_NAME", csName);
            SetXData(nTextId, AnCommon.AppXDataName, "AN_POINT_NAME", csName);
            Program.PromptMng.AddEventModifiedToEntiy(nCircleId);
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetFiducialeName(long nPointId, long nCircleId, long nTextId, string csName)
        {
            // Uses a key separate from the point name and registers no modification event.
            SetXData(nPointId, AnCommon.AppXDataName, "AN_FIDUCIALE_NAME", csName);
            SetXData(nCircleId, AnCommon.AppXDataName, "AN_FIDUCIALE_NAME", csName);
            SetXData(nTextId, AnCommon.AppXDataName, "AN_FIDUCIALE_NAME", csName);
        }




        //****************************************************************
        //*
        //****************************************************************
        public bool IsDocumentLocked
        {
            // True exactly when adapted-point data exists and is non-empty. The number of parsed
            // points is not checked, so data such as "x@", which yields no valid record, still
            // locks the document.
            get
            {
                List<AnGlobalPoint> cPoints;
                if (GetAdattaPoints(out cPoints))
                {
                    return true;
                }

                return false;
            }
        }



        //****************************************************************
        //*
        //****************************************************************
        public bool GetAdattaPoints(out List<AnGlobalPoint> cPoints)
        {
            // The list is always assigned, and left empty on every failure path.
            cPoints = new List<AnGlobalPoint>();

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_ADATTA_POINTS", out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            string[] cStrList = csData.Split(new char[] { '@' });
            foreach (string cLine in cStrList)
            {
                // Each record is "name$X$Y". Records with any other field count, including the
                // trailing empty one, are skipped. For example, "P1$10$20@" yields P1 at (10, 20,
                // 0). Z is fixed at 0 and the second constructor argument is "" because only the
                // name, X and Y are stored.
                string[] fldList = cLine.Split(new char[] { '$' });
                if (fldList.Length == 3)
                {
                    AnGlobalPoint cPnt = new AnGlobalPoint(fldList[0], "");
                    double dX = AnUtility.ConvertToDouble(fldList[1]);
                    double dY = AnUtility.ConvertToDouble(fldList[2]);
                    cPnt.Position = new AnPoint3d(dX, dY, 0);
                    cPoints.Add(cPnt);
                }
            }

            return true;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetAdattaPoints(List<AnGlobalPoint> cPoints)
        {
            string csData = "";
            foreach (AnGlobalPoint cPnt in cPoints)
            {
                // The double ToString calls use the current culture, and a name containing '$' or
                // '@' changes the field count on read. An empty list writes "", which reads back
                // as no data.
                csData += string.Format("{0}${1}${2}@", cPnt.Nome, cPnt.Position.X.ToString(), cPnt.Position.Y.ToString());
            }

            long nId;
            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            SetXData(nId, AnCommon.AppXDataName, "AN_ADATTA_POINTS", csData);
        }

        //****************************************************************
        //*
        //****************************************************************
        public void AddAdattaPoint(AnGlobalPoint cPnt)
        {
            // Updates or adds by name: reads the list, replaces the first point with the same name
            // or appends, then writes the whole string back. Missing data starts from an empty
            // list.
            List<AnGlobalPoint> cPoints = new List<AnGlobalPoint>();
            GetAdattaPoints(out cPoints);

            bool bExists = false;

            for (int i = 0; i < cPoints.Count; i++)
            {
                AnGlobalPoint cCurPnt = cPoints[i];
                if (cCurPnt.Nome == cPnt.Nome)
                {
                    cPoints[i] = cPnt;

                    bExists = true;

                    break;
                }
            }

            if (bExists == false)
            {
                cPoints.Add(cPnt);
            }

            SetAdattaPoints(cPoints);
        }

        //****************************************************************
        //*
        //****************************************************************
        public void RemoveAdattapointEscl(AnGlobalPoint cPnt)
        {
            // Removes by name from the excluded list. Data is written back, and the view redrawn,
            // only if the name was found.
            ObservableCollection<AnGlobalPoint> cPoints = new ObservableCollection<AnGlobalPoint>();
            GetAdattaPointsEsl(out cPoints);

            bool bExists = false;

            for (int i = 0; i < cPoints.Count; i++)
            {
                AnGlobalPoint cCurPnt = cPoints[i];
                if (cCurPnt.Nome == cPnt.Nome)
                {
                    // Removing inside the loop is safe here only because the loop breaks right
                    // after.
                    cPoints.Remove(cCurPnt);

                    bExists = true;

                    break;
                }
            }

            if (bExists == false)
                return;

            SetAdattaPointsEsl(cPoints);
        }

        //****************************************************************
        //*
        //****************************************************************
        public bool GetAdattaPointsEsl(out ObservableCollection<AnGlobalPoint> cPoints)
        {
            // Exclusions are stored as names only, so the returned points carry just Nome and an
            // empty second argument.
            cPoints = new ObservableCollection<AnGlobalPoint>();

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_ADATTA_ESCLPOINTS", out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            string[] cStrList = csData.Split(new char[] { '@' });
            foreach (string cLine in cStrList)
            {
                if (string.IsNullOrEmpty(cLine)) continue;

                AnGlobalPoint cPnt = new AnGlobalPoint(cLine, "");

                cPoints.Add(cPnt);
            }

            return true;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetAdattaPointsEsl(ObservableCollection<AnGlobalPoint> cPoints)
        {
            string csData = "";
            foreach (AnGlobalPoint cPnt in cPoints)
            {
                // For example, points A and B are stored as "A@B@".
                csData += string.Format("{0}@", cPnt.Nome);
            }

            long nId;
            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            SetXData(nId, AnCommon.AppXDataName, "AN_ADATTA_ESCLPOINTS", csData);

            // Every write redraws the exclusion marks, including the empty write made by Clear.
            Program.EngineMng.DrawAdattaPointsEscl(cPoints);
        }



        //****************************************************************
        //*
        //****************************************************************
        public bool GetEstrattoName(out string csName)
        {
            csName = "";

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_ESTRATTO_NAME", out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            // The stored string is returned only when it is non-empty.
            csName = csData;

            return true;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetLibrettoName(string csName)
        {
            long nId;

            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            // An empty csName effectively clears the name, since GetLibrettoName treats "" as
            // missing.
            SetXData(nId, AnCommon.AppXDataName, "AN_LIBRETTO_NAME", csName);
        }

        //****************************************************************
        //*
        //****************************************************************
        public bool GetLibrettoName(out string csName)
        {
            csName = "";

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_LIBRETTO_NAME", out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            csName = csData;

            return true;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetAEstrattoName(string csName)
        {
            long nId;

            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            SetXData(nId, AnCommon.AppXDataName, "AN_ESTRATTO_NAME", csName);
        }



        //****************************************************************
        //*
        //****************************************************************
        public bool GetStatoLibretto(out string csName)
        {
            csName = "";

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_LIBRETTO_STATO", out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            // After Clear, this returns "I".
            csName = csData;

            return true;
        }

        //****************************************************************
        //*
        //****************************************************************
        public void SetStatoLibretto(string csStato)
        {
            long nId;

            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            SetXData(nId, AnCommon.AppXDataName, "AN_LIBRETTO_STATO", csStato);
        }



        //*******************************************************
        //*
        //*******************************************************
        public void SetParticelleProposta(string csEstrattoName, List<AnData> cParticelleProp)
        {
            // Each record is "name?value?x?y@", and each entry's Value2 is expected to be an
            // AnPoint2d. The key carries the estratto name, so the particelle of different
            // estratti coexist on the same block.
            string csData = "";
            foreach (AnData pData in cParticelleProp)
            {
                AnPoint2d pnt2dData = pData.Value2 as AnPoint2d;
                string part = pnt2dData.X + "?" + pnt2dData.Y;
                csData += pData.Name + "?" + pData.Value.ToString() + "?" + part + "@";
            }

            long nId;
            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            SetXData(nId, AnCommon.AppXDataName, "AN_ESTRATTO_PART_" + csEstrattoName, csData);
        }


        //*******************************************************
        //*
        //*******************************************************
        public bool GetParticelleProposta(string csEstrattoName, out List<AnData> cParticelleProp)
        {
            cParticelleProp = new List<AnData>();

            long nId;

            bool bScs = Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);
            if (!bScs) return false;


            string csData;
            if (!Program.Database.GetXData(nId, AnCommon.AppXDataName, "AN_ESTRATTO_PART_" + csEstrattoName, out csData))
            {
                return false;
            }

            if (string.IsNullOrEmpty(csData))
                return false;

            string[] cStrList = csData.Split(new char[] { '@' });
            foreach (string cLine in cStrList)
            {
                // Only records with exactly four '?' fields are kept. For example,
                // "P12?350?100?200@" yields AnData("P12", "350") with Value2 at (100, 200). The
                // value comes back as text.
                string[] fldList = cLine.Split(new char[] { '?' });

                if (fldList.Length == 4)
                {
                    AnData pData = new AnData(fldList[0], fldList[1]);

                    AnPoint2d pntData = new AnPoint2d(AnUtility.ConvertToDouble(fldList[2]), AnUtility.ConvertToDouble(fldList[3]));
                    pData.Value2 = pntData;
                    
                    cParticelleProp.Add(pData);
                }
            }

            return true;
        }

        //****************************************************************
        //* nome del file dell'estratto (EMP) del libretto importato da
        //* Pregeo, per il timbro "Ex."
        //****************************************************************
        public void SetAEstrattoNameEX(string csName)
        {
            long nId;

            Program.PromptMng.CreateBlock(AnCommon.AppBlockName, out nId);

            // Stored under its own key, separate from AN_ESTRATTO_NAME, so Clear does not reset
            // it.
            SetXData(nId, AnCommon.AppXDataName, "AN_ESTRATTO_NAME_EX", csName);
        }
    }
}
