/*
 * Estimates an exposure value for each of two or more same-sized RGB pictures, at most 16 bits
 * deep, and stores the result in the ExposureEstimatorData passed in instead of producing
 * pictures. Each picture after the first is compared with the one before it. Over the pixels
 * unclipped in both, it averages the ratio of their brightness and multiplies the previous
 * picture's relative lighting by that mean. The first picture is the base with lighting 1, so its
 * value is 0 EV. The chain of lightings is clamped to the EV limits in Conversions and turned into
 * base-2 logarithms keyed by input position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Licensing;

namespace CalneDor.Hdri
{
    public sealed class ExposureEstimator : PictureJob
    {
        /// <summary>
        /// Runs the license check once before the type is first used.
        /// </summary>
        static ExposureEstimator()
        {
            CalneDor.Licensing.Checks.CheckLicense(60);
        }

        public ExposureEstimator() : base(OutputImageDisposing.DisposeDifferent) { }

        protected override void RunProcessing(Object data)
        {
            {
                const Int32 ImagesMinimum = 2;
                const Int32 ImagesMaximum = Int32.MaxValue;

                const Int32 QueriesMinimum = 0;
                const Int32 SamplesMinimum = 0;

                var allowedDomains = new PictureDomain[] { PictureDomain.Spatial };

                // Results are written into this data object, so it must be an
                // ExposureEstimatorData.
                CalneDor.Core.Checks.CheckType(data, typeof(ExposureEstimatorData), false);
                CheckInputs(ImagesMinimum, ImagesMaximum, QueriesMinimum, SamplesMinimum, allowedDomains);
            }

            var inputs = InputPictures.Cast<SpatialPicture>().ToList();

            foreach(var input in inputs)
            {
                CalneDor.Base.Checks.CheckPicture(input, true);
                CalneDor.Core.Checks.CheckTrue(input.BitDepth <= BitDepth.Bpp16);
            }

            var reference = inputs.First();

            var bitDepth = reference.BitDepth;
            var size = reference.Size;

            // Every picture must share the first picture's bit depth and size, since all are read
            // with the first picture's dimensions and through one switch branch.
            CalneDor.Core.Checks.CheckTrue(inputs.Skip(1).All(t => t.BitDepth.Equals(bitDepth) && t.Size.Equals(size)));

            var data3 = (ExposureEstimatorData)data;

            // lighting[i] is picture i's brightness relative to picture 0, built as a running
            // product of neighbour ratios.
            var lighting = new Double[inputs.Count];
            
            var processed = 0L;
            var total = 0L;
            
            UpdateStatus(processed, total);
            
            // One pass over the pixel grid for each adjacent pair, so n pictures give n-1 passes;
            // the Int64 cast keeps the product from overflowing Int32 on large sets.
            total = (inputs.Count - 1) * (Int64)size.Area;
            
            // Status is reported roughly every fiftieth of the total, and at least once per
            // counted pixel when the total is below 50.
            var updating = Math.Max(total / 50, 1);

            lighting[0] = 1.0;

            for(var i = 1; i < inputs.Count; i++)
            {
                // Each picture is measured against its predecessor, not against the first picture.
                var source = inputs[i - 1];
                var destination = inputs[i];
                
                var sum = 0.0;
                var valid = 0;
                
                switch(bitDepth)
                {
                    case BitDepth.Bpp8:
                    {
                        var data1 = (Byte[,,])source.Data;
                        var data2 = (Byte[,,])destination.Data;

                        for(var y = 0; y < size.Height; y++)
                        {
                            for(var x = 0; x < size.Width; x++)
                            {
                                // A pixel counts only if none of its six channel values, three per
                                // picture, is 0 or 255, since clipped values would distort the
                                // ratio.
                                var r = data1[0, y, x];

                                if(r == Byte.MinValue || r == Byte.MaxValue)
                                {
                                    continue;
                                }

                                var g = data1[1, y, x];

                                if(g == Byte.MinValue || g == Byte.MaxValue)
                                {
                                    continue;
                                }

                                var b = data1[2, y, x];

                                if(b == Byte.MinValue || b == Byte.MaxValue)
                                {
                                    continue;
                                }

                                // The channel mean uses integer division on the promoted sum: 10,
                                // 20 and 31 give 61 / 3 = 20. The result always fits back into a
                                // byte, since the sum is at most 765.
                                var value1 = Color.GetValue64((Byte)((r + g + b) / 3));

                                r = data2[0, y, x];

                                if(r == Byte.MinValue || r == Byte.MaxValue)
                                {
                                    continue;
                                }

                                g = data2[1, y, x];

                                if(g == Byte.MinValue || g == Byte.MaxValue)
                                {
                                    continue;
                                }

                                b = data2[2, y, x];

                                if(b == Byte.MinValue || b == Byte.MaxValue)
                                {
                                    continue;
                                }

                                var value2 = Color.GetValue64((Byte)((r + g + b) / 3));

                                // This adds the ratio of the later picture's brightness to the
                                // earlier one at this pixel; the pair's ratio is the mean of
                                // these.
                                sum += value2 / value1;
                                valid++;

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
                        var data1 = (UInt16[,,])source.Data;
                        var data2 = (UInt16[,,])destination.Data;

                        for(var y = 0; y < size.Height; y++)
                        {
                            for(var x = 0; x < size.Width; x++)
                            {
                                // Same clipping rule as the 8-bit branch, with 0 and 65535 as the
                                // limits.
                                var r = data1[0, y, x];

                                if(r == UInt16.MinValue || r == UInt16.MaxValue)
                                {
                                    continue;
                                }

                                var g = data1[1, y, x];

                                if(g == UInt16.MinValue || g == UInt16.MaxValue)
                                {
                                    continue;
                                }

                                var b = data1[2, y, x];

                                if(b == UInt16.MinValue || b == UInt16.MaxValue)
                                {
                                    continue;
                                }

                                // The sum of three UInt16 values is computed as Int32, so it
                                // cannot overflow before the division.
                                var value1 = Color.GetValue64((UInt16)((r + g + b) / 3));

                                r = data2[0, y, x];

                                if(r == UInt16.MinValue || r == UInt16.MaxValue)
                                {
                                    continue;
                                }

                                g = data2[1, y, x];

                                if(g == UInt16.MinValue || g == UInt16.MaxValue)
                                {
                                    continue;
                                }
                                
                                b = data2[2, y, x];

                                if(b == UInt16.MinValue || b == UInt16.MaxValue)
                                {
                                    continue;
                                }

                                var value2 = Color.GetValue64((UInt16)((r + g + b) / 3));

                                sum += value2 / value1;
                                valid++;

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

                // With no unclipped pixel in the pair, the ratio defaults to 1, so picture i gets
                // the same lighting as its predecessor.
                if(valid == 0)
                {
                    sum = 1.0;
                    valid = 1;
                }
                
                // Example: mean ratios of 2 and then 0.5 give lightings 1, 2 and 1, which become
                // exposures 0, 1 and 0.
                lighting[i] = lighting[i - 1] * (sum / valid);
            }

            var values = new Dictionary<Int32, Double>();

            // Lighting is clamped to 2^-20 .. 2^20 so the logarithm stays within the allowed EV
            // range: a lighting of 2^25 yields 20, and a lighting of 0 yields -20 instead of
            // negative infinity.
            var minimum = Math.Pow(2, Conversions.MinimumEV);
            var maximum = Math.Pow(2, Conversions.MaximumEV);

            for(var i = 0; i < inputs.Count; i++)
            {
                var exposureValue = Math.Log(Math.Min(Math.Max(lighting[i], minimum), maximum), 2);
                
                values.Add(i, exposureValue);
            }

            // The whole map is replaced; its keys are positions 0 to n-1, which is how
            // AverageHdrComposer looks up an exposure for each input.
            data3.ExposureValues = new ReadOnlyDictionary<Int32, Double>(values);
        }
    }
}
