/*
 * Record base holding an id, entity name, identifier and an XData string; UpdateXData writes one
 * keyed value into XData through VelriLix.XData.Add.
 */
using VelriLix;
using MapMobData.Net.VA;

using Newtonsoft.Json;

namespace MapMobData.Net.Entities
{
    public class DbBase
    {
        public long Oid { get; set; }
        public string EntityName { get; set; } = "";
        public string Identifier { get; set; } = "";
        public string XData { get; set; } = "";

        public void UpdateXData<T>(ref T data, string key)
        {
            // Add works on a local copy passed by ref, so XData is only reassigned once Add has
            // returned; a string goes to Add as key then value, anything else as value then key.
            string cXDataOut = XData;
            if (data is string)
            {
                string cAsString = data as string;
                VelriLix.XData.Add(ref cXDataOut, key, cAsString);
            }
            else
            {
                VelriLix.XData.Add(ref cXDataOut, data, key);
            }

            XData = cXDataOut;
        }
    }
}
