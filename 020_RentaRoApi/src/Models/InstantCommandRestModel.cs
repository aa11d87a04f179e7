/*
 * Command request with a name, an async flag, an owner reference through TableName and RelatedId,
 * an event, and string parameters. Parameters live in XParams; JsonParams is a JSON view over that
 * dictionary, parsed on write and rebuilt on every read.
 */
using RentaRo.Api.Support;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    public class InstantCommandRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        public bool IsAsync { get; set; }

        /// <summary>
        /// Serialized under the key "Cmd".
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Cmd")]
        public string Command { get; set; }

        /// <summary>
        /// This private property maps "Command" onto the same value, so incoming JSON may use
        /// either key; Newtonsoft also includes attributed private members, so output carries both
        /// keys.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Command")]
        string m_csCommand
        {
            get => Command; set { Command = value; }
        }

        private string m_csJsonParams;

        public string TableName { get; set; }

        public int RelatedId { get; set; }

        public string Event { get; set; }

        /// <summary>
        /// The getter reserializes XParams on every read, so the value set earlier is replaced; a
        /// null XParams gives the text "null".
        /// </summary>
        public string JsonParams
        {
            get
            {
                m_csJsonParams = Newtonsoft.Json.JsonConvert.SerializeObject(XParams);
                return m_csJsonParams;
            }
            set
            {
                // Empty or null input leaves XParams untouched; text that fails to parse is
                // swallowed, and XParams keeps its earlier value.
                if (!string.IsNullOrEmpty(value))
                {
                    try
                    {
                        XParams = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(value);
                    }
                    catch { }
                }
                m_csJsonParams = value;
            }
        }

        public Dictionary<string, string> XParams { get; set; }

        #endregion Properties

    }
}
