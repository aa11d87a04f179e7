/*
 * Returns a city's name and year, its population as a whole number and its density as a double, on
 * top of the base status.
 */
using AiApi.Definition;

namespace AiApi.Api.Ai.Result
{
    public class AiIstatCityResult : AiRestResult
    {
        public string? CityName { get; set; }
        public int Year { get; set; }
        /// <summary>
        /// Plain int, so a result without figures reads as 0 rather than missing.
        /// </summary>
        public int CityPopulation { get; set; }
        public double CityDensity { get; set; }

        public AiIstatCityResult() : base()
        {
        }

        public AiIstatCityResult(Utility.Status.eStatus eStatus, System.Exception? cException = null) : base(eStatus, cException)
        {
        }

        public AiIstatCityResult(Utility.Status.eStatus eStatus, string csError) : base(eStatus, csError)
        {
        }
    }
}
