using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using CalneDor.Base;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;

namespace CalneDor.Stitching
{
  /// <summary>
  /// Represents Pairwise recognizer of mosaic pictures.
  /// </summary>
  public sealed class PairwiseRecognizer : Recognizer
  {
    #region Protected Properties

    protected override ProcessingModes AllowedProcessingModes
    {
      get
      {
        return
          ProcessingModes.Sequential |
          ProcessingModes.Parallel;
      }
    }

    #endregion
    #region Ctor

    /// <summary>
    /// Initializes a new instance of the <see cref="PairwiseRecognizer"/> class.
    /// </summary>
    /// <param name="transform">Type of transform between pictures that is estimated.</param>
    /// <param name="lensModel">Lens model used to fix aberrations before processing.</param>
    /// <param name="pictureProvider">Access to pictures which data will be stitched.</param>
    /// <param name="nodes">Nodes which are the intended to be the vertices graph.</param>
    /// <param name="features">Features corresponding to the nodes.</param>
    public PairwiseRecognizer(Transform transform, LensModel lensModel, PictureProvider pictureProvider,
      Dictionary<int, MosaicGraphNode> nodes, Dictionary<int, List<Feature>> features)
      : base(transform, lensModel, pictureProvider, nodes, features)
    {
    }

    #endregion
    #region Protected Methods

