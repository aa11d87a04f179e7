/*
 * Groups hotspot records under one zone name. AddHotSpot appends records in call order, and
 * SortHotSpot puts them in row order, then column order.
 */
using System.Collections.Generic;
using System.Linq;

namespace ZenriTra.Class.InfraPro
{
    public class AnpHotspotZone
    {
        public AnpHotspotZone(string csZone)
        {
            Zone = csZone;
        }
        public AnpHotspotZone()
        {
        }

        public string Zone { get; set; }
        public List<AnpHotspot> HotSpots = new List<AnpHotspot>();

        internal void AddHotSpot(AnpHotspot cHotSpot)
        {
            HotSpots.Add(cHotSpot);
        }

        public void SortHotSpot()
        {
            // Row and Column are compared as strings, so "10" sorts before "2". The public list is
            // replaced by a new sorted list, so any reference to the old list stays unsorted.
            HotSpots = HotSpots.OrderBy(x => x.Row).ThenBy(x => x.Column).ToList();
        }
    }
}
