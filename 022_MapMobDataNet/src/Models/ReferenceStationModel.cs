/*
 * Plain values for a reference station: ECEF coordinates, latitude, longitude, altitude and
 * height, constellation indicators, an Itrf value, a message number and a station id. With no JSON
 * attributes, serialized names match the property names.
 */
namespace MapMobData.Net.Models
{
    public class ReferenceStationModel
    {
        public double Alt { get; set; }        
        public double EcefX { get; set; }        
        public double EcefY { get; set; }        
        public double EcefZ { get; set; }        
        public double GalIndicator { get; set; }        
        public double GloIndicator { get; set; }        
        public double GpsIndicator { get; set; }        
        public double Height { get; set; }        
        public double Itrf { get; set; }        
        public double Lat { get; set; }        
        public double Lon { get; set; }        
        public int MessageNumber { get; set; }        
        public int QuarterCycleIndicator { get; set; }        
        public int ReceiverOscillatorIndicator { get; set; }        
        /// <summary>
        /// This id is a long, while PositionDataModel.ReferenceStationId is an int.
        /// </summary>
        public long ReferenceStationId { get; set; }        
        public int ReferenceStationIndicator { get; set; }
    }
}
