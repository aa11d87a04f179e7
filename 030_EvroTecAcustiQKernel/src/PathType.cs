/*
 * Names the four path kinds recorded on each impact path contribution.
 */
namespace EvroTec.AcustiQ.Kernel;

public enum PathType { Dd, Ff, Fd, Df }
