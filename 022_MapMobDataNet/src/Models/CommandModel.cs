/*
 * Defines two JSON models. CommandModel is a named command with string parameters and an XData
 * string. EntityStateModel is a coded state with per-language labels and a colour. CreateJsonForm
 * builds a JSONFORM command whose only parameter is the form identifier and reports the outcome
 * through a MobStatus.Result. DefaultNoteStates is a fixed list of six states with codes 0 to 3,
 * 100 and 101.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MapMobData.Net.Models
{
    public class CommandModel
    {
        public int Oid { get; set; }

        public bool IsAsync { get; set; }
        public string Command { get; set; }

        /// <summary>
        /// Left null by the parameterless constructor; the two-argument constructor keeps the
        /// caller's dictionary instead of copying it.
        /// </summary>
        public Dictionary<string, string> XParams { get; set; }
        public string XData { get; set; }

        public const string PARAM_PROVIDER_URL = "Provider";
        public const string PARAM_CRM_NEW_ACT_OID = "NewActivityOid";
        public const string PARAM_MESSAGE_OBJ = "MessageObj";
        public const string PARAM_JSONFORM_IDENTIFIER = "JSONFORM_IDENTIFIER";

        public CommandModel()
        {
            ;
        }

        public CommandModel(string csCommand, Dictionary<string, string> cXParams)
        {
            Command = csCommand;
            XParams = cXParams;
        }

        /// <summary>
        /// On success cCommand holds a new command with Command set to JSONFORM and XParams mapping
        /// JSONFORM_IDENTIFIER to the given identifier. On a null or empty identifier cCommand
        /// stays null and the result is INVALID_INPUT with a message.
        /// </summary>
        public static Utility.MobStatus.Result CreateJsonForm(string csJsonFormIdentifier, out CommandModel cCommand)
        {
            cCommand = null;
            if (string.IsNullOrEmpty(csJsonFormIdentifier))
                return new Utility.MobStatus.Result(Utility.MobStatus.eStatus.INVALID_INPUT, "Message empty on create JSONFORM command");

            Dictionary<string, string> cXParams = new Dictionary<string, string>();
            cXParams.Add(PARAM_JSONFORM_IDENTIFIER, csJsonFormIdentifier);
            cCommand = new CommandModel(Commands.JSONFORM, cXParams);
            return new Utility.MobStatus.Result();
        }

        public class Commands
        {
            public const string JSONFORM = "JSONFORM";
        }
    }

    public class EntityStateModel
    {

        public const string STATE_ID_NO_STATE = "NO_STATE";
        public const string STATE_ID_NEW = "NEW";        
        public const string STATE_ID_WORKING = "WORKING";        
        public const string STATE_ID_PENDING = "PENDING";        
        public const string STATE_ID_COMPLETED = "COMPLETED";        
        public const string STATE_ID_CANCELLED = "CANCELLED";        

        /// <summary>
        /// Starts as an empty list, but the list-taking constructor sets whatever it is given, null
        /// included.
        /// </summary>
        [JsonProperty("Labels")]
        public List<StateLang> Labels { get; set; } = new List<StateLang>();

        public EntityStateModel()
        {
            ;
        }

        /// <summary>
        /// An empty identifier falls back to the code as text, so code 5 with no identifier gets
        /// "5"; the single label has an empty Lang and IsDefault false.
        /// </summary>
        public EntityStateModel(int nCode, string csIdentifier, string csLbl, string csColor)
        {
            Code = nCode;
            Identifier = string.IsNullOrEmpty(csIdentifier) ? nCode.ToString() : csIdentifier;

            Labels = new List<StateLang>();
            Labels.Add(new StateLang()
            {
                Label = csLbl,
                Lang = ""
            });

            Color = csColor;
        }

        /// <summary>
        /// The label list is kept by reference, so later edits to cLabels show up in this state.
        /// </summary>
        public EntityStateModel(int nCode, string csIdentifier, List<StateLang> cLabels, string csColor)
        {
            Code = nCode;
            Identifier = string.IsNullOrEmpty(csIdentifier) ? nCode.ToString() : csIdentifier;
            Labels = cLabels;
            Color = csColor;
        }

        [JsonProperty("Identifier")]
        public string Identifier { get; set; }

        [JsonProperty("Code")]
        public int Code { get; set; }

        [JsonProperty("Color")]
        public string Color { get; set; }


        /// <summary>
        /// Only the reference is readonly: the list and its states can still be changed, and any
        /// change is seen by every user of it. In each state the en-GB label is the one marked
        /// default.
        /// </summary>
        public readonly static List<EntityStateModel> DefaultNoteStates = new List<EntityStateModel>()
        {
             new EntityStateModel(0, STATE_ID_NO_STATE,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "No state", true),
                    new StateLang("it-IT", "Nessuno stato", false),
                    new StateLang("ro-RO", "Niciun stat", false)
                },
                "#444a55"),
            new EntityStateModel(1, STATE_ID_NEW,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "New", true),
                    new StateLang("it-IT", "Nuovo", false),
                    new StateLang("ro-RO", "Nou", false)
                },
                "#3B82F6"),            
             new EntityStateModel(2, STATE_ID_WORKING,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "In progress", true),
                    new StateLang("it-IT", "In lavorazione", false),
                    new StateLang("ro-RO", "În curs", false)
                },
                "#F97316"),
             new EntityStateModel(3, STATE_ID_PENDING,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "Pending", true),
                    new StateLang("it-IT", "In attesa", false),
                    new StateLang("ro-RO", "În așteptare", false)
                },
                "#EAB308"),
             new EntityStateModel(100, STATE_ID_COMPLETED,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "Completed", true),
                    new StateLang("it-IT", "Completato", false),
                    new StateLang("ro-RO", "Finalizat", false)
                },
                "#22C55E"),
             new EntityStateModel(101, STATE_ID_CANCELLED,
                new List<StateLang>()
                {
                    new StateLang("en-GB", "Canceled", true),
                    new StateLang("it-IT", "Annullato", false),
                    new StateLang("ro-RO", "Anulat", false)
                },
                "#EF4444"),
        };

        /// <summary>
        /// A label in one language; in DefaultNoteStates exactly one label per state has IsDefault
        /// set, but nothing here enforces a single default.
        /// </summary>
        public class StateLang
        {
            public string Label { get; set; }
            public string Lang { get; set; }

            public bool IsDefault {  get; set; }

            public StateLang()
            {
                ;
            }
            public StateLang(string csLang, string csLabel, bool bIsDefault = false)
            {
                Lang = csLang;
                Label = csLabel;
                IsDefault = bIsDefault;
            }
        }
    }
}
