using Norrimex.Class.Model.ModelloCensuario;

namespace Norrimex
{
    /// <summary>
    /// Una riga del modello censuario (schemi Mappale, Frazionamento, Ausiliario): operazione
    /// (O, S, V, C), identificativi originali, provvisori e definitivi, superficie in ettari, are e
    /// centiare come testo (5, 2 e 2 cifre), natura, qualità, classe e lotti.
    /// </summary>
    public class AnModCensRow
    {
        public AnModCensRow()
        {
        }

        /// <param name="csPartEstrattoMadre">La particella dell'estratto da cui la riga deriva.</param>
        public AnModCensRow(string csPartEstrattoMadre)
        {
            PartEstrattoMadre = csPartEstrattoMadre;
        }

        public string PartEstrattoMadre { get; set; } = "";
        public string PartProposta { get; set; } = "";
        public string Operazione { get; set; } = "";
        public string OrigPrinc { get; set; } = "";
        public string OrigSub { get; set; } = "";
        public string Provv { get; set; } = "";
        public string Definitiva { get; set; } = "";
        public string Ha { get; set; } = "";
        public string Aa { get; set; } = "";
        public string Ca { get; set; } = "";
        public string Natura { get; set; } = "";
        public string Qualita { get; set; } = "";
        public string Classe { get; set; } = "";
        public string LottiProvv { get; set; } = "";
        public string LottiDef { get; set; } = "";

        /// <summary>
        /// Scrive la superficie (metri quadrati) in ettari, are e centiare.
        /// </summary>
        public void SetEttari(double dAreaMq)
        {
            SuperficieCatastale cat = SuperficieCatastale.FromMetriQuadri((decimal)dAreaMq);
            Ha = cat.Ha.ToString("D5");
            Aa = cat.Aa.ToString("D2");
            Ca = cat.Ca.ToString("D2");
        }
    }
}
