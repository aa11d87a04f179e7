/*
 * A workflow step named "Recognize mosaic" that exposes its recognizer type and settings as preset
 * data.
 */
namespace CalneDor.Stitching.Workflows
{
	using CalneDor.Core.Presets;
	using CalneDor.Core.Workflows;

	public sealed class RecognizeMosaicTask : Task
	{
		private const string ProgressMessage = "Recognizing mosaic...";

		/// <summary>
		/// Data returns this instance, so edits made through Data change this task.
		/// </summary>
		private readonly RecognizeMosaicTaskData _data = new RecognizeMosaicTaskData();

		internal RecognizeMosaicTask()
			: base("Recognize mosaic")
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
		}
	}
}
