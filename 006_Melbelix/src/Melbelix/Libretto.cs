/*
 * Holds a survey record (libretto) as lists of stations, GPS stations, alignments and polygons,
 * loads them from a temporary XML file, and writes them out as one KML string with each position
 * converted to WGS84 latitude and longitude in degrees. ReadLibretto must run first to fill the
 * lists. ConvertLibrettoToKml then takes the mixed path when any GPS station was read and the
 * plain path otherwise. The plain path also needs FindFiduciali to have run, because it places the
 * whole record from two points whose latitude and longitude came from a web-service lookup by
 * name. Both paths handle local-coordinate objects the same way: copy X, Y, Z, map them through an
 * AnEuleroTrasf inverse transform, add a Cartesian GPS origin, convert to WGS84, and append a KML
 * fragment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor.Formats.Exif;
using System.Windows.Forms;

namespace Melbelix
{
    public class Libretto
    {
        /// <summary>
        /// Filled from StazioneGps elements. Its count alone decides, in IsGps, which KML path is
        /// taken, and in the mixed path its first entry is the reference for every local
        /// coordinate.
        /// </summary>
        List<AnStazioneGps> m_cListStazioneGps;
        internal List<AnStazioneGps> StazioniGps
        {
            get { return m_cListStazioneGps; }
            set { m_cListStazioneGps = value; }
        }

        /// <summary>
        /// Stations read from Stazione elements, each with local X, Y, Z and child points.
        /// FindFiduciali also writes latitude and longitude onto them and their points.
        /// </summary>
        List<AnStazione> m_cListStazione;
        internal List<AnStazione> Stazioni
        {
            get { return m_cListStazione; }
            set { m_cListStazione = value; }
        }

        /// <summary>
        /// Alignments have the same shape as a station (name, comment, local X, Y, Z, points) and
        /// are written to KML with their own head writer and style 5 for their points.
        /// </summary>
        List<AnAllineamento> m_cListAllineamento;
        internal List<AnAllineamento> Allineamento
        {
            get { return m_cListAllineamento; }
            set { m_cListAllineamento = value; }
        }

        /// <summary>
        /// Polygons, each with a color code and an ordered vertex list; each is written as one KML
        /// polygon in both paths.
        /// </summary>
        List<AnPoligono> m_cListPoligono;
        internal List<AnPoligono> Poligono
        {
            get { return m_cListPoligono; }
            set { m_cListPoligono = value; }
        }

        /// <summary>
        /// Stays null until FindFiduciali adds its first point; until then ConvertLibrettoCeliToKml
        /// returns false.
        /// </summary>
        List<AnPoint> m_cListPointCeliGPS = null;
        public List<AnPoint> ListPointCeliGPS {
            get { return m_cListPointCeliGPS; }
            set {m_cListPointCeliGPS = value; }
        }

        /// <summary>
        /// Extra KML text spliced in just before the document is closed, used only by the mixed
        /// path. When it is empty, the standard tail from AnKml.WriteTailKml is written instead.
        /// </summary>
        public string KmlOthers = "";

        /// <summary>
        /// All four lists start empty so ReadLibretto can append straight away. ListPointCeliGPS is
        /// not created here.
        /// </summary>
        public Libretto() 
        {
            m_cListStazione = new List<AnStazione>();
            m_cListPoligono = new List<AnPoligono>();
            m_cListStazioneGps = new List<AnStazioneGps>();
            m_cListAllineamento = new List<AnAllineamento>();
        }

        /// <summary>
        /// The mixed path always returns true. The plain path returns false when fewer than two
        /// located points are listed, and it returns before assigning csKml, so the caller's string
        /// is left as it was.
        /// </summary>
        public bool ConvertLibrettoToKml(ref string csKml)
        {
            if (IsGps() == true)
                return ConvertLibrettoMistoToKml(ref csKml);

            return ConvertLibrettoCeliToKml(ref csKml);
        }

        /// <summary>
        /// Only the count matters: a single GPS station read by ReadLibretto is enough to switch
        /// KML output to the mixed path.
        /// </summary>
        public bool IsGps()
        {
            if (StazioniGps.Count == 0) return false;
            return true;
        }

        /// <summary>
        /// Looks up every station name and every point name through AnFiducialiMng, copies any
        /// non-zero latitude and longitude onto the object, and returns how many objects received
        /// coordinates. Points the lookup answers, though not stations, are also recorded through
        /// AddRow in ListPointCeliGPS, the list ConvertLibrettoCeliToKml later draws its two
        /// reference points from. If the connection check fails it shows an error and returns 0
        /// before any lookup is made.
        /// </summary>
        public int FindFiduciali()
        {
            AnFiducialiMng Mng = new AnFiducialiMng();

            if (Mng.VerifyConnection() == false)
            {
                AnUtil.AnpMessageError("Attenzione connessione con il WebServer non riuscita. Nessuna connessione ad internet.");
                return 0;
            }

            int iAdded = 0;
            double dLatitude, dLongitude;
            foreach (AnStazione cStaz in Stazioni)
            {
                if (Mng.GetLatLongByName(cStaz.Name, out dLatitude, out dLongitude) == true)
                {
                    // A zero in either value counts as not found: nothing is copied and the
                    // counter is not raised. For example, a result of (45.1, 0) leaves the station
                    // unchanged.
                    if (dLongitude != 0 && dLatitude != 0)
                    {
                        iAdded++;
                        cStaz.Longitude = dLongitude;
                        cStaz.Latitude = dLatitude;
                    }
                }

                // A station's points are looked up whether or not the station itself was found.
                foreach (AnPoint cPoint in cStaz.Points)
                {
                    if (Mng.GetLatLongByName(cPoint.Name, out dLatitude, out dLongitude) == true)
                    {
                        if (dLongitude != 0 && dLatitude != 0)
                        {
                            iAdded++;
                            cPoint.Longitude = dLongitude;
                            cPoint.Latitude = dLatitude;
                        }
                        // The point is added even when its coordinates came back zero, so the list
                        // can hold points without a position. The plain KML path skips those when
                        // it picks its reference points.
                        AddRow(cPoint);
                    }

                }
            }
            return iAdded;
        }

        /// <summary>
        /// Inserts the point into ListPointCeliGPS, creating the list on first use. An existing
        /// entry with the same name is replaced in place, keeping its position. For example, with
        /// entries [P1, P2], adding a new P1 gives [newP1, P2], while adding P3 gives [P1, P2, P3].
        /// </summary>
        void AddRow(AnPoint cPoint)
        {
            if (ListPointCeliGPS == null) ListPointCeliGPS = new List<AnPoint>();

            int iCont = ListPointCeliGPS.Count;
            for (int i = 0; i < iCont; ++i)
            {
                AnPoint cPointCeli = ListPointCeliGPS[i];
                if (cPoint.Name == cPointCeli.Name)
                {
                    ListPointCeliGPS[i] = cPoint;
                    return;
                }
            }
            ListPointCeliGPS.Add(cPoint);
        }

        /// <summary>
        /// Parses the XML file at AnCommon.FileXmlTmpPath into the four lists, appending to
        /// whatever they already hold, so a second call adds every object again. Each object is
        /// added to its list before its fields are read. Child elements with other names are
        /// ignored and leave those fields at their defaults. GetElementsByTagName matches elements
        /// at any depth by exact name, so Stazione and StazioneGps elements are collected
        /// separately.
        /// </summary>
        public void ReadLibretto()
        {
            string csFileTmp = AnCommon.FileXmlTmpPath;
            // A missing file only shows an error and returns, leaving the lists as they were.
            if (System.IO.File.Exists(csFileTmp) == false)
            {
                AnUtil.AnpMessageError("Errore nella lettura dei punti impossibile continuare.");
                return;
            }

            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // XmlDocument.Load throws on malformed XML or an unreadable file, and no handler here
            // stops that exception.
            xmlDoc.Load(csFileTmp);

            System.Xml.XmlNodeList libNodeList = xmlDoc.GetElementsByTagName("Stazione");
            foreach (System.Xml.XmlNode libNode in libNodeList)
            {
                //crea una stazione
                AnStazione cStaz = new AnStazione();

                Stazioni.Add(cStaz);
                foreach (System.Xml.XmlNode node in libNode.ChildNodes)
                {
                    if (node.Name == "Name")
                    {
                        cStaz.Name = node.InnerText;
                    }
                    else if (node.Name == "Commento")
                    {
                        cStaz.Commento = node.InnerText;
                    }
                    else if (node.Name == "X")
                    {
                        cStaz.X = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Y")
                    {
                        cStaz.Y = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Z")
                    {
                        cStaz.Z = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Punti")
                    {
                        // Each child of Punti becomes one point whatever its element name; that
                        // child's own children supply the fields.
                        System.Xml.XmlNodeList pointList = node.ChildNodes;
                        foreach (System.Xml.XmlNode pointNode in pointList)
                        {
                            AnPoint cPoint = new AnPoint();
                            cStaz.Points.Add(cPoint);
                            foreach (System.Xml.XmlNode node1 in pointNode.ChildNodes)
                            {
                                if (node1.Name == "Name")
                                {
                                    cPoint.Name = node1.InnerText;
                                }
                                else if (node1.Name == "Commento")
                                {
                                    cPoint.Commento = node1.InnerText;
                                }
                                else if (node1.Name == "X")
                                {
                                    cPoint.X = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Y")
                                {
                                    cPoint.Y = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Z")
                                {
                                    cPoint.Z = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                            }
                        }
                    }
                }
            } //end stazione

            // GPS stations carry GpsX, GpsY, GpsZ on top of the local coordinates. Their points
            // are AnPointGps objects and sit under PuntiGps, not Punti.
            libNodeList = xmlDoc.GetElementsByTagName("StazioneGps");
            foreach (System.Xml.XmlNode libNode in libNodeList)
            {
                AnStazioneGps cStaz = new AnStazioneGps();

                StazioniGps.Add(cStaz);
                foreach (System.Xml.XmlNode node in libNode.ChildNodes)
                {
                    if (node.Name == "Name")
                    {
                        cStaz.Name = node.InnerText;
                    }
                    else if (node.Name == "Commento")
                    {
                        cStaz.Commento = node.InnerText;
                    }
                    else if (node.Name == "X")
                    {
                        cStaz.X = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Y")
                    {
                        cStaz.Y = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Z")
                    {
                        cStaz.Z = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "GpsX")
                    {
                        cStaz.GpsX = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "GpsY")
                    {
                        cStaz.GpsY = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "GpsZ")
                    {
                        cStaz.GpsZ = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "PuntiGps")
                    {
                        System.Xml.XmlNodeList pointList = node.ChildNodes;
                        foreach (System.Xml.XmlNode pointNode in pointList)
                        {
                            AnPointGps cPoint = new AnPointGps();
                            cStaz.Points.Add(cPoint);
                            foreach (System.Xml.XmlNode node1 in pointNode.ChildNodes)
                            {
                                if (node1.Name == "Name")
                                {
                                    cPoint.Name = node1.InnerText;
                                }
                                else if (node1.Name == "Commento")
                                {
                                    cPoint.Commento = node1.InnerText;
                                }
                                else if (node1.Name == "X")
                                {
                                    cPoint.X = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Y")
                                {
                                    cPoint.Y = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Z")
                                {
                                    cPoint.Z = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "GpsX")
                                {
                                    cPoint.GpsX = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "GpsY")
                                {
                                    cPoint.GpsY = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "GpsZ")
                                {
                                    cPoint.GpsZ = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                            }
                        }
                    }
                }
            } //end stazione

            //Leggo gli allineamenti
            libNodeList = xmlDoc.GetElementsByTagName("Allineamento");

            // Allineamento elements use the same layout as Stazione elements, including points
            // under Punti.
            foreach (System.Xml.XmlNode libNode in libNodeList)
            {
                AnAllineamento cAll = new AnAllineamento();

                Allineamento.Add(cAll);
                foreach (System.Xml.XmlNode node in libNode.ChildNodes)
                {
                    if (node.Name == "Name")
                    {
                        cAll.Name = node.InnerText;
                    }
                    else if (node.Name == "Commento")
                    {
                        cAll.Commento = node.InnerText;
                    }
                    else if (node.Name == "X")
                    {
                        cAll.X = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Y")
                    {
                        cAll.Y = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Z")
                    {
                        cAll.Z = AnUtil.ConvertToDouble(node.InnerText);
                    }
                    else if (node.Name == "Punti")
                    {
                        System.Xml.XmlNodeList pointList = node.ChildNodes;
                        foreach (System.Xml.XmlNode pointNode in pointList)
                        {
                            AnPoint cPoint = new AnPoint();
                            cAll.Points.Add(cPoint);
                            foreach (System.Xml.XmlNode node1 in pointNode.ChildNodes)
                            {
                                if (node1.Name == "Name")
                                {
                                    cPoint.Name = node1.InnerText;
                                }
                                else if (node1.Name == "Commento")
                                {
                                    cPoint.Commento = node1.InnerText;
                                }
                                else if (node1.Name == "X")
                                {
                                    cPoint.X = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Y")
                                {
                                    cPoint.Y = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Z")
                                {
                                    cPoint.Z = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                            }
                        }
                    } //end punti
                }
            }

            //Leggo i poligoni
            libNodeList = xmlDoc.GetElementsByTagName("Poligono");
            // Polygons have Colore in place of Commento and no coordinates of their own. Their
            // Punti children become vertices in document order, which is also the order they are
            // written to KML.
            foreach (System.Xml.XmlNode libNode in libNodeList)
            {
                AnPoligono cPoly = new AnPoligono();

                Poligono.Add(cPoly);
                foreach (System.Xml.XmlNode node in libNode.ChildNodes)
                {
                    if (node.Name == "Name")
                    {
                        cPoly.Name = node.InnerText;
                    }
                    else if (node.Name == "Colore")
                    {
                        // Convert.ToInt32 throws FormatException on empty or non-integer text,
                        // which ends the read with the lists partly filled.
                        cPoly.Colore = Convert.ToInt32(node.InnerText);
                    }
                    else if (node.Name == "Punti")
                    {
                        System.Xml.XmlNodeList vertexList = node.ChildNodes;
                        foreach (System.Xml.XmlNode pointNode in vertexList)
                        {
                            AnVertex cVertex = new AnVertex();
                            cPoly.Vertex.Add(cVertex);
                            foreach (System.Xml.XmlNode node1 in pointNode.ChildNodes)
                            {
                                if (node1.Name == "Name")
                                {
                                    cVertex.Name = node1.InnerText;
                                }
                                else if (node1.Name == "Commento")
                                {
                                    cVertex.Commento = node1.InnerText;
                                }
                                else if (node1.Name == "X")
                                {
                                    cVertex.X = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Y")
                                {
                                    cVertex.Y = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                                else if (node1.Name == "Z")
                                {
                                    cVertex.Z = AnUtil.ConvertToDouble(node1.InnerText);
                                }
                            }
                        }
                    } //end vertex poligono
                }
            }
        }

        /// <summary>
        /// Mixed path: GPS stations and their points are placed from their own GpsX, GpsY, GpsZ,
        /// and the first GPS station anchors everything measured in local coordinates. It is
        /// reached only through ConvertLibrettoToKml when StazioniGps is not empty, which keeps the
        /// StazioniGps[0] access valid. Output order is GPS stations, local stations, polygons,
        /// alignments, then the tail.
        /// </summary>
        bool ConvertLibrettoMistoToKml(ref string csKml)
        {
            double dLatitude = 0, dLongitude = 0;

            // Starts csKml afresh with the KML header, discarding whatever the caller passed in.
            csKml = AnKml.WriteHeadKml();

            foreach (AnStazioneGps cStaz in m_cListStazioneGps)
            {
                // The converter takes longitude before latitude, while the KML writers take
                // latitude first. Its results are passed through Rad2Deg before writing, so they
                // come back in radians.
                AnGpsUtil.ConvertCartesianeToWGS84(cStaz.GpsX, cStaz.GpsY, cStaz.GpsZ,
                    ref dLongitude, ref dLatitude);

                csKml += AnKml.WriteKmlStationGPS(cStaz.Name, cStaz.Name, AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude));

                foreach (AnPointGps cPoint in cStaz.Points)
                {
                    // GPS point coordinates are offsets from their station, so the station's GpsX,
                    // GpsY, GpsZ are added before converting.
                    AnGpsUtil.ConvertCartesianeToWGS84(cStaz.GpsX + cPoint.GpsX, cStaz.GpsY + cPoint.GpsY, cStaz.GpsZ + cPoint.GpsZ,
                        ref dLongitude, ref dLatitude);
                    // Names starting with PF get style argument 4 and other GPS points get 1. The
                    // local-coordinate points further down use 4 and 3, and alignment points use
                    // 5.
                    if(cPoint.Name.StartsWith("PF"))
                    {
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 4);
                    }
                    else
                    {
                        csKml += AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                                AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 1);
                    }
                }

                // Each station fragment is closed before the next one opens, so its points nest
                // inside it.
                csKml += AnKml.WriteKmlCloseStation();
            }

            //Converto le stazioni celi
            AnStazioneGps cStazGps = StazioniGps[0];
            // Transform built from the first GPS station's Cartesian position. Each local X, Y, Z
            // below goes through its TrasformPointInv, and the result is added to that station's
            // GpsX, GpsY, GpsZ to get the position passed to the WGS84 conversion.
            AnEuleroTrasf cEuler = new AnEuleroTrasf(cStazGps.GpsX, cStazGps.GpsY, cStazGps.GpsZ);

            double dX = 0, dY = 0, dZ = 0;

            foreach (AnStazione cStaz in m_cListStazione)
            {
                // Copies are transformed because TrasformPointInv changes its ref arguments; the
                // stored coordinates stay untouched.
                dX = cStaz.X;
                dY = cStaz.Y;
                dZ = cStaz.Z;
                //points are relative
                cEuler.TrasformPointInv(ref dX, ref dY, ref dZ);

                AnGpsUtil.ConvertCartesianeToWGS84(cStazGps.GpsX + dX, cStazGps.GpsY + dY, cStazGps.GpsZ + dZ,
                    ref dLongitude, ref dLatitude);

                csKml = csKml + AnKml.WriteKmlStation(cStaz.Name, cStaz.Name, AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude));

                //Points
                foreach (AnPoint cPoint in cStaz.Points)
                {
                    dX = cPoint.X;
                    dY = cPoint.Y;
                    dZ = cPoint.Z;

                    cEuler.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(cStazGps.GpsX + dX, cStazGps.GpsY + dY, cStazGps.GpsZ + dZ,
                        ref dLongitude, ref dLatitude);

                    if (cPoint.Name.StartsWith("PF"))
                    {
                        csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                        AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 4); ;
                    }
                    else
                    {
                        csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                        AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 3); ;
                    }
                }

                csKml = csKml + AnKml.WriteKmlCloseStation();
            }

            //Converto i poligoni
            foreach (AnPoligono cPoli in m_cListPoligono)
            {
                // Vertices go through the same inverse transform and offset, and are written
                // between the polygon head and tail with a fixed last argument of 0.
                csKml = csKml + AnKml.WriteKmlPolyHead(cPoli.Name, cPoli.Colore);

                foreach (AnVertex cVertex in cPoli.Vertex)
                {
                    dX = cVertex.X;
                    dY = cVertex.Y;
                    dZ = cVertex.Z;
                    //points are relative
                    cEuler.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(cStazGps.GpsX + dX, cStazGps.GpsY + dY, cStazGps.GpsZ + dZ,
                        ref dLongitude, ref dLatitude);

                    csKml = csKml + AnKml.WriteKmlVertex(AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 0);
                }
                csKml = csKml + AnKml.WriteKmlPolyTail();
            }

            // Converto gli allineamenti
            foreach (AnAllineamento cAll in m_cListAllineamento)
            {
                // Alignments follow the station pattern: head fragment, their points with style 5,
                // then the station close fragment.
                dX = cAll.X;
                dY = cAll.Y;
                dZ = cAll.Z;
                //points are relative
                cEuler.TrasformPointInv(ref dX, ref dY, ref dZ);

                AnGpsUtil.ConvertCartesianeToWGS84(cStazGps.GpsX + dX, cStazGps.GpsY + dY, cStazGps.GpsZ + dZ,
                    ref dLongitude, ref dLatitude);

                csKml = csKml + AnKml.WriteKmlAllineamento(cAll.Name, cAll.Name, AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude));

                //Points
                foreach (AnPoint cPoint in cAll.Points)
                {
                    dX = cPoint.X;
                    dY = cPoint.Y;
                    dZ = cPoint.Z;

                    cEuler.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(cStazGps.GpsX + dX, cStazGps.GpsY + dY, cStazGps.GpsZ + dZ,
                        ref dLongitude, ref dLatitude);

                    csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                        AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 5); ;
                }

                csKml = csKml + AnKml.WriteKmlCloseStation();
            }
            // With KmlOthers set, the tail is written by hand: a Folder closing tag, then the
            // extra text, then the Document and kml closing tags.
            if (string.IsNullOrEmpty(KmlOthers))
                csKml = csKml + AnKml.WriteTailKml();
            else
            {
                csKml = csKml + "</Folder>\n";
                csKml = csKml + KmlOthers;
                csKml = csKml + "</Document>\n";
                csKml = csKml + "</kml>\n";
            }

            return true;
        }

        /// <summary>
        /// Plain path, for records with no GPS stations: the whole record is placed from two points
        /// A and B taken from ListPointCeliGPS. The rotation between the record's local axes and
        /// the GPS frame comes from the azimuth of A to B measured in both, and the record's local
        /// origin is located from A. Every object is then rotated, transformed and offset from that
        /// origin.
        /// </summary>
        bool ConvertLibrettoCeliToKml(ref string csKml)
        {
            if (m_cListPointCeliGPS == null || m_cListPointCeliGPS.Count == 0)
                return false;
            
            if( m_cListPointCeliGPS.Count < 2)
                return false;

            AnPointGps cPointA, cPointB;
            // The first two entries are the defaults for A and B. They stay in use if the scan
            // below finds fewer than two entries with non-zero latitude and longitude.
            cPointA = new AnPointGps(m_cListPointCeliGPS[0]);
            cPointB = new AnPointGps(m_cListPointCeliGPS[1]);

            bool bPointAinited = false;
            bool bPointBinited = false;

            // A becomes the first entry with both latitude and longitude non-zero, and B the next
            // such entry. For example, with entries [P1 at (0,0), P2 located, P3 located], A is P2
            // and B is P3.
            foreach (AnPoint cPoint in m_cListPointCeliGPS)
            {
                if (bPointAinited == false && cPoint.Latitude != 0 && cPoint.Longitude != 0)
                {
                    bPointAinited = true;
                    cPointA = new AnPointGps(cPoint);
                    continue;
                }

                if (bPointBinited == false && cPoint.Latitude != 0 && cPoint.Longitude != 0)
                {
                    bPointBinited = true;
                    cPointB = new AnPointGps(cPoint);
                    break;
                }
            }

            //Differenza coordinate (vettore spostamento)
            double dx = cPointB.GpsX - cPointA.GpsX;
            double dy = cPointB.GpsY - cPointA.GpsY;
            double dz = cPointB.GpsZ - cPointA.GpsZ;
            //Traslo in coord. cartesiane
            AnEuleroTrasf cEuler = new AnEuleroTrasf(cPointA.GpsX, cPointA.GpsY, cPointA.GpsZ);
            // The A-to-B difference in GPS Cartesian coordinates is passed through TrasformPoint
            // of a transform built at A. Its x and y are then compared with the record's own x and
            // y from A to B.
            cEuler.TrasformPoint(ref dx, ref dy, ref dz);
            double dAzmX = 0, dAzmGps = 0;

            AnGpsUtil.CalcAzimut(cPointA.X, cPointA.Y, cPointB.X, cPointB.Y, ref dAzmX);
            AnGpsUtil.CalcAzimut(0, 0, dx, dy, ref dAzmGps);

            // Angle from the record axes to the transformed GPS axes. For example, if CalcAzimut
            // gives 0.5 for A to B in the record and 1.2 for the transformed GPS vector, dAngle is
            // 0.7, and every record point is then turned by 0.7 with RotatePoint.
            double dAngle = dAzmGps - dAzmX;

            //Converto coordinate libretto in cartesiane
            double dAx = cPointA.X;
            double dAy = cPointA.Y;
            double dAz = cPointA.Z;
            //points are relative
            AnGpsUtil.RotatePoint(ref dAx, ref dAy, dAngle);
            // After rotation, A's coordinates are the vector from the record origin to A, so
            // negating them gives the vector from A back to the origin. Z is negated without
            // rotation because RotatePoint turns only X and Y.
            dAx = -dAx;
            dAy = -dAy;
            dAz = -dAz;

            // The inverse transform turns that vector into a Cartesian GPS offset. Adding it to
            // A's GpsX, GpsY, GpsZ just below gives the record origin in GPS coordinates.
            cEuler.TrasformPointInv(ref dAx, ref dAy, ref dAz);

            //Origine sistema coord. libretto (pto in coord. gps)
            double dXorigine = dAx + cPointA.GpsX;
            double dYorigine = dAy + cPointA.GpsY;
            double dZorigine = dAz + cPointA.GpsZ;
            // A second transform, built at the record origin, is used for every object below
            // instead of cEuler, because record coordinates are measured from the origin and not
            // from A.
            AnEuleroTrasf cEulerCeli = new AnEuleroTrasf(dXorigine, dYorigine, dZorigine);

            double dLatitude = 0, dLongitude = 0;
            csKml = AnKml.WriteHeadKml();

            double dX = 0, dY = 0, dZ = dAz;

            // Each object goes through the same steps: rotate X and Y by dAngle, inverse-transform
            // through cEulerCeli, add the origin, then convert to WGS84 and write the result in
            // degrees.
            foreach (AnStazione cStaz in m_cListStazione)
            {
                dX = cStaz.X;
                dY = cStaz.Y;
                dZ = cStaz.Z;

                AnGpsUtil.RotatePoint(ref dX, ref dY, dAngle);
                cEulerCeli.TrasformPointInv(ref dX, ref dY, ref dZ);

                AnGpsUtil.ConvertCartesianeToWGS84(dXorigine + dX, dYorigine + dY, dZorigine + dZ,
                    ref dLongitude, ref dLatitude);

                csKml = csKml + AnKml.WriteKmlStation(cStaz.Name, cStaz.Name,
                    AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude));

                foreach (AnPoint cPoint in cStaz.Points)
                {
                    dX = cPoint.X;
                    dY = cPoint.Y;
                    dZ = cPoint.Z;

                    AnGpsUtil.RotatePoint(ref dX, ref dY, dAngle);
                    cEulerCeli.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(dXorigine + dX, dYorigine + dY, dZorigine + dZ,
                        ref dLongitude, ref dLatitude);

                    // Same style choice as in the mixed path: 4 for names starting with PF, 3
                    // otherwise.
                    if (cPoint.Name.StartsWith("PF"))
                    {
                        csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                            AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 4);
                    }
                    else
                    {
                        csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                            AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 3);
                    }
                }
                csKml = csKml + AnKml.WriteKmlCloseStation();
            }

            //Converto i poligoni
            foreach (AnPoligono cPoli in m_cListPoligono)
            {
                // Polygon vertices and alignments go through the same rotate, transform and offset
                // steps as stations.
                csKml = csKml + AnKml.WriteKmlPolyHead(cPoli.Name, cPoli.Colore);

                foreach (AnVertex cVertex in cPoli.Vertex)
                {
                    dX = cVertex.X;
                    dY = cVertex.Y;
                    dZ = cVertex.Z;

                    AnGpsUtil.RotatePoint(ref dX, ref dY, dAngle);
                    cEulerCeli.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(dXorigine + dX, dYorigine + dY, dZorigine + dZ,
                        ref dLongitude, ref dLatitude);

                    csKml = csKml + AnKml.WriteKmlVertex(AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 0);
                }
                csKml = csKml + AnKml.WriteKmlPolyTail();
            }

            foreach (AnAllineamento cAll in m_cListAllineamento)
            {
                dX = cAll.X;
                dY = cAll.Y;
                dZ = cAll.Z;

                AnGpsUtil.RotatePoint(ref dX, ref dY, dAngle);
                cEulerCeli.TrasformPointInv(ref dX, ref dY, ref dZ);

                AnGpsUtil.ConvertCartesianeToWGS84(dXorigine + dX, dYorigine + dY, dZorigine + dZ,
                    ref dLongitude, ref dLatitude);

                csKml = csKml + AnKml.WriteKmlAllineamento(cAll.Name, cAll.Name, AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude));

                foreach (AnPoint cPoint in cAll.Points)
                {
                    dX = cPoint.X;
                    dY = cPoint.Y;
                    dZ = cPoint.Z;

                    AnGpsUtil.RotatePoint(ref dX, ref dY, dAngle);
                    cEulerCeli.TrasformPointInv(ref dX, ref dY, ref dZ);

                    AnGpsUtil.ConvertCartesianeToWGS84(dXorigine + dX, dYorigine + dY, dZorigine + dZ,
                        ref dLongitude, ref dLatitude);

                    csKml = csKml + AnKml.WritekmlPoint(cPoint.Name, cPoint.Commento,
                        AnGpsUtil.Rad2Deg(dLatitude), AnGpsUtil.Rad2Deg(dLongitude), 5);
                }
                csKml = csKml + AnKml.WriteKmlCloseStation();
            }

            // This path always ends with the standard tail; KmlOthers is used only by the mixed
            // path.
            csKml = csKml + AnKml.WriteTailKml();

            return true;
        }
    }
}
