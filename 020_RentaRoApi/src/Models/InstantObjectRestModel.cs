using System;
using RentaRo.Api.Support;
using Newtonsoft.Json;
using static RentaRo.Api.Support.Support;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Base of sections and contents: id, label, subtitle, position and kind.
    /// </summary>
    public class InstantObjectRestModel
    {
        #region Constructors

        #endregion Constructors

        #region Properties

        public int Oid { get; set; }

        /// <summary>
        /// Indica il nome dell'oggetto
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Indica una breve descrizione dell'oggetto
        /// </summary>
        public string Subtitle { get; set; }

        /// <summary>
        /// Indica la posizione dell'oggetto all'interno del menu
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// Indica il tipo di oggetto.
        /// </summary>
        public Kind Kind { get; protected set; }

        /// <summary>
        /// Sections and contents both inherit this flag.
        /// </summary>
        public bool SendNotification { get; set; }

        #endregion Properties

        #region Enum
        #region Foreign properties
        /// <summary>
        /// Reference to an object by Oid and Kind, with a public setter for Kind, unlike the outer
        /// class.
        /// </summary>
        public class ContextObject
        {
            public int Oid { get; set; }

            public Kind Kind { get; set; }
        }
        #endregion Foreign properties

        #endregion Enum
    }
}
