// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.Runtime
{
    [System.Flags]
    public enum CommandFlags
    {
        Modal = 0,
        Transparent = 1,
        UsePickSet = 2,
        Redraw = 4,
        NoHistory = 0x80000,
        Session = 0x200000,
    }

    /// <summary>Error codes carried by Runtime.Exception; the stand-in raises the ones listed here.</summary>
    public enum ErrorStatus
    {
        OK = 0,
        NotImplementedYet = 1,
        InvalidInput = 4,
        KeyNotFound = 22,
        DuplicateKey = 24,
        WasErased = 84,
        NotOpenForWrite = 82,
        NullObjectId = 88,
        WrongObjectType = 90,
        InvalidKey = 3,
        OnLockedLayer = 168,
        FileNotFound = 120,
        NotApplicable = 3000,
    }

    public enum LispDataType
    {
        None = 5000,
        Text = 5005,
    }
}
