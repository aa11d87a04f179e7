/*
 * LAS read, write and append modes, plus internal error levels ordered from none to fatal.
 */
namespace _LibLAS {
    public enum LASReadWriteMode { LASModeRead, LASModeWrite, LASModeAppend }
    internal enum LASError { LENone, LEDebug, LEWarning, LEFailure, LEFatal }
}
