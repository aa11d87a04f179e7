using System;

namespace CalneDor.Core.Presets
{
    /// <summary>
    /// Settings that can be read as a preset (<see cref="CurrentPreset"/>, <see cref="DefaultPreset"/>)
    /// and set from one (<see cref="SetPreset"/>). Derived classes list their properties in the
    /// three abstract methods.
    /// </summary>
    public abstract class PresetData : ICloneable
    {
        /// <summary>
        /// With <paramref name="applyDefaultPreset"/> the default preset is set at once; a derived
        /// class that must build its fields first passes false and sets it itself.
        /// </summary>
        protected PresetData(bool applyDefaultPreset = true)
        {
            if (applyDefaultPreset) SetPreset(DefaultPreset);
        }

        /// <summary>The current settings.</summary>
        public Preset CurrentPreset
        {
            get
            {
                var properties = new PresetPropertyCollection();
                GetCurrentPresetProperties(ref properties);
                return new Preset(PresetType.Current, properties);
            }
        }

        /// <summary>The default settings.</summary>
        public Preset DefaultPreset
        {
            get
            {
                var properties = new PresetPropertyCollection();
                GetDefaultPresetProperties(ref properties);
                return new Preset(PresetType.Default, properties);
            }
        }

        /// <summary>Sets the settings from the preset, which must hold every property.</summary>
        public void SetPreset(Preset preset)
        {
            Checks.CheckNotNull(preset);
            SetPresetProperties(preset.Properties);
        }

        /// <summary>Sets this object's current settings on another object of the same type.</summary>
        public virtual void CopyTo(PresetData presetData)
        {
            Checks.CheckNotNull(presetData);
            Checks.CheckEqualType(this, presetData);
            presetData.SetPreset(CurrentPreset);
        }

        /// <summary>A new object of the same type with the same settings.</summary>
        public virtual object Clone()
        {
            var clone = (PresetData)Activator.CreateInstance(GetType(), true);
            CopyTo(clone);
            return clone;
        }

        protected abstract void GetCurrentPresetProperties(ref PresetPropertyCollection properties);

        protected abstract void GetDefaultPresetProperties(ref PresetPropertyCollection properties);

        protected abstract void SetPresetProperties(PresetPropertyCollection properties);
    }
}
