/*
 * Runs feature-based stitching over the job's Mosaic as seven counted steps: detection,
 * recognition, path finding, optimization, calibration, measurement and rendering. Uncounted setup
 * and straightening steps come before them, and a flag in Phases enables each step. Each step
 * reads the mosaic state left by earlier ones (nodes, features, edges, path, transforms, lens
 * model) and stores its own result back on the Mosaic. A run that skips early phases therefore
 * works on data left by an earlier run. The first failing step reports its status with
 * PhasesCovered set to its index out of 7 and ends the run. A successful render becomes the job's
 * output picture.
 */
namespace CalneDor.Stitching
{
    using System;
    using CalneDor.Core;
    using CalneDor.Core.Jobs;


    /// <summary>
    /// Provides functionality that stitches a collection of source images based on detecting 
    /// features in the images and matching them by a method that deemed to find features
    /// positioned identically in different images.
    /// </summary>
    /// 
    /// <seealso cref="StitchingJob"/>
    public sealed class FeatureStitchingJob : StitchingJob
    {
        #region Constructors

        /// <exclude />
        public FeatureStitchingJob(Mosaic mosaic) : base(mosaic)
        {
        }

        #endregion

        #region Other Methods

        /// <inheritdoc/>
        protected override void RunProcessingInternal(object data)
        {
            // These checks back the two casts below: only FeatureStitchingJobData with a
            // feature-type mosaic is accepted.
            Checks.CheckType(data, typeof(FeatureStitchingJobData));
            Checks.CheckEqual(Mosaic.Options.Type, MosaicOptionsType.Feature);

            FeatureStitchingJobData jobData = (FeatureStitchingJobData)data;
            FeatureMosaicOptions options = (FeatureMosaicOptions)Mosaic.Options;

            JobStatusInfo status;

            if ((Phases & StitchingPhases.Setup) == StitchingPhases.Setup)
            {
                PhaseGatherGraphNodes(out var nodes);
                Mosaic.SetNodes(nodes);
            }

            if ((Phases & StitchingPhases.Detection) == StitchingPhases.Detection)
            {
                // Step index 0. If it fails, PhasesCovered 0 reports that no counted step
                // finished.
                if (!PhaseDetectFeatures(jobData, 0, 7, Mosaic.Nodes,
                    out var features, out status))
                {
                    status.PhasesCovered = 0;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                Mosaic.SetFeatures(features);
            }

            if ((Phases & StitchingPhases.Recognition) == StitchingPhases.Recognition)
            {
                // Recognition takes its recognizer type and data from the job data and uses the
                // features stored on the Mosaic.
                if (!PhaseRecognizeMosaic(1, 7, jobData.RecognizerType, jobData.RecognizerData,
                    out var edges, out status))
                {
                    status.PhasesCovered = 1;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                Mosaic.SetEdges(edges);
            }

            if ((Phases & StitchingPhases.PathFinding) == StitchingPhases.PathFinding)
            {
                if (!PhaseFindPaths(jobData, 2, 7, out var shortestPaths, out status))
                {
                    status.PhasesCovered = 2;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                // Only the first of the returned shortest paths is stored on the mosaic.
                Mosaic.SetPath(shortestPaths[0]);
            }

            if ((Phases & StitchingPhases.Optimization) == StitchingPhases.Optimization)
            {
                // The current lens model is passed by ref so optimization can refine it. The
                // refined model is written back to the mosaic only when the step succeeds.
                LensModel lensModel = Mosaic.LensModel;

                if (!PhaseOptimize(jobData, 3, 7, out var transforms, ref lensModel, out status))
                {
                    status.PhasesCovered = 3;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                Mosaic.SetTransforms(transforms);
                Mosaic.SetLensModel(lensModel);
            }

            // Straightening runs only for rotational transform models, because the loop below
            // casts every transform to RotationTransform.
            if ((Phases & StitchingPhases.Straightening) == StitchingPhases.Straightening &&
                options.TransformInfo.IsRotational)
            {
                // Calculate rotation that will straighten the view

                Rotation[] rotations = new Rotation[Mosaic.Transforms.Count];
                int i = 0;

                foreach (RotationTransform transform in Mosaic.Transforms.Values)
                {
                    // Each rotation is rebuilt from the transform's three parameters R1, R2 and
                    // R3, in the order the transforms are enumerated.
                    rotations[i] = new ExponentialRotation(transform.R1, transform.R2, transform.R3);
                    i++;
                }

                Rotation straighteningRotation = Rotation.GetStraighteningRotation(rotations);
                Rotation userRotation = options.Rotation;

                // Calculate the final rotation as composition of straightening rotation and eventual user rotation

                if (!straighteningRotation.IsIdentity)
                {
                    // When both rotations are non-identity, the straightening matrix is multiplied
                    // by the user matrix and converted back to three parameters. When only
                    // straightening is non-identity, it replaces the user rotation. When
                    // straightening is identity, the user's rotation stays as set.
                    if (!userRotation.IsIdentity)
                    {
                        Matrix m1 = straighteningRotation.ToMatrix();
                        Matrix m2 = userRotation.ToMatrix();

                        ExponentialRotation.FromMatrix(m1.Multiply(m2), out var r1, out var r2, out var r3);
                        options.Rotation = new ExponentialRotation(r1, r2, r3);
                    }
                    else
                        options.Rotation = straighteningRotation;
                }
            }

            PhotometricData photometricData;

            if ((Phases & StitchingPhases.Calibration) == StitchingPhases.Calibration)
            {
                if (!PhaseCalibrate(jobData, 4, 7, out photometricData, out status))
                {
                    status.PhasesCovered = 4;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                Mosaic.SetPhotometricData(photometricData);
            }

            Canvas canvasInfo;

            if ((Phases & StitchingPhases.Measurement) == StitchingPhases.Measurement)
            {
                // Measurement produces the canvas description that is stored on the mosaic for
                // rendering.
                if (!PhaseMeasure(jobData, 5, 7, out canvasInfo, out status))
                {
                    status.PhasesCovered = 5;
                    status.PhasesTotal = 7;
                    UpdateStatus(status, false);
                    return;
                }

                Mosaic.SetCanvas(canvasInfo);
            }

            // Render the output

            CanvasData canvasData = null;

            // If rendering is skipped, canvasData stays null and no output picture is set. The
            // condition short-circuits, so PhaseRender runs only when its flag is set.
            if ((Phases & StitchingPhases.Rendering) == StitchingPhases.Rendering &&
                !PhaseRender(jobData, 6, 7, out status, out canvasData))
            {
                status.PhasesCovered = 6;
                status.PhasesTotal = 7;
                UpdateStatus(status, false);
                return;
            }

            if (canvasData != null)
            {
                var picture = canvasData.PictureCanvas;

                // Make sure the picture is relocated

                picture.Relocate(-1, ProcessingOptions);

                // Assign the picture as one of the output pictures

                SetOutputPictures(picture);
                // The canvas picture now belongs to the job's output, so only the label picture is
                // released here.
                canvasData.Dispose(disposeCanvas: false, processingOptions: ProcessingOptions);
            }
        }

        #endregion
    }
}
