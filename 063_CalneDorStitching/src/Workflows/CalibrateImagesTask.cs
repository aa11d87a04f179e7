/*
 * Workflow task with a fixed id whose preset data is one CalibrateImagesTaskData instance, created
 * with the task and never replaced.
 */
using CalneDor.Core.Presets;
using CalneDor.Core.Workflows;

namespace CalneDor.Stitching.Workflows {
  public sealed class CalibrateImagesTask : Task {
    public override PresetData Data => data;

    internal CalibrateImagesTask()
      : base("a93ab770-90f4-4418-9d6c-04922fa888fc") { }

    protected override void RunInternal(Repository repository) {
    }

    private readonly CalibrateImagesTaskData data = new CalibrateImagesTaskData();
  }
}
