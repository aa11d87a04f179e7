/*
 * Holds the exposure values an estimator produces, keyed by picture index, and saves or loads them
 * as one preset group of index/value string pairs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
    public sealed class ExposureEstimatorData : PresetData
    {
        private const String ExposureValuesID = "ExposureValues";

        /// <summary>
        /// Starts as an empty read-only map, so readers get an empty map rather than null before
        /// anything is assigned.
        /// </summary>
        private ReadOnlyDictionary<Int32, Double> exposureValues = new ReadOnlyDictionary<Int32, Double>(new Dictionary<Int32, Double>());

        public ReadOnlyDictionary<Int32, Double> ExposureValues
        {
            get
            {
                return exposureValues;
            }
            set
            {
                CalneDor.Core.Checks.CheckCollection(value);

                exposureValues = value;
            }
        }

        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
        {
            // Each entry becomes one simple property whose name is the index and whose value is
            // the exposure, both turned into XML strings; index 2 with exposure -1.5 becomes one
            // such pair.
            properties.Add(ExposureValuesID, new PresetPropertyCollection(exposureValues.
                                             Select(t => new SimplePresetProperty(XmlConversions.ToXmlString(t.Key), XmlConversions.ToXmlString(t.Value)))));
        }

        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
        {
            // The default preset has an empty group, which loads back as an empty map.
            properties.Add(new GroupPresetProperty(ExposureValuesID));
        }

        protected override void SetPresetProperties(PresetPropertyCollection properties)
        {
            // Values are read back as doubles, so a loaded exposure equals the saved one.
            // Duplicate keys make ToDictionary throw.
            var keyValues = properties.GetGroup(ExposureValuesID).Cast<SimplePresetProperty>().
                            Select(t => new KeyValuePair<Int32, Double>(XmlConversions.ToInt32(t.Key), XmlConversions.ToDouble(t.Value)));

            // Assigning through the property setter gives the loaded map the same collection check
            // as any other assignment.
            ExposureValues = new ReadOnlyDictionary<Int32, Double>(keyValues.ToDictionary(t => t.Key, t => t.Value));
        }
    }
}
