using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace AnJobs
{
    /// <summary>
    /// This class allows to use function of analistjobs.dll (dll form analist)
    /// By default all imvoked function is mapped on C# string for input
    /// string и char*
    /// string &amp; StringBuilder 
    /// string &amp; string2
    /// 
    /// to access win0 function (dll user fuction) is necessary to pass
    /// nEngine parameter refered to engine handle. It is declared using
    /// function.
    /// 
    /// anEngineCreate
    /// 
    /// in usage of above function is necessary to check return value.
    /// 
    /// Each setted property (es CoordAdd) is referered to the value/options
    /// setted of above engine.
    /// </summary>
    public static class Analist
    {
        /// <summary>
        /// Greek pi
        /// </summary>
        public const double kPi = 3.14159265358979324;

        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeo = 1;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeoEMP = 2;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeoPRP = 3;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeoLib = 4;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int eLw300 = 5;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int eCoordXYZ = 6;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int eWGS84d = 7;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int eEmp = 8;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeo3SPC = 9;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeo51FTP = 10;
        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeoM31F1 = 11;

        /// <summary>
        /// Tipo di esportazione file
        /// </summary>
        public const int ePregeoSupport = 12;
        
        /// <summary>
        /// tipo di punto
        /// </summary>
        public const int dNormal = 1;
        /// <summary>
        /// tipo di punto
        /// </summary>
        public const int dEstratto = 2;
        /// <summary>
        /// tipo di punto
        /// </summary>
        public const int dProposta = 3;

        /// <summary>
        /// Generic polygon
        /// </summary>
        public const int ePoly = 0;
        /// <summary>
        /// Map <BOUNDNI> 130 Particelle Libere
        /// </summary>
        public const int eEmpLine = 1;
        /// <summary>
        /// Map Bound B 
        /// </summary>
        public const int eEmpParticella = 2;
        /// <summary>
        /// Map Bound F 
        /// </summary>
        public const int eEmpFabbricato = 3;
        /// <summary>
        /// Map Bound M 
        /// </summary>
        public const int eEmpFabbricatoAnn = 4;
        /// <summary>
        /// Map Bound P 
        /// </summary>
        public const int eEmpForo = 5;
        /// <summary>
        /// parcel bounds preliminaries
        /// </summary>
        public const int ePrpParticella = 6;
        /// <summary>
        /// building bounds preliminaries
        /// </summary>
        public const int ePrpFabbricato = 7;
        /// <summary>
        /// building join bounds preliminaries
        /// </summary>
        public const int ePrpFabbricatoAnn = 8;
        /// <summary>
        /// building foreing bounds prelimanaries
        /// </summary>
        public const int ePrpForo = 9;

        /// <summary>
        /// Nero
        /// </summary>
        public const int CL_NERO = 0;
        /// <summary>
        /// Rosso
        /// </summary>
        public const int CL_ROSSO = 1;
        /// <summary>
        /// Verde
        /// </summary>
        public const int CL_VERDE = 3;
        /// <summary>
        /// pUNTO
        /// </summary>
        public const int CL_PUNTO = 4;

        /// <summary>
        /// Linea conitinua
        /// </summary>
        public const int TL_CONTINUA = 0;
        /// <summary>
        /// Linea tratteggiata
        /// </summary>
        public const int TL_TRATTEGGIATO = 1;
        /// <summary>
        /// Linea punteggiata
        /// </summary>
        public const int TL_PUNTEGGIATO = 2;
        /// <summary>
        /// Vertice Base
        /// </summary>
        public const int TL_VERTICE = 3;
        /// <summary>
        /// Linea indicante la direzione
        /// </summary>
        public const int TL_DIREZIONE = 4;

        public const Int32 CAD_ENT_POLYLINE = 104;

        /// <summary>
        /// Root node of trave
        /// </summary>
        public const int ANL_ROOT = 0;
        /// <summary>
        /// Type node survey (cel+gps)
        /// </summary>
        public const int ANL_SURVEY = 1;
        /// <summary>
        /// Survey node type (CEL type)
        /// </summary>
        public const int ANL_STATION_CEL = 2;

        /// <summary>
        /// Survey (CEL, GPS) type point GPS
        /// </summary>
        public const int ANL_STATION_GPS = 4;
        /// <summary>
        /// Survey (CEL,GPS) tyep point CEL
        /// </summary>
        public const int ANL_POINT_CEL = 8;
        /// <summary>
        /// Survey (CEL, GPS) type point GPS
        /// </summary>
        public const int ANL_POINT_GPS = 16;

        public const int ANL_STATION_ALL = 32;

        /// <summary>
        /// Survey (CEL, GPS) type point square
        /// </summary>
        public const int ANL_POINT_SQ = 64;

        /// <summary>
        /// Survey type station coordinate
        /// </summary>
        public const int ANL_STATION_CRD = 128;

        /// <summary>
        /// type node empty / empty cadasatrle
        /// </summary>
        public const int ANL_PLG = 256;
        /// <summary>
        /// type node to refer to a point pf pälygon
        /// </summary>
        public const int ANL_POINT_PLG = 512;
        /// <summary>
        /// type node survey (cel + gps), unknown station
        /// </summary>
        public const int ANL_STATION_PF = 1024;
        /// <summary>
        /// type node survey (cel + gps), unknwon points
        /// </summary>
        public const int ANL_POINT_PF = 2048;
        /// <summary>
        /// type node reference to Comment
        /// </summary>
        public const int ANL_COMMENTO = 4096;
        /// <summary>
        /// type node reference to Relazione content
        /// </summary>
        public const int ANL_RELAZIONE = 8192;
        /// <summary>
        /// type node for EMP text data
        /// </summary>
        public const int ANL_EMP_TEXT = 16384;
        /// <summary>
        /// type node for EMP line data
        /// </summary>
        public const int ANL_EMP_LINE = 32768;
        public const int ANL_POLIGONALE = 65536;

        /// <summary>
        /// No error (std::TException)
        /// </summary>
        public const int      eOk = 0;
        /// <summary>
        /// (Main exception)
        /// </summary>
        public const int      eError = 1;
        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eInvalidSubKey = 2;
        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eKeyNotFound = 3;
        /// <summary>
        /// (std::bad_alloc) : Out of memory
        /// </summary>
        public const int      eOutOfMemory = 4;
        /// <summary>
        /// (std::invalid_argument) : cache [long]. Invalid cache: index out of range.
        /// </summary>
        public const int      eInvalidValue = 5;

        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eValueNotFound = 6;
        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eKeyExists = 7;
        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eKeyAdded = 8;
        /// <summary>
        /// (registry exceptions)
        /// </summary>
        public const int      eRegAccessDenied = 9;

        /// <summary>
        /// (...) : Unknown error (catch(...) not in TException order )
        /// </summary>
        public const int      eUnknownError = 11;
        /// <summary>
        /// (std::logic_error) : station not foung: 1001.
        /// </summary>
        public const int      eInvalidInput = 12;
        /// <summary>
        /// (std::exception) : non rientra nel tipo di file quesrto cad.
        /// </summary>
        public const int eFileOpenError = 13;
        /// <summary>
        /// a point is allready inserted ith identical name.
        /// </summary>
        public const int ePointExist = 14;
        /// <summary>
        /// station allready exist.
        /// </summary>
        public const int eStationExist = 15;
        /// <summary>
        /// station not exist.
        /// </summary>
        public const int eStationNotExist = 16;

        /// <summary>
        /// Station GPS mark radius.
        /// </summary>
        public const int eOpt_STAZ_RADIUS_CEL = 0;
        /// <summary>
        /// Station GPS mark radius.
        /// </summary>
        public const int eOpt_STAZ_RADIUS_GPS = 1;
        /// <summary>
        /// Point GPS mark radius.
        /// </summary>
        public const int eOpt_POINT_RADIUS_CEL = 2;
        /// <summary>
        /// Point GPS mark radius.
        /// </summary>
        public const int eOpt_POINT_RADIUS_GPS = 3;
        /// <summary>
        /// Station GPS text height.
        /// </summary>
        public const int eOpt_STAZ_HTEXT_GPS = 4;
        /// <summary>
        /// Point GPS text height.
        /// </summary>
        public const int eOpt_POINT_HTEXT_GPS = 5;
        /// <summary>
        /// Station CEL text height.
        /// </summary>
        public const int eOpt_STAZ_HTEXT_CEL = 6;
        /// <summary>
        /// Point CEL test height.
        /// </summary>
        public const int eOpt_POINT_HTEXT_CEL = 7;
        /// <summary>
        /// Point CEL test height.
        /// </summary>
        public const int eOpt_POINT_HTEXT_PQ = 8;
        /// <summary>
        /// Point GPS test height.
        /// </summary>
        public const int eOpt_POINT_HTEXT_PF = 9;
        /// <summary>
        /// Point parcel product GPS mark radius.
        /// </summary>
        public const int eOpt_POINT_RADIUS_PF = 10;
        /// <summary>
        /// Map Boundary text view flag.
        /// </summary>
        public const int eOpt_EMP_TEXT = 11;
        /// <summary>
        /// [not forced] Map Boundary text height.
        /// </summary>
        public const int eOpt_EMP_HTEXT_LABEL = 12;

        /// <summary>
        /// Gets or sets a value indicating whether rotate the view if avaiable.
        /// </summary>
        public const int eOptRoto = 200;
        /// <summary>
        /// Gets or sets a value indicating what to use if exists.
        /// </summary>
        public const int eOptPianoQuotato = 201;
        /// <summary>
        /// Gets ot sets the survey z reference.
        /// </summary>
        public const int eOptQuota = 202;
        /// <summary>
        /// Gets or sets a value indicating whether to set the station as benchmark.
        /// </summary>
        public const int eOptCaposaldo = 203;

        /// <summary>
        /// Id dell'oggetto gestito dal plugin per la creazione del quadro misure
        /// </summary>
        public const int ANL_ENGINE = 100;

        /// <summary>
        /// Polygon master instance creator.
        /// </summary>
        /// <returns>instance handle or a negative value in case of error.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePolyMasterCreate", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iPolyMasterCreate();

        /// <summary>
        /// Polygon master instance creator from the collected vertex buffer.
        /// </summary>
        /// <returns>instance handle or a negative value in case of error.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePolyMasterCreateFromPoly", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iPolyMasterCreateFromPoly(double dRadius, Int32 nSide);

        /// <summary>
        /// Add a points in teh internal triangles collector
        /// </summary>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleCoordAdd", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iTrianglePointAdd(double dX, double dY, double dZ);

        /// <summary>
        /// Gets the collected triangles from function : iTrianglePointAdd
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleCoordGet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iTrianglePointGet(Int32 nIndex, out double dX, out double dY, out double dZ);

        /// <summary>
        /// reset the internal buffer used to collect the points previously passed using function:
        /// iTrianglePointAdd
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleInit", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iTriangleInit();

        /// <summary>
        /// return the number of vertex passed using the function iTrianglePointAdd and reset
        /// using function iTriangleInit.
        /// </summary>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleVtxCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iTriangleVtxCount();

        /// <summary>
        /// return triangle created by internal buffer releasing the instance.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nIndex"></param>
        /// <param name="p1X"></param>
        /// <param name="p1Y"></param>
        /// <param name="p1Z"></param>
        /// <param name="p2X"></param>
        /// <param name="p2Y"></param>
        /// <param name="p2Z"></param>
        /// <param name="p3X"></param>
        /// <param name="p3Y"></param>
        /// <param name="p3Z"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleGetItems", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iTriangleGetItems(Int32 hHandle, Int32 nIndex, out double p1X, out double p1Y, out double p1Z,
            out double p2X, out double p2Y, out double p2Z, out double p3X, out double p3Y, out double p3Z);

        /// <summary>
        /// Execute the library function: how_triangle_dll - this function return the number a triangles constructed
        /// by vertex passed using internal function (by dll):
        /// 
        ///   use the function: iTrianglePointAdd
        ///   to collect vertex, it is possible get the number of point passed using function: iTriangleVtxCount
        ///
        ///   to get the created triangles use:  iTriangleGetItems
        /// 
        /// Rimndere shure to reset the internal buffer iTriangleInit after the function iTriangleGetItems.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleProcess", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern int iTriangleProcess(Int32 hHandle);

        /// <summary>
        /// Init the data stream managin for format constants.
        /// </summary>
        /// <param name="hHandle">Engine instance.</param>
        /// <param name="nFormat">format type:  ePregeo, ePregeoEMP, ePregeoPRP.</param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamSet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamSet(Int32 hHandle, Int32 nFormat);

        /// <summary>
        /// Gets the data stream count
        /// </summary>
        /// <returns>A positive value corresponding to the count managed in dll service.
        /// In case of error a negative value (except from 0) in indicating an exception code.
        /// </returns>
        /// <seealso cref="Analist.DataStreamGet"/>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamCount();

        /// <summary>
        /// Gets the item by index. This function must be used with combination with <see cref="Analist.DataStreamCount"/> function for
        /// indexing.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="csData"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamGet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iDataStreamGet(Int32 nIndex, StringBuilder csData);

        /// <summary>
        /// Rimove all data stream from internal service.
        /// </summary>
        /// <returns>a value of 1 indicate a correct process and 0 an error
        /// for more information use the function <see cref="Analist.GetErrorCount"/> and
        /// <see cref="Analist.GetErrorAt"/>.
        /// In case of exception returned value indicate exception tyrrow, rather use
        /// the above functions to recover exception address that may be confused with data stream format
        /// exceptions.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamReset", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamReset();

        /// <summary>
        /// Add a new data stream by format.
        /// </summary>
        /// <param name="csData">Data string to add based on current format.</param>
        /// <returns>A zero value indicate an error by calling the function <see cref="Analist.DataStreamReset"/>.
        /// A positive value indicate a correct process. A negative value indicate the exception value, for
        /// the standard Exception uses the above function.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamAdd", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamAdd(string csData);

        /// <summary>
        /// Create the node on internal service using function 
        /// <see cref="Analist.DataStreamLoad"/>.
        /// </summary>
        /// <param name="hHandle">Handle of AnEngine</param>
        /// <returns>A value less than 0 (minus) indicate a negative value on 
        /// exception value. A value greather than 0 indicate a successfull operation.
        /// 
        /// A zero value indicate a unsuccessfull operaion, the reason of this error
        /// is referable to DataStream dll service returning an error. Use the function:
        /// <see cref="Analist.GetErrorCount"/> and <see cref="Analist.GetErrorAt"/> to get the message.</returns>
        /// <seealso cref="Analist.DataStreamLoad"/>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamProcess", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamProcess(Int32 hHandle);

        /// <summary>
        /// Analyze and moves information contained in the data stream.
        /// </summary>
        /// <param name="hHandle">engine handle.</param>
        /// <returns>a value of 1 if is ok or 0 in case of fails; in this case
        /// using handle it is possible to get file description and error message.
        /// Using handle with an incorrect format, the function fails with an negative
        /// value indicating an exception.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamLoad", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 DataStreamLoad(Int32 hHandle);

        /// <summary>
        /// Compute the point from library near 100x100 box with a centrum
        /// on the specified point.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dRange"></param>
        /// <param name="csbName"></param>
        /// <param name="dNX"></param>
        /// <param name="dNY"></param>
        /// <param name="bNZ"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetPointNear", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iGetPointNear(Int32 hHandle, double dX, double dY, double dRange, StringBuilder csbName,
            out double dNX, out double dNY, out double bNZ);

        /// <summary>
        /// Gets er the next progressive name in: 1000, 1001, ..
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csBase"></param>
        /// <param name="csSuf"></param>
        /// <param name="csbName"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetNextName", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iGetNextName(Int32 hHandle, string csBase, string csSuf, StringBuilder csbName);
        /// <summary>
        /// Reset the buffer used to collect the coordinates passed.
        /// </summary>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicReset", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCoordDicReset(Int32 hHandle);

        /// <summary>
        /// Gets the coord stored passing name.
        /// Throws an exception if the coord is not found or if the state is unknown.
        /// please check the result with the number function Analist.ePoint*
        /// </summary>
        /// <param name="csName"></param>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicGet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCoordDicGet(Int32 hHandle, string csName, out double dX, out double dY, out double dZ,
            out Int32 nProcessed);

        /// <summary>
        /// Stores a vertex inside the global instance storage.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicSet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCoordDicSet(Int32 hHandle, Int32 nType, string csName, double dX, double dY,
            double dZ, Int32 bUpdate);

        /// <summary>
        /// Sets the process state of the coord stored passing name.
        /// </summary>
        /// <param name="csName"></param>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicSetProcessed", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCoordDicSetProcessed(Int32 hHandle, string csName, Int32 nMode);

        /// <summary>
        /// Gets a point at the index specified.
        /// </summary>
        /// <param name="nIndex">Throws an exception if point not exist.</param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordAt", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 CoordAt(Int32 hHandle, Int32 nIndex);

        /// <summary>
        /// Gets the count of point defined inside the engine.
        /// </summary>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 CoordDicCount(Int32 hHandle);
        
        /// <summary>
        /// Export the specified handle to file
        /// </summary>
        /// <param name="csFileName"></param>
        /// <param name="nFormat"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineExport", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineExport(Int32 hHandle, string csFileName, Int32 nFormat);

        /// <summary>
        ///  Gets the option data exchange in a string format, 
        /// </summary>
        /// <param name="nFormat"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineStream", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineStream(Int32 hHandle, Int32 nFormat);

        /// <summary>
        /// AnEngine instance creator.
        /// </summary>
        /// <returns>instance handle or a negative value in case of error.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreate", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCreate();

        /// <summary>
        ///  Releases engine instance and all related objects.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns>Success of the release operation
        /// Occuris if an incorrect instance is specified.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineRelease", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineRelease(Int32 hHandle);

        /// <summary>
        /// Import data from typed file
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="szFileName"></param>
        /// <param name="nFormat"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineImportPregeo", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineImport(Int32 hHandle, string szFileName, Int32 nFormat);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineProcess", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineProcess(Int32 hHandle, Int32 hHandleHost);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineUpdateCoordFromFile", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 EngineUpdateCoordFromFile(Int32 hHandle, string szFileName);
        /// <summary>
        /// How_LeicaFixGpsSurvey
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineLeicaFixGpsSurvey", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 LeicaFixGpsSurvey(Int32 hHandle);

        /// <summary>
        /// Gets a flag 0 (zero) if completed successfully or 1 if there are any errors.
        /// To get the error description use the properties ErrorCount and ErrorToString.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorStatus", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 GetErrorStatus(Int32 hHandle);

        /// <summary>
        /// Gets the errort count.
        /// </summary>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 GetErrorCount(Int32 hHandle);

        /// <summary>
        /// Gets the error at the specified index. If index point to an invalid error a negative
        /// value is returned. A value of - 1 indicate an invalid value.
        /// </summary>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorAt", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iGetErrorAt(Int32 hHandle, Int32 nIndex, StringBuilder csError);

        /// <summary>
        /// Executes CEL measurement using the external engine defined object and getting the output
        /// from dll function.
        /// Cel measurement do not create the point inside the instance storage.
        /// </summary>
        /// <param name="hHandle">Handle of external engine object owner of method</param>
        /// <param name="csStazione">Station name</param>
        /// <param name="dX">Point X</param>
        /// <param name="dY">Point Y</param>
        /// <param name="dZ">Poitn Z</param>
        /// <param name="dAngOriz">Horizontal angle from station to point using the stazione orientation and
        /// </param>
        /// <param name="dAngVert"></param>
        /// <param name="dDist"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureCEL", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineMeasureCEL(Int32 hHandle, string csStazione, double dX, double dY, double dZ, out double dAngOriz, out double dDist, out double dAngVert);
        /// <summary>
        /// Create a station CEL.
        /// </summary>
        /// <param name="csStazione">Station name.</param>
        /// <param name="dX">Station point X.</param>
        /// <param name="dY">Station point Y.</param>
        /// <param name="dZ">Station point Z.</param>
        /// <param name="csStazOrient">Previous station for orientation, can rimains empty.</param>
        /// <param name="dHStrum"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreateStazCEL", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineCreateStazCEL(Int32 hHandle, string csStazione, double dX, double dY, double dZ, string csStazOrient, double dHStrum);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineMoveStation", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineMoveStation(Int32 hHandle, Int32 nType, string csStazione, double dX, double dY, double dZ);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureGPS", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineMeasureGPS(Int32 hHandle, Int32 hStazioneGPS, string csPunto, double dX, double dY, double dZ);

        /// <summary>
        /// Get measure from GPS statione using external control point and local survey
        /// collected in survey.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="hStazioneGPS"></param>
        /// <param name="dInX"></param>
        /// <param name="dInY"></param>
        /// <param name="dInZ"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <returns>1 if ok.</returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureGPSGet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iEngineMeasureGPSGet(Int32 hHandle, Int32 hStazioneGPS, double dInX, double dInY, double dInZ, out double dX, out double dY, out double dZ);

        /// <summary>
        /// 2D distance computing from a point to another
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csPoint1"></param>
        /// <param name="csPoint2"></param>
        /// <param name="dDist"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePointGetDist2D", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 PointGetDist2D(Int32 hHandle, string csPoint1, string csPoint2, out double dDist);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptSet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 OptSet(Int32 hHandle, Int32 nOpt, double nVal);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptSetString", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 OptSetString(Int32 hHandle, Int32 nOpt, string csVal);

        /// <summary>
        /// Get the option value
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nOpt"></param>
        /// <param name="dVal"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptGet", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iOptGet(Int32 hHandle, Int32 nOpt, out double dVal);

        /// <summary>
        /// Get the option String value
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nOpt"></param>
        /// <param name="csVal"></param>
        /// <returns></returns>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptGetString", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iOptGetString(Int32 hHandle, Int32 nOpt, StringBuilder csVal);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineIsActive", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 AffineIsActive(Int32 hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineReset", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void AffineReset(Int32 hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineSetActive", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void AffineSetActive(Int32 hHandle, Int32 nVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineAdd2", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void AffineAdd2(Int32 hHandle, 
                                            double dFromX1, double dFromY1,
                                            double dToX1, double dToY1,
                                            double dFromX2, double dFromY2,
                                            double dToX2, double dToY2);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineAdd", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iAffineSet(Int32 hHandle, Int32 nIndex, string csStart, double dFromX1, double dFromY1, string csDest,
            double dToX1, double dToY1);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineCount", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 AffineCount(Int32 hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineGetAt", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iAffineGetAt(Int32 hHandle, Int32 nIndex, StringBuilder csStart, out double dFromX1, out double dFromY1, StringBuilder csDest,
            out double dToX1, out double dToY1);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineUpdate", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 AffineUpdate(Int32 hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetSurvey", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 iGetSurvey(Int32 hHandle);

        [DllImport("analistjobs.dll", EntryPoint = "AnHostCreate", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 HostCreate(IntPtr hWnd, string csPath);

        /// <summary>
        /// Releas Host objcet (and all the parent itens)
        /// </summary>
        /// <param name="hHost"></param>
        [DllImport("analistjobs.dll", EntryPoint = "AnHostRelease", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void HostRelease(Int32 hHost);

        [DllImport("analistjobs.dll", EntryPoint = "anHostGetCad", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 HostGetCad(Int32 hHost);

        [DllImport("analistjobs.dll", EntryPoint = "anCadGetRaster", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 CadGetRaster(Int32 hHandleCad);

        [DllImport("analistjobs.dll", EntryPoint = "anCadZoomExtend", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void CadZoomExtent(Int32 hCad);

        [DllImport("analistjobs.dll", EntryPoint = "anCadZoom", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void iCadZoom(Int32 hCad, double dVal);

        [DllImport("analistjobs.dll", EntryPoint = "anCadResize", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 CadResize(Int32 hHandleCad, Int32 nW, Int32 nH);

        [DllImport("analistjobs.dll", EntryPoint = "anRasterPan", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern Int32 RasterPan(Int32 hHandleRaster, Int32 x1, Int32 y1, Int32 x2, Int32 y2);

        [DllImport("analistjobs.dll", EntryPoint = "anRasterZoom", ExactSpelling = true, CharSet = CharSet.Unicode)]
        public static extern void RasterZoom(Int32 hHandleRaster, double dFactor);

        /// <summary>
        /// Gets the handle to survey object
        /// </summary>
        /// <param name="hHandle"></param>
        /// <returns></returns>
        public static AnSurvey GetSurvey(Int32 hHandle)
        {
            // A new wrapper is created on each call and bound to the engine handle given.
            AnSurvey survey = new AnSurvey();

            survey.SetEngine(hHandle);

            return survey;
        }

        /// <summary>
        /// Get the OptiongGetString
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="nOpt"></param>
        /// <param name="csVal"></param>
        /// <returns></returns>
        public static bool OptGetString(Int32 hHandle, Int32 nOpt, out string csVal)
        {
            // Preallocates 255 characters for the native side to write the option string into.
            StringBuilder csBuffer = new StringBuilder(255);
            Int32 retVal = iOptGetString(hHandle, nOpt, csBuffer);
            // csVal is assigned before the result check, so it is set even when false is returned.
            csVal = csBuffer.ToString();
            if (retVal == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Get the option value
        /// </summary>
        /// <param name="nOpt"></param>
        /// <returns></returns>
        public static bool OptGet(Int32 hHandle, Int32 nOpt, out double dVal)
        {
            Int32 retVal = iOptGet(hHandle, nOpt, out dVal);
            if (retVal == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Create a empty engine
        /// </summary>
        /// <returns></returns>
        public static Int32 EngineCreate()
        { 
        
            return iEngineCreate();
        }

        public static void CoordDicReset(Int32 hHandle)
        {
            iEngineCoordDicReset(hHandle);
        }

        /// <summary>
        /// Add a new item to buffer passed to library function
        /// </summary>
        /// <param name="cPoint"></param>
        public static void VertexBufferAdd(AnPoint3d cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }

        /// <summary>
        /// Add a new item to buffer passed to library function
        /// </summary>
        /// <param name="cPoint"></param>
        public static void VertexBufferAdd(AnCoord cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }

        public static void VertexBufferInit()
        {
            iTriangleInit();
        }

        public static Int32 VertexBufferCount()
        {
            return iTriangleVtxCount();
        }

        /// <summary>
        // Process the internal buffer using the library function
        // and create the internal buffer by reading from function.
        // This function release the instance when exit object.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="cTriangles"></param>
        /// <returns></returns>
        public static Int32 TriangleGetItems(Int32 hHandle, List<AnPoint3d> cTriangles)
        {
            // The list is cleared first, so the caller only gets the triangles from this call. A
            // zero result leaves it empty.
            cTriangles.Clear();
            // The native call returns a triangle count; multiplying by 3 gives the number of
            // vertices, so the loop below steps by 3 and each step reads one whole triangle. With
            // a count of 4, nCount is 12 and the loop runs for i = 0, 3, 6, 9.
            Int32 nCount = iTriangleProcess(hHandle) * 3;
            if (nCount == 0)
                return 0;
            for (Int32 i = 0; i < nCount; i += 3)
            {
                AnPoint3d p1 = new AnPoint3d();
                AnPoint3d p2 = new AnPoint3d();
                AnPoint3d p3 = new AnPoint3d();
                // The index passed is the vertex offset (0, 3, 6, ...), not the triangle number.
                // The three points are added in order, so every run of three list entries is one
                // triangle.
                iTriangleGetItems(hHandle, i, out p1.X, out p1.Y, out p1.Z, out p2.X, out p2.Y, out p2.Z, out p3.X, out p3.Y, out p3.Z);
                cTriangles.Add(p1);
                cTriangles.Add(p2);
                cTriangles.Add(p3);
            }

            // Returns the vertex count (three times the triangle count), which matches
            // cTriangles.Count.
            return nCount;
        }

        public static void VertexGetPoint(Int32 nIndex, AnPoint3d cPoint)
        {
            iTrianglePointGet(nIndex, out cPoint.X, out cPoint.Y, out cPoint.Z);
        }

        public static void VertexGetPoints(List<AnPoint3d> cPoints)
        {
            // i is the buffer count, read once before the loop starts. Points are appended, and
            // the list is not cleared first.
            for (Int32 i = VertexBufferCount(), j = 0; j < i; j++)
            {
                double dX, dY, dZ;
                Analist.iTrianglePointGet(j, out dX, out dY, out dZ);
                cPoints.Add(new AnPoint3d(dX, dY, dZ));
            }
        }

        public static Int32 AffineGetAt(Int32 hHandle, Int32 nIndex, out string csStart, AnPoint2d cStartPoint, out string csDest,
            AnPoint2d cToPoint)
        {
            csStart = string.Empty;
            csDest = string.Empty;
            // Both name buffers hold 50 characters. The out points are written by the native call
            // even when it returns 0, but the names stay empty in that case.
            StringBuilder csFrom = new StringBuilder(50);
            StringBuilder csTo = new StringBuilder(50);
            Int32 i = iAffineGetAt(hHandle, nIndex, csFrom, out cStartPoint.X, out cStartPoint.Y, csTo, out cToPoint.X, out cToPoint.Y);
            if (i == 0)
                return 0;
            csStart = csFrom.ToString();
            csDest = csTo.ToString();

            return 1;
        }

        public static Int32 AffineSet(Int32 hHandle, Int32 nIndex, string csStart, AnPoint2d cStartPoint, string csDest,
            AnPoint2d cToPoint)
        {
            return iAffineSet(hHandle, nIndex, csStart, cStartPoint.X, cStartPoint.Y, csDest, cToPoint.X, cToPoint.Y);
        }

        /// <summary>
        /// Set the process state of point
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csName"></param>
        /// <param name="nMode"></param>
        /// <returns></returns>
        public static Int32 CoordDicSetProcessed(Int32 hHandle, string csName, Int32 nMode)
        {
            return iEngineCoordDicSetProcessed(hHandle, csName, nMode);
        }


        public static Int32 CoordDicSet(Int32 hHandle, Int32 nType, string csName, double dX, double dY, double dZ, bool bUpdate)
        {
            // bool is converted to Int32 1/0 for the native call.
            return iEngineCoordDicSet(hHandle, nType, csName, dX, dY, dZ, bUpdate ? 1 : 0);
        }

        public static void GetErrorAt(Int32 hHandle, Int32 nIndex, out string csError)
        {
            // ANL_PLG (256) is used only as the buffer capacity here.
            StringBuilder szError = new StringBuilder(ANL_PLG);

            iGetErrorAt(hHandle, nIndex, szError);

            csError = szError.ToString();
        }

        public static bool CoordDicGet(Int32 hHandle, string csName, out double dX, out double dY, out double dZ, out Int32 nProcessed)
        {
            Int32 retVal = iEngineCoordDicGet(hHandle, csName, out dX, out dY, out dZ, out nProcessed);
            if (retVal == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Get the Coord at name passed
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="csName"></param>
        /// <param name="cPoint"></param>
        /// <returns></returns>
        public static bool CoordDicGet(Int32 hHandle, string csName, AnPoint3d cPoint)
        {
            // The processed state is read into nDummy and then discarded.
            Int32 nDummy = 0;
            Int32 retVal = iEngineCoordDicGet(hHandle, csName, out cPoint.X, out cPoint.Y, out cPoint.Z, out nDummy);
            if (retVal == 0)
                return false;

            return true;
        }

        /// <summary>
        /// Measure a gps point using s gps station computing using control sets passed in current survey.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="cStazioneGPS"></param>
        /// <param name="csPunto"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <returns></returns>
        public static Int32 MeasureGPS(Int32 hHandle, AnStationGPS cStazioneGPS, string csPunto, double dX, double dY, double dZ)
        {
            // This inverts the native result: a native 0 becomes 1, and any other value becomes 0.
            Int32 iRet = iEngineMeasureGPS(hHandle, cStazioneGPS.Handle, csPunto, dX, dY, dZ);
            if (iRet == 0)
                return 1;

            return 0;
        }

        /// <summary>
        /// Allows to use the library gps computing.
        /// Gets the coord of a point using local survey measurement, coord in output and computing the
        /// dot passed in output using remote points.
        /// </summary>
        /// <param name="hHandle"></param>
        /// <param name="cStazioneGPS"></param>
        /// <param name="dXin"></param>
        /// <param name="dYin"></param>
        /// <param name="dZin"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <returns></returns>
        public static Int32 MeasureGPSGet(Int32 hHandle, AnStationGPS cStazioneGPS, double dXin, double dYin, double dZin, out double dX, out double dY, out double dZ)
        {
            // Same inversion as MeasureGPS: a native 0 is returned as 1.
            Int32 iRet = iEngineMeasureGPSGet(hHandle, cStazioneGPS.Handle, dXin, dYin, dZin, out dX, out dY, out dZ);
            if (iRet == 0)
                return 1;

            return 0;
        }

        /// <summary>
        /// count the created coords defined inside the analist::coordDic istance.
        /// </summary>
        /// <param name="cList"></param>
        public static void GetCoords(Int32 hHandle, List<AnCoord> cList)
        {
            cList.Clear();
            // The count is read once. Each entry wraps the native handle returned by CoordAt, and
            // the list is cleared first.
            for (Int32 i = CoordDicCount(hHandle), j = 0; j < i; j++)
            {
                Int32 hHandle2 = CoordAt(hHandle, j);
                AnCoord cCoord = new AnCoord(hHandle2);
                cList.Add(cCoord);
            }
        }

        /// <summary>
        /// Get the property data stream at the specified index.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="csData"></param>
        /// <returns></returns>
        public static bool DataStreamGet(int nIndex, out string csData)
        {
            csData = string.Empty;
            // The capacity is ANL_PLG, i.e. 256 characters.
            StringBuilder szData = new StringBuilder(ANL_PLG);
            int i = iDataStreamGet(nIndex, szData);
            if (i == 0)
                return false;
            csData = szData.ToString();
            return true;
        }

        public static bool GetPointNear(
            Int32 hHandle,
            double dX,
            double dY,
            double dRange,
            out string csName,
            out double dNX, out double dNY, out double dNZ)
        {
            csName = string.Empty;
            
            // The capacity is ANL_PLG, i.e. 256 characters.
            StringBuilder szName = new StringBuilder(ANL_PLG);
            Int32 nRet = iGetPointNear(hHandle, dX, dY, dRange, szName, out dNX, out dNY, out dNZ);
            csName = szName.ToString();
            // Only a return of exactly 1 counts as found. csName is set from the buffer even when
            // false is returned.
            if (nRet != 1)
                return false;

            return true;
        }

        /// <summary>
        /// Create a new name to use in the engine progressive pointing system
        /// </summary>
        /// <param name="nHandle"></param>
        /// <param name="csBase"></param>
        /// <param name="csSuf"></param>
        /// <param name="csName"></param>
        /// <returns></returns>
        public static bool GetNextName(Int32 hHandle, string csBase, string csSuf, out string csName)
        {
            csName = string.Empty;
            // Preallocates 50 characters for the generated name.
            StringBuilder csBuild = new StringBuilder(50);
            Int32 retVal = iGetNextName(hHandle, csBase, csSuf, csBuild);
            if (retVal == 0)
                return false;
            csName = csBuild.ToString();

            return true;
        }

        public static bool GetPointNear(
            Int32 hHandle,
            AnPoint2d cPoint2d,
            double dRange,
            out string csName,
            AnPoint2d dPointOut)
        {
            dPointOut.X = 0.0;
            dPointOut.Y = 0.0;
            // Z is read into a local and discarded. The out point is zeroed before the lookup.
            double dNZ = 0.0;
            return GetPointNear(hHandle, cPoint2d.X, cPoint2d.Y, dRange, out csName, out dPointOut.X, out dPointOut.Y, out dNZ);
        }


        /// <summary>
        /// Execute CEL measurement.
        /// </summary>
        /// <param name="nHandle"></param>
        /// <param name="csStazione"></param>
        /// <param name="dX"></param>
        /// <param name="dY"></param>
        /// <param name="dZ"></param>
        /// <param name="dAngOriz"></param>
        /// <param name="dAngVert"></param>
        /// <param name="dDist"></param>
        /// <returns></returns>
        public static bool CelMeasure(Int32 hHandle, 
            string csStazione, 
            double dX, double dY, double dZ, 
            out double dAngOriz, out double dDist, out double dAngVert)
        {
            // Success here is a native return of 0, unlike OptGet and CoordDicGet, which treat 0
            // as failure.
            Int32 retVal = iEngineMeasureCEL(hHandle, csStazione, dX, dY, dZ, out dAngOriz, out dDist, out dAngVert);
            if (retVal == 0)
                return true;
            return false;

        }

        public static Int32 CelCreateStaz(
            Int32 hHandle, 
            string csStazione,
            double dX, double dY, double dZ, 
            string csStazToOrient,
            double dHStrum)
        {
            return iEngineCreateStazCEL(hHandle, csStazione, dX, dY, dZ, csStazToOrient, dHStrum);
        }

        public static Int32 MoveStation(Int32 hHandle, Int32 nType, string csStazione, double dX, double dY, double dZ)
        {
            return iEngineMoveStation(hHandle, nType, csStazione, dX, dY, dZ);
        }

        public static FrPolygon FrPolygonCreate(Int32 hHandle, AnPolygon anPolygon)
        {
            List<AnPolygonVertex> cCoords = new List<AnPolygonVertex>();
            anPolygon.GetItems(cCoords);
            // The shared vertex buffer is reset before filling it, because iPolyMasterCreate
            // builds from whatever the buffer holds.
            VertexBufferInit();
            foreach (AnPolygonVertex iter in cCoords)
            {
                AnPoint3d cOut = new AnPoint3d();
                // If any vertex name is missing from the coordinate dictionary, null is returned.
                // The buffer is then left partly filled, and no polygon master is created.
                if (!Analist.CoordDicGet(hHandle, iter.Name, cOut))
                    return null;
                Analist.VertexBufferAdd(cOut);
            }
            Int32 hPolyHandle = Analist.iPolyMasterCreate();
            // Only 0 is treated as failure here, although the creator's summary says errors are
            // negative values.
            if (hPolyHandle == 0)
                return null;
            FrPolygon cPoly = new FrPolygon(hPolyHandle);

            return cPoly;
        }

        public static FrPolygon FrPolygonCreate()
        {
            Int32 hPolyHandle = Analist.iPolyMasterCreate();
            if (hPolyHandle == 0)
                return null;
            FrPolygon cPoly = new FrPolygon(hPolyHandle);

            return cPoly;
        }
        /// <summary>
        /// Ads the polygon loop coming from library FrPolygon::build(...) function
        /// </summary>
        /// <param name="csPartMadre"></param>
        /// <param name="cSurvey"></param>
        /// <param name="cFrPoly"></param>
        /// <returns></returns>
        static internal Int32 FrPolygonBuild(Int32 hEngine, string csPartMadre, AnSurvey cSurvey, FrPolygon cFrPoly, Int32 nType, List<AnPolygon> cPolys)
        {
            // A null polygon yields 0 loops and adds nothing to cPolys.
            if (cFrPoly == null)
                return 0;
            int n = cFrPoly.LoopCount();
            for (int i=0; i<n; i++)
            {
                // Each loop becomes a new polygon named FrPoly1, FrPoly2, ... in loop order. The
                // name passed to AddPolygon is empty and is overwritten here.
                AnPolygon anPoly = cSurvey.AddPolygon("", nType);
                cPolys.Add(anPoly);
                anPoly.Name = "FrPoly" + (i+1).ToString();
                anPoly.Type = AnJobs.Analist.ePoly;
                FrPolygon cLoop = cFrPoly.GetLoop(i);
                // Loops reported as holes are typed ePrpForo; all others stay ePoly.
                if (cLoop.IsHole())
                {
                    anPoly.Type = AnJobs.Analist.ePrpForo;
                }

                cLoop.Filter();

                cLoop.IsHole();

                Int32 nCount = cLoop.Count();

                // Allert point mode
                string csMode = "";
                AnPoint2d point = new AnPoint2d();
                // Loops nCount + 1 times so the loop closes. The extra step re-emits the first
                // point, which was saved in 'point' when j == 0, so the polygon ends on the vertex
                // it started from.
                for (int j = 0; j < (nCount + 1); j++)
                {
                    AnPoint2d p = new AnPoint2d();
                    if (j < (nCount))
                    {
                        cLoop.GetAt(j, p);
                    }
                    else 
                    {
                        p.X = point.X;
                        p.Y = point.Y;
                    }
                    // This runs on j == 0 before the closing step reads 'point', so the first
                    // vertex is always captured before it is reused.
                    if (j == 0)
                    {
                        point.X = p.X;
                        point.Y = p.Y;
                    }

                    // Scan the geo test points look for
                    // odd points in polylin;
                    // back the name and the point value
                    AnPoint2d p2 = new AnPoint2d();
                    string csName = string.Empty;
                    // The search range is 0.01, so a traced vertex counts as an existing point
                    // only when a stored point lies within that distance. Otherwise a new
                    // progressive name is created in the else branch.
                    if (Analist.GetPointNear(hEngine, p, 0.01, out csName, p2))
                    { 
                        // check if point is a probable already used benchmark
                        Int32 nBenchFlag = 0;
                        // Counts how many of the marker characters '#', '*' and '%' appear in the
                        // found name. Zero means a plain point, which gets a '*' copy below.
                        nBenchFlag += (csName.Contains("#") ? 1 : 0);
                        nBenchFlag += (csName.Contains("*") ? 1 : 0);
                        nBenchFlag += (csName.Contains("%") ? 1 : 0);

                        // not a known benchmark, will be forced as benchmark 
                        // using the name of global point used.
                        // for more points
                        if (nBenchFlag == 0)
                        {
                            // csMode holds the marker of the previous vertex and sets the line
                            // type of the edge leading to this one. After a '%' vertex the edge is
                            // drawn solid; otherwise it is drawn dashed.
                            if (csMode == "%")
                            {
                                anPoly.AddVertex(csName + "*", Analist.TL_CONTINUA, 0);
                            }
                            else
                            {
                                anPoly.AddVertex(csName + "*", Analist.TL_TRATTEGGIATO, 0);
                            }
                            // Stores a '*' suffixed copy of the found point at the traced position
                            // with Z set to 0.0. The copy takes the traced coordinates, not the
                            // stored ones.
                            Analist.CoordDicSet(hEngine, nType, csName + "*", p.X, p.Y, 0.0, false);
                            csMode = "*";
                        }
                        else if (csName.Contains("#") && csMode == "*")
                        {
                            anPoly.AddVertex(csName, Analist.TL_TRATTEGGIATO, 0);
                            csMode = "#";
                        }
                        else if (csName.Contains("#"))
                        {
                            anPoly.AddVertex(csName, Analist.TL_CONTINUA, 0);
                            csMode = "#";
                        }
                        else if (csName.Contains("%"))
                        {
                            anPoly.AddVertex(csName, Analist.TL_CONTINUA, 0);
                            csMode = "%";
                        }
                        else if (csName.Contains("*") && csMode == "%")
                        {
                            anPoly.AddVertex(csName, Analist.TL_CONTINUA, 0);
                            csMode = "#";
                        }
                        else if (csName.Contains("*"))
                        {
                            anPoly.AddVertex(csName, Analist.TL_TRATTEGGIATO, 0);
                            csMode = "#";
                        }
                    }
                    else
                    {
                        string cNewName = String.Empty;
                        // New vertex names are progressive from base "1000" with suffix '#'. The
                        // return value is not checked, so on failure cNewName stays empty and is
                        // still stored and added.
                        Analist.GetNextName(hEngine, "1000", "#", out cNewName);
                        // Add the Coord TO_POINT
                        Analist.CoordDicSet(hEngine, nType, cNewName, p.X, p.Y, 0.0, false);
                        if (csMode == "*")
                        {
                            anPoly.AddVertex(cNewName, Analist.TL_TRATTEGGIATO, 0);
                            csMode = "#";
                        }
                        else
                        {
                            anPoly.AddVertex(cNewName, Analist.TL_CONTINUA, 0);
                            csMode = "#";
                        }
                    }
                }
                // The area is computed only after every vertex, including the closing one, has
                // been added.
                anPoly.CalcAreaCatastale();
                anPoly.ParticellaMadre = csPartMadre;
            }

            // Returns the number of loops, which is also the number of polygons appended to
            // cPolys.
            return n;
        }

        /// <summary>
        /// Create a FrPolygon istance reading and computing points in input.
        /// </summary>
        /// <param name="cCoords"></param>
        /// <param name="dRadius"></param>
        static internal FrPolygon FrPolygonCreate(List<AnPoint3d> cCoords, double dRadius, bool bSide)
        {
            // At least two points are required; with fewer, null is returned and the vertex buffer
            // is left untouched.
            if (cCoords.Count < 2)
                return null;

            Analist.VertexBufferInit();
            foreach (AnPoint3d coord in cCoords)
                VertexBufferAdd(coord);

            // bool is converted to Int32 1/0 for the native call.
            int nSide = bSide ? 1 : 0;

            // Builds from the buffer filled just above, so the buffer must not be reset between
            // the adds and this call.
            int hHandle = iPolyMasterCreateFromPoly(dRadius, nSide);

            if (hHandle == 0)
                return null;

            FrPolygon cPoly = new FrPolygon(hHandle);

            return cPoly;
        }
    }
}
