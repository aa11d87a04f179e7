/*
 * Merges two or more RGB spatial pictures of one scene, at most 16 bits per channel, into one
 * 32-bit float RGB picture. Before the pixel pass it builds one lookup table per input. Each table
 * turns a channel code into the response curve's value, scaled by that input's exposure and by the
 * brightest exposure. The pixel pass then only adds table entries and divides by the image count.
 * The exposure map and curve are fixed at construction, and the map's keys double as input
 * positions, so key i must describe input i.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Jobs;

namespace CalneDor.Hdri
{
    internal sealed class AverageHdrComposer : HdrComposer
	{
        /// <summary>
        /// Read by key 0 to count-1 in the table builders; a missing position makes the dictionary
        /// indexer throw KeyNotFoundException while the tables are built.
        /// </summary>
        private readonly ReadOnlyDictionary<Int32, Double> exposureValues;
        private readonly ResponseCurve responseCurve;

        public AverageHdrComposer(ReadOnlyDictionary<Int32, Double> exposureValues, ResponseCurve responseCurve)
        {
            {
                CalneDor.Core.Checks.CheckNotNull(exposureValues);
                // At least two exposures are required, matching the two-image minimum that
                // RunProcessing enforces on its inputs.
                CalneDor.Core.Checks.CheckTrue(exposureValues.Count > 1);
                CalneDor.Core.Checks.CheckNotNull(responseCurve);
            }

            this.exposureValues = exposureValues;
            this.responseCurve = responseCurve;
        }

        /// <summary>
        /// Returns the key of the largest exposure value, and the strict comparison keeps the first
        /// such key met during enumeration when values tie. Example: {0: -1, 1: 2, 2: 0} gives 1.
        /// </summary>
        private Int32 GetReferenceIndex()
        {
            var index = 0;
            var exposureValue = Double.MinValue;

            foreach(var pair in exposureValues)
            {
                var key = pair.Key;
                var value = pair.Value;

                if (value > exposureValue)
                {
                    index = key;
                    exposureValue = value;
                }
            }

            return index;
        }
		
        private Single[][] GetReferenceLookup8(Int32 count)
        {
            // The brightest exposure sets a common scale: every table entry is divided by 255 and
            // by this factor, so all inputs land on one shared range.
            var multiplier1 = Conversions.ExposureValueToFactor(exposureValues[GetReferenceIndex()]);
            var multiplier2 = 1.0 / (Byte.MaxValue * multiplier1);

            var lookup = new Single[count][];

            for(var i = 0; i < count; i++)
            {
                // Dividing by 2^EV of input i undoes that input's own exposure. Example with
                // exposures {0: 0, 1: 1}: the reference factor is 2, so multiplier2 is 1/510, and
                // a curve value of 255 becomes 0.5 for input 0 and 0.25 for input 1.
                var multiplier3 = 1.0 / Conversions.ExposureValueToFactor(exposureValues[i]);

                var values = new Single[256];

                // t runs to Byte.MaxValue inclusive, so all 256 codes get an entry and any pixel
                // byte can index the table directly.
                for(var t = 0; t <= Byte.MaxValue; t++)
                {
                    values[t] = (Single)(responseCurve.GetValue8((Byte)t) * multiplier3 * multiplier2);
                }

                lookup[i] = values;
            }

            return lookup;
        }

        /// <summary>
        /// Same scheme as the 8-bit builder, with 65536 entries per input and 65535 as the divisor;
        /// each table is 256 KiB of floats, so memory grows with the input count.
        /// </summary>
        private Single[][] GetReferenceLookup16(Int32 count)
        {
            var multiplier1 = Conversions.ExposureValueToFactor(exposureValues[GetReferenceIndex()]);
            var multiplier2 = 1.0 / (UInt16.MaxValue * multiplier1);
			
            var lookup = new Single[count][];

            for(var i = 0; i < count; i++)
            {
                var multiplier3 = 1.0 / Conversions.ExposureValueToFactor(exposureValues[i]);

                var values = new Single[65536];

                for(var t = 0; t <= UInt16.MaxValue; t++)
                {
                    values[t] = (Single)(responseCurve.GetValue16((UInt16)t) * multiplier3 * multiplier2);
                }

                lookup[i] = values;
            }

            return lookup;
        }

        /// <summary>
        /// Validates the inputs, builds tables for the first input's bit depth, averages each
        /// pixel, then publishes the output; a stop request returns before the output is set.
        /// </summary>
        protected override void RunProcessing(Object data)
        {
            {
                const Int32 ImagesMinimum = 2;
                const Int32 ImagesMaximum = Int32.MaxValue;

                const Int32 QueriesMinimum = 0;
                const Int32 SamplesMinimum = 1;

                var allowedDomains = new PictureDomain[] { PictureDomain.Spatial };

                CalneDor.Core.Checks.CheckType(data, typeof(AverageHdrComposerData), false);
                CheckInputs(ImagesMinimum, ImagesMaximum, QueriesMinimum, SamplesMinimum, allowedDomains);
            }
			
			var inputs = InputPictures.Cast<SpatialPicture>().ToList();

            foreach(var input in inputs)
            {
                CalneDor.Base.Checks.CheckPicture(input, ColorSpace.Rgb);
                // Deeper samples would not fit the 256- or 65536-entry tables used below.
                CalneDor.Core.Checks.CheckTrue(input.BitDepth <= BitDepth.Bpp16);
            }

            // One exposure per input, because the tables look up the exposure map by input
            // position.
            CalneDor.Core.Checks.CheckEqual(inputs.Count, exposureValues.Count);

            // The first input's bit depth selects the table size, and its pixel count sets the
            // progress total.
            var reference = inputs.First();
            var output = (SpatialPicture)GetOutputPicture(ColorSpace.Rgb, BitDepth.Bpp32);

            {
                var count = inputs.Count;

                var processed = 0L;
                var total = reference.Width * reference.Height;

                // Status is reported about every tenth of the pixels: 1000×800 gives 800000 pixels
                // and an update every 80000, while fewer than 10 pixels give 1, so the modulo
                // never divides by zero.
                var updating = Math.Max(total / 10, 1);

                output.Clear();

                // Output data is indexed [channel, y, x] with channels 0 to 2, the same layout
                // read from the inputs.
                var outputData3 = (Single[,,])output.Data;

                switch(reference.BitDepth)
                {
                    case BitDepth.Bpp8:
                    {
                        var lookup = GetReferenceLookup8(inputs.Count);

                        // Each input's array is cast once here instead of once per pixel.
                        var inputData3 = new Byte[count][,,];

                        for(var i = 0; i < count; i++)
                        {
                            inputData3[i] = (Byte[,,])inputs[i].Data;
                        }

                        for(var y = 0; y < output.Height; y++)
                        {
                            for(var x = 0; x < output.Width; x++)
                            {
                                var valueR = 0f;
                                var valueG = 0f;
                                var valueB = 0f;

                                // Each input's code is mapped through that input's own table;
                                // summing and then dividing by count gives the plain mean. Two
                                // inputs giving 0.5 and 0.25 make the pixel 0.375.
                                for(var i = 0; i < count; i++)
                                {
                                    valueR += lookup[i][inputData3[i][0, y, x]];
                                    valueG += lookup[i][inputData3[i][1, y, x]];
                                    valueB += lookup[i][inputData3[i][2, y, x]];
                                }

                                outputData3[0, y, x] = valueR / count;
                                outputData3[1, y, x] = valueG / count;
                                outputData3[2, y, x] = valueB / count;

                                // Also checked at processed 0, so a stop requested before the pass
                                // is seen on the first pixel.
                                if(processed % updating == 0)
                                {
                                    if(CheckStop())
                                    {
                                        return;
                                    }

                                    UpdateStatus(processed, total);
                                }

                                processed++;
                            }
                        }

                        break;
                    }
                    case BitDepth.Bpp16:
                    {
                        // Same pass as the 8-bit case, reading UInt16 codes into the 65536-entry
                        // tables.
                        var lookup = GetReferenceLookup16(inputs.Count);

                        var inputData3 = new UInt16[count][,,];

                        for(var i = 0; i < count; i++)
                        {
                            inputData3[i] = (UInt16[,,])inputs[i].Data;
                        }

                        for(var y = 0; y < output.Height; y++)
                        {
                            for(var x = 0; x < output.Width; x++)
                            {
                                var valueR = 0f;
                                var valueG = 0f;
                                var valueB = 0f;

                                for(var i = 0; i < count; i++)
                                {
                                    valueR += lookup[i][inputData3[i][0, y, x]];
                                    valueG += lookup[i][inputData3[i][1, y, x]];
                                    valueB += lookup[i][inputData3[i][2, y, x]];
                                }

                                outputData3[0, y, x] = valueR / count;
                                outputData3[1, y, x] = valueG / count;
                                outputData3[2, y, x] = valueB / count;

                                if(processed % updating == 0)
                                {
                                    if(CheckStop())
                                    {
                                        return;
                                    }

                                    UpdateStatus(processed, total);
                                }

                                processed++;
                            }
                        }

                        break;
                    }
                }
            }

            // Reached only when every pixel was written without a stop.
            SetOutputPictures(output);
        }
	}
}