    /// <summary>
    /// This method is called inside a try-catch block when this job is started.
    /// </summary>
    protected override void Run(object data)
    {
      Checks.CheckType(data, typeof(PairwiseRecognizerData), false);

      #region Data defining

      // Using custom data
      PairwiseRecognizerData recognizerData = (PairwiseRecognizerData)data;

      // Object used to control 'long' variable multithreaded increments and comparisons
      var SyncRoot = new object();

      // Object used to synchronize progress updates of transform estimation
      var statusLock = new object();

      // Definition of node pairs between which correspondences will be searched.
      // In case of default option linear pair structure is to be constructed.
      var nodePairs = new List<GraphNodePair>();

      // Only nodes that have a non-empty feature list take part, so an image with no features
      // never appears in any pair.
      HashSet<int> allNodeIndices = new HashSet<int>(
        Nodes.Values.Select(_ => _.Index).
        Where(HaveFeatures));

      // Custom pairs replace the automatic neighbour pairing; pairs naming a node without features
      // are dropped silently.
      if (recognizerData.CustomPairs.Count != 0)
      {
        foreach (Pair checkPair in recognizerData.CustomPairs)
        {
          if (allNodeIndices.Contains(checkPair.IndexSource) && allNodeIndices.Contains(checkPair.IndexTarget))
            nodePairs.Add(new GraphNodePair(checkPair.IndexSource, checkPair.IndexTarget));
        }
      }
      else
      {
        // Min and Max throw on an empty set, so at least one node must have features when no
        // custom pairs are given.
        int minIdx = allNodeIndices.Min();
        int maxIdx = allNodeIndices.Max();

        // создаём пары возможных соответствий, изначально по порядку
        for (int i = minIdx; i <= maxIdx; i++)
        {
          // Each index is paired with the next SearchLimit indices, capped at maxIdx. With
          // SearchLimit 2 and nodes 1..4 this gives 1-2, 1-3, 2-3, 2-4, 3-4. Gaps in the index
          // range are skipped by the Contains check.
          for (int j = Math.Min(i + recognizerData.SearchLimit, maxIdx), k = i + 1; k <= j; k++)
          {
            if (allNodeIndices.Contains(i) && allNodeIndices.Contains(k))
              nodePairs.Add(new GraphNodePair(i, k));
          }
        }
      }

      // Initialize progress bar
      long completedCount = 0;
      // Three passes (index build, matching, estimation) each count up to one step per pair. The
      // index pass runs once per distinct target, so the bar may not reach the total before
      // matching starts.
      long totalCount = nodePairs.Count + nodePairs.Count + nodePairs.Count;

      #endregion

      #region Create index structures

      // Create index structures for all pairs
      var nearNeighborSearches = new Dictionary<int, NearNeighborSearch>(nodePairs.Count);
      // Builds one search structure over the target node's features; the build runs outside the
      // lock and only the shared dictionary and counter are touched inside it.
      Action<GraphNodePair> searchAction = (p) =>
      {
        NearNeighborSearch search =
          NearNeighborSearch.FromType(recognizerData.NearNeighborSearchType, recognizerData.NearNeighborSearchData);
        search.Initialize(Features[p.IndexNodeTarget]);

        // Synchronize access to the search structures and the progress counter
        bool locker = false;
        try
        {
          System.Threading.Monitor.Enter(SyncRoot, ref locker);

          nearNeighborSearches.Add(p.IndexNodeTarget, search);
          completedCount++;
          UpdateStatus(completedCount, totalCount);
        } finally
        {
          if (locker == true)
          {
            System.Threading.Monitor.Exit(SyncRoot);
          }
        }
      };

      // Index structures are built once per target node
      var uniqueStatusNodePairs = new Dictionary<int, GraphNodePair>();

      // Search structures are keyed by target node, so several pairs sharing a target reuse one
      // structure; building it twice would make Add throw on the duplicate key.
      foreach (GraphNodePair p in nodePairs)
      {
        if (!uniqueStatusNodePairs.ContainsKey(p.IndexNodeTarget))
        {
          uniqueStatusNodePairs.Add(p.IndexNodeTarget, p);
        }
      }

      if (ProcessingOptions.IsParallel)
      {
        // Execute parallel job
        AggregateJob parallelJob = new AggregateJob(uniqueStatusNodePairs.Values.
          Select(_ => new KeyValuePair<Job, object>(new ParametrizedActionJob<GraphNodePair>(searchAction), _)).ToArray());
        parallelJob.CheckStopEvent += JobCheckStopEventHandler;
        JobStatusInfo result = parallelJob.Start(null);
        parallelJob.CheckStopEvent -= JobCheckStopEventHandler;
        parallelJob.Dispose();

        // Any result other than Finished (stopped or failed) ends the run before Edges is
        // assigned.
        if (result.Status != JobStatus.Finished)
        {
          // Update status and return
          UpdateStatus(result, false);
          return;
        }
      }
      else // Jobs sequential processing
      {
        foreach (GraphNodePair pair in uniqueStatusNodePairs.Values)
        {
          searchAction(pair);

          // Check stop command
          if (CheckStop())
          {
            UpdateStatus(JobStatus.Stopped);
            return;
          }
        }
      }

      #endregion
      #region Find correspondences

      // Find correspondences
      List<GraphNodePair> matchedPairs = new List<GraphNodePair>();

      // Two nearest neighbours are requested per source feature so that later filtering can
      // compare the best match against the second best; targets with fewer than two features get
      // no matches.
      Action<GraphNodePair> matchAction = (p) =>
      {
        List<Feature> sourceFeatures = Features[p.IndexNodeSource];
        List<Feature> targetFeatures = Features[p.IndexNodeTarget];

        if (targetFeatures.Count >= 2)
        {
          for (int i = 0; i < sourceFeatures.Count; i++)
          {
            NearNeighbor[] knnNeighborhood =
              nearNeighborSearches[p.IndexNodeTarget].Search(sourceFeatures[i], 2);

            // A source feature with fewer than two neighbours is left out rather than stored with
            // a partial neighbourhood.
            if (knnNeighborhood.Length == 2)
              p.CorrespondenceMatches.Add(i, knnNeighborhood);
          }
        }

        bool locker = false;
        try
        {
          System.Threading.Monitor.Enter(SyncRoot, ref locker);
          // Pairs with no matches are dropped here and never reach transform estimation.
          if (p.CorrespondenceMatches.Count != 0)
            matchedPairs.Add(p);

          completedCount++;
          UpdateStatus(completedCount, totalCount);
        } finally
        {
          if (locker == true)
          {
            System.Threading.Monitor.Exit(SyncRoot);
          }
        }
      };

      if (ProcessingOptions.IsParallel)
      {
        // Execute parallel job
        AggregateJob parallelJob = new AggregateJob(nodePairs.
          Select(_ => new KeyValuePair<Job, object>(new ParametrizedActionJob<GraphNodePair>(matchAction), _)).ToArray());
        parallelJob.CheckStopEvent += JobCheckStopEventHandler;
        JobStatusInfo result = parallelJob.Start(null);
        parallelJob.CheckStopEvent -= JobCheckStopEventHandler;
        parallelJob.Dispose();

        if (result.Status != JobStatus.Finished)
        {
          // Update status and return
          UpdateStatus(result, false);
          return;
        }
      }
      else // Jobs sequential processing
      {
        foreach (GraphNodePair pair in nodePairs)
        {
          matchAction(pair);

          // Check stop command
          if (CheckStop())
          {
            UpdateStatus(JobStatus.Stopped);
            return;
          }
        }
      }
      // The estimation progress still counts against three times the original pair count, so
      // dropped pairs leave the bar short of its total.
      nodePairs = matchedPairs; // only pairs with matches are used from this point on

      // outputs resulted correspondences if user choose to Debug.
      if (DebugUtils.GetLevel(typeof(Recognizer)) == DebugLevel.Detailed)
      {
        foreach (GraphNodePair p in nodePairs)
        {
          List<Correspondence> correspondences = new List<Correspondence>(p.CorrespondenceMatches.Count);
          foreach (int idx in p.CorrespondenceMatches.Keys)
          {
            NearNeighbor[] features = p.CorrespondenceMatches[idx];
            // The first neighbour is the closest, so it is taken as the matched target feature.
            correspondences.Add(new Correspondence(idx, features[0].Feature.IndexFeature));
          }
          DebugDrawCorrespondences(PictureProvider, Nodes[p.IndexNodeSource], Nodes[p.IndexNodeTarget],
            Features[p.IndexNodeSource], Features[p.IndexNodeTarget], correspondences, Native.RANSAC_ENDING);
        }
      }

      // Optional filtering of resulting edge correspondences
      if (recognizerData.FilterCorrespondences)
      {
        // correspondence pairs are grouped at the source image
        List<NearNeighbor[]> neighborPairs = new List<NearNeighbor[]>();

        // The filter is built from the matches of every remaining pair together, not one pair at a
        // time.
        foreach (GraphNodePair p in nodePairs)
        {
          neighborPairs.AddRange(p.CorrespondenceMatches.Values);
        }

        // the filter is built from the correspondences of all edges
        CorrespondenceFilter filter = new CorrespondenceFilter(neighborPairs);
        filter.Data = recognizerData.CorrespondenceFilterData;

        foreach (GraphNodePair p in nodePairs)
        {
          Dictionary<int, NearNeighbor[]> filteredCorrespondences =
            filter.FilterCorrespondences(Nodes, Features[p.IndexNodeSource], p.CorrespondenceMatches);

          p.CorrespondenceMatches = filteredCorrespondences;
        }
      }

      #endregion

      #region Estimate transform

      // Estimate transform
      var edgesByNode = new Dictionary<int, Dictionary<int, MosaicGraphEdge>>();
      // Runs once per matched pair; filtering can empty a pair, and such a pair returns here
      // without advancing progress.
      Action<GraphNodePair> edgeAction = (p) =>
      {
        // Check correspondences before running transform estimation
        if (p.CorrespondenceMatches.Count == 0)
          return;

        // Convert matches into raw correspondences
        var rawMatches = new List<Correspondence>(p.CorrespondenceMatches.Count);

        bool localCounterLocker = false;
        try
        {
          System.Threading.Monitor.Enter(SyncRoot, ref localCounterLocker);
          // The matches are read under SyncRoot; only the first (closest) neighbour of each source
          // feature is kept.
          rawMatches.AddRange(p.CorrespondenceMatches.Select(_ =>
          new Correspondence(_.Key, _.Value.First().Feature.IndexFeature)));
        }
        finally
        {
          if (localCounterLocker == true)
          {
            System.Threading.Monitor.Exit(SyncRoot);
          }
        }

        // Estimate transform
        Transform estimatedTransform;
        LensModel estimatedLensModel;
        List<Correspondence> approvedRawMatches;

        // Estimation runs outside any lock so pairs can proceed in parallel; only accepted
        // estimates produce an edge.
        if (EstimateTransform(data, p.IndexNodeSource, p.IndexNodeTarget, rawMatches,
          out estimatedTransform, out estimatedLensModel, out approvedRawMatches))
        {
          MosaicGraphEdge edge = new MosaicGraphEdge(p.IndexNodeSource, p.IndexNodeTarget,
            approvedRawMatches, estimatedTransform, estimatedLensModel);

          // Thread-safe (under lock)
          Dictionary<int, MosaicGraphEdge> sourceEdges;
          bool lockTaken = false;
          try
          {
            System.Threading.Monitor.Enter(SyncRoot, ref lockTaken);
            // Edges are grouped by source node, then keyed by target; a repeated source-target
            // pair would make Add throw.
            if (edgesByNode.TryGetValue(p.IndexNodeSource, out sourceEdges))
            {
              sourceEdges.Add(p.IndexNodeTarget, edge);
            }
            else
            {
              sourceEdges = new Dictionary<int, MosaicGraphEdge>();
              sourceEdges.Add(p.IndexNodeTarget, edge);
              edgesByNode.Add(p.IndexNodeSource, sourceEdges);
            }
          }
          finally
          {
            if (lockTaken == true)
            {
              System.Threading.Monitor.Exit(SyncRoot);
            }
          }
        }

        bool localCounterLocker_2 = false;
        try
        {
          // Progress here uses statusLock while the other passes use SyncRoot; within this pass
          // all increments share one lock.
          System.Threading.Monitor.Enter(statusLock, ref localCounterLocker_2);
          completedCount++;
          UpdateStatus(completedCount, totalCount);
        }
        finally
        {
          if (localCounterLocker_2 == true)
          {
            System.Threading.Monitor.Exit(statusLock);
          }
        }

        // Debug output
        if (DebugUtils.GetLevel(typeof(Recognizer)) == DebugLevel.Detailed)
          DebugDrawCorrespondences(PictureProvider, Nodes[p.IndexNodeSource], Nodes[p.IndexNodeTarget],
          Features[p.IndexNodeSource], Features[p.IndexNodeTarget], rawMatches, Native.RANSAC_STARTING);
        if (DebugUtils.GetLevel(typeof(Recognizer)) == DebugLevel.Detailed)
          DebugDrawCorrespondences(PictureProvider, Nodes[p.IndexNodeSource], Nodes[p.IndexNodeTarget],
          Features[p.IndexNodeSource], Features[p.IndexNodeTarget], approvedRawMatches, Native.RANSAC_ENDING);
      };

      if (ProcessingOptions.IsParallel)
      {
        // Execute parallel job
        AggregateJob parallelJob = new AggregateJob(nodePairs.
          Select(_ => new KeyValuePair<Job, object>(new ParametrizedActionJob<GraphNodePair>(edgeAction), _)).ToArray());
        parallelJob.CheckStopEvent += JobCheckStopEventHandler;
        JobStatusInfo result = parallelJob.Start(null);
        parallelJob.CheckStopEvent -= JobCheckStopEventHandler;
        parallelJob.Dispose();

        if (result.Status != JobStatus.Finished)
        {
          // Update status and return
          UpdateStatus(result, false);
          return;
        }
      }
      else // Jobs sequential processing
      {
        foreach (GraphNodePair pair in nodePairs)
        {
          edgeAction(pair);

          // Check stop command
          if (CheckStop())
          {
            UpdateStatus(JobStatus.Stopped);
            return;
          }
        }
      }

      #endregion

      // Debug output
      if (DebugUtils.GetLevel(typeof(Recognizer)) >= DebugLevel.Basic)
        DebugDrawEdges(PictureProvider, Nodes, Features, edgesByNode);

      // Save the results
      Edges = edgesByNode;
    }
    #endregion
    #region Private Methods

    private bool JobCheckStopEventHandler(Job job, JobStatusInfo status)
    {
      return CheckStop();
    }

    /// <summary>
    /// True only when the index has an entry in Features and that list holds at least one feature.
    /// </summary>
    private bool HaveFeatures(int index)
    {
      return Features.ContainsKey(index) && Features[index].Any();
    }

    #endregion
  }
}
