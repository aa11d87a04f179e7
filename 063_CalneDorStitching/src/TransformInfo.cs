/*
 * Describes which geometric transform to use, either a standard TransformType or a custom type,
 * and builds the matching Transform on demand with CreateTransform. The XML form has the same two
 * attributes as the projection description: the enum name in type and an assembly-qualified name
 * in customType, which is filled only for Custom. IsRotational and ParameterCount are not stored;
 * each read builds a fresh transform and asks it.
 */
using System;
using System.Xml.Linq;
using CalneDor.Core;

namespace CalneDor.Stitching
{
  public sealed class TransformInfo : ICloneable, IEquatable<TransformInfo>
  {
    public const string XmlName = "TransformInfo";

    const string CustomTypeAttribute = "customType";
    const string TypeAttribute = "type";

    Type customType;
    TransformType type;

    public Type CustomType
    {
      get { return customType; }
      set { customType = value; }
    }

    public bool IsRotational
    {
      // Builds a whole transform on every read, so callers that ask often should keep the result.
      get { return CreateTransform().IsRotational; }
    }

    public int ParameterCount
    {
      // The count is the length of the new transform's Parameters array.
      get { return CreateTransform().Parameters.Length; }
    }

    public TransformType Type
    {
      get { return type; }
      set { type = value; }
    }

    public TransformInfo(Type customType)
      : this(customType, TransformType.Custom)
    {
      Checks.CheckType(customType, typeof(CustomTransform), false);
    }

    public TransformInfo(TransformType type)
      : this(null, type)
    {
      Checks.CheckNotEqual(type, TransformType.Custom);
    }

    /// <summary>
    /// Skips the public constructors' checks, which lets Clone copy any pair of values.
    /// </summary>
    private TransformInfo(Type xcustomType, TransformType xtype)
    {
      this.customType = xcustomType;
      this.type = xtype;
    }

    public static TransformInfo FromXml(XElement element)
    {
      Checks.CheckNotNull(element);

      // The enum name written by ToXml, for example the text of Type.ToString(), is parsed back
      // here.
      TransformType type = XmlConversions.ToEnum<TransformType>(element.Attribute(TypeAttribute).Value);
      if (type != TransformType.Custom)
        return new TransformInfo(type);

      // An unresolvable name gives null from Type.GetType, which is then passed to the public
      // constructor.
      return new TransformInfo(System.Type.GetType(element.Attribute(CustomTypeAttribute).Value));
    }

    public Transform CreateTransform()
    {
      if (Type == TransformType.Custom)
        return (Transform) Activator.CreateInstance(CustomType);

      return StandardTransform.FromType(Type);
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as TransformInfo);
    }

    public override int GetHashCode()
    {
      // A null custom type adds 0, so for standard kinds the hash is the enum's hash alone.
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
      return new TransformInfo(customType, type);
    }

    public bool Equals(TransformInfo other)
    {
      if (other == null)
        return false;

      return customType == other.customType && type == other.type;
    }
  }
}
