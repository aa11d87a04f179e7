/*
 * Maps 8-bit and 16-bit channel values through two lookup tables, one of 256 bytes and one of
 * 65536 ushorts, each indexed by the source value and holding the target value. FromType fills
 * both tables from a formula, GetInverse and Clone build new curves from an existing curve's
 * tables, and the Get and Set methods read or overwrite single entries in place. FromXml and ToXml
 * round-trip a curve: only the Custom type stores its table entries, and the other types are
 * rebuilt from the type attribute alone.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using CalneDor.Core;
using CalneDor.Licensing;

namespace CalneDor.Hdri
{
    /// <summary>
    /// Clone gives the copy its own tables, so SetValue calls on the copy and on the original do
    /// not affect each other.
    /// </summary>
    public sealed class ResponseCurve : ICloneable
    {
        public const string XmlName = "ResponseCurve";

        private const string typeXmlName = "type";

        private const string sourceXmlName = "source";

        private const string targetXmlName = "target";

        private const string values8XmlName = "Values8";

        private const string values16XmlName = "Values16";

        private const string valueXmlName = "Value";

        private readonly ResponseCurveType type;

        /// <summary>
        /// The 8-bit table, with 256 entries on every creation path shown here, so any byte is a
        /// valid index.
        /// </summary>
        private readonly byte[] values8;

        /// <summary>
        /// The 16-bit table, with 65536 entries on every creation path shown here, so any ushort is
        /// a valid index.
        /// </summary>
        private readonly ushort[] values16;

        public ResponseCurveType Type => type;

        /// <summary>
        /// Runs the Hdri license check once, before the type is first used; if the check throws,
        /// the runtime reports it as a TypeInitializationException.
        /// </summary>
        static ResponseCurve()
        {
            CalneDor.Licensing.Checks.CheckLicense(ProductType.Hdri);
        }

        /// <summary>
        /// Keeps the given arrays without copying them; FromXml relies on this to take over a
        /// freshly built linear curve's tables as its starting point.
        /// </summary>
        private ResponseCurve(ResponseCurveType type, byte[] values8, ushort[] values16)
        {
            this.type = type;
            this.values8 = values8;
            this.values16 = values16;
        }

        /// <summary>
        /// Builds both tables from the formula for the given type; Custom and any other unlisted
        /// type fall to the default branch and throw, so custom curves come only from GetInverse or
        /// FromXml.
        /// </summary>
        public static ResponseCurve FromType(ResponseCurveType type)
        {
            var values8 = new byte[256];
            var values16 = new ushort[65536];

            switch (type)
            {
                case ResponseCurveType.Linear:
                    for (var value = 0; value <= 255; value++)
                    {
                        values8[value] = (byte)value;
                    }
                    for (var value = 0; value <= 65535; value++)
                    {
                        values16[value] = (ushort)value;
                    }
                    break;

                // Raises the normalised value to the power 2.2 and scales it back; for 8-bit input
                // 128, (128/255)^2.2 ≈ 0.2195, times 255 ≈ 55.97, which rounds to 56. Inputs 0 and
                // the maximum map to themselves.
                case ResponseCurveType.Gamma:
                    for (var value = 0; value <= 255; value++)
                    {
                        values8[value] = (byte)Math.Round(Math.Pow(value / 255.0, 2.2) * 255.0);
                    }
                    for (var value = 0; value <= 65535; value++)
                    {
                        values16[value] = (ushort)Math.Round(Math.Pow(value / 65535.0, 2.2) * 65535.0);
                    }
                    break;

                default: throw new ApplicationException($"The response curve type \"{type}\" is not supported.");
            }

            return new ResponseCurve(type, values8, values16);
        }

        /// <summary>
        /// Writes each source value into the slot named by its target, so a one-to-one table such
        /// as Linear inverts exactly. When two sources share a target, the higher source wins
        /// because it is written last; slots that no source maps to keep the array default of 0.
        /// </summary>
        public ResponseCurve GetInverse()
        {
            var values8 = new byte[256];
            for (var color = 0; color <= 255; color++)
            {
                values8[this.values8[color]] = (byte)color;
            }

            var values16 = new ushort[65536];
            for (var color = 0; color <= 65535; color++)
            {
                values16[this.values16[color]] = (ushort)color;
            }

            // The result is typed Custom, so ToXml writes out all of its entries.
            return new ResponseCurve(ResponseCurveType.Custom, values8, values16);
        }

        /// <summary>
        /// Plain table lookup; the byte parameter cannot fall outside the 256 entries.
        /// </summary>
        public byte GetValue8(byte valueSource)
        {
            return values8[valueSource];
        }

        public ushort GetValue16(ushort valueSource)
        {
            return values16[valueSource];
        }

        /// <summary>
        /// Changes the table in place without changing Type.
        /// </summary>
        public void SetValue8(byte valueSource, byte valueTarget)
        {
            values8[valueSource] = valueTarget;
        }

        public void SetValue16(ushort valueSource, ushort valueTarget)
        {
            values16[valueSource] = valueTarget;
        }

        /// <summary>
        /// Copies both tables into new arrays, so the clone shares no state with this curve.
        /// </summary>
        public object Clone()
        {
            var values8 = new byte[256];
            var values16 = new ushort[65536];
            this.values8.CopyTo(values8, 0);
            this.values16.CopyTo(values16, 0);
            return new ResponseCurve(type, values8, values16);
        }

        /// <summary>
        /// Reads the type attribute first. Custom curves start from the identity tables and apply
        /// each listed source and target pair, so entries missing from the XML map to themselves.
        /// Every other type is rebuilt from its formula, and any child elements are ignored.
        /// </summary>
        public static ResponseCurve FromXml(XElement element)
        {
            CalneDor.Core.Checks.CheckNotNull(element);

            var type = element.Attribute(typeXmlName).Value.ToEnum<ResponseCurveType>();

            ResponseCurve returnValue = null;
            switch (type)
            {
                case ResponseCurveType.Custom:
                    var linearCurve = FromType(ResponseCurveType.Linear);
                    // Takes over the linear curve's arrays directly; that linear curve is not used
                    // anywhere else, so nothing else shares these tables.
                    returnValue = new ResponseCurve(type, linearCurve.values8, linearCurve.values16);

                    var values8Elements = element.XPathSelectElements($"{values8XmlName}/{valueXmlName}");
                    if (values8Elements != null)
                    {
                        foreach (var values8Element in values8Elements)
                        {
                            // Pairs are applied in document order, so if a source value appears
                            // twice, the later target overwrites the earlier one.
                            var values8Source = values8Element.Attribute(sourceXmlName).Value.ToByte();
                            var values8Target = values8Element.Attribute(targetXmlName).Value.ToByte();

                            returnValue.SetValue8(values8Source, values8Target);
                        }
                    }

                    var values16Elements = element.XPathSelectElements($"{values16XmlName}/{valueXmlName}");
                    if (values16Elements != null)
                    {
                        foreach (var values16Element in values16Elements)
                        {
                            var values16Source = values16Element.Attribute(sourceXmlName).Value.ToUInt16();
                            var values16Target = values16Element.Attribute(targetXmlName).Value.ToUInt16();

                            returnValue.SetValue16(values16Source, values16Target);
                        }
                    }
                    break;

                default: returnValue = FromType(type); break;
            }
            return returnValue;
        }

        /// <summary>
        /// Always writes the type attribute. Only Custom curves also write their tables, because
        /// FromXml can rebuild every other type from its formula.
        /// </summary>
        public XElement ToXml()
        {
            var returnValue = new XElement(XmlName);
            returnValue.Add(new XAttribute(typeXmlName, Type.ToString()));

            switch (Type)
            {
                case ResponseCurveType.Custom:
                    // Writes all 256 and all 65536 pairs, including pairs that map a value to
                    // itself, so a Custom element holds 65792 Value children.
                    var values8Element = new XElement(values8XmlName);
                    for (var value = 0; value <= 255; value++)
                    {
                        values8Element.Add(new XElement(valueXmlName,
                            new XAttribute(sourceXmlName, ((byte)value).ToXmlString()),
                            new XAttribute(targetXmlName, (GetValue8((byte)value)).ToXmlString())
                        ));
                    }
                    returnValue.Add(values8Element);

                    var values16Element = new XElement(values16XmlName);
                    for (var value = 0; value <= 65535; value++)
                    {
                        values16Element.Add(new XElement(valueXmlName,
                            new XAttribute(sourceXmlName, ((ushort)value).ToXmlString()),
                            new XAttribute(targetXmlName, (GetValue16((ushort)value)).ToXmlString())
                        ));
                    }
                    returnValue.Add(values16Element);
                    break;
            }
            return returnValue;
        }
    }
}
