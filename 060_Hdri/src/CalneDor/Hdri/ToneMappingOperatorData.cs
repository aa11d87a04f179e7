using System;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
	#region ToneMappingOperatorData

	/// <summary><para>A data structure that holds the (static) settings for all tone mapping operators.</para></summary>
	public abstract class ToneMappingOperatorData : PresetData
	{
		#region Default values

		/// <summary><para>The default value of the gamma to be applied to the picture before tone mapping.</para></summary>
		public const double DefaultPreGamma = 1.0;

		#endregion

		#region Range boundaries

		/// <summary><para>The maximum allowed value of the gamma to be applied to the picture before tone mapping.</para></summary>
		public const double MaximumPreGamma = 5.0;

		/// <summary><para>The minimum allowed value of the gamma to be applied to the picture before tone mapping.</para></summary>
		public const double MinimumPreGamma = 0.2;

		#endregion

		#region Preset IDs

		/// <summary><para>The identifier of the <see cref="PreGamma"/> property.</para></summary>
		private const string PreGammaPresetId = "PreGamma";

		#endregion

		#region Fields

		/// <summary><para>The value of the <see cref="PreGamma"/> property.</para></summary>
		private double preGamma;

		#endregion

		#region Properties

		/// <summary>
		/// <para>Gets the tone mapping operator type.</para>
		/// </summary>
		public abstract ToneMappingOperatorType ToneMappingOperatorType { get; }

		/// <summary><para>Gets or sets the gamma to be applied to the picture before tone mapping.</para></summary>
		public double PreGamma
		{
			get
			{
				return preGamma;
			}
			set
			{
				// The allowed range is [0.2, 5.0]. Values outside it, including those loaded from
				// a preset, meet the check.
				Checks.CheckDouble(value, MinimumPreGamma, MaximumPreGamma, false);
				preGamma = value;
			}
		}

		#endregion

		#region Static methods

		/// <summary>
		/// <para>Creates an instance of the specified <see cref="ToneMappingOperatorData"/>-derived object.</para>
		/// </summary>
		/// <param name="type">
		/// <para>The <see cref="ToneMappingOperatorType"/> value, specifying the type of the <see cref="ToneMappingOperatorData"/>-derived
		/// object to create.</para>
		/// </param>
		/// <returns>
		/// <para>The created <see cref="ToneMappingOperatorData"/>-derived object.</para>
		/// </returns>
		public static ToneMappingOperatorData FromType(ToneMappingOperatorType type)
		{
			// Maps each operator type to its settings class. Any type not listed here throws, so
			// adding a new operator also requires a case here.
			switch (type)
			{
				case ToneMappingOperatorType.Fattal:
				{
					return new FattalToneMappingOperatorData();
				}
				case ToneMappingOperatorType.Reinhard05:
				{
					return new Reinhard05ToneMappingOperatorData();
				}
				default:
				{
					throw new ApplicationException(string.Format("Unknown tone mapping operator type: '{0}'.", type));
				}
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// <para>Gets the default values of the properties in the specified collection as <b>Preset</b> properties.</para>
		/// </summary>
		/// <param name="properties">The collection of <b>Preset</b> properties to add the default values to.</param>
		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			// This key must match the one read in SetPresetProperties. Otherwise a saved preset
			// would fail to restore PreGamma.
			properties.Add(PreGammaPresetId, DefaultPreGamma.ToXmlString());
		}

		/// <summary>
		/// <para>Gets the current values of the properties in the specified collection as <b>Preset</b> properties.</para>
		/// </summary>
		/// <param name="properties">The collection of <b>Preset</b> properties to add the current property values to.</param>
		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PreGammaPresetId, PreGamma.ToXmlString());
		}

		/// <summary>
		/// <para>Sets the properties in the specified collection by the values of corresponding <b>Preset</b> properties.</para>
		/// </summary>
		/// <param name="properties">The collection of <b>Preset</b> properties containing new property values.</param>
		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			// Assigning through the property applies the same range check as direct assignment.
			PreGamma = properties.GetValue(PreGammaPresetId).ToDouble();
		}

		#endregion
	}

	#endregion
}
