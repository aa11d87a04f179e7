/*
 * Preset settings for a path finder, holding only FindAllPaths. PathFinder.Run reads this flag to
 * choose between finding a single path and repeating until every node is covered. The flag is
 * written and read under one property name through the XML conversions.
 */
using System;

using CalneDor.Core;
using CalneDor.Core.Presets;


namespace CalneDor.Stitching
{
	public class PathFinderData : PresetData
	{
		private const String PropertyNameFindAllPaths = "FindAllPaths";

		public const Boolean DefaultFindAllPaths = true;
		private Boolean find_all_paths;
		public Boolean FindAllPaths { get { return find_all_paths; } set { find_all_paths = value; } }

		/// <summary>
		/// Both known types receive identical data, and any other value throws.
		/// </summary>
		public static PathFinderData FromType(PathFinderType type)
		{
			switch (type)
			{
				case PathFinderType.Linear:
				{
					return new PathFinderData();
				}

				case PathFinderType.SpanningTree:
				{
					return new PathFinderData();
				}

				default:
				{
					throw new ApplicationException(string.Format(CalneDor.Strings.Strings.Mosaic_UnknownPathType, type));
				}
			}
		}

		protected override void GetCurrentPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PropertyNameFindAllPaths, CalneDor.Core.XmlConversions.ToXmlString(FindAllPaths));
		}

		protected override void GetDefaultPresetProperties(ref PresetPropertyCollection properties)
		{
			properties.Add(PropertyNameFindAllPaths, CalneDor.Core.XmlConversions.ToXmlString(DefaultFindAllPaths));
		}

		/// <summary>
		/// Reads the flag back from the same property name the two getters write.
		/// </summary>
		protected override void SetPresetProperties(PresetPropertyCollection properties)
		{
			FindAllPaths = CalneDor.Core.XmlConversions.ToBoolean(properties.GetValue(PropertyNameFindAllPaths));
		}
	}
}
