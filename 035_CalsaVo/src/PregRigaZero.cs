/*
 * Holds header-row values as strings, each preset to a default so a new instance is usable without
 * setting every field; numeric values such as Quota and EstMedia are kept as text too.
 */
namespace CalsaVo
{
    public class PregRigaZero
    {
        public string Data { get; set; }        = "01012026";
        public string Prot { get; set; }        = "1";
        public string CodCom { get; set; }      = "C606A";
        public string Foglio { get; set; }     = "0010";
        public string Mappale { get; set; }    = "1";
        public string Tecnico { get; set; }    = "MELBELIX GROUP";
        public string Qualifica { get; set; }  = "INGEGNERE";
        public string Provincia { get; set; }   = "AVELLINO";
        public string Quota { get; set; }    = "0";
        public string EstMedia { get; set; }    = "0";
        public string PregeoVer { get; set; }   = "10.00-G,APAG 1.13";
    }
}
