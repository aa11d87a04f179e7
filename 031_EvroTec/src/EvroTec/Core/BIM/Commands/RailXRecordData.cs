using System.Linq;

namespace EvroTec.Core.BIM.Commands
{
    /// <summary>
    /// Default values for a new rail tag: heights, spacing and cut angle carry fixed defaults,
    /// offset starts at 0.
    /// </summary>
    public sealed class RailTagParams
    {
        // 2D Handrail appearance
        public string HandrailStyle { get; set; } = "ROUND_40";

        // 2D Post appearance
        public string PostStyle { get; set; } = "ROUND_30";

        // 3D Handrail position
        public double HandrailHeight { get; set; } = 1000;

        // 3D Post length
        public double PostHeight { get; set; } = 900;

        // 3D Post spacing along handrail
        public double PostSpacing { get; set; } = 1200;

        /// <summary>
        /// No initializer, so the post offset starts at 0.
        /// </summary>
        public double PostOffset { get; set; }

        // How much the post's end deviates from 90 deg to match the slope of the terrain / hosting surface.
        // 90 degree assumes flat terrain
        public double CutAngle { get; set; } = 90.0;

        /// <summary>
        /// Empty by default, meaning no base layer has been named.
        /// </summary>
        public string BaseLayerName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Stored settings for one tagged railing: the host it follows, its style and geometry values,
    /// and whether its 3D solids are up to date.
    /// </summary>
    public sealed class RailXRecordData
    {
        // Core identity

        public string? Tag { get; set; } // operation tag like RAIL1000.1
        public string? HostHandle { get; set; } // handle string of the host 2d polyline or 3d third rail
        public string? HostType { get; set; } // possible entity types can be 2d, third rail, polyline, line, arc, circle, spline
        public string? HandrailStyle { get; set; } // style like ROUND_40
        public string? PostStyle { get; set; } // style like ROUND_30
        public double HandrailHeight { get; set; } // height of handrail
        public double PostHeight { get; set; } // height of post
        public double PostSpacing { get; set; } // distance between posts
        public double PostOffset { get; set; } // post offset relative to handrail
        public double CutAngle { get; set; } // cutting angle of post relative to slope of terrain to which the post will be connected
        /// <summary>
        /// Zero is the inactive value, so a fixed base level at exactly Z 0 cannot be stored here.
        /// </summary>
        public double BaseLevelZ { get; set; } // if the user wants to assign fixed Z level - 0 z means it is inactive
        public string? BaseLayerName { get; set; } // user specified new 2d layer name. need to match active autocad layers including xref layers that come with $ as prefix
        public string? Layer2D { get; set; } // main 2d layer
        public int SweepResolution { get; set; } // sweep sample resolution

        // Runtime / state (optional)
        public string GeneratedSolidHandles { get; set; } = string.Empty; // this will be the connection to 3D. if empty means user has access to only 2d
        /// <summary>
        /// Starts as NEEDS_REGEN, so a record built without an explicit state is treated as not yet
        /// generated.
        /// </summary>
        public string GenerationState { get; set; } = "NEEDS_REGEN";

        // Produce placement params taken from this XRecord so the stored settings are reused on the next 3D generation
        public RailPlacementParams ToPlacementParams(HostCurveZMode zMode, bool connectPostsToSupport = true) =>
            new()
            {
                HandrailHeight = HandrailHeight,
                PostHeight = PostHeight,
                PostSpacing = PostSpacing,
                PostOffset = PostOffset,
                CutAngle = CutAngle,
                BaseLevelZ = BaseLevelZ,
                BaseLayerName = BaseLayerName,
                ZMode = zMode,
                SampleCount = SweepResolution,
                // when loading a host that carries the flag, replay the original
                // attachment choice; newly tagged hosts keep the toggled/default state
                ConnectPostsToSupport = connectPostsToSupport,
                SupportLayerSuffixes = RayCastUtils.SupportLayerSuffixes
            };

    }

}
