/*
 * Carries one named volume result as plain settable values: a name, the Riporto and Scavo
 * quantities and an area. They are filled by the four-argument constructor or property by
 * property.
 */
namespace ZenriTra.Class.Spianamenti
{
    public class AnpVolumeRow
    {
        public AnpVolumeRow()
        {

        }
        public AnpVolumeRow(string csName, double dRiporto,double dScavo,double dArea)
        {
            this.Name = csName;
            this.Riporto = dRiporto;
            this.Scavo = dScavo;
            this.Area = dArea;
        }
        public string Name { get; set; }
        public double Riporto { get; set; }
        public double Scavo { get; set; }

        public double Area { get; set; }
    }
}
