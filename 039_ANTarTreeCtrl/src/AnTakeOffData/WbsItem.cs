using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace AnTakeOffData
{
    /// <summary>
    /// Node of the work breakdown structure. The property order is the column order of the WBS tree and of the
    /// Gantt chart (ID and ParentID are the tree's key and parent fields; Tot is read-only).
    /// </summary>
    public class WbsItem
    {
        public int ID { get; set; }
        public int ParentID { get; set; }
        public string Name { get; set; }
        public double Tot { get; set; }
        public DateTime StartTime { get; set; } = DateTime.Today;
        public DateTime EndTime { get; set; } = DateTime.Today;
        public double Duration { get; set; }
        public double Progress { get; set; }
        public string Resources { get; set; }
        public List<int> PredecessorIDs { get; set; } = new List<int>();
        public bool Selected { get; set; }
        public string Guid { get; set; } = System.Guid.NewGuid().ToString();

        [Browsable(false)]
        public List<MovItem> MovItems { get; set; } = new List<MovItem>();

        /// <summary>Total amount of the node's own entries.</summary>
        public double Calc()
        {
            Tot = MovItems.Sum(m => m.Calc());
            return Tot;
        }
    }
}
