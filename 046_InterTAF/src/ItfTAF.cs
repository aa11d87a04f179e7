using System;
using System.Globalization;

namespace InterTAF
{
    /// <summary>
    /// Punto fiduciale di un file TAF. Il nome ha la forma PFnn/FFFF/CCCC: numero del punto,
    /// foglio (con allegato) e codice del comune.
    /// </summary>
    public class ItfTAF
    {
        public string Name { get; set; }
        public string CsParticella { get; set; }
        public string CsMonPlan { get; set; }
        public string CsMonAlt { get; set; }
        public double DNord { get; set; }
        public double DEst { get; set; }
        public double DQuota { get; set; }
        public double DLatitudine { get; set; }
        public double DLongitudine { get; set; }
        /// <summary>Attendibilità planimetrica e altimetrica del punto (0 se il file TAF non le riporta).</summary>
        public int NAttend { get; set; }
        public int NAttAlt { get; set; }

        /// <summary>Numero del punto (due cifre), dal nome.</summary>
        public string CsNumPF
        {
            get { return NamePart(0).Replace("PF", ""); }
        }

        /// <summary>Foglio (con allegato), dal nome.</summary>
        public string CsFoglio
        {
            get { return NamePart(1); }
        }

        /// <summary>Codice del comune, dal nome.</summary>
        public string CsCodComune
        {
            get { return NamePart(2); }
        }

        private string NamePart(int nPos)
        {
            string[] cParts = (Name ?? "").Split('/');
            return cParts.Length > nPos ? cParts[nPos] : "";
        }

        /// <summary>
        /// Riga del file TAF: Nome PF|Mappali|Rif. Plan.|Rif. Alt.|Nord|Est|Quota (numeri col punto decimale),
        /// eventualmente seguiti da |Attendibilità plan.|Attendibilità alt.
        /// </summary>
        public static bool TryParse(string csLine, out ItfTAF cTAF)
        {
            cTAF = null;
            string[] cFields = csLine.Split('|');
            if (cFields.Length < 7)
                return false;
            double dNord, dEst, dQuota;
            if (!double.TryParse(cFields[4], NumberStyles.Float, CultureInfo.InvariantCulture, out dNord) ||
                !double.TryParse(cFields[5], NumberStyles.Float, CultureInfo.InvariantCulture, out dEst) ||
                !double.TryParse(cFields[6], NumberStyles.Float, CultureInfo.InvariantCulture, out dQuota))
                return false;
            cTAF = new ItfTAF
            {
                Name = cFields[0].Trim(),
                CsParticella = cFields[1].Trim(),
                CsMonPlan = cFields[2].Trim(),
                CsMonAlt = cFields[3].Trim(),
                DNord = dNord,
                DEst = dEst,
                DQuota = dQuota
            };
            int nAtt;
            if (cFields.Length > 7 && int.TryParse(cFields[7], out nAtt))
                cTAF.NAttend = nAtt;
            if (cFields.Length > 8 && int.TryParse(cFields[8], out nAtt))
                cTAF.NAttAlt = nAtt;
            return true;
        }
    }
}
