/*
 * Runs the direct stitching pipeline for a mosaic. Each phase selected in Phases runs in turn:
 * node gathering, pairwise shift estimation by template matching, path finding, optimization,
 * canvas measurement and rendering. Each phase stores its result on the shared Mosaic, where the
 * later phases read it. Recognition matches the node pairs from the supplied MosaicStructure and
 * turns each measured translation into one synthetic correspondence plus a graph edge from the
 * first node to the second. A failing phase reports its position out of six and ends the run. A
 * run that includes rendering publishes the canvas as its single output picture.
 */
using System;
using Checks = CalneDor.Core.Checks;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CalneDor.Base;
using CalneDor.Base.ColorManagement;
using CalneDor.Base.Pictures;
using CalneDor.Core;
using CalneDor.Core.Debug;
using CalneDor.Core.Jobs;
using CalneDor.Stitching.DirectAlignment;

namespace CalneDor.Stitching
{
  /// <summary>
  /// Needs mosaic options of type Direct and a DirectStitchingJobData as run input, and both are
  /// checked when processing starts.
  /// </summary>
  public sealed class DirectStitchingJob : StitchingJob
  {
    /// <summary>
    /// The structure is required because its NodePairs decide which picture pairs get matched in
    /// the recognition phase.
    /// </summary>
    public DirectStitchingJob(Mosaic mosaic, MosaicStructure mosaicStructure) : base(mosaic)
    {
      Checks.CheckNotNull(mosaicStructure);
      this.mosaicStructure = mosaicStructure;
    }

    /// <summary>
    /// Each phase block is guarded by its own flag, so a skipped phase leaves later phases to rely
    /// on what the Mosaic already holds (nodes, features, edges, path, transforms). On failure the
    /// phase's feedback is overwritten with that phase's index out of six before it is reported,
    /// and no later phase runs.
    /// </summary>
    protected override void RunProcessingInternal(object data)
    {
      Checks.CheckType(data, typeof(DirectStitchingJobData), false);
      Checks.CheckEqual(this.Mosaic.Options.Type, MosaicOptionsType.Direct);

      bool status;
      DirectStitchingJobData stitchingJobData = (DirectStitchingJobData)data;
      JobStatusInfo feedback;

      if ((this.Phases & StitchingPhases.Setup) == StitchingPhases.Setup)
      {
        Dictionary<int, MosaicGraphNode> nodes;
        this.PhaseGatherGraphNodes(out nodes);
        this.Mosaic.SetNodes(nodes);
      }

      if ((this.Phases & StitchingPhases.Recognition) == StitchingPhases.Recognition)
      {
        // Recognition fills Mosaic.Features and Mosaic.Edges, which path finding and optimization
        // then work from.
        status = this.PhaseRecognizeFeatures2(stitchingJobData, 0, 6, out feedback);

        if (status == false)
        {
          feedback.PhasesCovered = 0;
          feedback.PhasesTotal = 6;
          this.UpdateStatus(feedback, false);
          return;
        }
      }

      if ((this.Phases & StitchingPhases.PathFinding) == StitchingPhases.PathFinding)
      {
        List<List<PathNode>> paths;

        if (this.PhaseFindPaths(stitchingJobData, 1, 6, out paths, out feedback) == false)
        {
          feedback.PhasesCovered = 1;
          feedback.PhasesTotal = 6;
          this.UpdateStatus(feedback, false);
          return;
        }

        // Only the first of the returned paths is kept.
        this.Mosaic.SetPath(paths[0]);
      }

      if ((this.Phases & StitchingPhases.Optimization) == StitchingPhases.Optimization)
      {
        Dictionary<int, Transform> transforms;

        // The lens model is passed by ref so the optimizer can change it, and the resulting model
        // is stored together with the transforms.
        var lensModel = this.Mosaic.Options.GetLensModel(this.Mosaic.PictureProvider);

        if (this.PhaseOptimize(2, 6, stitchingJobData.PostGlobalEstimatorType, stitchingJobData.PostGlobalEstimatorData,
            out transforms, ref lensModel, out feedback, 0, 1) == false)
        {
          feedback.PhasesCovered = 2;
          feedback.PhasesTotal = 6;
          this.UpdateStatus(feedback, false);
          return;
        }

        this.Mosaic.SetLensModel(lensModel);
        this.Mosaic.SetTransforms(transforms, true);
      }

      if ((this.Phases & StitchingPhases.Measurement) == StitchingPhases.Measurement)
      {
        Canvas canvas;

        if (this.PhaseMeasure(stitchingJobData, 4, 6, out canvas, out feedback) == false)
        {
          feedback.PhasesCovered = 4;
          feedback.PhasesTotal = 6;
          this.UpdateStatus(feedback, false);
          return;
        }

        this.Mosaic.SetCanvas(canvas);
      }

      // Stays null when rendering is not selected, and the job then succeeds without setting
      // output pictures.
      CanvasData canvasData = null;

      if ((this.Phases & StitchingPhases.Rendering) == StitchingPhases.Rendering)
      {
        if (this.PhaseRender(stitchingJobData, 5, 6, out feedback, out canvasData) == false)
        {
          feedback.PhasesCovered = 5;
          feedback.PhasesTotal = 6;
          this.UpdateStatus(feedback, false);
          return;
        }
      }

      if (canvasData != null)
      {
        TiledPicture tiledPicture = canvasData.PictureCanvas;
        // The picture is taken from canvasData, relocated and set as output before the render data
        // is disposed.
        tiledPicture.Relocate(-1, base.ProcessingOptions);

        this.SetOutputPictures(new Picture[] { tiledPicture });

        canvasData.Dispose(false, base.ProcessingOptions);
      }

      this.UpdateStatus(JobStatus.Succeeded, "");
    }

