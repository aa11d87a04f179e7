using RentaRo.Api.Support;
using System;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello di dati relativo all'attività
    /// </summary>
    public class TaskRestModel : ActivityRestModel
    {
        #region Properties

        /// <summary>
        /// Data di inizio
        /// </summary>
        public DateTime Start { get; set; }
        /// <summary>
        /// Data di fine
        /// </summary>
        public DateTime End { get; set; }

        /// <summary>
        /// Overrides the inherited command so a task opens the tasks tool dialog; changing the
        /// string changes which dialog the client opens.
        /// </summary>
        public override string Command { get; set; } = "SHOW_TASKSTOOL_DLG";

        #endregion
    }
}
