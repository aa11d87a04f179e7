// Risultato del tentativo svolto da typelib2cs per creare un'importazione di assembly da  "acadauto".
namespace Autodesk.AutoCAD.Interop.Common {
    /// <summary>
    /// Values follow the AutoCAD Color Index. 1 to 7 are the standard colours, 0 is ByBlock and 256
    /// is ByLayer.
    /// </summary>
    [System.Runtime.InteropServices.Guid("DCD27819-5EC0-4D97-936E-15767573C980")]
    [System.Runtime.InteropServices.TypeIdentifier("39FFAA00-8623-488F-8C53-DD3B0B7A464F", "Autodesk.AutoCAD.Interop.Common.ACAD_COLOR")]
    public enum ACAD_COLOR {
        
        acByBlock = 0,
        
        acRed = 1,
        
        acYellow = 2,
        
        acGreen = 3,
        
        acCyan = 4,
        
        acBlue = 5,
        
        acMagenta = 6,
        
        acWhite = 7,
        
        acByLayer = 256,
    }
}
