/*
 * Base for the settings of each composer kind, with a factory that returns the matching settings
 * object for an HdrComposerType. Each subclass reports its own kind through the abstract property.
 */
using System;

using CalneDor.Core.Presets;

namespace CalneDor.Hdri
{
	public abstract class HdrComposerData : PresetData
	{
		public abstract HdrComposerType HdrComposerType { get; }

        public static HdrComposerData FromType(HdrComposerType type)
        {
            switch(type)
            {
                case HdrComposerType.Average:
                {
                    return new AverageHdrComposerData();
                }
                case HdrComposerType.ExposureFusion:
                {
                    return new ExposureFusionHdrComposerData();
                }
                case HdrComposerType.WeightedAverage:
                {
                    return new WeightedAverageHdrComposerData();
                }
                // Unlisted types throw ApplicationException naming the value, with the same
                // message that HdrComposer.FromType uses.
                default:
                {
                    throw new ApplicationException(String.Format("Unsupported HdrComposer type: {0}.", type));
                }
            }
        }

        protected HdrComposerData() { }
	}
}
