using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Stitching.DirectAlignment
{
    /// <summary>
    /// Immutable set of template-matching settings for one overlap: the scan area, the template
    /// inside it, the search shift ranges and the node pairs they apply to.
    /// </summary>
    public sealed class TemplateMatchingBounds
    {
        internal const string TypeKey = "TemplateMatchingBounds";

        private const string XmlElementImageBounds = "imageBounds";

        private const string XmlElementTemplateBounds = "templateBounds";

        private const string XmlElementInitialPosition = "initialPosition";

        private const string XmlElementHorizontalShifts = "horizontalShifts";

        private const string XmlElementVerticalShifts = "verticalShifts";

        private const string XmlElementNodePair = "NodePair";

        private const string XmlElementIndexSource = "indexSource";

        private const string XmlElementIndexTarget = "indexTarget";

        private readonly IntegerBounds _imageBounds;

        private readonly IntegerBounds _templateBounds;

        private readonly IntegerPoint _initialPosition;

        private readonly IntegerInterval _horizontalShifts;

        private readonly IntegerInterval _verticalShifts;

        /// <summary>
        /// A set, so a source/target pair given twice is kept once.
        /// </summary>
        private readonly HashSet<KeyValuePair<int, int>> _nodePairs;

        public IntegerBounds ImageBounds
        {
            get
            {
                return _imageBounds;
            }
        }

        public IntegerBounds TemplateBounds
        {
            get
            {
                return _templateBounds;
            }
        }

        public IntegerPoint InitialPosition
        {
            get
            {
                return _initialPosition;
            }
        }

        public IntegerInterval HorizontalShifts
        {
            get
            {
                return _horizontalShifts;
            }
        }

        public IntegerInterval VerticalShifts
        {
            get
            {
                return _verticalShifts;
            }
        }

        /// <summary>
        /// The set itself is returned, so callers can add or remove pairs after construction
        /// despite the readonly field.
        /// </summary>
        public HashSet<KeyValuePair<int, int>> NodePairs
        {
            get
            {
                return _nodePairs;
            }
        }

        /// <summary>Initializes a new instance of the <see cref="TemplateMatchingBounds"/> class. </summary>
        /// <param name="imageBounds">Image scanning area in the matching node (pixels). </param>
        /// <param name="templateBounds">Template position and size inside the image (pixels). </param>
        /// <exception cref="ApplicationException">Image bounds must be positive.<br/>-or-<br/>Template bounds must be positive.</exception>
        public TemplateMatchingBounds(IntegerBounds imageBounds, IntegerBounds templateBounds)
            : this(imageBounds, templateBounds, IntegerPoint.Zero, new IntegerInterval(0, imageBounds.Width - templateBounds.Width), new IntegerInterval(0, imageBounds.Height - templateBounds.Height))
        {
        }

        /// <summary>Initializes a new instance of the <see cref="TemplateMatchingBounds"/> class. </summary>
        /// <param name="imageBounds">Image scanning area in the matching node (pixels). </param>
        /// <param name="templateBounds">Template position and size inside the image (pixels). </param>
        /// <param name="initialPosition">Initial template position in the source image (pixels). </param>
        /// <param name="horizontalShifts">Lower and upper horizontal search shift bounds (pixels). </param>
        /// <param name="verticalShifts">Lower and upper vertical search shift bounds (pixels). </param>
        /// <exception cref="ApplicationException">Image bounds must be positive.<br/>-or-<br/>Template bounds must be positive.<br/>-or-<br/>Initial position-or-<br/>-or-<br/> must be non-negative.</exception>
        public TemplateMatchingBounds(IntegerBounds imageBounds, IntegerBounds templateBounds, IntegerPoint initialPosition, IntegerInterval horizontalShifts, IntegerInterval verticalShifts)
            : this(imageBounds, templateBounds, initialPosition, horizontalShifts, verticalShifts, new KeyValuePair<int, int>[0])
        {
        }

        /// <summary>Initializes a new instance of the <see cref="TemplateMatchingBounds"/> class. </summary>
        /// <param name="imageBounds">Image scanning area in the matching node (pixels). </param>
        /// <param name="templateBounds">Template position and size inside the image (pixels). </param>
        /// <param name="initialPosition">Initial template position in the source image (pixels). </param>
        /// <param name="horizontalShifts">Lower and upper horizontal search shift bounds (pixels). </param>
        /// <param name="verticalShifts">Lower and upper vertical search shift bounds (pixels). </param>
        /// <param name="nodePairs">The collection of node index pairs. The source node index is the first value and the target node index is the second one. </param>
        /// <exception cref="ApplicationException">Image bounds must be positive.<br/>-or-<br/>Template bounds must be positive.<br/>-or-<br/>Initial position-or-<br/>-or-<br/> must be non-negative.<br/>-or-<br/>Node pair collection must not be null.</exception>
        public TemplateMatchingBounds(IntegerBounds imageBounds, IntegerBounds templateBounds, IntegerPoint initialPosition, IntegerInterval horizontalShifts, IntegerInterval verticalShifts, IEnumerable<KeyValuePair<int, int>> nodePairs)
        {
            // Both bounds must be positive, the initial position must be non-negative, and the
            // pairs must not be null; the shift intervals are not checked.
            Checks.CheckTrue(imageBounds.IsPositive);
            Checks.CheckTrue(templateBounds.IsPositive);
            Checks.CheckTrue(initialPosition.IsNonNegative);
            Checks.CheckNotNull(nodePairs);

            _imageBounds = imageBounds;
            _templateBounds = templateBounds;
            _initialPosition = initialPosition;
            _horizontalShifts = horizontalShifts;
            _verticalShifts = verticalShifts;
            // Copies the pairs into a new set, so later changes to the caller's sequence do not
            // reach this instance.
            _nodePairs = new HashSet<KeyValuePair<int, int>>(nodePairs);
        }

        /// <summary>
        /// Rebuilds an instance from a group written by ToPresetProperty; element names must match
        /// the ones used there.
        /// </summary>
        internal static TemplateMatchingBounds FromGroupProperty(GroupPresetProperty pGroup)
        {
            var pImageBounds = IntegerBounds.FromXmlString(pGroup.Properties.GetValue(XmlElementImageBounds));
            var pTemplateBounds = IntegerBounds.FromXmlString(pGroup.Properties.GetValue(XmlElementTemplateBounds));
            var pInitialPosition = IntegerPoint.FromXmlString(pGroup.Properties.GetValue(XmlElementInitialPosition));
            var pHorizontalShifts = IntegerInterval.FromXmlString(pGroup.Properties.GetValue(XmlElementHorizontalShifts));
            var pVerticalShifts = IntegerInterval.FromXmlString(pGroup.Properties.GetValue(XmlElementVerticalShifts));
            // Each NodePair child group yields one pair. The select is lazy and is run only when
            // the constructor copies it into the set.
            var pNodePairs = pGroup.Properties.GetProperties(PresetPropertyType.Group, TemplateMatchingBounds.XmlElementNodePair).Cast<GroupPresetProperty>().Select(
                    delegate(GroupPresetProperty eNodePair)
                        {
                            return new KeyValuePair<int, int>(XmlConversions.ToInt32(eNodePair.Properties.GetValue(XmlElementIndexSource)), XmlConversions.ToInt32(eNodePair.Properties.GetValue(XmlElementIndexTarget)));
                        });

            // Goes through the validating constructor, so a preset with non-positive bounds throws
            // here instead of loading.
            return new TemplateMatchingBounds(pImageBounds, pTemplateBounds, pInitialPosition, pHorizontalShifts, pVerticalShifts, pNodePairs);
        }

        /// <summary>
        /// Writes the bounds, position and shifts as simple values, followed by one NodePair group
        /// per pair.
        /// </summary>
        internal GroupPresetProperty ToPresetProperty()
        {
            var pTemplateMatchingBounds = new GroupPresetProperty(TypeKey);
            pTemplateMatchingBounds.Properties.Add(XmlElementImageBounds, ImageBounds.ToXmlString());
            pTemplateMatchingBounds.Properties.Add(XmlElementTemplateBounds, TemplateBounds.ToXmlString());
            pTemplateMatchingBounds.Properties.Add(XmlElementInitialPosition, InitialPosition.ToXmlString());
            pTemplateMatchingBounds.Properties.Add(XmlElementHorizontalShifts, HorizontalShifts.ToXmlString());
            pTemplateMatchingBounds.Properties.Add(XmlElementVerticalShifts, VerticalShifts.ToXmlString());
            pTemplateMatchingBounds.Properties.AddRange(NodePairs.Select(delegate(KeyValuePair<int, int> eNodePair)
                    {
                        return new GroupPresetProperty(XmlElementNodePair, new PresetPropertyCollection(new SimplePresetProperty(XmlElementIndexSource, XmlConversions.ToXmlString(eNodePair.Key)), new SimplePresetProperty(XmlElementIndexTarget, XmlConversions.ToXmlString(eNodePair.Value))));
                    }));

            return pTemplateMatchingBounds;
        }
    }
}
