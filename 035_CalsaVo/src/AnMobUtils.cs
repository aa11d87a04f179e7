/*
 * Converts survey project data into pipe-separated text records, which are lines starting with
 * codes 0, 9, 1, 2, 6 and 7, and into comma-separated WGS lists. Anls2Pregeo is the main path. It
 * loads the data with LoadData, unzipping .anlz archives first, then gathers stations, points and
 * polylines, and builds one PuntoWgs list per reference station. AppendPregeo converts each list
 * to ECEF and writes vectors from the base. Polylines are written last, using the names recorded
 * per coordinate. AppendPregeo keeps Base0, NBase and DX/DY/DZ in static fields, so the block with
 * nStat 0 must be written before any other. Point attributes come from XData, a JSON object whose
 * GNSS_DATA property holds a second JSON text.
 */
using MapMobData.Net;
using MapMobData.Net.Entities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace CalsaVo
{
    /// <summary>
    /// Every member is static, so LastError, Elapsed and the base offset fields are shared by all
    /// callers and by every conversion.
    /// </summary>
    public static class AnMobUtils
    {
        #region Public interface

        /// <summary>
        /// Many helpers set this when they fail, including the routine misses of GetXDataLong on
        /// points without a key. Nothing resets it, so after a successful call it can still hold an
        /// older message.
        /// </summary>
        public static string LastError { get; private set; }
        /// <summary>
        /// Milliseconds taken by the last Anls2Pregeo call. It is set in its finally block, so it
        /// is also set when that call fails.
        /// </summary>
        public static long Elapsed { get; private set;}

        // Estrae tutti i punti dai nodi del JSON letto
        public static List<Point> GetPoints(MapMobRoot? root)
        {
            // A null root, project or entity list gives an empty list. Otherwise the tree is
            // walked depth first, so points come out in document order.
            var points = new List<Point>();
            if (root?.Project?.Entities == null)
                return points;

            foreach (var entity in root.Project.Entities)
            {
                CollectPoints(entity, points);
            }

            return points;
        }
        /// <summary>
        /// Adds native Points and the vertices of Polylines, then recurses into child entities. The
        /// entities themselves are modified: Z gets the pole height, and unnamed vertices get
        /// names.
        /// </summary>
        private static void CollectPoints(Entity entity, List<Point> points)
        {
            if (entity == null)
                return;

            // Se l'entità è un Point lo aggiungiamo
            if (entity is Point p)
            {
                // When XData has no poleHeight, the helper leaves poleHeight at 0, so Z is
                // unchanged. The addition happens on the entity itself, so collecting the same
                // root twice adds the height twice.
                GetXDataDouble(p.XData, @"poleHeight", out double poleHeight);
                p.Z += poleHeight;

                // An unnamed point with Oid 5 becomes "5". With Oid 0 or below it gets an empty
                // name.
                if (string.IsNullOrEmpty(p.Name))
                    p.Name = p.Oid > 0 ? p.Oid.ToString() : "";

                points.Add(p);
            }

            // Visita i vertici delle Polyline per trovare punti generati dall'app
            // (es. stazione base) che non sono presenti come punti nativi nella cartografia.
            if (entity is Polyline p_) {
                // A Polyline's vertices are added alongside native points, so they can be exported
                // and referenced by the polyline records later.
                if (p_.Points != null) {
                    // Counts only the vertices that receive a generated name, so consecutive
                    // unnamed vertices get consecutive numbers.
                    int nAddPtCtr = 0;
                    foreach (var vertex in p_.Points) {
                        // A vertex with no name and Oid 0 yields "0", which the next test treats
                        // the same as having no name.
                        string vertexName = string.IsNullOrEmpty(vertex.Name) ? vertex.Oid.ToString() : vertex.Name;
                        if (string.IsNullOrEmpty(vertexName) || vertexName == "0") {
                            string strNm = string.IsNullOrEmpty(p_.Name) ? p_.Oid.ToString() : p_.Name;
                            if (!string.IsNullOrEmpty(strNm)) {
                                // A failed parse leaves nBegin at 0. For example, a polyline named
                                // "100" with unnamed second and fourth vertices gives them 100 and
                                // 101, while a polyline named "A" would number them 0 and 1.
                                int.TryParse(strNm, out int nBegin);
                                int nNext = nBegin + nAddPtCtr;
                                // The vertex object is changed in place, so the polyline's own
                                // Points list sees the new Oid and Name.
                                vertex.Oid = nNext;
                                vertex.Name = nNext.ToString();
                                nAddPtCtr++;
                            }
                        }

                        // A vertex is dropped when any point already collected has exactly the
                        // same X and Y. Native points are added without this check, so one met
                        // after the polyline can still share coordinates with a vertex.
                        bool isDuplicate = false;
                        foreach (var existing in points)
                        {
                            if (existing.X == vertex.X && existing.Y == vertex.Y)
                            {
                                isDuplicate = true;
                                break;
                            }
                        }

                        if (!isDuplicate)
                            points.Add(vertex);
                    }
                }
            }

            // Ricorsione nei figli
            if (entity.Entities != null)
            {
                // Children are visited even for Points and Polylines, so nested entities of any
                // kind are collected.
                foreach (var child in entity.Entities)
                {
                    CollectPoints(child, points);
                }
            }
        }
        // Estrai le polilinee
        public static List<Polyline> GetPolylines(MapMobRoot? root)
        {
            // Same null rule as GetPoints: a missing root, project or entity list gives an empty
            // list.
            var list = new List<Polyline>();
            if (root?.Project?.Entities == null)
                return list;

            foreach (var entity in root.Project.Entities)
            {
                CollectPolylines(entity, list);
            }

            return list;
        }
        /// <summary>
        /// Every Polyline in the tree is returned, including those nested inside other entities,
        /// parents before children.
        /// </summary>
        private static void CollectPolylines(Entity entity, List<Polyline> polylines)
        {
            if (entity == null)
                return;

            if (entity is Polyline p)
            {
                polylines.Add(p);
            }

            if (entity.Entities != null)
            {
                foreach (var child in entity.Entities)
                {
                    CollectPolylines(child, polylines);
                }
            }
        }
        //
        public static MapMobRoot LoadData(string csFileIn)
        {

            // The extension test ignores case, so ".ANLZ" is also unzipped first. Any other
            // extension is passed straight to MapMobDataMngr.LoadData.
            if (Path.GetExtension(csFileIn).Equals(".anlz", StringComparison.OrdinalIgnoreCase))
            {
                // Extraction failure returns null. Anls2Pregeo turns that null into "Failed to
                // load data".
                if (!DoProcessAnlz(csFileIn, out string outFile))
                    return null;
                csFileIn = outFile;
            }
            //
            MapMobRoot data = MapMobDataMngr.LoadData(csFileIn);
            //
            return data;
        }
        //
        public static bool DoProcessAnlz(string csFilePath, out string csAnlsPath)
        {
            // Gives the out parameter a value even if the first path call throws.
            csAnlsPath = string.Empty;

            try
            {
                string baseName = Path.GetFileNameWithoutExtension(csFilePath);
                string directory = Path.GetDirectoryName(csFilePath);

                // For an input such as C:\jobs\site.anlz, files go to the folder "C:\jobs\site
                // Data".
                string extractFolder = Path.Combine(directory, baseName + " Data");

                // crea cartella
                if (!Directory.Exists(extractFolder))
                    Directory.CreateDirectory(extractFolder);
                else
                    DeleteFolder(extractFolder);

                csAnlsPath = Path.Combine(extractFolder, baseName);   // 👈 file senza .anlz
                // ChangeExtension on "site" appends ".anls". A base name that contains a dot, such
                // as "site.v2", loses its last part and becomes "site.anls".
                csAnlsPath = Path.ChangeExtension(csAnlsPath, "anls");

                if (!File.Exists(csAnlsPath))
                {
                    // DecompressZip reports failure without setting LastError, so this false
                    // return carries no message.
                    if (!DecompressZip(csFilePath, extractFolder))
                        return false;

                    // Exactly one .anls must be extracted. Zero or several throws, and the catch
                    // below then searches the folder instead.
                    string[] anlsFiles = Directory.GetFiles(extractFolder, "*.anls");

                    if (anlsFiles.Count() == 1)
                        csAnlsPath = anlsFiles[0];
                    else
                        throw new Exception("Failed to open anlz");
                }
                // ok file trovato
                return true;

            }
            catch (Exception ex)
            {
                // Rebuilds the same "<name> Data" folder path so a usable .anls can still be found
                // after an exception. First it looks for "<name>.anls", then for any top-level
                // .anls.
                string directory = Path.GetDirectoryName(csFilePath);
                string extractFolder = Path.Combine(directory,
                       Path.GetFileNameWithoutExtension(csFilePath) + " Data"
                   );

                if (Directory.Exists(extractFolder))
                {
                    // Cerca i file anls già estratti
                    string expectedAnls = Path.Combine(extractFolder, Path.GetFileNameWithoutExtension(csFilePath) + ".anls");

                    if (File.Exists(expectedAnls))
                    {
                        csAnlsPath = expectedAnls;
                        return true;
                    }

                    // In alternativa, se il nome è diverso, prova a cercare qualsiasi .anls nella cartella
                    if (!DecompressZip(csFilePath, extractFolder))
                        LastError = ex.Message;

                    // When several .anls files exist, this takes whichever the enumeration yields
                    // first.
                    string foundFile = Directory.EnumerateFiles(extractFolder, "*.anls", SearchOption.TopDirectoryOnly).FirstOrDefault();

                    if (foundFile != null)
                    {
                        csAnlsPath = foundFile;
                        return true;
                    }

                    LastError = ex.Message;
                    return false;
                }
                LastError = ex.Message;
                return false;
            }
        }
        //
        public static bool DecompressZip(string csSrcFile, string csDestFolder)
        {
            try
            {
                System.IO.Compression.ZipFile.ExtractToDirectory(csSrcFile, csDestFolder);
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
        /// <summary>
        /// Empties the folder but keeps the folder itself: top-level files are deleted one by one
        /// and subfolders recursively. Errors go to the caller.
        /// </summary>
        private static void DeleteFolder(string folderPath)
        {
            try
            {
                if (Directory.Exists(folderPath))
                {
                    // Cancella tutti i file
                    foreach (string file in Directory.GetFiles(folderPath))
                    {
                        File.Delete(file);
                    }

                    // Cancella tutte le sottocartelle (se vuoi anche ricorsivo)
                    foreach (string dir in Directory.GetDirectories(folderPath))
                    {
                        Directory.Delete(dir, true); // true = elimina ricorsivo
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        //
        public static List<GnssBase> ReadFileEcef(string csFileName)
        {
            // GnssCsvParser.Parse reads the records. Exceptions from it or from the consistency
            // check below are not caught here.
            var records = GnssCsvParser.Parse(csFileName);

            // Records are grouped by BaseId. GroupBy keeps the order in which each id first
            // appears.
            List<GnssBase> bases = records
                .GroupBy(r => r.BaseId)
                .Select(g =>
                {
                    // Verifica coerenza
                    var uniqueCoords = g.Select(r => (r.BaseEcefX, r.BaseEcefY, r.BaseEcefZ)).Distinct().Count();

                    // All records of one base must carry the same ECEF triple. Two different
                    // triples under one BaseId throw for the whole file.
                    if (uniqueCoords > 1)
                        throw new InvalidOperationException($"BaseId {g.Key} con coordinate base non coerenti");

                    var first = g.First();
                    var rBase = new GnssBase()
                    {
                        BaseId = g.Key,
                        EcefX = first.BaseEcefX,
                        EcefY = first.BaseEcefY,
                        EcefZ = first.BaseEcefZ,
                        AntennaHeight = first.BaseAntennaHeight,
                        Latitude = first.BaseLatDecimal ?? 0,
                        Longitude = first.BaseLonDecimal ?? 0,
                        EllipsoidalHeight = first.BaseHeight,
                    };

                    rBase.Points.AddRange(g);
                    return rBase;
                })
                .ToList();

            return bases;
        }
        //
        private static double RandomDouble()
        {
            // Returns a value in the range from 0.000001 up to 0.000009. For example, NextDouble
            // 0.5 gives 0.000005. A new Random is created on every call.
            Random random = new Random();
            double minValue = 0.000001;
            double maxValue = 0.000009;

            return random.NextDouble() * (maxValue - minValue) + minValue;
        }
        //
        public static bool Anls2Pregeo(string csFileIn, string pathOut)
        {
            Stopwatch sWatch = Stopwatch.StartNew();
            try
            {
                // A missing input file or an empty path is caught below like any other error:
                // LastError is set and the method returns false.
                if (string.IsNullOrEmpty(csFileIn) || string.IsNullOrEmpty(pathOut) || !File.Exists(csFileIn))
                {
                    throw new Exception("Invalid input/output file");
                }

                MapMobRoot cRoot = LoadData(csFileIn);
                if (cRoot == null)
                    throw new Exception("Failed to load data");
                //
                int nStatCount = GetStationsCount(cRoot);
                // GetPoints adds pole heights to the entities' Z, and that Z is what the records
                // below use as H.
                List<Point> puntiList = GetPoints(cRoot);
                List<Polyline> polylines = GetPolylines(cRoot);

                var xyPoints = new List<(double X, double Y)>();
                foreach (var pt in puntiList)
                {
                    xyPoints.Add((pt.X, pt.Y));
                }

                // Maps exact X/Y coordinates to the id written for that point, so polyline
                // vertices can be named later. A later point at the same coordinates overwrites
                // the earlier id.
                var idMap = new Dictionary<(double X, double Y), string>();
                // Ensures header rows 0 and 9 are written once, just before the first station
                // block.
                bool pregeoStarted = false;
                using (var sw = new StreamWriter(pathOut))
                {
                    int nSat = 0;
                    bool bAssignedOneStat = false;
                    // When no reference stations are found, or counting fails, one pass runs with
                    // a blank station that is not put in the list. The first collected point then
                    // sits at index 0, where AppendPregeo treats it as the base.
                    if (nStatCount == 0)
                    {
                        nStatCount = 1;
                        bAssignedOneStat = true;
                    }
                    for (int i = 0; i < nStatCount; i++)
                    {
                        PuntoWgs station = new PuntoWgs();
                        List<PuntoWgs> puntiWgs = new List<PuntoWgs>();

                        if (!bAssignedOneStat)
                        {
                            // The station is element 0 of puntiWgs, which AppendPregeo uses as the
                            // base of every vector in this block.
                            station = GetStation(cRoot, i);
                            puntiWgs.Add(station);
                        }

                        int nPtBase = 0;

                        // Declared inside the station loop, so points without a station id are
                        // gathered again for each station.
                        List<PuntoWgs> puntiStat0 = new List<PuntoWgs>();
                        foreach (Point pt in puntiList)
                        {
                            // GetXDataLong fails when the key is missing or XData cannot be
                            // parsed, and it leaves nStatId at 0. So the second test holds
                            // whenever the first does.
                            if (!GetXDataLong(pt.XData, @"referenceStationId", out long nStatId) && nStatId == 0)
                            {
                                string csPrefix = pt.Name;
                                if (string.IsNullOrEmpty(csPrefix)) csPrefix = pt.Oid.ToString();
                                // Names containing "PF" are kept as they are. Otherwise non-digits
                                // are stripped, so "P12a" becomes "12". An empty result becomes
                                // "1".
                                if (!csPrefix.Contains("PF")) csPrefix = Regex.Replace(csPrefix, "[^0-9]", "");
                                if (string.IsNullOrEmpty(csPrefix)) csPrefix = "1";

                                // The point's X is taken as latitude and Y as longitude. H already
                                // includes the pole height.
                                PuntoWgs pFin = new PuntoWgs()
                                {
                                    Id = csPrefix,
                                    Lat = pt.X,
                                    Lon = pt.Y,
                                    H = pt.Z,
                                    StationId = 0
                                };
                                // CovProc.Calc receives the point by ref. It is used whenever no
                                // covariance came from XData, here and for station points below.
                                CovProc.Calc(ref pFin);
                                puntiStat0.Add(pFin);

                                idMap[(pt.X, pt.Y)] = csPrefix;
                            }
                        }

                        foreach (Point pt in puntiList)
                        {
                            // Points that name this station, or name station 0, belong to this
                            // block. A point with id 0 is therefore included in every station's
                            // block.
                            if (GetXDataLong(pt.XData, @"referenceStationId", out long nResStatId) &&
                                (station.StationId == nResStatId || nResStatId == 0))
                            {
                                // Get Oid or Name
                                string nPrefix = pt.Name;
                                if (string.IsNullOrEmpty(nPrefix)) nPrefix = pt.Oid.ToString();
                                // Unlike the loop above, there is no "1" fallback here, so a name
                                // made only of letters gives an empty Id.
                                if (!nPrefix.Contains("PF")) nPrefix = Regex.Replace(nPrefix, "[^0-9]", "");

                                PuntoWgs pFin = new PuntoWgs()
                                {
                                    Id = nPrefix,
                                    Lat = pt.X,
                                    Lon = pt.Y,
                                    H = pt.Z,
                                    StationId = nResStatId,

                                    Description = pt.Description,
                                    Code = pt.Code
                                };

                                puntiWgs.Add(pFin);

                                idMap[(pt.X, pt.Y)] = nPrefix;

                                // The timestamp is only set when present. GetMinMaxTimeStamp uses
                                // it for the observation window of the block.
                                if (GetXDataLong(pt.XData, "timestamp", out long nTimeStamp))
                                    pFin.TimeStamp = nTimeStamp;

                                // Covariance from XData is used only when
                                // TryParsePositionCovariance accepts it as complete. Otherwise it
                                // is computed.
                                if (TryParsePositionCovariance(pt.XData, out PositionCovariance posCov))
                                {
                                    pFin.PosCovNN = posCov.NN;
                                    pFin.PosCovNE = posCov.NE;
                                    pFin.PosCovND = posCov.ND;
                                    pFin.PosCovEE = posCov.EE;
                                    pFin.PosCovED = posCov.ED;
                                    pFin.PosCovDD = posCov.DD;
                                }
                                else
                                {
                                    CovProc.Calc(ref pFin);
                                }
                                // PoleHeight is written separately in row 2, even though Z already
                                // includes it.
                                if (GetXDataDouble(pt.XData, @"poleHeight", out double poleHeight))
                                    pFin.PoleHeight = poleHeight;

                                xyPoints.Add((pt.X, pt.Y));
                                nPtBase++;
                            }
                        }
                        // A block is written only when the station has at least one of its own
                        // points. Station-less points alone never produce a block.
                        if (nPtBase > 0)
                        {
                            PregBaseCtx cCtx = new PregBaseCtx();
                            // Station-less points are appended after the station's own points, so
                            // element 0 is still the base.
                            if (puntiStat0.Count > 0)
                            {
                                foreach (var pt0 in puntiStat0)
                                {
                                    puntiWgs.Add(pt0);
                                }
                                puntiStat0.Clear();
                            }

                            // On the first written block, AppendPregeo runs in estimation mode. It
                            // writes nothing, but it sets Base0 and returns the mean dy. For
                            // example, a mean of -3.6 is written as "-4" in row 9.
                            if (!pregeoStarted)
                            {
                                pregeoStarted = true;

                                double m_est_media = AppendPregeo(sw, puntiWgs, cCtx, nSat, true);
                                PregRigaZero cCtxZero = new PregRigaZero();
                                cCtxZero.EstMedia = @$"{m_est_media:0}";
                                bool bSts = StartPregeo(sw, cCtxZero);
                                if (!bSts)
                                {
                                    // Header failure aborts the conversion, and the message from
                                    // StartPregeo is returned through LastError.
                                    throw new Exception(LastError);
                                }
                            }
                            //
                            (string csBegin, string csEnd) = GetMinMaxTimeStamp(puntiWgs);

                            //
                            cCtx.ObsBaseStart = csBegin;
                            // These times come from the points after the base. GetMinMaxTimeStamp
                            // falls back to fixed hours of today when there are none.
                            cCtx.ObsBaseEnd = csEnd;

                            // Writes the block itself. Because nSat is 0 here only for the first
                            // written block, that block alone emits the base rows 1 and 6.
                            AppendPregeo(sw, puntiWgs, cCtx, nSat);

                            // Counts written blocks, not station indices, so a station without
                            // points does not use up a number.
                            nSat++;
                        }
                    }
                    // Polylines are written after all station blocks, each as a row 6 followed by
                    // a row 7 listing its vertex ids.
                    if (polylines != null && polylines.Count > 0)
                    {
                        foreach (var poly in polylines)
                        {
                            var elencoNomiVertici = new List<string>();
                            int contatore = 0;

                            foreach (var pt in poly.Points)
                            {
                                var chiave = (pt.X, pt.Y);

                                // A vertex takes the id written for a point at exactly the same
                                // coordinates.
                                if (idMap.TryGetValue(chiave, out string nomeVertice))
                                {
                                    elencoNomiVertici.Add(nomeVertice);
                                }
                                else
                                {
                                    // Fallback di sicurezza (se mancano punti nativi/simboli non serializzati nel Pregeo POLILINEA base)
                                    string rawName = string.IsNullOrEmpty( poly.Name) ? poly.Oid.ToString() : poly.Name;
                                    if (!string.IsNullOrEmpty( rawName))
                                    {
                                        int.TryParse(rawName, out int rn);
                                        elencoNomiVertici.Add((rn+contatore).ToString());
                                    }
                                }
                                contatore++;
                            }

                            // Lines with fewer than two named vertices cannot form a segment and
                            // are skipped. A vertex whose polyline has no name adds nothing.
                            if (elencoNomiVertici.Count < 2)
                                continue;

                            // costa polilinea sempre quella base
                            string P_IdLinea = string.Join("|", elencoNomiVertici);
                            int nCntPoints = elencoNomiVertici.Count;
                            // Closed polylines repeat the first id. For example, A|B|C becomes
                            // "7|4|A|B|C|A|RC|".
                            if (poly.Closed)
                            {
                                P_IdLinea = P_IdLinea + "|" + elencoNomiVertici[0];
                                nCntPoints = nCntPoints + 1;
                            }
                            sw.WriteLine($"6|Contorno|");
                            sw.WriteLine($"7|{nCntPoints}|{P_IdLinea}|RC|");
                        }
                    }
                }
                // The writer is already disposed here, so the file is complete when true is
                // returned.
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
            finally
            {
                sWatch.Stop();
                Elapsed = sWatch.ElapsedMilliseconds;
            }
        }
        //
        public static (long Min, long Max) MinMaxTimestamp(IEnumerable<PuntoWgs> punti) {
            if (punti == null || !punti.Any())
                throw new ArgumentException("Lista punti vuota");

            // vuol dire misurato da stazione di RIFERIMENTO
            long tmpMin = punti.Where(p => p != null && p.TimeStamp.HasValue && p.TimeStamp.Value > 0)
                                        .Select(p => p.TimeStamp.Value)
                                        .DefaultIfEmpty(0)
                                        .Min();
            long tmpMax = punti.Where(p => p != null && p.TimeStamp.HasValue && p.TimeStamp.Value > 0)
                                        .Select(p => p.TimeStamp.Value)
                                        .DefaultIfEmpty(0)
                                        .Max();

            return (tmpMin, tmpMax);
        }
        //
        public static string TimestampToString(long timestamp)
        {
            // Reads milliseconds since the Unix epoch and converts them to the machine's local
            // time before formatting as day, month, year, hour and minute.
            DateTime LocalDateTime = DateTimeOffset.FromUnixTimeMilliseconds(timestamp).ToLocalTime().DateTime;
            return LocalDateTime.ToString("ddMMyyyy-HH:mm");
        }
        //
        private static (string csBeginObs, string csEndObs) GetMinMaxTimeStamp(List<PuntoWgs> puntiWgs)
        {
            try
            {
                // Elimina il primo (Base)
                var tmpSeq = puntiWgs.Skip(1);
                var result = MinMaxTimestamp(tmpSeq);

                long nTimeStamp_Min = result.Min;
                long nTimeStamp_Max = result.Max;

                string csTmpMin = TimestampToString(nTimeStamp_Min);
                string csTmpMax = TimestampToString(nTimeStamp_Max);
                return (csTmpMin, csTmpMax);
            }
            catch (Exception ex)
            {
                // Reached when only the base is present, or on any other error. It gives today
                // from 08:00 to 12:00.
                return ($"{DateTime.Today:ddMMyyyy}-08:00", $"{DateTime.Today:ddMMyyyy}-12:00");
            }
        }
        //
        public static bool StartPregeo(StreamWriter sw, PregRigaZero cCntxZero)
        {
            try {
                // Row 0 comes from the context fields, and row 9 adds fixed values 10 and 100
                // around the estimate. Any write error returns false with LastError set.
                sw.WriteLine($"0|{cCntxZero.Data}|{cCntxZero.Prot}|{cCntxZero.CodCom}|{cCntxZero.Foglio}|{cCntxZero.Mappale}|{cCntxZero.Tecnico}|{cCntxZero.Qualifica}|{cCntxZero.Provincia}|");
                sw.WriteLine($"9|{cCntxZero.Quota}|10|100|{cCntxZero.EstMedia}|{cCntxZero.PregeoVer}|FR|Nota: |");

                return true;
            } catch (Exception ex) {
                LastError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// While NBase is 0, DX holds the base's absolute ECEF, which must not be added to each
        /// vector. In later blocks DX, DY and DZ are the offset from Base0, and BX, BY and BZ pass
        /// them through.
        /// </summary>
        private static double BX(double d)
        {
            if (NBase == 0) return 0.0;
            return d;
        } 
        private static double BY(double d)
        {
            if (NBase == 0) return 0.0;
            return d;
        }
        private static double BZ(double d)
        {
            if (NBase == 0) return 0.0;
            return d;
        }
        // Funzione che aggiunge altri punti al file Pregeo
        public static double AppendPregeo(StreamWriter sw, List<PuntoWgs> puntiWgs, PregBaseCtx cCntx, int nStat, bool bEstMedia = false)
        {
            // Geodesia.WgsToEcef converts each point. Element 0 is the base, so an empty list
            // fails at the indexer below.
            var ecefList = puntiWgs.Select(Geodesia.WgsToEcef).ToList();

            // Must be set before the loop, because BX, BY and BZ read it.
            NBase = nStat;

            // ECEF
            var Base1Ecef = ecefList[0];
            // Block 0 stores its base as Base0. Later blocks measure their base against it. For
            // example, Base0 X 4500000 and base X 4500120 give DX 120, so a point at 4500130 gets
            // dx 10 + 120 = 130, relative to Base0.
            if (nStat == 0)
            {
                Base0 =  Base1Ecef;
                DX = Base0.X;
                DY = Base0.Y;
                DZ = Base0.Z;
            }
            else
            {
                DX = Base1Ecef.X - Base0.X;
                DY = Base1Ecef.Y - Base0.Y;
                DZ = Base1Ecef.Z - Base0.Z;
            }

            // Only block 0 writes the base rows. Later blocks share the same reference through the
            // offset.
            if (nStat == 0 && !bEstMedia)
            {
                // Row 1 holds the base id and its absolute ECEF with two decimals.
                sw.WriteLine($"1|Base-{Base1Ecef.Id}|{Fmt2(DX)},{Fmt2(DY)},{Fmt2(DZ)}|{cCntx.AltAntenna}|BASE|");
                sw.WriteLine($"6|L2|{cCntx.ObsBaseStart}|{cCntx.ObsBaseEnd}|RTK|PDOP=1|");
            }
            int nCnt = 0;
            int nCntPt = 1;
            double m_est_media = 0;

            foreach (var ecef in ecefList)
            {
                // The base itself is not written as a vector.
                if (nCnt++ == 0)
                    continue;

                double dx = (ecef.X - Base1Ecef.X) + BX(DX);
                double dy = (ecef.Y - Base1Ecef.Y) + BY(DY);
                double dz = (ecef.Z - Base1Ecef.Z) + BZ(DZ);

                // Sums the Y component of each vector. The method returns its mean, which is used
                // as the row 9 estimate.
                m_est_media += dy;

                // Builds "Description-Code|", "Description|" or "Code|". When both are empty,
                // nothing is added and no trailing pipe is written. For example, "Wall" and "12"
                // give "Wall-12|".
                string csDescrCode = string.Empty;
                if (!string.IsNullOrEmpty(ecef.gps.Description))
                {
                    csDescrCode = ecef.gps.Description;
                    if (!string.IsNullOrEmpty(ecef.gps.Code))
                        csDescrCode += "-" + ecef.gps.Code;
                }
                else
                {
                    csDescrCode = ecef.gps.Code ?? string.Empty;
                }
                csDescrCode = csDescrCode.TrimEnd();
                if (!string.IsNullOrEmpty(csDescrCode))
                    csDescrCode += "|";

                // Row 2 holds the id, the vector with three decimals, and six covariance terms
                // with nine decimals, where a null term is written as "0".
                if (!bEstMedia)
                    sw.WriteLine(
                            $"2|{ecef.Id}|{Fmt(dx)},{Fmt(dy)},{Fmt(dz)}|" +
                            $"{Fmt9(ecef.gps.PosCovNN)},{Fmt9(ecef.gps.PosCovNE)},{Fmt9(ecef.gps.PosCovND)},{Fmt9(ecef.gps.PosCovEE)},{Fmt9(ecef.gps.PosCovED)},{Fmt9(ecef.gps.PosCovDD)}|" +
                            $"PDOP=1|{ecef.gps.PoleHeight}|{csDescrCode}"
                    );
            }

            // nCnt counts the base too, so this divides by the number of points. A list with only
            // the base gives 0/0, which is NaN for doubles.
            return m_est_media / (nCnt-1);
        }
        /// <summary>
        /// Writes one line per point: id, latitude and longitude with nine decimals, and height
        /// with three. A null Lat, Lon or H throws when .Value is read.
        /// </summary>
        public static void ScriviLibrettoWgs(string pathOut, List<PuntoWgs> puntiWgs)
        {
            using (var sw = new StreamWriter(pathOut))
            {
                foreach (var p in puntiWgs)
                {
                    double lat = p.Lat.Value;
                    double lon = p.Lon.Value;
                    double h = p.H.Value;

                    sw.WriteLine($"{p.Id},{Fmt8(lat)},{Fmt8(lon)},{Fmt(h)}");
                }
            }
        }

        // Helper
        private static string Fmt2(double v) => v.ToString("0.00", CultureInfo.InvariantCulture);
        /// <summary>
        /// Invariant culture keeps "." as the decimal separator on every machine, so the commas
        /// between fields stay unambiguous.
        /// </summary>
        private static string Fmt(double v) => v.ToString("0.000", CultureInfo.InvariantCulture);
        private static string Fmt8(double v) => v.ToString("0.000000000", CultureInfo.InvariantCulture);
        private static string Fmt9(double? v) => v==null? "0" : v.GetValueOrDefault().ToString("0.000000000", CultureInfo.InvariantCulture);

        #endregion
        #region Private interface

        private static PuntoEcef cBase = new PuntoEcef();

        /// <summary>
        /// Set only when AppendPregeo runs with nStat 0. A block with a higher nStat needs this
        /// already set.
        /// </summary>
        private static PuntoEcef Base0 = null;
        /// <summary>
        /// The nStat of the last AppendPregeo call.
        /// </summary>
        private static int NBase = 0;
        private static double DX = 0;
        private static double DY = 0;
        private static double DZ = 0;

        private static double dX1 = 0.0;
        private static double dY1 = 0.0;
        private static double dZ1 = 0.0;
        /// <summary>
        /// Returns 0 and sets LastError for a null root, a null project or null ReferenceStations.
        /// Anls2Pregeo treats 0 as "no stations".
        /// </summary>
        internal static int GetStationsCount(MapMobRoot cRoot)
        {
            try
            {
                if (cRoot == null)
                    throw new Exception("Invalid param");

                if (cRoot.Project.ReferenceStations == null)
                    throw new Exception("Invalid Reference station");

                return cRoot.Project.ReferenceStations.Count();
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return 0;
            }
        }
        // 
        internal static PuntoWgs GetStation(MapMobRoot cRoot, int nStat)
        {
            try
            {
                if (cRoot == null)
                    throw new Exception("Invalid param");

                if (cRoot.Project.ReferenceStations == null)
                    throw new Exception("Invalid Reference station");

                if (nStat > cRoot.Project.ReferenceStations.Count - 1)
                    throw new Exception("Invalid index");

                var station = cRoot.Project.ReferenceStations[nStat];

                PuntoWgs pFix = new PuntoWgs()
                {
                    Id = station.ReferenceStationId.ToString(),
                    Lat = station.Lat,
                    Lon = station.Lon,
                    H = station.Alt,
                    StationId = station.ReferenceStationId
                };
                return pFix;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return null;
            }
        }
        /// <summary>
        /// Copies X, Y and Z into Lat, Lon and H, and leaves StationId at its default.
        /// </summary>
        internal static PuntoWgs GetPuntoWgs(Point cStation)
        {
            PuntoWgs pStat = new PuntoWgs()
            {
                Id = cStation.Name,
                Lat = cStation.X,
                Lon = cStation.Y,
                H = cStation.Z,
            };
            return pStat;
        }
        //
        internal static bool GetXDataLong(string xData, string csKey, out long nStationId)
        {
            nStationId = 0;
            try
            {

                using var doc = JsonDocument.Parse(xData);

                var root = doc.RootElement;

                var gnss = root.GetProperty("GNSS_DATA").GetString();

                using var gnssDoc = JsonDocument.Parse(gnss);

                var gnssRoot = gnssDoc.RootElement;

                nStationId = gnssRoot.GetProperty(csKey).GetInt64();
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns a value only for JSON numbers. A missing key, null or a string such as "1.5"
        /// gives null.
        /// </summary>
        private static double? TryGetDouble(JsonElement root, string key)
        {
            if (!root.TryGetProperty(key, out var element) || element.ValueKind == JsonValueKind.Null)
                return null;

            if (element.ValueKind == JsonValueKind.Number && element.TryGetDouble(out double value))
                return value;

            return null;
        }

        /// <summary>
        /// Accepts the covariance only when NN, NE, ND and EE are numbers and ED differs from DD.
        /// Both null counts as equal and is rejected, while ED 0.1 with DD null is accepted and DD
        /// is later written as "0". Only JsonException is caught, so a null xData or a non-string
        /// GNSS_DATA throws to the caller.
        /// </summary>
        internal static bool TryParsePositionCovariance(string xData, out PositionCovariance cov)
        {
            cov = default;

            try
            {
                using JsonDocument doc = JsonDocument.Parse(xData);
                if (!doc.RootElement.TryGetProperty("GNSS_DATA", out JsonElement gnssData) ||
                    gnssData.ValueKind == JsonValueKind.Null)
                {
                    return false;
                }

                string gnssString = gnssData.GetString();
                if (string.IsNullOrWhiteSpace(gnssString))
                    return false;

                using JsonDocument gnssDoc = JsonDocument.Parse(gnssString);
                JsonElement gnssRoot = gnssDoc.RootElement;

                cov.NN = TryGetDouble(gnssRoot, "posCovNN");
                cov.NE = TryGetDouble(gnssRoot, "posCovNE");
                cov.ND = TryGetDouble(gnssRoot, "posCovND");
                cov.EE = TryGetDouble(gnssRoot, "posCovEE");
                cov.ED = TryGetDouble(gnssRoot, "posCovED");
                cov.DD = TryGetDouble(gnssRoot, "posCovDD");

                // Evita di considerare presenti valori di default/placeholder.
                if (!cov.NN.HasValue ||
                    !cov.NE.HasValue ||
                    !cov.ND.HasValue ||
                    !cov.EE.HasValue ||
                    cov.ED == cov.DD)
                {
                    return false;
                }

                return true;
            }
            catch (JsonException ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        /// <summary>
        /// result is cleared first, so on false it is empty. On true every key is present, holding
        /// null wherever the value is missing or not a number.
        /// </summary>
        internal static bool GetXDataDoubles(string xData,IReadOnlyList<string> keys,IDictionary<string, double?> result)
        {
            result.Clear();

            try
            {
                using JsonDocument doc = JsonDocument.Parse(xData);

                if (!doc.RootElement.TryGetProperty("GNSS_DATA", out JsonElement gnssData) ||
                    gnssData.ValueKind == JsonValueKind.Null)
                {
                    return false;
                }

                string gnssString = gnssData.GetString();
                if (string.IsNullOrWhiteSpace(gnssString))
                    return false;

                using JsonDocument gnssDoc = JsonDocument.Parse(gnssString);

                JsonElement gnssRoot = gnssDoc.RootElement;

                foreach (string key in keys)
                {
                    if (!gnssRoot.TryGetProperty(key, out JsonElement element) ||
                        element.ValueKind == JsonValueKind.Null)
                    {
                        result[key] = null;
                        continue;
                    }

                    if (element.ValueKind == JsonValueKind.Number &&
                        element.TryGetDouble(out double value))
                    {
                        result[key] = value;
                    }
                    else
                    {
                        result[key] = null;
                    }
                }

                return true;
            }
            catch (JsonException ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        //
        internal static bool GetXDataDouble(string xData, string csKey, out double dVal)
        {
            dVal = 0;
            try
            {

                using var doc = JsonDocument.Parse(xData);

                var root = doc.RootElement;

                var gnss = root.GetProperty("GNSS_DATA").GetString();

                using var gnssDoc = JsonDocument.Parse(gnss);

                var gnssRoot = gnssDoc.RootElement;

                dVal = gnssRoot.GetProperty(csKey).GetDouble();
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        //
        public static void PregeoEcefWrite(List<GnssBase> records, string pathOut)
        {
            int nCnt = 1;
            using (StreamWriter wFile = new StreamWriter(pathOut))
            {
                wFile.WriteLine("0|301225|5|A509|0010|2|VERDI PAOLO|INGEGNERE|AVELLINO|");
                wFile.WriteLine("9|260|10|100|1231757|10.00-G,APAG 1.13|FR|NOTA: |");

                foreach (GnssBase gBase in records)
                {
                    wFile.WriteLine($"1|{gBase.BaseId}|{Fmt(gBase.EcefX)},{Fmt(gBase.EcefY)},{Fmt(gBase.EcefZ)}|0,0,0,0,0,0|BASE|");
                    wFile.WriteLine($"6|L2|30122025-18:18|30122025-18:18|RTK|PDOP=1|");

                    foreach (GnssSurveyRecord p in gBase.Points)
                    {
                        if (nCnt == 0)
                            gBase.EcefX = gBase.EcefY = gBase.EcefZ = 0;
                        nCnt++;

                        double dx = p.PointEcefX - gBase.EcefX;
                        double dy = p.PointEcefY - gBase.EcefY;
                        double dz = p.PointEcefZ - gBase.EcefZ;

                        wFile.WriteLine($"2|{p.PointName}|{Fmt(dx)},{Fmt(dy)},{Fmt(dz)}|0,0,0,0,0,0|PDOP=1|0|");
                    }
                }
            }
        }
        /// <summary>
        /// Lists each base followed by its points, with every base given StationId 1 and missing
        /// point coordinates set to 0. The output goes to pathOut with a .txt extension, so
        /// "out.pre" becomes "out.txt". Empty input writes no file.
        /// </summary>
        public static void PregeoWgsWrite(List<GnssBase> records, string pathOut)
        {
            List<PuntoWgs> puntiWgs = new List<PuntoWgs>();
            foreach (GnssBase gBase in records)
            {

                var point = new Point
                {
                    Name = gBase.BaseId,
                    X = gBase.Latitude,
                    Y = gBase.Longitude,
                    Z = gBase.EllipsoidalHeight
                };

                PuntoWgs pStat = GetPuntoWgs(point);
                pStat.StationId = 1;
                puntiWgs.Add(pStat);

                foreach (GnssSurveyRecord p in gBase.Points)
                {
                    PuntoWgs pPkt = new PuntoWgs()
                    {
                        Id = p.PointName,
                        Lat = p.LatitudeDecimal ?? 0,
                        Lon = p.LongitudeDecimal ?? 0,
                        H = p.PointHeight
                    };
                    //
                    puntiWgs.Add(pPkt);
                }
            }
            // All bases and their points are written together to the same .txt path.
            if (puntiWgs.Count > 0)
                ScriviLibrettoWgs(Path.ChangeExtension(pathOut, @".txt"), puntiWgs);
        }
        #endregion 
    }
}
