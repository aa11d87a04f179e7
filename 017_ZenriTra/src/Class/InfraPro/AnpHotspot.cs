/*
 * Plain data record for one hotspot reading. It holds text identifiers, the location as Zone, Row,
 * Column and Position, the HotSpot, Average and Delta values, an anomaly level, a date, a flight
 * code and a note. Delta is stored as given and is not computed from the other two values. X and Y
 * are nullable strings that start as null.
 */
using System;

namespace ZenriTra.Class.InfraPro
{
    public class AnpHotspot
    {
        public string Oid { get; set; }
        public string ImplantCode { get; set; }
        public string Zone { get; set; }
        public string Row { get; set; }
        public string Column { get; set; }
        public string Position { get; set; }
        public double HotSpot { get; set; }
        public double Average { get; set; }
        public double Delta { get; set; }
        public string AnomalyLevel { get; set; }
        public DateTime Date { get; set; }
        public string FlightCode { get; set; }
        public string Note { get; set; }
#nullable enable
        public string? X { get; set; } = null;
        public string? Y { get; set; } = null;
#nullable disable

    }
}
