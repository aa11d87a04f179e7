/*
 * Shared plain types: a four-int rectangle, a progress delegate, and enums for surface, entity,
 * volume and point kinds.
 */
namespace ZenriTra
{
    public struct RECT { public int left; public int top; public int right; public int bottom;}
    /// <summary>
    /// Handlers receive the sender, a message text, a step-start flag and an integer value.
    /// </summary>
    public delegate void progressBarChangedEventHandler(object source, string csMessage, bool bStepStart, int nValue);
    public enum AnpSurfaceType { TRIANGOLI, CURVEDILIVELLO, COLORI  }
    public enum AnpSurfaceColorType { PENDENZE, QUOTE }

    public enum AnpEntityType { POLYLINE, POLYLINE3D, FACE, POLYFACE, SURFACE, POINT, LINE, POLYLINE2D }
    public enum AnpVolumeType { DEFAULT, PILE }
    public enum AnpPointType { PROFILEPOINT, SECTIONPOINT, MODELPOINT, NONE } 
}
