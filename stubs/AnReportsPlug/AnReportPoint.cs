// Stand-in for AnReportsPlug.Class.AnReportPoint: one surveyed point of a report, as text fields.
namespace AnReportsPlug.Class
{
    public class AnReportPoint
    {
        public string Name { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public string Lat { get; set; }
        public string Lon { get; set; }
        public string Elev { get; set; }
        public string UtmX { get; set; }
        public string UtmY { get; set; }
        public string UTMZone { get; set; }
        public string Timestamp { get; set; }
        public string PhotoPath { get; set; }
    }
}
