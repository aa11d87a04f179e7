/*
 * Singleton factory that turns fixed ids into new stitching data objects and tasks, created
 * through their internal parameterless constructors. The ids match those that the mosaic data
 * object classes and CalibrateImagesTask pass to their base constructors. Lookups of unknown ids
 * throw, and no workflows are provided.
 */
using CalneDor.Core.Workflows;
using System;

namespace CalneDor.Stitching.Workflows {
  public sealed class StitchingFactory : Factory {
    public static readonly StitchingFactory Instance = new StitchingFactory();

    private StitchingFactory()
      : base("af0a84d4-0169-42f3-a17e-517e747ba1ef") { }

    /// <summary>
    /// Instances come back with default contents; for MosaicTransformsDataObject, Transforms stays
    /// null until it is read from XML.
    /// </summary>
    protected override DataObject CreateDataObjectInternal(String id) {
      switch (id) {
        case "23415176-4aca-4058-9dcf-6eb0725c02be":
          return new CanvasDataObject();
        case "20e3e01d-bc1f-4614-ac77-2af34d597453":
          return new LensModelDataObject();
        case "31ad0209-3a71-4188-a5c8-0ce568bf6f72":
          return new MosaicEdgesDataObject();
        case "c0ceb06c-7bcd-412f-bc80-7415b8fda836":
          return new MosaicFeaturesDataObject();
        case "7a836b03-e31f-431c-a080-09c698f14647":
          return new MosaicNodesDataObject();
        case "835a2633-19db-4f2a-9bc7-a072e9fc7651":
          return new MosaicOptionsDataObject();
        case "c1a83858-3f59-4ae8-af16-910eb1ce2e1c":
          return new MosaicPathDataObject();
        case "0c0d9331-b159-4130-8520-651ec12182ec":
          return new MosaicTransformsDataObject();
        // An unknown id throws an ArgumentException whose message names the id.
        default:
          throw new ArgumentException(String.Format("Cannot find data '{0}'.", id));
      }
    }

    protected override Task CreateTaskInternal(String id) {
      switch (id) {
        case "a93ab770-90f4-4418-9d6c-04922fa888fc":
          return new CalibrateImagesTask();
        case "c12c3c91-22c3-4f44-bf95-2d35d4a9dfcd":
          return new SetupMosaicNodesTask();
        case "06ca6ead-663f-4235-971a-27339cac2b55":
          return new RecognizeMosaicTask();
        default:
          throw new ArgumentException(String.Format("Cannot find task '{0}'.", id));
      }
    }

    /// <summary>
    /// Returns null for every id.
    /// </summary>
    protected override Workflow CreateWorkflowInternal(String id) =>
      null;
  }
}
