/*
 * Holds values as public fields, with 9999999999 as the starting value of EstMedia and QuotaMedia.
 * Parse reads the whole-number part of a dotted numeric string.
 */
using System;

namespace AnPregeoMngr
{
    public class PregeoToken
    {
        public String csNomeDat = string.Empty;
        public long EstMedia = 9999999999L;
        public long QuotaMedia = 9999999999L;
        public string csProtocollo = string.Empty;
        public string csNatura = "S";
        public string csSur = "N";
        public string csLibretto = string.Empty;
        public string csAgg = string.Empty;
        public string csNomeFileEstrattoEMP = string.Empty;
        public string csNomeFileEstrattoPNG = string.Empty;
        public int nAnno = 0;

        public static long Parse(string csData)
        {
            try
            {
                // Only text with a dot is parsed: "123.45" gives 123, while "123" gives 0. Null
                // input or a non-numeric prefix throws, and the catch turns that into 0.
                if (csData.IndexOf('.') >= 0)
                   return Int64.Parse(csData.Substring(0, csData.IndexOf('.')));
                else
                    return 0;
            }
            catch(Exception)
            {
                return 0;
            }
        }
    }
}
