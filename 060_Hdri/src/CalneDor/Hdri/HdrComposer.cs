/*
 * Base for jobs that merge differently exposed pictures, with a factory that builds the composer
 * for a given type. A license check runs once before this type or any subclass is first
 * constructed.
 */
using System;
using System.Collections.ObjectModel;

using CalneDor.Base.Imaging.Commands;
using CalneDor.Core;
using CalneDor.Licensing;

namespace CalneDor.Hdri
{
	public abstract class HdrComposer : PictureJob
    {
        static HdrComposer()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public static HdrComposer FromType(HdrComposerType type, ReadOnlyDictionary<Int32, Double> exposureValues, ResponseCurve responseCurve)
        {
            {
                // The exposures and the curve are checked here even though only the Average
                // composer receives them; the other two composers are built without arguments.
                CalneDor.Core.Checks.CheckCollection(exposureValues);
                CalneDor.Core.Checks.CheckNotNull(responseCurve);
            }

            switch(type)
            {
                case HdrComposerType.Average:
                {
                    return new AverageHdrComposer(exposureValues, responseCurve);
                }
                case HdrComposerType.WeightedAverage:
                {
                    return new WeightedAverageHdrComposer();
                }
                case HdrComposerType.ExposureFusion:
                {
                    return new ExposureFusionComposer();
                }
                // Any other enum value, including an undefined cast, throws with that value in the
                // message.
                default:
                {
                    throw new ApplicationException(String.Format("Unsupported HdrComposer type: {0}.", type));
                }
            }
        }

        protected HdrComposer() : base(OutputImageDisposing.DisposeDifferent) { }
	}
}
