/*
 * Builds one mosaic graph node per picture index, recording each picture's original size. The
 * nodes are stored in a dictionary keyed by index, which later steps read from the repository.
 */
namespace CalneDor.Stitching.Workflows
{
	using System.Collections.Generic;
	using System.Linq;

	using CalneDor.Base;
	using CalneDor.Base.Workflows;
	using CalneDor.Core.Presets;
	using CalneDor.Core.Workflows;

	public sealed class SetupMosaicNodesTask : Task
	{
		public override PresetData Data
		{
			get
			{
				// A null Data means this step has no preset settings.
				return null;
			}
		}

		internal SetupMosaicNodesTask()
			: base("Setup mosaic nodes")
		{
		}

		protected override void RunInternal(Repository repository)
		{
			PictureProvider pictureProvider = repository.GetObject<PictureProviderDataObject>(PictureProviderDataObject.Name).PictureProvider;
			// For example, indices 0, 1 and 2 give three entries keyed 0, 1 and 2; duplicate
			// indices would make ToDictionary throw.
			Dictionary<int, MosaicGraphNode> nodes = pictureProvider.GetIndices().Select(i => new MosaicGraphNode(i, pictureProvider.GetOriginalSize(i, null))).ToDictionary(n => n.Index, n => n);
			repository.SetObject(new MosaicNodesDataObject(nodes));
		}
	}
}
