using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Parametri per un'operazione di rect-block.
    /// </summary>
    public class RectBlockParams
    {
        /// <summary>
        /// Lwpolyline chiusa 4 vertici da processare.
        /// </summary>
        public ObjectId RectangleId;
        /// <summary>
        /// Prefisso aggiunto prima della misura esterna (es. "R").
        /// </summary>
        public string Prefix = "";
        /// <summary>
        /// Suffisso aggiunto dopo la misura esterna. Default "".
        /// </summary>
        public string Suffix = "";
        /// <summary>
        /// Altezza testo assoluta in disegno. Default 60.
        /// </summary>
        public double TextHeight = 60.0;
        /// <summary>
        /// Altezza testo per la label del nome.
        /// Null = stesso valore di TextHeight.
        /// </summary>
        public int? NameHeight;
        /// <summary>
        /// True = ridefinisce il BlockTableRecord anche se esiste gia'.
        /// </summary>
        public bool Redefine;
    }

    /// <summary>
    /// Result of a rect-block operation: status, created block, label size and counts of moved or
    /// skipped instances.
    /// </summary>
    public class RectBlockResult
    {
        public RectBlockStatus Status;
        public string Message;

        public string BlockName;
        public int LabelWidth;
        public int LabelHeight;
        /// <summary>
        /// Null when no instance was inserted.
        /// </summary>
        public ObjectId InstanceId = ObjectId.Null;
        public bool BlockExists;
        public bool Redefined;
        public string? ArchiveName;
        public int InstanceCount;
        public int MovedInstances;

        /// <summary>
        /// Numero di istanze annidate saltate durante lo spostamento.
        /// </summary>
        public int SkippedNested;

        /// <summary>
        /// Nome del layer di back creato (null se nessun back e' stato creato).
        /// </summary>
        public string? BackLayerName;
    }

    /// <summary>
    /// Frame orientato del rettangolo: origine, rotazione e dimensioni
    /// lungo i due assi del frame. Width e' la dimensione lungo l'asse
    /// 0 (base), Height lungo l'asse 1. HeightSign e' il segno della
    /// dimensione lungo l'asse 2.
    /// </summary>
    internal sealed class RectFrame
    {
        /// <summary>
        /// Frame origin in drawing coordinates; Width and Height are the sizes along the frame's
        /// first two axes.
        /// </summary>
        public Point3d Origin;
        public double Rotation;
        public double Width;
        public double Height;
        /// <summary>+1 o -1: dimensione lungo l'asse 2 del frame.</summary>
        public int HeightSign;
    }
}
