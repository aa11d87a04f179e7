using System;
using System.Text.Json;

namespace WelraTor.Api.Models.MPChatWeb
{

    /// <summary>
    /// Definizione del model del singolo Record
    /// </summary>
    public class DeleteContextRequest
    {
        /// <summary>
        /// These are public fields rather than properties, which matters to serializers that only
        /// read properties.
        /// </summary>
        public string ChatIdentifier = string.Empty;
        public Int32 ProjectIdentifier;
        /// <summary>
        /// The context records to delete.
        /// </summary>
        public System.Collections.Generic.List<Int32> ChatContextOids = new System.Collections.Generic.List<Int32>();
    }
}
