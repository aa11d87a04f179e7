using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using CalneDor.Core;

namespace CalneDor.Stitching
{
    /// <summary>
    /// Represents photometric model for a collection of images.
    /// </summary>
    public sealed class PhotometricData
    {
        /// <summary>
        /// The XML element name.
        /// </summary>
        public const string XmlName = "PhotometricData";

        /// <summary>
        /// The index XML element name.
        /// </summary>
        private const string IndexName = "index";

        /// <summary>
        /// The exposures XML element name.
        /// </summary>
        private const string ExposuresName = "Exposures";

        /// <summary>
        /// The item XML element name.
        /// </summary>
        private const string ItemName = "Item";

        /// <summary>
        /// The white balances XML element name.
        /// </summary>
        private const string WhiteBalancesName = "WhiteBalances";

        /// <summary>
        /// The response function object.
        /// </summary>
        private readonly ResponseFunction responseFunction;

        /// <summary>
        /// The vignetting object.
        /// </summary>
        private readonly Vignetting vignetting;

        /// <summary>
        /// The dictionary mapping image indices to their exposures.
        /// </summary>
        private readonly Dictionary<int, Exposure> exposures = new Dictionary<int, Exposure>();

        /// <summary>
        /// The dictionary mapping image indices to their white balances.
        /// </summary>
        private readonly Dictionary<int, WhiteBalance> whiteBalances = new Dictionary<int, WhiteBalance>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PhotometricData"/> class.
        /// </summary>
        /// <param name="exposures">
        /// The exposures.
        /// </param>
        /// <param name="whiteBalances">
        /// The white balances.
        /// </param>
        /// <param name="vignetting">
        /// The vignetting.
        /// </param>
        /// <param name="responseFunction">
        /// The response function.
        /// </param>
        public PhotometricData(
            Dictionary<int, Exposure> exposures,
            Dictionary<int, WhiteBalance> whiteBalances,
            Vignetting vignetting,
            ResponseFunction responseFunction)
        {
            Checks.CheckNotNull(exposures);
            Checks.CheckNotNull(whiteBalances);
            // Image indices must be non-negative and every entry must carry a value; a single
            // negative key or null value rejects the whole input.
            Checks.CheckTrue(exposures.All(a => a.Key >= 0 && a.Value != null));
            Checks.CheckTrue(whiteBalances.All(a => a.Key >= 0 && a.Value != null));
            // Every image that has an exposure must also have a white balance; extra white-balance
            // entries are allowed, so the key set of whiteBalances may be a superset of the
            // exposure keys.
            Checks.CheckFalse(exposures.Keys.Except(whiteBalances.Keys).Any());
            Checks.CheckNotNull(vignetting);
            Checks.CheckNotNull(responseFunction);

            // Entries are cloned so that later changes to the caller's dictionaries or objects
            // cannot alter this instance after validation has passed.
            this.exposures = exposures.ToDictionary(a => a.Key, a => (Exposure)a.Value.Clone());
            this.whiteBalances = whiteBalances.ToDictionary(a => a.Key, a => (WhiteBalance)a.Value.Clone());
            this.vignetting = (Vignetting)vignetting.Clone();
            this.responseFunction = (ResponseFunction)responseFunction.Clone();
        }

        /// <summary>
        /// Gets the exposures.
        /// </summary>
        public Dictionary<int, Exposure> Exposures
        {
            // The stored dictionary itself is returned, so callers that add or replace entries
            // here bypass the constructor's checks.
            get { return this.exposures; }
        }

        /// <summary>
        /// Gets the response function.
        /// </summary>
        public ResponseFunction ResponseFunction
        {
            get { return this.responseFunction; }
        }

        /// <summary>
        /// Gets the vignetting.
        /// </summary>
        public Vignetting Vignetting
        {
            get { return this.vignetting; }
        }

        /// <summary>
        /// Gets the white balances.
        /// </summary>
        public Dictionary<int, WhiteBalance> WhiteBalances
        {
            get { return this.whiteBalances; }
        }

        /// <summary>
        /// Creates a new <see cref="PhotometricData"/> instance from the specified XML element.
        /// </summary>
        /// <param name="element">
        /// The XML element.
        /// </param>
        /// <returns>
        /// A new <see cref="PhotometricData"/> instance.
        /// </returns>
        public static PhotometricData FromXml(XElement element)
        {
            // Only the root element is checked here; a missing child element or index attribute
            // fails at the point it is read.
            Checks.CheckNotNull(element);

            // All validation and cloning happen in the constructor, so data read from XML obeys
            // the same rules as data built in code.
            return new PhotometricData(
                exposures: element.Element(ExposuresName).Elements(ItemName).Select(a => new
                    {
                        index = CalneDor.Core.XmlConversions.ToInt32(a.Attribute(IndexName).Value),
                        exposure = CalneDor.Stitching.Exposure.FromXml(a.Element(Exposure.XmlName))
                    }).ToDictionary(a => a.index, a => a.exposure),
                whiteBalances: element.Element(WhiteBalancesName).Elements(ItemName).Select(a => new
                    {
                        index = CalneDor.Core.XmlConversions.ToInt32(a.Attribute(IndexName).Value),
                        whiteBalance = CalneDor.Stitching.WhiteBalance.FromXml(a.Element(WhiteBalance.XmlName))
                    }).ToDictionary(a => a.index, a => a.whiteBalance),
                vignetting: CalneDor.Stitching.Vignetting.FromXml(element.Element(Vignetting.XmlName)),
                responseFunction: CalneDor.Stitching.ResponseFunction.FromXml(element.Element(ResponseFunction.XmlName)));
        }

        /// <summary>
        /// Converts this instance to an equivalent XML element.
        /// </summary>
        /// <returns>
        /// The equivalent XML element.
        /// </returns>
        public XElement ToXml()
        {
            // The output layout mirrors what FromXml reads: Exposures and WhiteBalances wrappers
            // of Item elements, followed by the vignetting and response-function elements.
            return new XElement(
                name: XmlName,
                content: new object[]
                {
                    new XElement(ExposuresName, this.Exposures.Select(a =>
                        new XElement(ItemName, new XAttribute(IndexName, CalneDor.Core.XmlConversions.ToXmlString(a.Key)), a.Value.ToXml()))),
                    new XElement(WhiteBalancesName, this.WhiteBalances.Select(a =>
                        new XElement(ItemName, new XAttribute(IndexName, CalneDor.Core.XmlConversions.ToXmlString(a.Key)), a.Value.ToXml()))),
                    this.Vignetting.ToXml(),
                    this.ResponseFunction.ToXml()
                });
        }
    }
}
