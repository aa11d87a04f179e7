using System.Collections.ObjectModel;

namespace Norrimex
{
    /// <summary>
    /// Una stazione celerimetrica del libretto: nome, commento, altezza strumentale, posizione
    /// (per le stazioni grafiche) e i punti battuti.
    /// </summary>
    public class AnGlobalStation
    {
        public AnGlobalStation(string csName, double dX, double dY)
        {
            Name = csName;
            X = dX;
            Y = dY;
        }

        public AnGlobalStation(string csName, string csCommento, double dHStrum, ObservableCollection<AnGlobalPoint> cPointsList)
        {
            Name = csName;
            Commento = csCommento;
            HStrum = dHStrum;
            if (cPointsList != null)
                PointsList = cPointsList;
        }

        public string Name { get; set; } = "";
        public string Commento { get; set; } = "";
        public double HStrum { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public ObservableCollection<AnGlobalPoint> PointsList { get; set; } = new ObservableCollection<AnGlobalPoint>();
    }
}
