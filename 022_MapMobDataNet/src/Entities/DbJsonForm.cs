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
            // The parameterless constructor sets EntityName; the other two chain to it.
            EntityName = "jsonForm";
        }

        
        /// <summary>
        /// Chains to the parameterless constructor, which sets EntityName.
        /// </summary>
        public DbJsonForm(string csJsonformSchema) : this()
        {
            this.JsonformSchema = csJsonformSchema;
        }

        
        /// <summary>
        /// Sets EntityName through the parameterless constructor as well.
        /// </summary>
        public DbJsonForm(string csJsonformSchema, string JsonformData) : this()
        {
            this.JsonformSchema = csJsonformSchema;
            this.JsonformData = JsonformData;
        }
    }
}
