/*
 * Holds base antenna height and observation start and end times as strings, with defaults.
 */
namespace CalsaVo
{
    public class PregBaseCtx
    {
        public string AltAntenna { get; set; } = "0.0";
        public string ObsBaseStart { get; set; } = "30122025-08:00";
        public string ObsBaseEnd { get; set; } = "31122025-08:00";
    }
}
