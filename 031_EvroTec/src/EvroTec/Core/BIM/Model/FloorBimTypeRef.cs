using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Model
{
    /// <summary>
    /// Riferimento a FloorTypeNode tramite ObjectId AutoCAD.
    /// </summary>
    public class FloorBimTypeRef
    {
        /// <summary>ObjectId del FloorTypeNode su AutoCAD. Null = nessun tipo assegnato.</summary>
        public ObjectId TypeId { get; set; } = ObjectId.Null;
    }
}
