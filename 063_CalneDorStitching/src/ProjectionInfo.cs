/*
 * Describes which projection to use, either a standard ProjectionType or a custom type, and turns
 * that description into a Projection object with CreateProjection. Instances round-trip through an
 * XML element: the type attribute holds the enum name, and the customType attribute holds an
 * assembly-qualified type name, which is empty unless the kind is Custom. Equality and hashing
 * compare both fields.
 */
using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
  public sealed class ProjectionInfo : ICloneable, IEquatable<ProjectionInfo>
  {
    public const string XmlName = "ProjectionInfo";

    public static readonly ProjectionInfo Empty =
      new ProjectionInfo(ProjectionType.Empty);

    const string CustomTypeAttribute = "customType";
    const string TypeAttribute = "type";

    Type customType;
    ProjectionType type;

    public Type CustomType
    {
      get { return customType; }
      set { customType = value; }
    }

    public ProjectionType Type
    {
      get { return type; }
      set { type = value; }
    }

    public ProjectionInfo(ProjectionType type)
      : this(null, type)
    {
      Checks.CheckNotEqual(type, ProjectionType.Custom);
    }

    public ProjectionInfo(Type customType)
      : this(customType, ProjectionType.Custom)
    {
      Checks.CheckType(customType, typeof(CustomProjection), false);
    }

    /// <summary>
    /// Sets both fields without the checks the public constructors run, so Clone can copy any pair
    /// as it stands.
    /// </summary>
    private ProjectionInfo(Type xcustomType, ProjectionType xtype)
    {
      this.customType = xcustomType;
      this.type = xtype;
    }

    public static ProjectionInfo FromXml(XElement element)
    {
      Checks.CheckNotNull(element);

      // A missing type attribute makes Value be read on null and throws, and customType is read
      // only when the kind is Custom.
      ProjectionType type = XmlConversions.ToEnum<ProjectionType>(element.Attribute(TypeAttribute).Value);
      if (type != ProjectionType.Custom)
        return new ProjectionInfo(type);

      // Type.GetType returns null when the name cannot be resolved, and that null goes on to the
      // public constructor.
      return new ProjectionInfo(System.Type.GetType(element.Attribute(CustomTypeAttribute).Value));
    }

    public Projection CreateProjection()
    {
      // Activator needs a public parameterless constructor, and the cast throws if the instance is
      // not a Projection.
      if (Type == ProjectionType.Custom)
        return (Projection) Activator.CreateInstance(CustomType);

      return StandardProjection.FromType(Type);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as ProjectionInfo);
    }

    public override int GetHashCode()
    {
      // The result follows the settable properties, so an instance used as a hash key must not be
      // changed afterwards.
      return (CustomType != null ? CustomType.GetHashCode() : 0) ^ Type.GetHashCode();
    }

    public override string ToString()
    {
      return string.Format("{0}; CustomType={1}; Type={2}",
        GetType().FullName,
        CustomType != null ? CustomType.FullName : string.Empty, Type);
    }

    public XElement ToXml()
    {
      XElement element = new XElement(XmlName);

      element.Add(new XAttribute(CustomTypeAttribute,
          CustomType != null ? CustomType.AssemblyQualifiedName : string.Empty));
      element.Add(new XAttribute(TypeAttribute, Type.ToString()));

      return element;
    }

    public object Clone()
    {
      return new ProjectionInfo(customType, type);
    }

    public bool Equals(ProjectionInfo other)
    {
      if (other == null)
        return false;

      return customType == other.customType && type == other.type;
    }
  }
}
