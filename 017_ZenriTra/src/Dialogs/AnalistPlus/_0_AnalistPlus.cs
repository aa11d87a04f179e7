/*
 * Two separately typed delegates with the same column-index and state signature, not assignable to
 * each other.
 */
using Autodesk.AutoCAD.EditorInput;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Windows.Forms;


namespace ZenriTra.Dialogs.AnalistPlus
{
    public delegate void CheckBoxClickedHandler(int columnIndex, bool state);
    public delegate void CheckBoxClickedHandlers(int columnIndex, bool state);
}
