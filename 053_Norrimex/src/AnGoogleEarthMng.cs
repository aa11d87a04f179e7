/*
 * Writes the current survey booklet (libretto) from the engine into an XML file and then launches
 * the external plugin executable. EsportaFileKmz launches it with the "SaveKml" argument and
 * VisualizzaLibretto with none. Both public entry points first call EsportaFileXmlLibretto. That
 * method picks the first station in the booklet as a local origin, stores its east and north in
 * the static m_dDiffX/m_dDiffY, and then dispatches each booklet object to a writer for its type.
 * Every writer looks coordinates up by name through Program.EngineMng.GetCoord and subtracts that
 * shared origin, so the origin must be set before any writer runs; height is written unshifted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text;
using AnJobs;

namespace Norrimex
{
    class AnGoogleEarthMng
    {

        /// <summary>
        /// East offset of the local origin, subtracted from every exported X. Being static, it
        /// keeps the last value set, which is 0 until an export finds a station.
        /// </summary>
        static double m_dDiffX;
        /// <summary>
        /// North offset paired with m_dDiffX, subtracted from every exported Y.
        /// </summary>
        static double m_dDiffY;

        /// <summary>
        /// Esporta file Kmz
        /// </summary>
        internal static void EsportaFileKmz()
        {
            // False comes back only after the no-booklet message has been shown, so returning
            // without a further message is enough and no plugin is started.
            bool bOk = EsportaFileXmlLibretto();

            // se non esiste 
            if (!bOk)
            {
                return;
            }

            string csPluginPath = AnCommon.GEPluginFilePath;

            if (!File.Exists(csPluginPath))
            {
                Program.MessageBox("Attenzione file " + csPluginPath + " non trovato.");
                return;
            }

            // Differs from VisualizzaLibretto only in passing "SaveKml" as the argument.
            AnUtility.ProcessStart(csPluginPath, "SaveKml", true);

        }

        /// <summary>
        /// Visualizza Libretto
        /// </summary>
        public static void VisualizzaLibretto()
        {

            // salvataggio documento
            bool bOk = EsportaFileXmlLibretto();

            // se non esiste 
            if (!bOk)
            {
                return;
            }

            string csPluginPath = AnCommon.GEPluginFilePath;

            if (!File.Exists(csPluginPath))
            {
                Program.MessageBox("Attenzione file " + csPluginPath + " non trovato.");
                return;
            }

            // Started with an empty argument string, in contrast to the "SaveKml" request used by
            // EsportaFileKmz.
            AnUtility.ProcessStart(csPluginPath, "", true);
        }

        /// <summary>
        /// Esportazione file xml del libretto
        /// </summary>
        private static bool EsportaFileXmlLibretto()
        {
            // Despite the local name, this is the export XML path, not the plugin executable. The
            // old file is deleted first, so on the no-booklet path no file is left behind.
            string csPluginPath = AnCommon.GEExportFilePath;

            if (File.Exists(csPluginPath))
            {
                File.Delete(csPluginPath);
            }



            // When the RototraslaFiduciali setting is on, engine option 200 is set to 0 and the
            // engine is reprocessed before any coordinates are read, so every GetCoord below sees
            // that option off. Both return paths below set it back to 1 and reprocess again.
            if (Properties.Settings.Default.RototraslaFiduciali)
            {
                // azzero la rototraslazione
                Analist.OptSet(Program.EngineMng.m_hEngine, 200, 0);
                Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
            }

            // leggere l'oggetto libretto adeguato
            List<AnObject> cObjList;
            // GetLibretto fills cObjList; false means there is no booklet to export.
            Boolean bValue = Program.EngineMng.GetLibretto(out cObjList);

            if (!bValue)
            {
                Program.MessageBox("Attenzione nessun Libretto trovato.");

                if (Properties.Settings.Default.RototraslaFiduciali)
                {
                    // ripristino la rototraslazione
                    Analist.OptSet(Program.EngineMng.m_hEngine, 200, 1);
                    Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
                }

                return false;
            }

            // Trovo l'origine per applicare l'origine locale
            foreach (AnObject cObj in cObjList)
            {
                if (cObj is AnJobs.AnStationCel)
                {
                    AnJobs.AnStationCel cCel = cObj as AnJobs.AnStationCel;

                    double dEst = 0;
                    double dNord = 0;
                    double dQuota = 0;
                    int nAtt = 0;

                    // Only east and north become the offset; height is never shifted.
                    Program.EngineMng.GetCoord(cCel.Name, out dEst, out dNord, out dQuota, out nAtt);
                    m_dDiffX = dEst;
                    m_dDiffY = dNord;
                    break;
                }
                else if (cObj is AnJobs.AnStationGPS)
                {
                    AnJobs.AnStationGPS cGps = cObj as AnJobs.AnStationGPS;

                    double dEst = 0;
                    double dNord = 0;
                    double dQuota = 0;
                    int nAtt = 0;

                    Program.EngineMng.GetCoord(cGps.Name, out dEst, out dNord, out dQuota, out nAtt);
                    m_dDiffX = dEst;
                    m_dDiffY = dNord;
                    break;
                }
            }


            // The "root" element gets one child per exported object, in booklet order. Objects
            // that are not a station, alignment, polygon, polygonal or PF station write nothing.
            XmlTextWriter writer = new XmlTextWriter(csPluginPath, Encoding.UTF8);
            {
                writer.WriteStartElement("root");

                foreach (AnObject cObj in cObjList)
                {
                    if (cObj is AnJobs.AnStationCel)
                    {
                        AnJobs.AnStationCel cCel = cObj as AnJobs.AnStationCel;
                        WriteStationCelXml(ref writer, cCel);
                    }
                    else if (cObj is AnJobs.AnStationGPS)
                    {
                        AnJobs.AnStationGPS cGps = cObj as AnJobs.AnStationGPS;
                        WriteStationGpsXml(ref writer, cGps);
                    }
                    else if (cObj is AnJobs.AnAllineamento)
                    {
                        AnJobs.AnAllineamento cAll = cObj as AnJobs.AnAllineamento;
                        WriteAllineamentoXml(ref writer, cAll);
                    }
                    else if (cObj is AnJobs.AnPolygonal)
                    {
                        // An AnPolygonal is passed to WriteContornoXml's AnPolygon parameter, so
                        // it is written exactly like a polygon.
                        AnJobs.AnPolygonal cPolyg = cObj as AnJobs.AnPolygonal;
                        WriteContornoXml(ref writer, cPolyg);
                    }
                    else if (cObj is AnJobs.AnPolygon)
                    {
                        AnJobs.AnPolygon cPolyg = cObj as AnJobs.AnPolygon;
                        WriteContornoXml(ref writer, cPolyg);
                    }
                    else if (cObj is AnJobs.AnStationPF)
                    {
                        AnJobs.AnStationPF cPF = cObj as AnJobs.AnStationPF;
                        // PF stations produce no element of their own, only triangle polygons
                        // built from their points.
                        WriteFiducialiXml(ref writer, cPF);
                    }
                }

                // Closes "root"; Close flushes and releases the file before the engine option is
                // restored and true is returned.
                writer.WriteEndElement();
                writer.Close();


                if (Properties.Settings.Default.RototraslaFiduciali)
                {
                    // ripristino la rototraslazione
                    Analist.OptSet(Program.EngineMng.m_hEngine, 200, 1);
                    Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
                }

                return true;
            }


        }

        /// <summary>
        /// Turns the points of a PF station into triangles. After VertexBufferInit, each point that
        /// GetCoord finds is shifted by the origin and pushed into the engine's vertex buffer;
        /// points GetCoord cannot find are left out. The engine's triangle list is then read back
        /// and each triangle is written as one closed polygon.
        /// </summary>
        private static void WriteFiducialiXml(ref XmlTextWriter writer, AnJobs.AnStationPF cStation)
        {
            List<AnPointPF> cPointsList = new List<AnPointPF>();
            cStation.GetItems(cPointsList);

            // usata in questo caso come buffer locale
            Analist.VertexBufferInit();

            foreach (var cPF in cPointsList)
            {
                double dEst, dNord, dQuota;
                int nAtt;

                Boolean bOk = Program.EngineMng.GetCoord(cPF.Name,
                                                              out dEst, out dNord,
                                                              out dQuota, out nAtt);

                // The shift is applied before the success check; when bOk is false the values are
                // discarded anyway.
                dEst -= m_dDiffX;
                dNord -= m_dDiffY;

                if (bOk)
                {
                    AnPoint3d cVertex = new AnPoint3d(dEst, dNord, dQuota);
                    Analist.VertexBufferAdd(cVertex);
                }
            }

            List<AnPoint3d> cTriangList = new List<AnPoint3d>();
            // cTriangList is a flat list of vertices, consumed three at a time as one triangle.
            Analist.TriangleGetItems(Program.EngineMng.m_hEngine, cTriangList);

            // i += 2 followed by i++ advances i by 3, so pass k reads items 3k, 3k+1 and 3k+2.
            // With 6 vertices the passes start at 0 and 3, and the loop stops at 6.
            for (int i = 0, nC = cTriangList.Count; i < nC; i += 2, i++)
            {
                AnPoint3d cV1 = cTriangList[i];
                AnPoint3d cV2 = cTriangList[i + 1];
                AnPoint3d cV3 = cTriangList[i + 2];

                WriteTriangleFidXml(ref writer, cV1, cV2, cV3);
            }

        }

        /// <summary>
        /// Writes one triangle as a "Poligono" named "Fiduciale" with colour code "3". Coordinates
        /// arrive already shifted by the caller and are written with five decimals.
        /// </summary>
        private static void WriteTriangleFidXml(ref XmlTextWriter writer, AnPoint3d cP1, AnPoint3d cP2, AnPoint3d cP3)
        {
            writer.WriteStartElement("Poligono");

            writer.WriteElementString("Name", "Fiduciale");

            writer.WriteElementString("Colore", "3");

            writer.WriteStartElement("Punti");

            writer.WriteStartElement("Vertice");
            writer.WriteElementString("X", cP1.X.ToString("f5"));
            writer.WriteElementString("Y", cP1.Y.ToString("f5"));
            writer.WriteElementString("Z", cP1.Z.ToString("f5"));
            writer.WriteEndElement();

            writer.WriteStartElement("Vertice");
            writer.WriteElementString("X", cP2.X.ToString("f5"));
            writer.WriteElementString("Y", cP2.Y.ToString("f5"));
            writer.WriteElementString("Z", cP2.Z.ToString("f5"));
            writer.WriteEndElement();

            writer.WriteStartElement("Vertice");
            writer.WriteElementString("X", cP3.X.ToString("f5"));
            writer.WriteElementString("Y", cP3.Y.ToString("f5"));
            writer.WriteElementString("Z", cP3.Z.ToString("f5"));
            writer.WriteEndElement();

            // cP1 is written again as a fourth vertex so the ring is closed.
            writer.WriteStartElement("Vertice");
            writer.WriteElementString("X", cP1.X.ToString("f5"));
            writer.WriteElementString("Y", cP1.Y.ToString("f5"));
            writer.WriteElementString("Z", cP1.Z.ToString("f5"));
            writer.WriteEndElement();

            // The first end closes "Punti", the second closes "Poligono".
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a polygon as a "Poligono" with colour code "1", listing its vertices in GetItems
        /// order as "Punto" elements. Only the vertex name is taken from each vertex object:
        /// coordinates are looked up by name in WritePointCelXml, and the comment is empty.
        /// </summary>
        private static void WriteContornoXml(ref XmlTextWriter writer, AnPolygon cPolygon)
        {
            writer.WriteStartElement("Poligono");

            writer.WriteElementString("Name", cPolygon.Name);

            writer.WriteElementString("Colore", "1");

            writer.WriteStartElement("Punti");

            List<AnPolygonVertex> cPointsList = new List<AnPolygonVertex>();
            cPolygon.GetItems(cPointsList);

            foreach (var cPolVert in cPointsList)
            {
                WritePointCelXml(ref writer, cPolVert.Name, "");
            }

            writer.WriteEndElement();

            writer.WriteEndElement();

        }

        /// <summary>
        /// Writes an alignment with an empty CDATA comment and a "Punti" list. For each AnSquadro
        /// only the name and code are used, and the code becomes the point's comment. The angle and
        /// distance from GetData are not written, and the coordinates come from the engine by name.
        /// </summary>
        private static void WriteAllineamentoXml(ref XmlTextWriter writer, AnAllineamento cAll)
        {
            writer.WriteStartElement("Allineamento");

            writer.WriteElementString("Name", cAll.Name);

            writer.WriteStartElement("Commento");

            writer.WriteCData("");

            writer.WriteEndElement();

            writer.WriteStartElement("Punti");

            List<AnSquadro> cPointsList = new List<AnSquadro>();
            cAll.GetItems(cPointsList);

            for (int i = 0; i < cPointsList.Count; i++)
            {
                var cSquad = cPointsList[i];

                string csName, sCode;
                double dAng, dDst;
                cSquad.GetData(out csName, out sCode, out dAng, out dDst);

                WritePointCelXml(ref writer, csName, sCode);

            }

            writer.WriteEndElement();

            writer.WriteEndElement();

        }

        /// <summary>
        /// Shared point writer for polygon vertices, alignment points and total-station points: it
        /// writes Name, the comment as CDATA, then X, Y and Z from GetCoord. Example with origin E
        /// 1500.0, N 2300.0 and a point at E 1512.5, N 2290.0, Z 45.2: X "12.50000", Y "-10.00000",
        /// Z "45.20000", formatted with the current culture.
        /// </summary>
        private static void WritePointCelXml(ref XmlTextWriter writer, string csPointName, string csPointComm)
        {
            writer.WriteStartElement("Punto");

            writer.WriteElementString("Name", csPointName);

            writer.WriteStartElement("Commento");

            writer.WriteCData(csPointComm);

            writer.WriteEndElement();

            double dEst, dNord, dQuota;
            int nAtt;

            Program.EngineMng.GetCoord(csPointName,
                                                          out dEst, out dNord,
                                                          out dQuota, out nAtt);

            dEst -= m_dDiffX;
            dNord -= m_dDiffY;


            writer.WriteElementString("X", dEst.ToString("f5"));

            writer.WriteElementString("Y", dNord.ToString("f5"));

            writer.WriteElementString("Z", dQuota.ToString("f5"));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a total-station station with its shifted coordinates, then its measured points as
        /// "Punto" children in GetItems order. Of the point GetData outputs only the name and
        /// comment are used; the four distances are read but not written.
        /// </summary>
        private static void WriteStationCelXml(ref XmlTextWriter writer, AnStationCel cStationCel)
        {
            writer.WriteStartElement("Stazione");

            writer.WriteElementString("Name", cStationCel.Name);

            writer.WriteStartElement("Commento");

            writer.WriteCData(cStationCel.Comm);

            writer.WriteEndElement();

            double dEst = 0;
            double dNord = 0;
            double dQuota = 0;
            int nAtt = 0;

            // ottengo le coordinate ufficiali
            Program.EngineMng.GetCoord(cStationCel.Name, out dEst, out dNord, out dQuota, out nAtt);

            dEst -= m_dDiffX;
            dNord -= m_dDiffY;
            

            writer.WriteElementString("X", dEst.ToString("f5"));

            writer.WriteElementString("Y", dNord.ToString("f5"));

            writer.WriteElementString("Z", dQuota.ToString("f5"));

            writer.WriteStartElement("Punti");

            List<AnPointCel> cPointsList = new List<AnPointCel>();
            cStationCel.GetItems(cPointsList);

            foreach (var cPointCel in cPointsList)
            {
                string csPointName, csPointComm;
                double dUstDist, dInSpaceDist, dUnSlDist, dSlopeDist;
                cPointCel.GetData(out csPointName, out csPointComm, out dUstDist, out dInSpaceDist, 
                    out dUnSlDist, out dSlopeDist);

                WritePointCelXml(ref writer, csPointName, csPointComm);
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a GPS station with two coordinate sets. X, Y and Z are the engine's coordinates
        /// shifted by the origin, while GpsX, GpsY and GpsZ are dX, dY and dZ from the station's
        /// own GetData, written unshifted. dEllH and csStatName are not exported, and the comment
        /// is csCommonName.
        /// </summary>
        private static void WriteStationGpsXml(ref XmlTextWriter writer, AnStationGPS cStationGps)
        {
            double dEst = 0;
            double dNord = 0;
            double dQuota = 0;
            int nAtt = 0;

            // ottengo le coordinate ufficiali
            Program.EngineMng.GetCoord(cStationGps.Name, out dEst, out dNord, out dQuota, out nAtt);

            dEst -= m_dDiffX;
            dNord -= m_dDiffY;

            string csStatName, csCommonName;
            double dX, dY, dZ, dEllH;

            cStationGps.GetData(out csStatName, out csCommonName, out dX, out dY, out dZ, out dEllH);

            writer.WriteStartElement("StazioneGps");

            writer.WriteElementString("Name", cStationGps.Name);

            writer.WriteStartElement("Commento");

            writer.WriteCData(csCommonName);

            writer.WriteEndElement();

            writer.WriteElementString("X", dEst.ToString("f5"));

            writer.WriteElementString("Y", dNord.ToString("f5"));

            writer.WriteElementString("Z", dQuota.ToString("f5"));

            writer.WriteElementString("GpsX", dX.ToString("f5"));

            writer.WriteElementString("GpsY", dY.ToString("f5"));

            writer.WriteElementString("GpsZ", dZ.ToString("f5"));

            writer.WriteStartElement("PuntiGps");

            List<AnPointGPS> cPointsList = new List<AnPointGPS>();
            cStationGps.GetItems(cPointsList);

            foreach (var cPointGps in cPointsList)
            {
                WritePointGpsXml(ref writer, cPointGps);
            }

            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one GPS point. X, Y and Z come from the engine and are shifted like everywhere
        /// else; the GpsX, GpsY and GpsZ elements carry the dHAntenna, dPrec and dHRad values from
        /// GetData, unshifted. The remaining GetData outputs are not written.
        /// </summary>
        private static void WritePointGpsXml(ref XmlTextWriter writer, AnPointGPS cPoint)
        {
            writer.WriteStartElement("PuntoGps");

            writer.WriteElementString("Name", cPoint.Name);

            writer.WriteStartElement("Commento");

            writer.WriteCData(cPoint.Commento);

            writer.WriteEndElement();

            double dEst = 0;
            double dNord = 0;
            double dQuota = 0;
            int nAtt = 0;

            // ottengo le coordinate ufficiali
            Program.EngineMng.GetCoord(cPoint.Name, out dEst, out dNord, out dQuota, out nAtt);

            dEst -= m_dDiffX;
            dNord -= m_dDiffY;

            writer.WriteElementString("X", dEst.ToString("f5"));

            writer.WriteElementString("Y", dNord.ToString("f5"));

            writer.WriteElementString("Z", dQuota.ToString("f5"));

            string csName, csCommonName, csApplLev;
            double dHAntenna, dPrec, dHRad, dHNMap, dHMski;

            cPoint.GetData(out csName, out dHAntenna, out dPrec, out dHRad, out dHNMap,
                out dHMski, out csApplLev, out csCommonName);

            writer.WriteElementString("GpsX", dHAntenna.ToString("f5"));

            writer.WriteElementString("GpsY", dPrec.ToString("f5"));

            writer.WriteElementString("GpsZ", dHRad.ToString("f5"));

            writer.WriteEndElement();
        }



    }
}
