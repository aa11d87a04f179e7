using System;
using CalneDor.Core.Presets;
using t = CalneDor.Core.Strings;

namespace CalneDor.Stitching {

    /// <summary>
    /// Represents a blender data.
    /// </summary>
    public class BlenderData : PresetData {

        /// <summary>
        /// Dynamically creates and returns a blender data from the specified blender type.
        /// </summary>
        /// <param name="type">The blender type.</param>
        /// <returns>The blender data dynamically created.</returns>
        /// <exception cref="ApplicationException">
        /// Occurs if the specified blender type was unknown.
        /// </exception>
        public static BlenderData FromType(BlenderType type) {
            // BlenderType.None yields null rather than a blender data, so callers must check for
            // null before reading or saving presets. Average blending keeps no settings of its
            // own, which is why it uses this base class directly.
            switch (type) {
                case BlenderType.None:
                    return null;
                case BlenderType.Average:
                    return new BlenderData();
                case BlenderType.Multiband:
                    return new MultibandBlenderData();
                default:
                    // Any blender type added to the enumeration without a case here fails at run
                    // time with this exception instead of being silently ignored.
                    throw new ApplicationException(string.Format(t._24006, type));
            }
        }

        //
        // PresetData
        //

        /// <summary>
        /// Called when an object is about to save its preset properties.
        /// This method is called in response to a GetCurrentPresetProperties() method call.
        /// </summary>
        /// <param name="properties">The collection of preset properties to be filled.</param>
        protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties) {
            // Empty
        }

        /// <summary>
        /// Called when an object is asked for its preset properties.
        /// This method is called in response to a GetDefaultPresetProperties() method call.
        /// </summary>
        /// <param name="properties">The collection of preset properties to be filled.</param>
        protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties) {
            // Empty
        }

        /// <summary>
        /// Called when an object is about to load its preset properties.
        /// This method is called in response to a SetPresetProperties() method call.
        /// </summary>
        /// <param name="properties">
        /// The collection of preset properties to load.
        /// Note that this collection might be empty.
        /// </param>
        protected override void SetPresetProperties(PresetPropertyCollection properties) {
            // Empty
        }
    }
}
