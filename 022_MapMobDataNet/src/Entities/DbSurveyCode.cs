using VelriLix;

using MapMobData.Net.Models;
using MapMobData.Net.VA;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    /// <summary>
    /// Survey code entry linking a name to the command it runs.
    /// </summary>
    public class DbSurveyCode : DbBase
    {
        public string Name { get; set; } = string.Empty;

        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// EntityName identifies the stored record type.
        /// </summary>
        public DbSurveyCode()
        {
            EntityName = "surveyCode";
        }

        /// <summary>
        /// Associated command object - can either be a json form or a certain android activity
        /// </summary>
        public CommandModel Command { get; set; }
    }
}
