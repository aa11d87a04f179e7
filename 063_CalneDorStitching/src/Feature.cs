/*
 * Holds one detected image feature: the node and index it belongs to, a homogeneous location, its
 * pyramid level, scale, strength, orientation, colour, gradient, a float descriptor and an
 * intensity patch. The constructor fixes the identity and the location, and the other attributes
 * are set afterwards through validating setters, which is how FromXml builds a feature. Equality
 * and hashing use only the (IndexNode, IndexFeature) pair, while sorting puts stronger features
 * first. ToXml and FromXml round-trip the location and attributes; the caller supplies the indices
 * when reading, and the patch is not stored. Clone builds a new feature through the constructor
 * and then fills it with CopyTo.
 */
using System;
using System.Xml.Linq;
using CalneDor.Base.ColorManagement;
using CalneDor.Core;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents each of the image features.
    /// </summary>
    public class Feature : IComparable<Feature>, IComparable, IEquatable<Feature>, ICloneable
    {
        #region Fields

        /// <summary>
        /// Default values for a new feature; the Scale setter also uses ScaleDefaultValue as its
        /// lower bound.
        /// </summary>
        private const int PatchDefaultSize = 0;
        private const float ScaleDefaultValue = 1.0f;
        private const float StrengthDefaultValue = 0.0f;
        private const float OrientationDefaultValue = 0.0f;
        /// <summary>
        /// XmlName is the element name that ToXml writes; the other names are the attributes that
        /// ToXml and FromXml share, so both methods must change together.
        /// </summary>
        public const string XmlName = "Feature";
        private const string XmlColor = "color";
        private const string XmlDescriptor = "descriptor";
        private const string XmlGradient = "gradient";
        private const string XmlLevel = "level";
        private const string XmlOrientation = "orientation";
        private const string XmlScale = "scale";
        private const string XmlStrength = "strength";
        private const string XmlX = "x";
        private const string XmlY = "y";

        private int _indexNode;
        private int _indexFeature;
        /// <summary>
        /// Homogeneous point whose W component is 1.0; the constructor builds it that way and the
        /// Location setter rejects any other W.
        /// </summary>
        private Point _location;
        private int _level;
        private float _scale = ScaleDefaultValue;
        private float _strength = StrengthDefaultValue;
        private float _orientation = OrientationDefaultValue;
        private Color64 _color = new Color64(ColorSpace.Rgb);
        private double _gradient;
        /// <summary>
        /// Starts as a zero-length array, and the setter rejects null, so CopyTo and ToXml can use
        /// the descriptor without a null check.
        /// </summary>
        private float[] _descriptor = new float[0];
        /// <summary>
        /// Holds the patch. ToXml does not write it and CopyTo does not copy it, so it is lost in
        /// serialization and cloning.
        /// </summary>
        private byte[,] _patch;

        #endregion

        #region Properties

        /// <summary>
        /// Gets the index of the node this feature belongs to.
        /// </summary>
        public int IndexNode
        {
            get { return _indexNode; }
            // Only code in the same assembly can move a feature to another node; the index must
            // not be negative.
            internal set
            {
                Checks.CheckTrue(value >= 0);

                _indexNode = value;
            }
        }

        /// <summary>
        /// Gets the index of this feature.
        /// </summary>
        public int IndexFeature
        {
            get { return _indexFeature; }
            set
            {
                Checks.CheckTrue(value >= 0);

                _indexFeature = value;
            }
        }

        /// <summary>
        /// Gets the location.
        /// </summary>
        public Point Location
        {
            get { return _location; }
            set
            {
                // Keeps the homogeneous form: a point with W other than 1.0 is rejected, not
                // normalized.
                Checks.CheckEqual(value.W, 1.0);

                _location = value;
            }
        }

        /// <summary>
        /// Gets the level (oct-image).
        /// </summary>
        public int Level
        {
            get { return _level; }
            set
            {
                Checks.CheckTrue(value >= 0);

                _level = value;
            }
        }

        /// <summary>
        /// Gets the scale.
        /// </summary>
        public float Scale
        {
            get { return _scale; }
            set
            {
                Checks.CheckSingle(value);
                // Scale cannot drop below 1.0; for example, a value of 0.5 read by FromXml fails
                // here.
                Checks.CheckTrue(value >= ScaleDefaultValue);

                _scale = value;
            }
        }

        /// <summary>
        /// Gets the strength.
        /// </summary>
        public float Strength
        {
            get { return _strength; }
            set
            {
                Checks.CheckSingle(value);

                _strength = value;
            }
        }

        /// <summary>
        /// Gets the orientation.
        /// </summary>
        public float Orientation
        {
            get { return _orientation; }
            set
            {
                // Orientation is an angle in radians, bounded by 0 and 2π.
                Checks.CheckBounds(value, (float) 0.0, (float) (2*Math.PI), false);

                _orientation = value;
            }
        }

        /// <summary>
        /// Gets the color.
        /// </summary>
        public Color64 Color
        {
            get { return _color; }
            set
            {
                Base.Checks.CheckColor(value);

                _color = value;
            }
        }

        /// <summary>
        /// Gets the gradient of the position related to its scale.
        /// </summary>
        public double Gradient
        {
            get { return _gradient; }
            set
            {
                // A negative gradient is rejected; zero is allowed and is also the default.
                Checks.CheckTrue(value >= 0.0);

                _gradient = value;
            }
        }

        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        public float[] Descriptor
        {
            get { return _descriptor; }
            set
            {
                Checks.CheckNotNull(value);

                _descriptor = value;
            }
        }

        /// <summary>
        /// Gets the normalized patch of intensity values
        /// at the respective scale in the base of
        /// the Difference of Gauss' (DoG) pyramid.
        /// </summary>
        public byte[,] Patch
        {
            get { return _patch; }
            set { _patch = value; }
        }

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        public Feature(int indexNode, int indexFeature, double x, double y)
        {
            // Patch is cleared before the index checks, and the location gets W = 1.0 so that it
            // meets the rule the Location setter enforces.
            Patch = null;

            Checks.CheckTrue(indexNode >= 0);
            Checks.CheckTrue(indexFeature >= 0);

            _indexNode = indexNode;
            _indexFeature = indexFeature;
            _location = new Point(x, y, 1.0);
        }

        #region Equality for Dictionary

        public override bool Equals(object obj)
        {
            // A non-Feature argument becomes null through 'as', and Equals(Feature) then returns
            // false.
            return Equals(obj as Feature);
        }

        public override int GetHashCode()
        {
            // Hashes the same pair that Equals compares. For example, node 3 and feature 5 give 3
            // ^ 5 = 6; node 5 and feature 3 give 6 too, and Equals tells them apart.
            int hashCode = IndexNode;

            return hashCode.GetHashCode() ^ IndexFeature.GetHashCode();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Copies every attribute except the indices, the location and the patch, which the caller
        /// must already have set. The descriptor array is cloned so the two features do not share
        /// one buffer.
        /// </summary>
        protected void CopyTo(Feature feature)
        {
            feature._level = _level;
            feature._scale = _scale;
            feature._strength = _strength;
            feature._orientation = _orientation;
            feature._color = _color;
            feature._gradient = _gradient;
            feature._descriptor = (float[]) _descriptor.Clone();
        }

        #endregion

        public int CompareTo(Feature other)
        {
            // Null compares as equal, so it is neither ordered before nor after a feature.
            if (other == null)
            {
                return 0;
            }

            // The negation reverses the order: with strengths 0.2 and 0.9, the 0.9 feature sorts
            // first in an ascending sort.
            return -Strength.CompareTo(other.Strength);
        }

        /// <summary>
        /// <see cref="IComparable.CompareTo"/>
        /// </summary>
        public int CompareTo(object obj)
        {
            // A non-null object that is not a Feature becomes null through 'as' and also compares
            // as 0.
            return obj == null ? 0 : CompareTo(obj as Feature);
        }

        public bool Equals(Feature other)
        {
            if (other == null)
                return false;

            // Two features are equal when both indices match, even if their location, strength or
            // descriptor differ.
            if (IndexNode.Equals(other.IndexNode))
                return IndexFeature.Equals(other.IndexFeature);

            return false;
        }

        /// <summary>
        /// Virtual so that derived types can return their own type; they can reuse the protected
        /// CopyTo.
        /// </summary>
        public virtual object Clone()
        {
            var result = new Feature(_indexNode, _indexFeature, _location.X, _location.Y);

            // Copy attributes
            CopyTo(result);

            return result;
        }

        #region IXml<Feature> Members

        /// <summary>
        /// Each attribute is read with Attribute(...).Value, so a missing attribute raises a
        /// NullReferenceException. The values go through the property setters in the initializer,
        /// so out-of-range data such as a negative gradient is rejected.
        /// </summary>
        public static Feature FromXml(XElement element, int indexNode, int indexFeature)
        {
            // Preconditions
            Checks.CheckNotNull(element);
            Checks.CheckTrue(indexNode >= 0);
            Checks.CheckTrue(indexFeature >= 0);

            // Assemble
            double x = Core.XmlConversions.ToDouble(element.Attribute(XmlX).Value);
            double y = Core.XmlConversions.ToDouble(element.Attribute(XmlY).Value);
            int level = Core.XmlConversions.ToInt32(element.Attribute(XmlLevel).Value);
            float scale = Core.XmlConversions.ToSingle(element.Attribute(XmlScale).Value);
            float strength = Core.XmlConversions.ToSingle(element.Attribute(XmlStrength).Value);
            float orientation = Core.XmlConversions.ToSingle(element.Attribute(XmlOrientation).Value);
            Color64 color = Base.ColorManagement.Color.FromXmlString(element.Attribute(XmlColor).Value).ToColor64();
            double gradient = Core.XmlConversions.ToDouble(element.Attribute(XmlGradient).Value);
            float[] descriptor = ToFloatArray(element.Attribute(XmlDescriptor).Value);

            var feature = new Feature(indexNode, indexFeature, x, y)
            {
                Level = level,
                Scale = scale,
                Strength = strength,
                Orientation = orientation,
                Color = color,
                Gradient = gradient,
                Descriptor = descriptor,
            };

            return feature;
        }

        /// <summary>
        /// Writes one attribute for each field listed in the XML constants. Colour is cast to the
        /// Color type for its text form, and the descriptor is stored as Base64.
        /// </summary>
        public XElement ToXml()
        {
            var result = new XElement(XmlName,
                new XAttribute(XmlX, Core.XmlConversions.ToXmlString(Location.X)),
                new XAttribute(XmlY, Core.XmlConversions.ToXmlString(Location.Y)),
                new XAttribute(XmlLevel, Core.XmlConversions.ToXmlString(Level)),
                new XAttribute(XmlScale, Core.XmlConversions.ToXmlString(Scale)),
                new XAttribute(XmlStrength, Core.XmlConversions.ToXmlString(Strength)),
                new XAttribute(XmlOrientation, Core.XmlConversions.ToXmlString(Orientation)),
                new XAttribute(XmlColor, ((Base.ColorManagement.Color) Color).ToXmlString()),
                new XAttribute(XmlGradient, Core.XmlConversions.ToXmlString(Gradient)),
                new XAttribute(XmlDescriptor, ToBase64String(Descriptor)));

            return result;
        }

        /// <summary>
        /// Reads four bytes per float in machine byte order and ignores trailing bytes that do not
        /// fill a whole float: 10 decoded bytes give 2 floats.
        /// </summary>
        private static float[] ToFloatArray(string text)
        {
            byte[] bytes = Convert.FromBase64String(text);

            int length = bytes.Length/4;
            var result = new float[length];

            for (int i = 0, j = 0; i < length; i++, j += 4)
            {
                result[i] = BitConverter.ToSingle(bytes, j);
            }

            return result;
        }

        /// <summary>
        /// Inverse of ToFloatArray: 3 floats become 12 bytes, which encode to 16 Base64 characters.
        /// </summary>
        private static string ToBase64String(float[] values)
        {
            int length = values.Length;
            var bytes = new byte[length*4];

            for (int i = 0, j = 0; i < length; i++, j += 4)
            {
                BitConverter.GetBytes(values[i]).CopyTo(bytes, j);
            }

            return Convert.ToBase64String(bytes);
        }

        #endregion
    }
}
