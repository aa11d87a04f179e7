namespace TalroVio
{
    /// <summary>Progress of a long operation: message, start of a new step, value.</summary>
    public delegate void progressBarChangedEventHandler(object source, string csMessage, bool bStepStart, int nValue);

    /// <summary>Where a point belongs: a profile, a section or the model.</summary>
    public enum AnpPointType { PROFILEPOINT, SECTIONPOINT, MODELPOINT }
}
