// Stand-in for the AutoCAD API: members that part 017 calls, written from its callers.
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>How a table cell's value is turned into text.</summary>
    [System.Flags]
    public enum FormatOption
    {
        FormatOptionNone = 0,
        ForEditing = 1,
        ForExpression = 2,
        UseMaximumPrecision = 4,
        IgnoreMtextFormat = 8
    }
}
