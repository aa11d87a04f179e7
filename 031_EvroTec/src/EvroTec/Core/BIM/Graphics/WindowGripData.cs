using Autodesk.AutoCAD.DatabaseServices;

namespace EvroTec.Core.BIM.Graphics
{
    /// <summary>Grip centrale di una finestra: trascinato fa scorrere la finestra lungo il muro ospite.</summary>
    public class WindowGripData : GripData
    {
    }
}
