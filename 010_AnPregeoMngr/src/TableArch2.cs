/*
 * A plain property bag with no logic of its own: identifying strings, file names, integer averages
 * and flags, and a byte array ClassOut.
 */
using System;

namespace AnPregeoMngr
{

    public class TableArch2
    {
        public string Anno { get; set; }
        public string Protocollo { get; set; }
        public string Stato { get; set; }
        public string Natura { get; set; }
        public int TipoLibretto { get; set; }
        public int EstrattoAssociato { get; set; }

        public string dat { get; set; }
        public string NomeFileEstrattoEMP { get; set; }
        public string NomeFileEstrattoPNG { get; set; }
        /// <summary>
        /// EstMedia and QuotaMedia are int here but long in PregeoToken, whose starting value
        /// 9999999999 exceeds the int range, so copying between them needs an explicit conversion.
        /// </summary>
        public int EstMedia { get; set; }
        public string emp { get; set; }
        public string sur { get; set; }
        public string agg { get; set; }
        public string Diagnostici { get; set; }
        public string Poligonali { get; set; }
        public int Versw { get; set; }
        public string Datae { get; set; }
        public int QuotaMedia { get; set; }
        public Byte[] ClassOut { get; set; }
        public string Nomedat { get; set; }
        public int IDLibretto { get; set; }
        public int NatCalc { get; set; }
    }
}
