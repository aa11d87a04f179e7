using System.Collections.Generic;

namespace ZenriTra.Class
{
    //Riga della tabella dell'abaco dei modelli (nome, area, volume)
    public class AbacusModelFramerCell
    {
        public string Col1 { get; set; }
        public string Col2 { get; set; }
        public string Col3 { get; set; }
        public string Col4 { get; set; }
        public string Col5 { get; set; }
    }

    //Tabella dell'abaco dei modelli: intestazioni delle tre colonne e righe
    public class AbacusModelFramer
    {
        public string Head1 { get; set; }
        public string Head2 { get; set; }
        public string Head3 { get; set; }
        public List<AbacusModelFramerCell> Items = new List<AbacusModelFramerCell>();
    }
}
