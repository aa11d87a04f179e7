using Autodesk.AutoCAD.DatabaseServices;
using EvroTec.AcustiQ.Kernel;

namespace EvroTec.AcustiQ.Host;

/// <summary>
/// Dati acustici di un elemento del disegno (per handle); null se l'elemento non ha dati, e allora
/// i builder lo contano come "senza dati".
/// </summary>
public delegate AcusticElement? ElementDataProvider(string elementHandle, Database db);
