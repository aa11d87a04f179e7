/*
 * Runs one feature detector per mosaic node and stores the features they find. The picture
 * provider and the node dictionary are read from the repository, so the node-setup step must run
 * first. Each detector gets the configured detector type and its own copy of the settings, and all
 * run as children of one aggregate job. After a successful run, each non-empty feature list is
 * stored under its node's index as a new features object.
 */
namespace CalneDor.Stitching.Workflows
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using CalneDor.Base;
	using CalneDor.Base.Workflows;
	using CalneDor.Core;
	using CalneDor.Core.Jobs;
	using CalneDor.Core.Presets;
	using CalneDor.Core.Workflows;

	public sealed class DetectFeaturesTask : Task
	{
		private const string ProgressMessage = "Detecting features...";

		private readonly DetectFeaturesTaskData _data = new DetectFeaturesTaskData();

		internal DetectFeaturesTask()
			: base("Detect features")
		{
		}

		public override PresetData Data
		{
			get
			{
				return _data;
			}
		}

		protected override void RunInternal(Repository repository)
		{
			PictureProvider pictureProvider = repository.GetObject<PictureProviderDataObject>(PictureProviderDataObject.Name).PictureProvider;
			Dictionary<int, MosaicGraphNode> nodes = repository.GetObject<MosaicNodesDataObject>(MosaicNodesDataObject.Name).Nodes;

			UpdateStatus(0, 1, ProgressMessage);

			// Create jobs.
			Dictionary<int, List<Feature>> features = new Dictionary<int, List<Feature>>();
			var detectors = nodes.Values.Select(node =>
			{
				var detector = FeatureDetector.FromType(_data.FeatureDetectorType, pictureProvider, node);
				// Turns off CPU parallelism inside each detector, so any parallelism comes from
				// the aggregate job's IsParallel flag.
				detector.TrySetProcessingOptions(ProcessingOptions.WithoutCpuParallel());
				return detector;
			});
			// Each job gets its own cloned settings object rather than one shared instance.
			var pairs = detectors.Select(detector => new KeyValuePair<Job, object>(detector, _data.FeatureDetectorData.Clone())).ToList();
			AggregateJob rootJob = new AggregateJob(pairs)
			{
				IsParallel = ProcessingOptions.IsParallel,
				CustomProgressMessage = ProgressMessage
			};
			JobStatusInfo status = this.RunChild(rootJob, null, ProgressMessage);
			rootJob.Dispose();

			// On failure, the status is reported and no features object is written to the
			// repository.
			if (status.Status != JobStatus.Success)
			{
				UpdateStatus(status, false);
				return;
			}

			foreach (var pair in pairs)
			{
				var job = (FeatureDetector)pair.Key;
				// Nodes without features are left out; for example, three nodes where one finds
				// nothing give a dictionary of two entries.
				if (job.Features.Count > 0)
				{
					features.Add(job.GraphNode.Index, job.Features);
				}
			}
			if (features.Count == 0)
			{
				// This only warns, and the empty dictionary is still stored below.
				UpdateStatus(JobStatus.Warning, Resources.Warning_NoFeaturesFound);
			}
			repository.SetObject(new MosaicFeaturesDataObject(features));
		}
	}
}
