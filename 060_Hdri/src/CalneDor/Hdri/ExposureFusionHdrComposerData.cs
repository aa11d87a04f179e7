/*
 * Holds and validates the settings of the exposure-fusion HDR composer, and moves them to and from
 * preset property collections. Each setter checks its value before storing it. SetPresetProperties
 * assigns through those setters, so values read from a preset pass the same checks as values set
 * in code. GetCurrentPresetProperties and GetDefaultPresetProperties write the same six keys in
 * the same order: one takes the live properties and the other the Default constants, and
 * XmlConversions turns each value into text.
 */
namespace CalneDor.Hdri
{
using StringResolver = global::ResourceStrings;

public sealed class ExposureFusionHdrComposerData : HdrComposerData
{
/// <summary>
/// Public bounds for the three weight settings. The Contrast, Saturation and WellExposedness
/// setters pass them to CheckDouble, so each weight is checked against the range 0 to 1.
/// </summary>
public const double MaximumContrast = 1;
public const double MaximumSaturation = 1;
public const double MaximumWellExposedness = 1;
public const double MinimumContrast = 0;
/// <summary>
/// MaximumLevels must be at least 2; the default of 6 is above that floor.
/// </summary>
public const int MinimumMaximumLevels = 2;
public const double MinimumSaturation = 0;
public const double MinimumWellExposedness = 0;
private const double DefaultBaseSigma = 1.6;
/// <summary>
/// The three weight defaults sit at their maximum of 1, so by default all three weights are equal.
/// </summary>
private const double DefaultContrast = 1;
private const int DefaultMaximumLevels = 6;
private const bool DefaultPrecise = false;
private const double DefaultSaturation = 1;
private const double DefaultWellExposedness = 1;
private const string PropertyBaseSigma = "BaseSigma";
private const string PropertyContrast = "Contrast";
private const string PropertyMaximumLevels = "MaximumLevels";
private const string PropertyPrecise = "Precise";
private const string PropertySaturation = "Saturation";
private const string PropertyWellExposedness = "WellExposedness";
private double baseSigma;
private double contrast;
private int maximumLevels;
private bool precise;
private double saturation;
private double wellExposedness;
public override HdrComposerType HdrComposerType
{
get
{
return HdrComposerType.ExposureFusion;
}
}

public double BaseSigma
{
get
{
return baseSigma;
}
set
{
CalneDor.Core.Checks.CheckDouble(value);
// BaseSigma has no upper limit here. The only range condition passed to CheckTrue is value >= 0,
// so 0 and 1.6 pass and -0.1 does not.
CalneDor.Core.Checks.CheckTrue(value >= 0);
baseSigma = value;
}
}

public double Contrast
{
get
{
return contrast;
}
set
{
CalneDor.Core.Checks.CheckDouble(value, MinimumContrast, MaximumContrast, false);
contrast = value;
}
}

public int MaximumLevels
{
get
{
return maximumLevels;
}
set
{
CalneDor.Core.Checks.CheckTrue(value >= MinimumMaximumLevels);
maximumLevels = value;
}
}

public bool Precise
{
get
{
return precise;
}
set
{
// Precise is the only setting that is stored without a check.
precise = value;
}
}

public double Saturation
{
get
{
return saturation;
}
set
{
CalneDor.Core.Checks.CheckDouble(value, MinimumSaturation, MaximumSaturation, false);
saturation = value;
}
}

public double WellExposedness
{
get
{
return wellExposedness;
}
set
{
CalneDor.Core.Checks.CheckDouble(value, MinimumWellExposedness, MaximumWellExposedness, false);
wellExposedness = value;
}
}
protected override void GetCurrentPresetProperties(ref CalneDor.Core.Presets.PresetPropertyCollection properties)
{
properties.Add(StringResolver.a(27014), CalneDor.Core.XmlConversions.ToXmlString(BaseSigma));
properties.Add(StringResolver.a(27032), CalneDor.Core.XmlConversions.ToXmlString(Contrast));
properties.Add(StringResolver.a(27027), CalneDor.Core.XmlConversions.ToXmlString(MaximumLevels));
properties.Add(StringResolver.a(27233), CalneDor.Core.XmlConversions.ToXmlString(Precise));
properties.Add(StringResolver.a(27257), CalneDor.Core.XmlConversions.ToXmlString(Saturation));
properties.Add(StringResolver.a(27250), CalneDor.Core.XmlConversions.ToXmlString(WellExposedness));
}
protected override void GetDefaultPresetProperties(ref CalneDor.Core.Presets.PresetPropertyCollection properties)
{
properties.Add(StringResolver.a(27014), CalneDor.Core.XmlConversions.ToXmlString(DefaultBaseSigma));
properties.Add(StringResolver.a(27032), CalneDor.Core.XmlConversions.ToXmlString(DefaultContrast));
properties.Add(StringResolver.a(27027), CalneDor.Core.XmlConversions.ToXmlString(DefaultMaximumLevels));
properties.Add(StringResolver.a(27233), CalneDor.Core.XmlConversions.ToXmlString(DefaultPrecise));
properties.Add(StringResolver.a(27257), CalneDor.Core.XmlConversions.ToXmlString(DefaultSaturation));
properties.Add(StringResolver.a(27250), CalneDor.Core.XmlConversions.ToXmlString(DefaultWellExposedness));
}
protected override void SetPresetProperties(CalneDor.Core.Presets.PresetPropertyCollection properties)
{
// Each value is parsed from its preset text and then goes through the property setter. A preset
// that holds, say, a Contrast of 1.5 therefore meets the same range check as a direct assignment.
BaseSigma = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(StringResolver.a(27014)));
Contrast = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(StringResolver.a(27032)));
MaximumLevels = CalneDor.Core.XmlConversions.ToInt32(properties.GetValue(StringResolver.a(27027)));
Precise = CalneDor.Core.XmlConversions.ToBoolean(properties.GetValue(StringResolver.a(27233)));
Saturation = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(StringResolver.a(27257)));
WellExposedness = CalneDor.Core.XmlConversions.ToDouble(properties.GetValue(StringResolver.a(27250)));
}
}
}
