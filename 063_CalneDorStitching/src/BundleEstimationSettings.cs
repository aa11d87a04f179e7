/*
 * Holds three limits for bundle estimation: an error tolerance, a maximum iteration count and a
 * minimum iteration count. Each value is checked through Checks when the struct is built and when
 * a property is set. Two settings are equal when all three fields match. ToXml writes the settings
 * as one element with three attributes, and FromXml reads them back through the same constructor
 * checks.
 */
using System;
using System.Xml.Linq;
using CalneDor.Core;
namespace CalneDor.Stitching {public struct BundleEstimationSettings : IEquatable<BundleEstimationSettings>{public static readonly BundleEstimationSettings Default = new BundleEstimationSettings(errorTolerance: 0,maximumIterations: DefaultMaximumIterations,minimumIterations: 0);
public const string XmlName = "BundleEstimationSettings";
const double MinimumErrorTolerance = 0.0;
const int MinimumIterationsLimit = 0;
/// <summary>
/// Default uses this as its maximum, with the tolerance and the minimum both at zero.
/// </summary>
const int DefaultMaximumIterations = 100;
const string ErrorToleranceAttributeName = "errorTolerance";
const string MaximumIterationsAttributeName = "maximumIterations";
const string MinimumIterationsAttributeName = "minimumIterations";
/// <summary>
/// A default-initialised struct leaves all three fields at zero, so its maximum is 0 rather than
/// the 100 held by Default.
/// </summary>
double _errorTolerance;
int _maximumIterations;
int _minimumIterations;
/// <summary>
/// The MaximumIterations setter accepts only values above zero, while the other two setters accept
/// zero.
/// </summary>
public double ErrorTolerance{get{return _errorTolerance;}set{Checks.CheckDouble(value);Checks.CheckTrue(value >= MinimumErrorTolerance);_errorTolerance = value;}}public int MaximumIterations{get{return _maximumIterations;}set{Checks.CheckTrue(value > 0);_maximumIterations = value;}}public int MinimumIterations{get{return _minimumIterations;}set{Checks.CheckTrue(value >= MinimumIterationsLimit);_minimumIterations = value;}}public BundleEstimationSettings(double errorTolerance, int maximumIterations, int minimumIterations){Checks.CheckDouble(errorTolerance);Checks.CheckTrue(errorTolerance >= MinimumErrorTolerance);Checks.CheckTrue(maximumIterations >= 0);Checks.CheckTrue(minimumIterations >= MinimumIterationsLimit);_errorTolerance = errorTolerance;_maximumIterations = maximumIterations;_minimumIterations = minimumIterations;}public override bool Equals(object obj){if(!(obj is BundleEstimationSettings)){return false;}
// FromXml needs all three attributes, because Attribute returns null for a missing one before
// Value is read. The element's own name is never compared with XmlName. Equality compares the
// tolerance with exact double comparison.
return Equals((BundleEstimationSettings)obj);}public override int GetHashCode(){return _errorTolerance.GetHashCode()^_maximumIterations.GetHashCode()^_minimumIterations.GetHashCode();}public override string ToString(){return string.Format("{0}(ErrorTolerance = {1}, MaximumIterations = {2}, MinimumIterations = {3})",GetType().Name,ErrorTolerance,MaximumIterations,MinimumIterations);}public bool Equals(BundleEstimationSettings other){return _errorTolerance==other._errorTolerance&&_maximumIterations==other._maximumIterations&&_minimumIterations==other._minimumIterations;}public static BundleEstimationSettings FromXml(XElement element){Checks.CheckNotNull(element);double errorTolerance=XmlConversions.ToDouble(element.Attribute(ErrorToleranceAttributeName).Value);int maximumIterations=XmlConversions.ToInt32(element.Attribute(MaximumIterationsAttributeName).Value);int minimumIterations=XmlConversions.ToInt32(element.Attribute(MinimumIterationsAttributeName).Value);return new BundleEstimationSettings(errorTolerance,maximumIterations,minimumIterations);}public XElement ToXml(){return new XElement(name: XmlName,content: new object[]{new XAttribute(ErrorToleranceAttributeName,XmlConversions.ToXmlString(ErrorTolerance)),new XAttribute(MaximumIterationsAttributeName,XmlConversions.ToXmlString(MaximumIterations)),new XAttribute(MinimumIterationsAttributeName,XmlConversions.ToXmlString(MinimumIterations)),});}}}