    #region Recognition phase

    /// <summary>
    /// Matches each pair from mosaicStructure.NodePairs that has no A-to-B edge yet, creating
    /// feature lists and edge maps on demand. Pairs that already have that edge are skipped. In
    /// parallel mode the pairs are first grouped into rounds in which no node appears twice, so no
    /// two concurrent tasks touch the same node's feature list or edge map. The rounds then run one
    /// after another. Returns false with Stopped feedback if a stop was requested.
    /// </summary>
    bool PhaseRecognizeFeatures2(object data, byte phaseMajorIndex, byte phasesTotal, out JobStatusInfo feedback)
    {
      DirectStitchingJobData stitchingJobData = (DirectStitchingJobData)data;
      long loop = 0L;
      long loopCount = 1L;

      base.UpdateStatus(phaseMajorIndex, phasesTotal, loop, loopCount, StringTable.GetString(17369), "");

      if (DebugUtils.GetLevel() == DebugLevel.Critical)
      {
        DebugUtils.TimerStartNew(StringTable.GetString(17340));
      }

      PictureProvider pictureProvider = this.Mosaic.PictureProvider;
      LensModel lensModel = this.Mosaic.Options.GetLensModel(pictureProvider);
      var nodePairs = this.mosaicStructure.NodePairs;
      // Serves only as a template: each estimation works on its own clone, so this instance is
      // never changed.
      TranslationTransform transform0to1 = new TranslationTransform();

      // At least 1, even when there are no pairs.
      loopCount = Math.Max(nodePairs.Count, 1);

      if (base.ProcessingOptions.IsParallel)
      {
        List<Action[]> actionsToRun = new List<Action[]>();

        var pendingPairs = new List<KeyValuePair<int, int>>(nodePairs);
        var postponedPairs = new List<KeyValuePair<int, int>>();

        // Calculate the maximum value of index using the node indexes.
        int nodesCount = this.Mosaic.Nodes.Keys.Max() + 1;
        // A true entry marks a node still free in the current round, and every round first resets
        // all entries to true.
        bool[] occupied = new bool[nodesCount];

        // Each round always takes at least the first pending pair, because all nodes start free,
        // so the pending list shrinks every round and the loop ends. Example: pairs
        // (0,1),(1,2),(2,3) give the rounds {(0,1),(2,3)} and {(1,2)}.
        while (pendingPairs.Count != 0)
        {
          // The paired list of Actions to be run in parallel, without intersections.
          List<Action> pairedActions = new List<Action>();

          for (int i = 0; i < nodesCount; i++)
          {
            occupied[i] = true;
          }

          foreach (var ab in pendingPairs)
          {
            int a = ab.Key;
            int b = ab.Value;

            if (occupied[a] == false || occupied[b] == false)
            {
              // This pair will be postponed until the next iteration as one of it's members is busy processing
              // on another thread.
              postponedPairs.Add(ab);


              continue;
            }

            occupied[a] = false;
            occupied[b] = false;

            // The pair will be processed on the current iteration of the outer loop.

                  // Local variables.
            Dictionary<int, MosaicGraphEdge> dictionaryB;
            MosaicGraphNode nodeA;
            MosaicGraphNode nodeB;
            List<Feature> featureListA;
            List<Feature> featureListB;

            // This is performed up-front instead of inside the EstimatePairShift() method because Dictionary itself is not thread-safe.
            // Nonetheless each thread will recieve a private TranslationTransform instance to work with.
            if (!this.Mosaic.Edges.TryGetValue(a, out dictionaryB) || dictionaryB.ContainsKey(b) == false)
            {
              // The nodes, lists and edge map are looked up or created here, outside the action.
              // The closure captures these per-pair locals, and the action only appends to the
              // lists and map of nodes a and b, which no other action in the same round uses.
              nodeA = this.Mosaic.Nodes[a];
              nodeB = this.Mosaic.Nodes[b];

              if (!this.Mosaic.Features.TryGetValue(a, out featureListA))
              {
                featureListA = new List<Feature>();
                this.Mosaic.Features.Add(a, featureListA);
              }
              if (!this.Mosaic.Features.TryGetValue(b, out featureListB))
              {
                featureListB = new List<Feature>();
                this.Mosaic.Features.Add(b, featureListB);
              }
              if (dictionaryB == null)
              {
                dictionaryB = new Dictionary<int, MosaicGraphEdge>();
                this.Mosaic.Edges.Add(a, dictionaryB);
              }

              pairedActions.Add(new Action(() =>
              {
                this.EstimatePairShift(stitchingJobData, pictureProvider,
                  lensModel, (TranslationTransform)transform0to1.Clone(),
                  nodeA, nodeB, featureListA, featureListB, dictionaryB);

                // Interlocked, because the actions of one round increment the shared counter
                // concurrently.
                Interlocked.Increment(ref loop);
                this.UpdateStatus(phaseMajorIndex, phasesTotal, loop, loopCount, StringTable.GetString(17369), "");
              }));
            }
          }

          actionsToRun.Add(pairedActions.ToArray());
          // Swaps the lists so the postponed pairs become the next round's pending list, and the
          // old pending list is cleared for reuse.
          var swap = pendingPairs;
          pendingPairs = postponedPairs;
          postponedPairs = swap;
          postponedPairs.Clear();
        }

        // The progress total is reset to the number of scheduled actions, because pairs that
        // already had an edge were dropped during scheduling.
        loopCount = actionsToRun.Sum(ar => ar.Length);

        foreach (var pairedAction in actionsToRun)
        {

          // Parallel.Invoke returns only after every action of the round has finished, so the next
          // round starts with no node in use.
          Parallel.Invoke(
            pairedAction.ToArray());

          // A stop is checked between rounds, and an action that starts after a stop request
          // returns early inside EstimatePairShift.
          if (base.CheckStop())
            break;
        }
      }
      else
      {
        foreach (KeyValuePair<int, int> keyValuePair in nodePairs)
        {
          int indexA = keyValuePair.Key;
          int indexB = keyValuePair.Value;
          Dictionary<int, MosaicGraphEdge> edgesA;
          // A pair whose edge already exists counts as done and is not matched again.
          if (this.Mosaic.Edges.TryGetValue(indexA, out edgesA) && edgesA.ContainsKey(indexB))
          {
            loop += 1L;
            base.UpdateStatus(phaseMajorIndex, phasesTotal, loop,
              loopCount, StringTable.GetString(17369), "");
          }
          else
          {
            List<Feature> featuresA;
            if (!this.Mosaic.Features.TryGetValue(indexA, out featuresA))
            {
              featuresA = new List<Feature>();
              this.Mosaic.Features.Add(indexA, featuresA);
            }
            List<Feature> featuresB;
            if (!this.Mosaic.Features.TryGetValue(indexB, out featuresB))
            {
              featuresB = new List<Feature>();
              this.Mosaic.Features.Add(indexB, featuresB);
            }
            if (edgesA == null)
            {
              edgesA = new Dictionary<int, MosaicGraphEdge>();
              this.Mosaic.Edges.Add(indexA, edgesA);
            }

            this.EstimatePairShift(stitchingJobData, pictureProvider, lensModel,
              (TranslationTransform)transform0to1.Clone(),
              this.Mosaic.Nodes[indexA], this.Mosaic.Nodes[indexB],
              featuresA, featuresB, edgesA);

            loop += 1L;
            base.UpdateStatus(phaseMajorIndex, phasesTotal, loop,
              loopCount, StringTable.GetString(17369), "");


          }
        }
      }

      // The timing report and timer removal happen only at Critical debug level, the same
      // condition as the timer start above.
      if (DebugUtils.GetLevel() == DebugLevel.Critical)
      {
        base.UpdateStatus(phaseMajorIndex, phasesTotal, loop,
          loopCount,
          String.Format(StringTable.GetString(17254), DebugUtils.TimerGetTime(StringTable.GetString(17965)),
          DebugUtils.TimerGetTime(StringTable.GetString(17340))), "");

        DebugUtils.TimerRemove(StringTable.GetString(17340));
      }

      // return outcome information
      if (this.CheckStop())
      {
        feedback = new JobStatusInfo(JobStatus.Stopped, 1, 1, "", "");
        return false;
      }
      // Progress is reported as 1 of 1, whatever the pair count.
      base.UpdateStatus(phaseMajorIndex, phasesTotal, 1, 1, StringTable.GetString(17369), "");
      feedback = new JobStatusInfo(JobStatus.Succeeded, 1, 1, "", "");
      return true;
    }

