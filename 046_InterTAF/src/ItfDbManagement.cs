using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace InterTAF
{
    /// <summary>
    /// Archivio delle province e dei comuni (file di testo accanto al programma, vedi ItfCommon).
    /// </summary>
    internal class ItfDbManagement
    {
        public bool GetProvince(out List<ItfProvince> cProvinceList)
        {
            cProvinceList = new List<ItfProvince>();
            if (!File.Exists(ItfCommon.ProvinceFile))
                return false;
            foreach (string[] cFields in ReadRecords(ItfCommon.ProvinceFile, 2))
                cProvinceList.Add(new ItfProvince { Sigla = cFields[0], Name = cFields[1] });
            return true;
        }

        /// <summary>
        /// Comuni della provincia con la sigla data; con sigla vuota tutti i comuni.
        /// </summary>
        public bool GetComuni(string csSigla, out List<ItfComuni> cComuniList)
        {
            cComuniList = new List<ItfComuni>();
            if (!File.Exists(ItfCommon.ComuniFile))
                return false;
            foreach (string[] cFields in ReadRecords(ItfCommon.ComuniFile, 3))
            {
                if (!string.IsNullOrEmpty(csSigla) && !string.Equals(cFields[0], csSigla, StringComparison.OrdinalIgnoreCase))
                    continue;
                cComuniList.Add(new ItfComuni { Sigla = cFields[0], Code = cFields[1], Name = cFields[2] });
            }
            return true;
        }

        private static IEnumerable<string[]> ReadRecords(string csFile, int nFields)
        {
            return File.ReadAllLines(csFile)
                .Select(l => l.Split('|').Select(f => f.Trim()).ToArray())
                .Where(f => f.Length >= nFields && f[0].Length > 0);
        }
    }
}
