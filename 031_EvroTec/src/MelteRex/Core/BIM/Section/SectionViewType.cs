namespace MelteRex.Core.BIM.Section;

/// <summary>Tipo di vista: sezione o prospetto.</summary>
public enum SectionViewType
{
    Section,
    Elevation
}