    /// <param name="pictureProvider">
    /// The picture provider used to make pictures.
    /// </param>
    /// <param name="lensModel">
    /// The lensModel per the current mosaic.
    /// </param>
    /// <param name="uncommittedTransform">
    /// The uncommited transform used to perform the "move" on the picture being matched.
    /// </param>
    /// <param name="nodeA">
    /// The first node of the pair.
    /// </param>
    /// <param name="nodeB">
    /// The second node of the pair.
    /// </param>
    /// <param name="featuresA">
    /// The features from the first node of the pair.
    /// </param>
    /// <param name="featuresB">
    /// The features from the second node of the pair.
    /// </param>
    /// <param name="edgesA">
    /// The Mosaic Graph edges from the first node of the pair.
    /// </param>
    void EstimatePairShift(DirectStitchingJobData stitchingJobData, PictureProvider pictureProvider,
      LensModel lensModel, TranslationTransform uncommittedTransform, MosaicGraphNode nodeA, MosaicGraphNode nodeB,
      List<Feature> featuresA, List<Feature> featuresB, Dictionary<int, MosaicGraphEdge> edgesA)
    {
      // Returns without adding a feature or an edge when a stop was requested, so the pair stays
      // unmatched.
      if (this.CheckStop())
      {
        return;
      }

      var picture0 = (SpatialPicture)pictureProvider.LoadPicture(nodeA.Index, nodeA.PictureSize, BitDepth.Bpp8);
      var picture1 = (SpatialPicture)pictureProvider.LoadPicture(nodeB.Index, nodeB.PictureSize, BitDepth.Bpp8);

      // The sizes are read before ToGrayscale, which takes the pictures by ref.
      var picture0Size = picture0.Size;
      var picture1Size = picture1.Size;

      SpatialPicture maskA, maskB;

      // Masks are used only when both nodes have the extra picture named by this string-table
      // entry. If only one node has it, matching runs without masks.
      if (pictureProvider.Contains(nodeA.Index, StringTable.GetString(21928)) &&
          pictureProvider.Contains(nodeB.Index, StringTable.GetString(21928)))
      {
        maskA = (SpatialPicture)pictureProvider.LoadPicture(nodeA.Index, nodeA.PictureSize, BitDepth.Bpp8, StringTable.GetString(21928));
        maskB = (SpatialPicture)pictureProvider.LoadPicture(nodeB.Index, nodeB.PictureSize, BitDepth.Bpp8, StringTable.GetString(21928));
      }
      else
      {
        maskA = null;
        maskB = null;
      }

      SpatialPicture.ToGrayscale(ref picture0);
      SpatialPicture.ToGrayscale(ref picture1);

      //
      // Direct Matching
      //
      TemplateMatching templateMatching = TemplateMatching.FromType(stitchingJobData.DirectMatchingType);
      templateMatching.TrySetProcessingOptions(this.ProcessingOptions);

      if (maskA != null && maskB != null)
      {
        templateMatching.SetInput(picture0, picture1, maskA, maskB, nodeA.Index, nodeB.Index);
      }
      else
      {
        templateMatching.SetInput(picture0, picture1, nodeA.Index, nodeB.Index);
      }

      // Estimate sets the clone's Tx and Ty from the template match configured by
      // DirectMatchingData.
      uncommittedTransform.Estimate(templateMatching, stitchingJobData.DirectMatchingData);

      //
      // Setting the correspondence feature information.
      //

      int indexA = featuresA.Count;
      int indexB = featuresB.Count;

      // The shift is split evenly around both picture centres, so for equal sizes feature A minus
      // feature B equals (Tx, Ty). Example: 640x480 pictures with Tx = 100 and Ty = -20 give A at
      // (370, 230) and B at (270, 250).
      featuresA.Add(new Feature(nodeA.Index, indexA, picture0Size.Width / 2d + uncommittedTransform.Tx / 2d, picture0Size.Height / 2d + uncommittedTransform.Ty / 2d));
      featuresB.Add(new Feature(nodeB.Index, indexB, picture1Size.Width / 2d - uncommittedTransform.Tx / 2d, picture1Size.Height / 2d - uncommittedTransform.Ty / 2d));

      // The edge stores the inverse of the estimated translation. Dictionary.Add throws if edgesA
      // already holds an entry for nodeB.
      edgesA.Add(nodeB.Index, new MosaicGraphEdge(nodeA.Index, nodeB.Index, new List<Correspondence> { new Correspondence(indexA, indexB) },
        uncommittedTransform.GetInverse(), lensModel));

      picture0.Dispose();
      picture1.Dispose();

      if (maskA != null && !maskA.IsDisposed)
        maskA.Dispose();
      if (maskB != null && !maskB.IsDisposed)
        maskB.Dispose();

      templateMatching.Dispose();
    }

    #endregion

    #region Private data

    private const string EstimatingShiftsMessage = "Estimating image shifts...";

    /// <summary>
    /// Supplies the node pairs matched during recognition and is set once in the constructor.
    /// </summary>
    private readonly MosaicStructure mosaicStructure;

    #endregion
  }
}
