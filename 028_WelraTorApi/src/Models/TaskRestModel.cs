/*
 * Extends ActivityRestModel with start and end times, and overrides Command so that a new task
 * starts with its own command string.
 */
using System;

namespace WelraTor.Api.Models
{
    public class TaskRestModel : ActivityRestModel
    {
        #region Properties
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public override string Command { get; set; } = "SHOW_TASKSTOOL_DLG";
        #endregion
    }
}
