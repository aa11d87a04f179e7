using VelriLix;
using MapMobData.Net.VA;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    /// <summary>
    /// Json form database model. This serves as the generic json form to be used by the Json form parser
    /// It really doesnt need to have a relationship with the SurveyCode class
    /// </summary>
    public class DbJsonForm : Entity
    {
        public string JsonformSchema { get; set; } = string.Empty;
        public string JsonformData { get; set; } = string.Empty;
        public string HashCode { get; set; } = string.Empty;
        public string FamilyCode {  get; set; } = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public DbJsonForm()
        {
            // Only the parameterless constructor sets EntityName; the other two leave it empty.
            EntityName = "jsonForm";
        }

        
        /// <summary>
        /// Leaves EntityName empty because it does not chain to the parameterless constructor.
        /// </summary>
        public DbJsonForm(string csJsonformSchema)
        {
            this.JsonformSchema = csJsonformSchema;
        }

        
        /// <summary>
        /// Leaves EntityName empty as well.
        /// </summary>
        public DbJsonForm(string csJsonformSchema, string JsonformData)
        {
            this.JsonformSchema = csJsonformSchema;
            this.JsonformData = JsonformData;
        }
    }
}
