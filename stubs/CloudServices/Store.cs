// Stand-in for the databases behind the cloud services of 020_RentaRoApi, 028_WelraTorApi and 025_AiApi:
// records kept in memory by kind, each with an Oid given on first save.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace CloudServices
{
    public sealed class Store
    {
        readonly Dictionary<string, List<JObject>> m_cKinds = new Dictionary<string, List<JObject>>(StringComparer.OrdinalIgnoreCase);
        int m_nNextOid = 1;

        List<JObject> Kind(string csKind)
        {
            if (!m_cKinds.TryGetValue(csKind, out var cList)) m_cKinds[csKind] = cList = new List<JObject>();
            return cList;
        }

        /// <summary>Stores a copy of the record; Oid 0 (or missing) makes a new one, else it replaces the stored one.</summary>
        public JObject Save(string csKind, JObject cRecord)
        {
            lock (this)
            {
                var cCopy = (JObject)cRecord.DeepClone();
                int nOid = cCopy.Value<int?>("Oid") ?? 0;
                List<JObject> cList = Kind(csKind);
                int nAt = cList.FindIndex(r => r.Value<int>("Oid") == nOid);
                if (nOid <= 0 || nAt < 0)
                {
                    if (nOid <= 0) cCopy["Oid"] = nOid = m_nNextOid++;
                    else m_nNextOid = Math.Max(m_nNextOid, nOid + 1);
                    if (cCopy["Entry"] == null || cCopy["Entry"].Type == JTokenType.Null || cCopy.Value<DateTime>("Entry") == default)
                        cCopy["Entry"] = DateTime.Now;
                    cList.Add(cCopy);
                }
                else cList[nAt] = cCopy;
                cCopy["Update"] = DateTime.Now;
                return (JObject)cCopy.DeepClone();
            }
        }

        public JObject Get(string csKind, int nOid)
        {
            lock (this) return (JObject)Kind(csKind).FirstOrDefault(r => r.Value<int>("Oid") == nOid)?.DeepClone();
        }

        public List<JObject> All(string csKind)
        {
            lock (this) return Kind(csKind).Select(r => (JObject)r.DeepClone()).ToList();
        }

        /// <summary>
        /// Records whose members equal every plain criterion of the same name (null, empty, zero and flags count
        /// as unset, and so does a member the record lacks or leaves null); "Oids"
        /// lists match on Oid. Paging follows From/start and Take/length (0 or less: all).
        /// </summary>
        public List<JObject> Find(string csKind, JObject cCriteria, out int nTotal)
        {
            cCriteria = cCriteria ?? new JObject();
            IEnumerable<JObject> cRows = All(csKind);
            foreach (JProperty cCrit in cCriteria.Properties())
            {
                if (cCrit.Value is JArray cOids && cCrit.Name.EndsWith("Oids", StringComparison.OrdinalIgnoreCase) && cOids.Count > 0)
                {
                    var cSet = new HashSet<int>(cOids.Select(t => t.Value<int>()));
                    string csField = cCrit.Name.Substring(0, cCrit.Name.Length - 1);
                    cRows = cRows.Where(r => cSet.Contains(r.Value<int?>(csField) ?? 0));
                    continue;
                }
                if (!(cCrit.Value is JValue cVal) || cVal.Type == JTokenType.Null || cVal.Type == JTokenType.Boolean) continue;
                if (cVal.Type == JTokenType.String && string.IsNullOrEmpty((string)cVal)) continue;
                if ((cVal.Type == JTokenType.Integer || cVal.Type == JTokenType.Float) && (double)cVal == 0) continue;
                string csName = cCrit.Name;
                cRows = cRows.Where(r =>
                {
                    JProperty cField = r.Properties().FirstOrDefault(p => string.Equals(p.Name, csName, StringComparison.OrdinalIgnoreCase));
                    return cField == null || cField.Value.Type == JTokenType.Null || cField.Value.Type == JTokenType.Object || cField.Value.Type == JTokenType.Array
                        || string.Equals(cField.Value.ToString(), cVal.ToString(), StringComparison.OrdinalIgnoreCase);
                });
            }
            List<JObject> cAll = cRows.ToList();
            nTotal = cAll.Count;
            int nFrom = Math.Max(0, cCriteria.Value<int?>("From") ?? cCriteria.Value<int?>("start") ?? 0);
            int nTake = cCriteria.Value<int?>("Take") ?? cCriteria.Value<int?>("length") ?? 0;
            IEnumerable<JObject> cPage = cAll.Skip(nFrom);
            return nTake > 0 ? cPage.Take(nTake).ToList() : cPage.ToList();
        }

        public bool Delete(string csKind, int nOid)
        {
            lock (this) return Kind(csKind).RemoveAll(r => r.Value<int>("Oid") == nOid) > 0;
        }
    }
}
