/*
 * Holds one layer of a wall build-up: its thickness, function priority, core and wrap flags and a
 * colour index. The constructor defaults these to priority 1, core true, wraps false and colour
 * index 256.
 */
namespace EvroTec.Core.Styles {
    public class WallLayer {
        public double Thickness { get; set; }
        public int FunctionPriority { get; set; }
        public bool IsCore { get; set; }
        public bool Wraps { get; set; }
        public int LayerColorIndex { get; set; }

        public WallLayer(double thickness, int priority = 1, bool isCore = true, bool wraps = false, int colorIndex = 256) {
            Thickness = thickness;
            FunctionPriority = priority;
            IsCore = isCore;
            Wraps = wraps;
            LayerColorIndex = colorIndex;
        }
    }
}
