/*
 * Exposes a native surveying library (analistjobs.dll) to managed code. It does this through
 * P/Invoke declarations, numeric constants, and wrappers that turn native out-buffers and int
 * results into strings, bools and small point objects. Most calls take an engine handle from
 * EngineCreate. The vertex-buffer and data-stream calls take no handle, so callers must fill and
 * read those buffers in one uninterrupted sequence. The polygon helpers follow that pattern: Init,
 * then Add for each point, then a create call that returns a handle wrapped in FrPolygon.
 * FrPolygonBuild then walks the resulting loops into survey polygons, naming and registering their
 * vertices in the engine's coordinate dictionary.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;

namespace AnJobs
{
    /// <summary>
    /// Stateless holder: every member is const or static, and all state lives behind the native
    /// handles passed in.
    /// </summary>
    public static class Analist
    {
        /// <summary>
        /// The literal has more digits than a double keeps, so it rounds to the same double as
        /// Math.PI.
        /// </summary>
        public const double kPi = 3.1415926535897932384626433832795;

        //tipi di import lettura file
        public const int ePregeo = 1;
        /// <summary>
        /// With ePregeo above, these are the import-format codes 1 to 13. dNormal, dEstratto and
        /// dProposta restart at 1, so a bare int cannot show which group it came from.
        /// </summary>
        public const int ePregeoEMP = 2;
        public const int ePregeoPRP = 3;
        public const int ePregeoLib = 4;
        public const int eLw300 = 5;
        public const int eCoordXYZ = 6;
        public const int eWGS84d = 7;
        public const int eEmp = 8;
        public const int ePregeo3SPC = 9;
        public const int ePregeo51FTP = 10;
        public const int ePregeoM31F1 = 11;
        public const int ePregeoSupport = 12;
        public const int ePregeoSUR = 13;
        public const int dNormal = 1;
        public const int dEstratto = 2;
        public const int dProposta = 3;

        /// <summary>
        /// Polygon kinds. FrPolygonBuild writes the literals 0 (ePoly) and 9 (ePrpForo) into
        /// AnPolygon.Type instead of naming these constants, so renumbering here would not reach
        /// it.
        /// </summary>
        public const int ePoly = 0;
        public const int eEmpLine = 1;
        public const int eEmpParticella = 2;
        public const int eEmpFabbricato = 3;
        public const int eEmpFabbricatoAnn = 4;
        public const int eEmpForo = 5;
        public const int ePrpParticella = 6;
        public const int ePrpFabbricato = 7;
        public const int ePrpFabbricatoAnn = 8;
        public const int ePrpForo = 9;

        //colori
        public const int CL_NERO = 0;
        /// <summary>
        /// Colour codes continue from CL_NERO = 0 and skip 2. The TL_ values are a separate
        /// line-style series that starts again at 0.
        /// </summary>
        public const int CL_ROSSO = 1;
        public const int CL_VERDE = 3;
        public const int CL_PUNTO = 4;
        public const int TL_CONTINUA = 0;
        public const int TL_TRATTEGGIATO = 1;
        public const int TL_PUNTEGGIATO = 2;
        public const int TL_VERTICE = 3;
        public const int TL_DIREZIONE = 4;

        /// <summary>
        /// Single CAD entity code, kept apart from the 0-based polygon kinds above.
        /// </summary>
        public const int CAD_ENT_POLYLINE = 104;

        //stato survey
        public const int ANL_ROOT = 0;
        /// <summary>
        /// From ANL_SURVEY on, each value up to 65536 is a distinct power of two, so several can be
        /// OR-ed into one int and tested with AND. ANL_ROOT is 0 and cannot be tested that way.
        /// ANL_PLG (256) is also used as a string buffer capacity further down.
        /// </summary>
        public const int ANL_SURVEY = 1;
        public const int ANL_STATION_CEL = 2;
        public const int ANL_STATION_GPS = 4;
        public const int ANL_POINT_CEL = 8;
        public const int ANL_POINT_GPS = 16;
        public const int ANL_STATION_ALL = 32;
        public const int ANL_POINT_SQ = 64;
        public const int ANL_STATION_CRD = 128;
        public const int ANL_PLG = 256;
        public const int ANL_POINT_PLG = 512;
        public const int ANL_STATION_PF = 1024;
        public const int ANL_POINT_PF = 2048;
        public const int ANL_COMMENTO = 4096;
        public const int ANL_RELAZIONE = 8192;
        public const int ANL_EMP_TEXT = 16384;
        public const int ANL_EMP_LINE = 32768;
        public const int ANL_POLIGONALE = 65536;

        //risultati calcolo
        public const int eOk = 0;
        /// <summary>
        /// Result codes for the engine, with eOk = 0 above. The wrappers below do not compare
        /// native returns against these names; each one tests 0 or 1 directly.
        /// </summary>
        public const int eError = 1;
        public const int eInvalidSubKey = 2;
        public const int eKeyNotFound = 3;
        public const int eOutOfMemory = 4;
        public const int eInvalidValue = 5;
        public const int eValueNotFound = 6;
        public const int eKeyExists = 7;
        public const int eKeyAdded = 8;
        public const int eRegAccessDenied = 9;
        public const int eUnknownError = 11;
        public const int eInvalidInput = 12;
        public const int eFileOpenError = 13;
        public const int ePointExist = 14;
        public const int eStationExist = 15;
        public const int eStationNotExist = 16;

        //costanti
        public const int eOpt_STAZ_RADIUS_CEL = 0;
        /// <summary>
        /// Numeric option ids for OptSet and OptGet, starting at eOpt_STAZ_RADIUS_CEL = 0. The ids
        /// from 11 up continue the same sequence.
        /// </summary>
        public const int eOpt_STAZ_RADIUS_GPS = 1;
        public const int eOpt_POINT_RADIUS_CEL = 2;
        public const int eOpt_POINT_RADIUS_GPS = 3;
        public const int eOpt_STAZ_HTEXT_GPS = 4;
        public const int eOpt_POINT_HTEXT_GPS = 5;
        public const int eOpt_STAZ_HTEXT_CEL = 6;
        public const int eOpt_POINT_HTEXT_CEL = 7;
        public const int eOpt_POINT_HTEXT_PQ = 8;
        public const int eOpt_POINT_HTEXT_PF = 9;
        public const int eOpt_POINT_RADIUS_PF = 10;

        public const int eOpt_EMP_TEXT = 11;
        public const int eOpt_EMP_HTEXT_LABEL = 12;

        //matematico geometrico
        public const int eOptRoto = 200;
        /// <summary>
        /// A second option range starts at 200, with eOptRoto, so it cannot collide with the 0 to
        /// 12 range above.
        /// </summary>
        public const int eOptPianoQuotato = 201;
        public const int eOptQuota = 202;
        public const int eOptCaposaldo = 203;
        public const int eOptRotoVinc = 204;

        /// <summary>
        /// ANL_ENGINE = 100 sits outside the power-of-two series of the ANL_ survey values.
        /// </summary>
        public const int ANL_ENGINE = 100;

        /// <summary>
        /// Every import uses cdecl and UTF-16 strings. A UIntPtr parameter or result is an opaque
        /// native pointer, never dereferenced in managed code. A StringBuilder argument is a buffer
        /// the native side writes into, and its length is fixed by the capacity the caller sets.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetVer", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetVer();
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePolyMasterCreate", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr iPolyMasterCreate();
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePolyMasterCreateDiv", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr iPolyMasterCreateDiv();
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePolyMasterCreateFromPoly", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr iPolyMasterCreateFromPoly(double dRadius, int nSide);
        /// <summary>
        /// The TriangleCoord, TriangleInit and TriangleVtxCount entry points take no handle, so the
        /// vertex buffer they share is not tied to any engine. iPolyMasterCreate* reads it with no
        /// arguments, so nothing else may touch the buffer between filling and creating.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleCoordAdd", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iTrianglePointAdd(double dX, double dY, double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleCoordGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iTrianglePointGet(int nIndex, out double dX, out double dY, out double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleInit", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iTriangleInit();
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleVtxCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iTriangleVtxCount();
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleGetItems", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iTriangleGetItems(UIntPtr hHandle, int nIndex, out double p1X, out double p1Y, out double p1Z, out double p2X, out double p2Y, out double p2Z, out double p3X, out double p3Y, out double p3Z);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineTriangleProcess", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iTriangleProcess(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamSet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamSet(UIntPtr hHandle, int nFormat);
        /// <summary>
        /// DataStreamCount, Get, Reset and Add take no handle. Set, Process and Load take one, so a
        /// stream is filled or read globally and only bound to an engine by those three calls.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamCount();
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iDataStreamGet(int nIndex, StringBuilder csData);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamReset", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamReset();
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamAdd", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamAdd(string csData);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamProcess", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamProcess(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineDataStreamLoad", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int DataStreamLoad(UIntPtr hHandle);
        /// <summary>
        /// The near-point searches look within dRange of the given position. The wrappers treat
        /// only a return of 1 as a hit.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetPointNear", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iGetPointNear(UIntPtr hHandle, double dX, double dY, double dRange, StringBuilder csbName, out double dNX, out double dNY, out double bNZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetPointNear3D", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iGetPointNear3D(UIntPtr hHandle, string csDiscard, double dX, double dY, double dZ, double dRange, StringBuilder csbName, out double dNX, out double dNY, out double bNZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetNextName", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iGetNextName(UIntPtr hHandle, string csBase, string csSuf, StringBuilder csbName);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicReset", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCoordDicReset(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCoordDicGet(UIntPtr hHandle, string csName, out double dX, out double dY, out double dZ, out int nProcessed);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicSet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCoordDicSet(UIntPtr hHandle, int nType, string csName, double dX, double dY, double dZ, int bUpdate);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordRotoSet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iEngineCoordRotoSet(UIntPtr hHandle, string csName1, double dX1, double dY1, string csName2, double dX2, double dY2);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicSetProcessed", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCoordDicSetProcessed(UIntPtr hHandle, string csName, int nMode);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordAt", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr CoordAt(UIntPtr hHandle, int nIndex);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCoordDicCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CoordDicCount(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineExport", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineExport(UIntPtr hHandle, string csFileName, int nFormat);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineStream", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineStream(UIntPtr hHandle, int nFormat);
        /// <summary>
        /// The handle returned here is the hEngine or hHandle that almost every other call in this
        /// class expects. EngineRelease takes the same handle.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreate", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr iEngineCreate();
        [DllImport("analistjobs.dll", EntryPoint = "anEngineRelease", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineRelease(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineImportPregeo", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineImport(UIntPtr hHandle, string szFileName, int nFormat);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineProcess", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineProcess(UIntPtr hHandle, UIntPtr hHandleHost);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineUpdateCoordFromFile", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int EngineUpdateCoordFromFile(UIntPtr hHandle, string szFileName);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineLeicaFixGpsSurvey", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LeicaFixGpsSurvey(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorStatus", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetErrorStatus(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int GetErrorCount(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetErrorAt", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iGetErrorAt(UIntPtr hHandle, int nIndex, StringBuilder csError);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureCEL", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineMeasureCEL(UIntPtr hHandle, string csStazione, double dX, double dY, double dZ, out double dAngOriz, out double dDist, out double dAngVert);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreateStazCEL", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCreateStazCEL(UIntPtr hHandle, string csStazione, double dX, double dY, double dZ, string csStazOrient, double dHStrum);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMoveStation", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineMoveStation(UIntPtr hHandle, int nType, string csStazione, double dX, double dY, double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineCreateStazGPSFromCelerim", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineCreateStazGPSFromCelerim(UIntPtr hHandle, UIntPtr hHandleCel, UIntPtr hHandleGPS);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureGPS", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineMeasureGPS(UIntPtr hHandle, UIntPtr hStazioneGPS, string csPunto, double dX, double dY, double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineMeasureGPSGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iEngineMeasureGPSGet(UIntPtr hHandle, UIntPtr hStazioneGPS, double dInX, double dInY, double dInZ, out double dX, out double dY, out double dZ);
        [DllImport("analistjobs.dll", EntryPoint = "anEnginePointGetDist2D", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int PointGetDist2D(UIntPtr hHandle, string csPoint1, string csPoint2, out double dDist);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptSet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int OptSet(UIntPtr hHandle, int nOpt, double nVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptSetString", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int OptSetString(UIntPtr hHandle, int nOpt, string csVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iOptGet(UIntPtr hHandle, int nOpt, out double dVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineOptGetString", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iOptGetString(UIntPtr hHandle, int nOpt, StringBuilder csVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineIsActive", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AffineIsActive(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineReset", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AffineReset(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineSetActive", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AffineSetActive(UIntPtr hHandle, int nVal);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineAdd2", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AffineAdd2(UIntPtr hHandle, double dFromX1, double dFromY1, double dToX1, double dToY1, double dFromX2, double dFromY2, double dToX2, double dToY2);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineAdd", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iAffineSet(UIntPtr hHandle, int nIndex, string csStart, double dFromX1, double dFromY1, string csDest, double dToX1, double dToY1);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AffineCount(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineGetAt", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int iAffineGetAt(UIntPtr hHandle, int nIndex, StringBuilder csStart, out double dFromX1, out double dFromY1, StringBuilder csDest, out double dToX1, out double dToY1);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineAffineUpdate", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int AffineUpdate(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineGetSurvey", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr iGetSurvey(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineLibErrGetCount", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LibErrGetCount(UIntPtr hHandle);
        [DllImport("analistjobs.dll", EntryPoint = "anEngineLibErrProcess", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int LibErrProcess(UIntPtr hHandle, int nMode);
        /// <summary>
        /// Private because its three StringBuilder buffers need preset capacity. The two LibErrGet
        /// overloads below size them and are the only way callers reach it.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "anEngineLibErrGet", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        private static extern int iLibErrGet(UIntPtr hHandle, int nIndex, StringBuilder cs1, StringBuilder cs2, StringBuilder cs3, out double X, out double Y, out double Z);
        /// <summary>
        /// Chain of handles: HostCreate, from a window handle and a path, gives a host. HostGetCad
        /// gives that host's CAD handle, and CadGetRaster gives the raster handle used by RasterPan
        /// and RasterZoom.
        /// </summary>
        [DllImport("analistjobs.dll", EntryPoint = "AnHostCreate", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr HostCreate(IntPtr hWnd, string csPath);
        [DllImport("analistjobs.dll", EntryPoint = "AnHostRelease", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void HostRelease(UIntPtr hHost);
        [DllImport("analistjobs.dll", EntryPoint = "anHostGetCad", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr HostGetCad(UIntPtr hHost);
        [DllImport("analistjobs.dll", EntryPoint = "anCadGetRaster", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern UIntPtr CadGetRaster(UIntPtr hHandleCad);
        [DllImport("analistjobs.dll", EntryPoint = "anCadZoomExtend", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void CadZoomExtent(UIntPtr hCad);
        [DllImport("analistjobs.dll", EntryPoint = "anCadZoom", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void iCadZoom(UIntPtr hCad, double dVal);
        [DllImport("analistjobs.dll", EntryPoint = "anCadResize", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int CadResize(UIntPtr hHandleCad, int nW, int nH);
        [DllImport("analistjobs.dll", EntryPoint = "anRasterPan", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int RasterPan(UIntPtr hHandleRaster, int x1, int y1, int x2, int y2);
        [DllImport("analistjobs.dll", EntryPoint = "anRasterZoom", ExactSpelling = true, CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void RasterZoom(UIntPtr hHandleRaster, double dFactor);

        /// <summary>
        /// Reads library error i into a new AnError: the three text fields become S1 to S3 and the
        /// three numbers become V1 to V3. cErr is filled even when the native call fails, and the
        /// native result is returned unchanged for the caller to interpret.
        /// </summary>
        public static int LibErrGet(UIntPtr hHandle, int i, out AnError cErr)
        {
            // Native text fields are limited to 255 characters each by these capacities.
            StringBuilder csVal1 = new StringBuilder(255);
            StringBuilder csVal2 = new StringBuilder(255);
            StringBuilder csVal3 = new StringBuilder(255);

            cErr = new AnError();

            double dX;
            double dY;
            double dZ;

            int nRet = iLibErrGet(hHandle, i, csVal1, csVal2, csVal3, out dX, out dY, out dZ);
            cErr.S1 = csVal1.ToString();
            cErr.S2 = csVal2.ToString();
            cErr.S3 = csVal3.ToString();
            cErr.V1 = dX;
            cErr.V2 = dY;
            cErr.V3 = dZ;

            return nRet;
        }
        /// <summary>
        /// Same read as the AnError overload, but returns the six values as separate out
        /// parameters. Callers can then skip the wrapper object.
        /// </summary>
        public static int LibErrGet(UIntPtr hHandle, int i, out string csVal1, out string csVal2, out string csVal3, out double dX, out double dY, out double dZ)
        {
            StringBuilder csVal1Sb = new StringBuilder(255);
            StringBuilder csVal2Sb = new StringBuilder(255);
            StringBuilder csVal3Sb = new StringBuilder(255);

            int nRet = iLibErrGet(hHandle, i, csVal1Sb, csVal2Sb, csVal3Sb, out dX, out dY, out dZ);

            csVal1 = csVal1Sb.ToString();
            csVal2 = csVal2Sb.ToString();
            csVal3 = csVal3Sb.ToString();

            return nRet;
        }
        /// <summary>
        /// Does not call iGetSurvey. It wraps the engine handle itself in a new AnSurvey through
        /// SetEngine, so each call returns a fresh managed object.
        /// </summary>
        public static AnSurvey GetSurvey(UIntPtr hHandle)
        {
            AnSurvey anSurvey = new AnSurvey();
            anSurvey.SetEngine(hHandle);

            return anSurvey;
        }
        /// <summary>
        /// Returns false when the native getter returns 0. csVal is still assigned from the buffer
        /// in that case, so it may be empty or stale text.
        /// </summary>
        public static bool OptGetString(UIntPtr hHandle, int nOpt, out string csVal)
        {
            // String options longer than 255 characters cannot come back through this buffer.
            StringBuilder anVal = new StringBuilder(255);
            int nRet = iOptGetString(hHandle, nOpt, anVal);
            csVal = anVal.ToString();
            if (nRet == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Bool form of iOptGet: a native 0 means failure. dVal is whatever the native side wrote.
        /// </summary>
        public static bool OptGet(UIntPtr hHandle, int nOpt, out double dVal)
        {
            int nRet = iOptGet(hHandle, nOpt, out dVal);
            if (nRet == 0)
                return false;
            return true;
        }
        public static UIntPtr EngineCreate()
        {
            return iEngineCreate();
        }
        /// <summary>
        /// The native result is stored but not returned, so callers cannot tell whether the reset
        /// succeeded.
        /// </summary>
        public static void CoordDicReset(UIntPtr hHandle)
        {
            int nRet = iEngineCoordDicReset(hHandle);
        }
        /// <summary>
        /// Two overloads feed the same handle-less vertex buffer, from either an AnPoint3d or an
        /// AnCoord.
        /// </summary>
        public static void VertexBufferAdd(AnPoint3d cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }
        public static void VertexBufferAdd(AnCoord cPoint)
        {
            iTrianglePointAdd(cPoint.X, cPoint.Y, cPoint.Z);
        }
        /// <summary>
        /// Must run before a new series of VertexBufferAdd calls, or the new points follow whatever
        /// the buffer already held.
        /// </summary>
        public static void VertexBufferInit()
        {
            iTriangleInit();
        }
        public static int VertexBufferCount()
        {
            return iTriangleVtxCount();
        }
        /// <summary>
        /// Runs the triangulation on the current vertex buffer and returns 3 × triangle count as
        /// the point count. The loop's own ++ plus nI += 2 steps by 3, so indices 0, 3, 6 are
        /// passed. For example, 2 triangles give nTri = 6: indices 0 and 3 are read and 6 points
        /// are added. A result of 0 returns early with the list already cleared.
        /// </summary>
        public static int TriangleGetItems(UIntPtr hHandle, List<AnPoint3d> cTriangles)
        {
            cTriangles.Clear();
            int nRes = iTriangleProcess(hHandle);
            int nTri = nRes * 3;
            if (nRes == 0)
                return 0;
            for (int nI = 0; nI < nTri; nI++)
            {
                AnPoint3d cP1 = new AnPoint3d();
                AnPoint3d cP2 = new AnPoint3d();
                AnPoint3d cP3 = new AnPoint3d();
                // Each call returns the three corners of one triangle. They are added in order, so
                // the list holds consecutive triples.
                int nRet = iTriangleGetItems(hHandle, nI, out cP1.X, out cP1.Y, out cP1.Z, out cP2.X, out cP2.Y, out cP2.Z, out cP3.X, out cP3.Y, out cP3.Z);
                cTriangles.Add(cP1);
                cTriangles.Add(cP2);
                cTriangles.Add(cP3);
                nI += 2;
            }
            return nTri;
        }
        /// <summary>
        /// Writes straight into the fields of the caller's point, so the result lands in cPoint
        /// rather than being returned.
        /// </summary>
        public static void VertexGetPoint(int nIndex, AnPoint3d cPoint)
        {
            iTrianglePointGet(nIndex, out cPoint.X, out cPoint.Y, out cPoint.Z);
        }
        /// <summary>
        /// Appends to cPoints without clearing it. The count is read once before the loop, so it
        /// reflects the buffer at the time of the call.
        /// </summary>
        public static void VertexGetPoints(List<AnPoint3d> cPoints)
        {
            int nCount = VertexBufferCount();
            for (int i = 0; i < nCount; i++)
            {
                double dX;
                double dY;
                double dZ;
                iTrianglePointGet(i, out dX, out dY, out dZ);
                cPoints.Add(new AnPoint3d(dX, dY, dZ));
            }
        }
        /// <summary>
        /// Reads affine pair nIndex: the start name and point, and the destination name and point.
        /// On failure it returns 0 with both names empty. The point objects may still have been
        /// written by the native call.
        /// </summary>
        public static int AffineGetAt(UIntPtr hHandle, int nIndex, out string csStart, AnPoint2d cStartPoint, out string csDest, AnPoint2d cToPoint)
        {
            csStart = string.Empty;
            csDest = string.Empty;
            // Pair names are limited to 50 characters by these buffer capacities.
            StringBuilder csStartsb = new StringBuilder(50);
            StringBuilder csDestsb = new StringBuilder(50);
            int nRet = iAffineGetAt(hHandle, nIndex, csStartsb, out cStartPoint.X, out cStartPoint.Y, csDestsb, out cToPoint.X, out cToPoint.Y);
            if (nRet == 0)
                return 0;
            csStart = csStartsb.ToString();
            csDest = csDestsb.ToString();

            return 1;
        }
        public static int AffineSet(UIntPtr hHandle, int nIndex, string csStart, AnPoint2d cStartPoint, string csDest, AnPoint2d cToPoint)
        {
            return iAffineSet(hHandle, nIndex, csStart, cStartPoint.X, cStartPoint.Y, csDest, cToPoint.X, cToPoint.Y);
        }
        public static int CoordDicSetProcessed(UIntPtr hHandle, string csName, int nMode)
        {
            return iEngineCoordDicSetProcessed(hHandle, csName, nMode);
        }
        public static void CoordRotoSet(UIntPtr hHandle, string csName1, double dX1, double dY1, string csName2, double dX2, double dY2)
        {
            iEngineCoordRotoSet(hHandle, csName1, dX1, dY1, csName2, dX2, dY2);
        }
        /// <summary>
        /// The native side takes an int flag, so bUpdate is passed as 1 or 0.
        /// </summary>
        public static int CoordDicSet(UIntPtr hHandle, int nType, string csName, double dX, double dY, double dZ, bool bUpdate)
        {
            return iEngineCoordDicSet(hHandle, nType, csName, dX, dY, dZ, bUpdate ? 1 : 0);
        }
        /// <summary>
        /// The buffer capacity is ANL_PLG, that is 256 characters, so longer error messages are cut
        /// to that length.
        /// </summary>
        public static void GetErrorAt(UIntPtr hHandle, int nIndex, out string csError)
        {
            StringBuilder csSbError = new StringBuilder(ANL_PLG);
            iGetErrorAt(hHandle, nIndex, csSbError);
            csError = csSbError.ToString();
        }
        /// <summary>
        /// Bool form of the dictionary lookup. A native 0 means the name was not resolved, and the
        /// out values are then whatever the native side wrote.
        /// </summary>
        public static bool CoordDicGet(UIntPtr hHandle, string csName, out double dX, out double dY, out double dZ, out int nProcessed)
        {
            int nRet = iEngineCoordDicGet(hHandle, csName, out dX, out dY, out dZ, out nProcessed);
            if (nRet == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Overload that writes the coordinates into the caller's AnPoint3d and discards the
        /// processed flag. The polygon builders below use it to turn vertex names into positions.
        /// </summary>
        public static bool CoordDicGet(UIntPtr hHandle, string csName, AnPoint3d cPoint)
        {
            int nProc = 0;
            int nRet = iEngineCoordDicGet(hHandle, csName, out cPoint.X, out cPoint.Y, out cPoint.Z, out nProc);
            if (nRet == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Inverts the native result: a native 0 gives 1 and anything else gives 0. Unlike the bool
        /// wrappers above, it returns an int.
        /// </summary>
        public static int MeasureGPS(UIntPtr hHandle, AnStationGPS cStazioneGPS, string csPunto, double dX, double dY, double dZ)
        {
            int nRet = iEngineMeasureGPS(hHandle, cStazioneGPS.Handle, csPunto, dX, dY, dZ);
            if (nRet == 0)
                return 1;
            return 0;
        }
        /// <summary>
        /// Same inversion as MeasureGPS: a native 0 gives 1. The out coordinates are passed through
        /// directly.
        /// </summary>
        public static int MeasureGPSGet(UIntPtr hHandle, AnStationGPS cStazioneGPS, double dXin, double dYin, double dZin, out double dX, out double dY, out double dZ)
        {
            int nRet = iEngineMeasureGPSGet(hHandle, cStazioneGPS.Handle, dXin, dYin, dZin, out dX, out dY, out dZ);

            if (nRet == 0)
                return 1;
            return 0;
        }
        /// <summary>
        /// Replaces the list contents with one AnCoord per dictionary entry. Each one is built from
        /// the pointer returned by CoordAt for its index, in dictionary order.
        /// </summary>
        public static void GetCoords(UIntPtr hHandle, List<AnCoord> cList)
        {
            cList.Clear();
            int nLotto = CoordDicCount(hHandle);
            for (int i = 0; i < nLotto; i++)
            {
                UIntPtr hCoord = CoordAt(hHandle, i);
                AnCoord cCoord = new AnCoord(hCoord);
                cList.Add(cCoord);
            }
        }
        /// <summary>
        /// Reads stream line nIndex into a 256-character buffer. On failure csData stays empty.
        /// </summary>
        public static bool DataStreamGet(int nIndex, out string csData)
        {
            csData = string.Empty;
            StringBuilder csSb = new StringBuilder(ANL_PLG);
            int nRet = iDataStreamGet(nIndex, csSb);
            if (nRet == 0)
                return false;
            csData = csSb.ToString();
            return true;
        }
        /// <summary>
        /// Returns true only when the native result is exactly 1. csName is copied from the buffer
        /// on every path, so after a miss it holds whatever the native side left there.
        /// </summary>
        public static bool GetPointNear(UIntPtr hHandle, double dX, double dY, double dRange, out string csName, out double dNX, out double dNY, out double dNZ)
        {
            csName = string.Empty;
            StringBuilder csSbSoggetto = new StringBuilder(ANL_PLG);
            int nRet = iGetPointNear(hHandle, dX, dY, dRange, csSbSoggetto, out dNX, out dNY, out dNZ);
            csName = csSbSoggetto.ToString();
            return (nRet == 1 ? true : false);
        }
        /// <summary>
        /// 3D variant of the search. csDiscard is forwarded to the native search untouched.
        /// </summary>
        public static bool GetPointNear3D(UIntPtr hHandle, string csDiscard, double dX, double dY, double dZ, double dRange, out string csName, out double dNX, out double dNY, out double dNZ)
        {
            csName = string.Empty;
            StringBuilder csSbSoggetto = new StringBuilder(ANL_PLG);
            int nRet = iGetPointNear3D(hHandle, csDiscard, dX, dY, dZ, dRange, csSbSoggetto, out dNX, out dNY, out dNZ);
            csName = csSbSoggetto.ToString();
            return (nRet == 1 ? true : false);
        }
        /// <summary>
        /// Asks the engine for the next free name built from csBase and csSuf, with a 50-character
        /// limit. On failure it returns false and leaves csName empty.
        /// </summary>
        public static bool GetNextName(UIntPtr hHandle, string csBase, string csSuf, out string csName)
        {
            csName = string.Empty;
            StringBuilder csSbSoggetto = new StringBuilder(50);
            int nRet = iGetNextName(hHandle, csBase, csSuf, csSbSoggetto);
            if (nRet == 0)
                return false;
            csName = csSbSoggetto.ToString();
            return true;
        }
        /// <summary>
        /// The output point is zeroed first, and Z is dropped, so a miss leaves it at (0,0) if the
        /// native call writes nothing.
        /// </summary>
        public static bool GetPointNear(UIntPtr hHandle, AnPoint2d cPoint2d, double dRange, out string csName, AnPoint2d dPointOut)
        {
            dPointOut.X = 0.0;
            dPointOut.Y = 0.0;
            double nZ = 0.0;
            return GetPointNear(hHandle, cPoint2d.X, cPoint2d.Y, dRange, out csName, out dPointOut.X, out dPointOut.Y, out nZ);
        }
        /// <summary>
        /// A native 0 counts as success here, the opposite of CoordDicGet and OptGet. The angles
        /// and distance are filled for station csStazione.
        /// </summary>
        public static bool CelMeasure(UIntPtr hHandle, string csStazione, double dX, double dY, double dZ, out double dAngOriz, out double dDist, out double dAngVert)
        {
            int nRet = iEngineMeasureCEL(hHandle, csStazione, dX, dY, dZ, out dAngOriz, out dDist, out dAngVert);
            if (nRet == 0)
                return true;
            return false;
        }
        public static int CelCreateStaz(UIntPtr hHandle, string csStazione, double dX, double dY, double dZ, string csStazToOrient, double dHStrum)
        {
            return iEngineCreateStazCEL(hHandle, csStazione, dX, dY, dZ, csStazToOrient, dHStrum);
        }
        public static int MoveStation(UIntPtr hHandle, int nType, string csStazione, double dX, double dY, double dZ)
        {
            return iEngineMoveStation(hHandle, nType, csStazione, dX, dY, dZ);
        }
        /// <summary>
        /// Passes the managed stations' native handles; the native result is returned unchanged.
        /// </summary>
        public static int CreateStazGPSFromCEL(UIntPtr hHandle, AnStationCel cStazCel, AnStationGPS cStazioneGps)
        {
            return iEngineCreateStazGPSFromCelerim(hHandle, cStazCel.Handle, cStazioneGps.Handle);
        }
        /// <summary>
        /// Looks up each polygon vertex by name in the coordinate dictionary, loads the positions
        /// into the vertex buffer and creates a native polygon from them. It returns null for a
        /// null polygon, for any name not found (stopping at the first one), or for a zero handle.
        /// </summary>
        public static FrPolygon FrPolygonCreate(UIntPtr hHandle, AnPolygon anPolygon)
        {
            if (anPolygon == null)
                return null;
            List<AnPolygonVertex> cVertexs = new List<AnPolygonVertex>();
            anPolygon.GetItems(cVertexs);
            VertexBufferInit();
            foreach (AnPolygonVertex cVtx in cVertexs)
            {
                AnPoint3d cPoint = new AnPoint3d();
                if (CoordDicGet(hHandle, cVtx.Name, cPoint) == false)
                    return null;
                VertexBufferAdd(cPoint);
            }
            // The create call receives no coordinates itself. The buffer filled just above is the
            // only way the points reach it, so Init and the Adds must come first.
            UIntPtr hIPlgn = iPolyMasterCreate();
            if (hIPlgn == UIntPtr.Zero)
                return null;
            return new FrPolygon(hIPlgn);
        }
        /// <summary>
        /// Same name-to-coordinate loading as FrPolygonCreate, but the buffer is handed to the Div
        /// variant of the create call.
        /// </summary>
        public static FrPolygon FrPolygonCreateDiv(UIntPtr hHandle, AnPolygon anPolygon)
        {
            List<AnPolygonVertex> cVertexs = new List<AnPolygonVertex>();
            anPolygon.GetItems(cVertexs);
            VertexBufferInit();
            foreach (AnPolygonVertex cVtx  in cVertexs)
            {
                AnPoint3d cPoint = new AnPoint3d();
                if (CoordDicGet(hHandle, cVtx.Name, cPoint) == false)
                    return null;
                VertexBufferAdd(cPoint);
            }
            UIntPtr hIPlgn = iPolyMasterCreateDiv();
            if (hIPlgn == UIntPtr.Zero)
                return null;
            return new FrPolygon(hIPlgn);
        }
        /// <summary>
        /// Div creation from raw points, with no dictionary lookup. An empty list still initialises
        /// the buffer and calls create.
        /// </summary>
        public static FrPolygon FrPolygonCreateDivByCoords(UIntPtr hHandle, List<AnPoint3d> cPoints)
        {
            VertexBufferInit();
            foreach (AnPoint3d cPoint in cPoints)
            {
                VertexBufferAdd(cPoint);
            }
            UIntPtr hIPlgn = iPolyMasterCreateDiv();
            if (hIPlgn == UIntPtr.Zero)
                return null;
            return new FrPolygon(hIPlgn);
        }
        /// <summary>
        /// Creates a native polygon from whatever the vertex buffer currently holds, with no Init
        /// here, so the caller must fill the buffer beforehand.
        /// </summary>
        public static FrPolygon FrPolygonCreate()
        {
            UIntPtr hIPlgn = iPolyMasterCreate();
            if (hIPlgn == UIntPtr.Zero)
                return null;
            return new FrPolygon(hIPlgn);
        }
        /// <summary>
        /// Turns each loop of cFrPoly into a new survey polygon named FrPoly1, FrPoly2 and so on.
        /// Each polygon is added to cPolys before its loop is checked, so a null loop leaves an
        /// empty polygon in the list and still counts toward the returned loop count. Each
        /// polygon's vertices are matched to existing points within 0.01, or get a newly generated
        /// name, and every polygon gets its cadastral area computed and the parent parcel set.
        /// </summary>
        public static int FrPolygonBuild(UIntPtr hEngine, string csPartMadre, AnSurvey cSurvey, FrPolygon cFrPoly, int nType, List<AnPolygon> cPolys)
        {
            if (cFrPoly == null)
                return 0;
            int nLoopCount = cFrPoly.LoopCount();
            for (int i = 0; i < nLoopCount; i++)
            {
                AnPolygon cAnPoly = cSurvey.AddPolygon("", nType);
                cPolys.Add(cAnPoly);
                cAnPoly.Name = "FrPoly" + (i + 1).ToString();
                cAnPoly.Type = 0;//ePoly
                FrPolygon cLoop = cFrPoly.GetLoop(i);
                if (cLoop == null)
                    continue;
                // Holes are typed 9 (ePrpForo); all other loops keep 0 (ePoly).
                if (cLoop.IsHole())
                    cAnPoly.Type = 9;//ePrpForo
                bool bIsHole = (cLoop.IsHole());
                int nPoints = cLoop.Count();
                string csTipoPrev = "";
                AnPoint2d cPrevPoint = new AnPoint2d();
                // Runs nPoints + 1 times. The extra pass reuses the first point, stored in
                // cPrevPoint at j == 0, so the polygon ends where it started.
                for (int j = 0; j < nPoints + 1; j++)//+1 per chiudere il poligono
                {
                    AnPoint2d cFrPoint = new AnPoint2d();
                    if (j < nPoints)
                        cLoop.GetAt(j, cFrPoint);
                    else
                    {
                        cFrPoint.X = cPrevPoint.X;
                        cFrPoint.Y = cPrevPoint.Y;
                    }
                    if (j == 0)
                    {
                        cPrevPoint.X = cFrPoint.X;
                        cPrevPoint.Y = cFrPoint.Y;
                    }
                    string csName;
                    AnPoint2d csPoint = new AnPoint2d();
                    //II.1 - Se il punto è noto nello soggetto, si inserisce il punto
                    if (GetPointNear(hEngine, cFrPoint, 0.01, out csName, csPoint))
                    {
                        int nContaL = 0;
                        nContaL += (csName.Contains("#") ? 1 : 0);
                        nContaL += (csName.Contains("*") ? 1 : 0);
                        nContaL += (csName.Contains("%") ? 1 : 0);
                        // The name has none of #, * or %. The vertex is added as name + "*" and
                        // that name is registered at the loop's coordinates, without update. Its
                        // flag is 0 only when the previous vertex was "%".
                        if (nContaL == 0)
                        {
                            //punto senza marcatori, creo punto e lo segno come *
                            if (csTipoPrev == "%")
                                cAnPoly.AddVertex(csName + "*", 0, 0);
                            else
                                cAnPoly.AddVertex(csName + "*", 1, 0);
                            CoordDicSet(hEngine, nType, csName + "*", cFrPoint.X, cFrPoint.Y, 0.0, false);
                            csTipoPrev = "*";
                        }
                        else
                        {
                            // Branch order matters: a name with "#" is handled before "%" or "*".
                            // Names with "*" set csTipoPrev to "#", not "*".
                            if (csName.Contains("#") && csTipoPrev == "*")
                            {
                                cAnPoly.AddVertex(csName, 1, 0);
                                csTipoPrev = "#";
                            }
                            else if (csName.Contains("#"))
                            {
                                cAnPoly.AddVertex(csName, 0, 0);
                                csTipoPrev = "#";
                            }
                            else if (csName.Contains("%"))
                            {
                                cAnPoly.AddVertex(csName, 0, 0);
                                csTipoPrev = "%";
                            }
                            else if (csName.Contains("*") && csTipoPrev == "%")
                            {
                                cAnPoly.AddVertex(csName, 0, 0);
                                csTipoPrev = "#";
                            }
                            else if (csName.Contains("*"))
                            {
                                cAnPoly.AddVertex(csName, 1, 0);
                                csTipoPrev = "#";
                            }
                        }
                    }
                    else
                    {
                        string csNew;
                        // Point not found: a new name is generated from base 1000 with suffix "#"
                        // and registered. Its flag is 1 only after a "*" vertex. For example, loop
                        // points A (plain), then an unmatched point, then B# produce "A*" with
                        // flag 1, the new name with flag 1, and "B#" with flag 0.
                        GetNextName(hEngine, "1000", "#", out csNew);
                        CoordDicSet(hEngine, nType, csNew, cFrPoint.X, cFrPoint.Y, 0.0, false);
                        if (csTipoPrev == "*")
                        {
                            cAnPoly.AddVertex(csNew, 1, 0);
                            csTipoPrev = "#";
                        }
                        else
                        {
                            cAnPoly.AddVertex(csNew, 0, 0);
                            csTipoPrev = "#";
                        }
                    }
                }//fine creazione vertici
                // Runs after all vertices, the closing one included, are added.
                double dArea = cAnPoly.CalcAreaCatastale();
                cAnPoly.ParticellaMadre = csPartMadre;
            }
            return nLoopCount;
        }
        /// <summary>
        /// Builds a native polygon from at least 2 points using a radius and a side flag, where
        /// bSide becomes 1 or 0. It returns null for fewer than 2 points or a zero handle. The
        /// buffer is reset first, so earlier contents do not leak in.
        /// </summary>
        public static FrPolygon FrPolygonCreate(List<AnPoint3d> cCoords, double dRadius, bool bSide)
        {
            if (cCoords.Count < 2)
                return null;
            VertexBufferInit();
            foreach (AnPoint3d point3d in cCoords)
                VertexBufferAdd(point3d);
            int nSide = bSide == true ? 1 : 0;
            UIntPtr hIPlgn = iPolyMasterCreateFromPoly(dRadius, nSide);
            if (hIPlgn == UIntPtr.Zero)
                return null;
            return new FrPolygon(hIPlgn);
        }
    }
}
