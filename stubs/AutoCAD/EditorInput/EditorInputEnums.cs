// Stand-in for the AutoCAD .NET API: written from the callers in this repository, not the product.
namespace Autodesk.AutoCAD.EditorInput
{
    public enum CursorType { NotSpecified = 0, Crosshair = 1, RectangularCursor = 2, RubberBand = 3 }
    public enum PointHistoryBits { NotDigitizer = 0, LastPoint = 1 }
    public enum PromptStatus { OK = 5100, Keyword = -5005, None = 5000, Modeless = 5027, Other = 5028, Error = -5001, Cancel = -5002, Default = 5200 }
    public enum SamplerStatus { OK = 0, NoChange = 1, Cancel = 2 }
    public enum SelectionMethod { NonGraphical = 0, PickPoint = 1, Window = 2, Crossing = 3, Fence = 4 }
    [System.Flags]
    public enum UserInputControls
    {
        GovernedByOrthoMode = 1, NullResponseAccepted = 2, DontEchoCancelForCtrlC = 4, DoNotEchoCancelForCtrlC = 4, DontUpdateLastPoint = 8,
        NoDwgLimitsChecking = 16, NoZeroResponseAccepted = 32, NoNegativeResponseAccepted = 64, Accept3dCoordinates = 128,
        AcceptMouseUpAsPoint = 256, AnyBlankTerminatesInput = 512, InitialBlankTerminatesInput = 1024, AcceptOtherInputString = 2048,
        GovernedByUCSDetect = 4096,
    }
}
