namespace ZenriTra
{
    public partial class AnpProfileMng
    {
        //Campionatura dei picchetti ad intervallo (impostata dal dialogo prima di creare il profilo)
        public bool CampionaPicchetti { get; set; }
        //Intervallo dei picchetti
        public double NumPicchetti { get; set; }
    }
}
