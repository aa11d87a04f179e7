/*
 * Runs the HDR pipeline for one Hdr object as six numbered stages: loading the LDR pictures,
 * finding exposure values, setting the response curve, composing, tone-mapping and postprocessing.
 * Each stage first checks whether the Hdr already holds its result and is skipped if so. Each
 * result is stored on the Hdr as soon as it is made, so a later run picks up at the first missing
 * step. Sub-jobs are started with a status handler that reports their progress as this job's
 * stage, and with OnCheckStop so that a stop request reaches them. The HdrProcessingOptions flags
 * decide how the image is composed, whether tone-mapping and postprocessing run, and which picture
 * becomes the output.
 */
namespace CalneDor.Hdri
{
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Imaging.Commands;
using CalneDor.Base.Metadata;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using Checks = CalneDor.Core.Checks;
using StringResolver = global::ResourceStrings;
using CalneDor.Core.Jobs;

/// <summary>
/// Represents processing of an HDR image (<see cref="Hdr"/>). This processing
/// includes the following steps:
/// 
/// 1. Loading of the LDR images, if not loaded previously (<see cref="Hdr.LdrImages"/>).
/// 2. Estimating exposure values, if not estimated previously (<see cref="Hdr.ExposureValues"/>).
/// 3. Setting of the response curve, if not set previously (<see cref="Hdr.ResponseCurve"/>).
/// 4. Composing of the HDR image, if not composed previously (<see cref="Hdr.ComposedImage"/>).
/// 5. Tone-mapping of the HDR image, if not tone-mapped previously (<see cref="Hdr.TonemappedImage"/>).
/// 6. Postprocessing of the HDR image, if not postprocessed previously (<see cref="Hdr.PostprocessedImage"/>).
/// </summary>
public sealed class HdrJob : PictureJob
{
/// <summary>
/// All three flags are set by default, so composing, tone-mapping and postprocessing all run and
/// the postprocessed picture is the output.
/// </summary>
private const HdrProcessingOptions DefaultHdrProcessingOptions = HdrProcessingOptions.Composition | HdrProcessingOptions.Tonemapping | HdrProcessingOptions.Postprocessing;
private readonly Hdr hdr;

/// <summary>
/// Gets an HDR image to process.
/// </summary>
public Hdr Hdr
{
get
{
return hdr;
}
}

/// <summary>
/// Gets or sets options controlling which image (<see cref="Hdr.ComposedImage"/>, <see cref="Hdr.TonemappedImage"/>,
/// or <see cref="Hdr.PostprocessedImage"/>) should be saved into the destination picture.
/// </summary>
public HdrProcessingOptions HdrProcessingOptions { get; set; } = DefaultHdrProcessingOptions;

/// <summary>
/// Creates a new instance of <see cref="HdrJob"/> to process the specified HDR image.
/// </summary>
/// <param name="hdr">
/// An HDR image to process.
/// </param>
public HdrJob(Hdr hdr) : base(OutputImageDisposing.DisposeDifferent)
{
	Checks.CheckNotNull(hdr);
	this.hdr = hdr;
}
/// <summary>
/// Fills exposureValues with one entry in stops for each metadata index. Every entry is 0 when any
/// picture has neither an exposure time tag nor an exposure value tag, or when two pictures differ
/// in aperture (rounded to 0.1) or in ISO speed. Otherwise the exposure value tags are used
/// directly if they differ after rounding; if they do not, log2 of the exposure time is used. Both
/// results are clamped to -20..20.
/// </summary>
public static void GetExposureValues(IList<MetadataCollection> metadata, ref Dictionary<int, double> exposureValues)
{
	Checks.CheckCollection(metadata);
	Checks.CheckNotNull(exposureValues);
	exposureValues.Clear();
	var usable = true;
	var shutterSpeedsDiffer = false;
	double? shutterSpeed = null, aperture = null, lightValue = null;
	int? isoSpeed = null;
	for (var i = 0; i < metadata.Count; i++)
	{
		var m = metadata[i];
		if (!m.ContainsTag(TagKey.ExposureTime) && !m.ContainsTag(TagKey.ExposureValue))
		{
			usable = false;
			break;
		}
		if (m.ContainsTag(TagKey.ExposureValue))
		{
			var lv = Math.Round(Convert.ToDouble(m.GetTagValue(TagKey.ExposureValue)), 1);
			if (lightValue == null)
			{
				lightValue = lv;
			}
			else
			if (lv != lightValue.Value)
			{
				// This flag is raised by differing exposure value tags, not by differing exposure
				// times. For example, 10.04 and 9.96 both round to 10.0 and count as equal.
				shutterSpeedsDiffer = true;
			}
		}
		if (m.ContainsTag(TagKey.ApertureValue))
		{
			var av = Math.Round(Convert.ToDouble(m.GetTagValue(TagKey.ApertureValue)), 1);
			if (aperture == null)
			{
				aperture = av;
			}
			else
			if (av != aperture.Value)
			{
				usable = false;
				break;
			}
		}
		if (m.ContainsTag(TagKey.IsoSpeed))
		{
			var iso = (int)Convert.ToInt64(m.GetTagValue(TagKey.IsoSpeed));
			if (isoSpeed == null)
			{
				isoSpeed = iso;
			}
			else
			if (iso != isoSpeed.Value)
			{
				usable = false;
				break;
			}
		}
	}
	if (usable)
	{
		if (shutterSpeedsDiffer)
		{
			for (var i = 0; i < metadata.Count; i++)
			{
				var m = metadata[i];
				// A picture with no exposure value tag gets 0 here, not a value derived from its
				// exposure time.
				var lv = Convert.ToDouble(m.GetTagValue(TagKey.ExposureValue, 0d));
				var exposureValue = Math.Min(Math.Max(lv, -20d), 20d);
				exposureValues.Add(i, exposureValue);
			}
		}
		else
		{
			for (var i = 0; i < metadata.Count; i++)
			{
				var m = metadata[i];
				var te = Convert.ToDouble(m.GetTagValue(TagKey.ExposureTime, 1d));
				// A missing time reads as 1 and gives 0 stops, and times of 1/4, 1 and 4 seconds
				// give -2, 0 and 2. A zero time makes Math.Log return negative infinity, which the
				// clamp turns into -20.
				var exposureValue = Math.Min(Math.Max(Math.Log(te, 2), -20d), 20d);
				exposureValues.Add(i, exposureValue);
			}
		}
	}
	else
	{
		for (var i = 0; i < metadata.Count; i++)
			exposureValues.Add(i, 0);
	}
}
protected override void RunProcessing(object data)
{
	Checks.CheckType(data, typeof(HdrJobData), false);
	var jobData = (HdrJobData)data;
	PictureProvider pictureProvider = hdr.PictureProvider;
	// Stage 0 runs only when no LDR pictures are stored yet. The pictures are collected in a local
	// list and handed to the Hdr only after all of them have loaded. A stop partway therefore
	// leaves the Hdr with no LDR pictures, and the next run loads them all again.
	if (hdr.LdrImages.Count == 0)
	{
		var stage = 0;
		var stageCount = 6;
		long covered = 0;
		long total = hdr.PictureProvider.PictureCount;
		var info = StringResolver.a(27202);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		var bitDepth = hdr.Options.LdrBitDepth;
		var images = new List<SpatialPicture>();
		for (int i = 0; i < pictureProvider.PictureCount; i++)
		{
			SpatialPicture picture;
			try
			{
				picture = (SpatialPicture)pictureProvider.LoadPicture(i, IntegerSize.Zero, bitDepth, null);
			}
			catch (PictureProviderException ex)
			{
				// A provider failure is rethrown as an HdriException whose message includes the
				// index of the picture that failed.
				throw new HdriException(string.Format(StringResolver.a(27180), i), ex);
			}
			images.Add(picture);
			if (CheckStop())
			{
				return;
			}
			UpdateStatus(stage, stageCount, i, total, info, "");
		}
		hdr.SetLdrImages(images.AsReadOnly());
	}
	if (hdr.ExposureValues.Any() == false)
	{
		var stage = 1;
		var stageCount = 6;
		long covered = 0;
		long total = 1;
		var info = StringResolver.a(27167);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		if (hdr.ExposureValues.Any() == false)
		{
			var result = new Dictionary<int, double>();
			// With a single picture there is nothing to compare, so its exposure value is 0
			// whatever the estimation mode.
			if (hdr.LdrImages.Count == 1)
			{
					result.Add(0, 0);
			}
			else
			{
				switch (jobData.ExposureEstimationMode)
				{
					case ExposureEstimationMode.Zero:
						for (int i = 0; i < hdr.LdrImages.Count; i++)
							result.Add(i, 0);
						break;
					case ExposureEstimationMode.Estimate:
						{
							var exposureEstimatorData = new ExposureEstimatorData();
							var job = new ExposureEstimator();
							job.SetInputPictures(hdr.LdrImages.ToArray());
							JobStatusEventHandler handler = (sender, statusInfo) =>
							UpdateStatus(stage, stageCount, statusInfo.ProgressCovered, statusInfo.ProgressTotal, info, "");
							job.StatusChanged += handler;
							job.CheckStopEvent += OnCheckStop;
							JobStatusInfo jsi = job.Start(exposureEstimatorData);
							job.StatusChanged -= handler;
							job.CheckStopEvent -= OnCheckStop;
							job.ClearInputItems(false, null);
							job.Dispose();
							// The estimator is disposed before its status is checked. If the run
							// did not complete, its status is passed up and no exposure values are
							// stored, so stage 1 runs again next time.
							if (jsi.Status != JobStatus.Completed)
							{
								UpdateStatus(jsi, false);
								return;
							}
							foreach (var pair in exposureEstimatorData.ExposureValues)
								result.Add(pair.Key, pair.Value);
							break;
						}
					default:
						throw new ApplicationException(string.Format(StringResolver.a(27389), jobData.ExposureEstimationMode));
				}
			}
			hdr.SetExposureValues(new ReadOnlyDictionary<int, double>(result));
		}
	}
	if (hdr.ResponseCurve == null)
	{
		var stage = 2;
		var stageCount = 6;
		long covered = 0;
		long total = 1;
		var info = StringResolver.a(27348);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		// Only a custom curve taken from the job data is supported; any other estimation mode
		// throws.
		switch (jobData.ResponseCurveEstimationMode)
		{
			case ResponseCurveEstimationMode.Custom:
				hdr.SetResponseCurve(jobData.ResponseCurve);
				break;
			default:
				throw new ApplicationException(string.Format(StringResolver.a(27312), jobData.ResponseCurveEstimationMode));
		}
	}
	if (hdr.ComposedImage == null)
	{
		var stage = 3;
		var stageCount = 6;
		long covered = 0;
		long total = 1;
		var info = StringResolver.a(27518);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		if ((HdrProcessingOptions & HdrProcessingOptions.Composition) == HdrProcessingOptions.Composition)
		{
			// The composer is built from the exposure values and response curve stored by the
			// earlier stages, so those stages must have completed first.
			var job = HdrComposer.FromType(jobData.HdrComposerType, hdr.ExposureValues, hdr.ResponseCurve);
			job.SetInputPictures(hdr.LdrImages.Cast<Picture>().ToArray());
			JobStatusEventHandler handler = (sender, statusInfo) => UpdateStatus(stage, stageCount, statusInfo.ProgressCovered, statusInfo.ProgressTotal, info, "");
			job.StatusChanged += handler;
			job.CheckStopEvent += OnCheckStop;
			JobStatusInfo jsi = job.Start(jobData.HdrComposerData);
			job.StatusChanged -= handler;
			job.CheckStopEvent -= OnCheckStop;
			if (jsi.Status != JobStatus.Completed)
			{
				UpdateStatus(jsi, false);
				return;
			}
			// Only the first output picture is kept. The composed image is stored before the
			// auto-contrast pass below, so if that pass stops, a rerun finds ComposedImage set and
			// skips this whole stage.
			hdr.SetComposedImage(job.OutputPictures.First());
			job.ClearInputItems(false, null);
			job.ClearOutputItems(false, null);
			job.Dispose();
			stage = 3;
			stageCount = 6;
			covered = 0;
			total = 1;
			// The handler below captures the same local variables as the composer's handler.
			// Resetting info here makes the auto-contrast progress appear under the new label
			// while it is still counted as stage 3.
			info = StringResolver.a(27463);
			UpdateStatus(stage, stageCount, covered, total, info, "");
			var postprocessorData = new PostprocessorData();
			postprocessorData.AutoContrast = true;
			var postprocessor = new Postprocessor();
			postprocessor.SetInputPictures(new [] { this.hdr.ComposedImage });
			// Input and output are the same picture, so auto-contrast changes the stored composed
			// image in place.
			postprocessor.SetOutputPictures(new [] { this.hdr.ComposedImage });
			JobStatusEventHandler handler3 = (sender, statusInfo) => UpdateStatus(stage, stageCount, statusInfo.ProgressCovered, statusInfo.ProgressTotal, info, "");
			postprocessor.StatusChanged += handler3;
			postprocessor.CheckStopEvent += OnCheckStop;
			jsi = postprocessor.Start(postprocessorData);
			if (jsi.Status != JobStatus.Completed)
			{
				UpdateStatus(jsi, false);
				return;
			}
			postprocessor.StatusChanged -= handler3;
			postprocessor.CheckStopEvent -= OnCheckStop;
			postprocessor.ClearInputItems(false, null);
			postprocessor.ClearOutputItems(false, null);
			postprocessor.Dispose();
		}
		else
		{
			// Without the Composition flag, the first LDR picture converted to 32 bits per pixel
			// is used as the composed image, so the later stages always have an input.
			Picture firstLdrImage = this.hdr.LdrImages[0].ToBitDepth(BitDepth.Bpp32, false, null);
			this.hdr.SetComposedImage(firstLdrImage);
		}
	}
	if ((HdrProcessingOptions & HdrProcessingOptions.Tonemapping) == HdrProcessingOptions.Tonemapping && hdr.TonemappedImage == null)
	{
		var stage = 4;
		var stageCount = 6;
		long covered = 0;
		long total = 1;
		var info = StringResolver.a(27449);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		var job = ToneMappingOperator.FromType(jobData.ToneMappingOperatorType);
		job.SetInputPictures(new [] { this.hdr.ComposedImage });
		JobStatusEventHandler handler = (sender, statusInfo) => UpdateStatus(stage, stageCount, statusInfo.ProgressCovered, statusInfo.ProgressTotal, info, "");
		job.StatusChanged += handler;
		job.CheckStopEvent += OnCheckStop;
		JobStatusInfo jsi = job.Start(jobData.ToneMappingOperatorData);
		job.StatusChanged -= handler;
		job.CheckStopEvent -= OnCheckStop;
		if (jsi.Status != JobStatus.Completed)
		{
			UpdateStatus(jsi, false);
			return;
		}
		hdr.SetTonemappedImage(job.OutputPictures.First());
		job.ClearInputItems(false, null);
		job.ClearOutputItems(false, null);
		job.Dispose();
	}
	if ((HdrProcessingOptions & HdrProcessingOptions.Postprocessing) == HdrProcessingOptions.Postprocessing && hdr.PostprocessedImage == null)
	{
		var stage = 5;
		var stageCount = 6;
		long covered = 0;
		long total = 1;
		var info = StringResolver.a(27392);
		UpdateStatus(stage, stageCount, covered, total, info, "");
		var postprocessor = new Postprocessor();
		Picture inputImage;
		// Postprocessing takes the tone-mapped image when there is one, and otherwise the composed
		// image, for example when the Tonemapping flag is off.
		if (hdr.TonemappedImage != null)
		{
			inputImage = hdr.TonemappedImage;
		}
		else if (hdr.ComposedImage != null)
		{
			inputImage = hdr.ComposedImage;
		}
		else
		{
			throw new HdriException(StringResolver.a(27620));
		}
		postprocessor.SetInputPictures(new [] { inputImage });
		JobStatusEventHandler handler = (sender, statusInfo) => UpdateStatus(stage, stageCount, statusInfo.ProgressCovered, statusInfo.ProgressTotal, info, "");
		postprocessor.StatusChanged += handler;
		postprocessor.CheckStopEvent += OnCheckStop;
		JobStatusInfo jsi = postprocessor.Start(jobData.PostprocessorData);
		postprocessor.StatusChanged -= handler;
		postprocessor.CheckStopEvent -= OnCheckStop;
		if (jsi.Status != JobStatus.Completed)
		{
			UpdateStatus(jsi, false);
			return;
		}
		hdr.SetPostprocessedImage(postprocessor.OutputPictures.First());
		postprocessor.ClearInputItems(false, null);
		postprocessor.ClearOutputItems(false, null);
		postprocessor.Dispose();
	}
	// The output is the furthest enabled step: Postprocessing wins over Tonemapping, which wins
	// over Composition. With Composition and Tonemapping set, the tone-mapped image is output;
	// with no flags set, the first LDR picture is output.
	if ((HdrProcessingOptions & HdrProcessingOptions.Postprocessing) == HdrProcessingOptions.Postprocessing)
	{
		SetOutputPictures(new [] { hdr.PostprocessedImage });
		return;
	}
	if ((HdrProcessingOptions & HdrProcessingOptions.Tonemapping) == HdrProcessingOptions.Tonemapping)
	{
		SetOutputPictures(new [] { hdr.TonemappedImage });
		return;
	}
	if ((HdrProcessingOptions & HdrProcessingOptions.Composition) == HdrProcessingOptions.Composition)
	{
		SetOutputPictures(new [] { hdr.ComposedImage });
		return;
	}
	SetOutputPictures(new [] { hdr.LdrImages[0] });
}
/// <summary>
/// Matches the sub-jobs' stop-check signature, so their stop checks ask this job's CheckStop.
/// </summary>
bool OnCheckStop(Job job, JobStatusInfo statusInfo)
{
	return CheckStop();
}
}
}
