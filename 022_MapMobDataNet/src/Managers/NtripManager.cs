/*
 * Writes an NTRIP profile as JSON text or to a file. NtripProfileResult wraps the profile together
 * with a format version of "2.0". JsonSerializeData turns that wrapper into JSON with null members
 * left out, and SaveData calls it and then writes the text to a path. Both methods report null
 * input and exceptions through a Result instead of throwing.
 */
using System;
using System.IO;

using VelriLix;

using MapMobData.Net.Entities;
using static MapMobData.Net.Utility.MobStatus;

using Newtonsoft.Json;

namespace MapMobData.Net.Managers
{
    public class NtripManager
    {
        public class NtripProfileResult
        {
            public string Version { get; set; } = "2.0";
            public DbNtripProfile NtripProfile { get; set; }
        }
               

        public Result JsonSerializeData(NtripProfileResult cObj, out string cJsonOut)
        {
            cJsonOut = string.Empty;
            if (cObj == null)
            {
                return new Result(eStatus.INVALID_INPUT);
            }
            try
            {
                // NullValueHandling.Ignore drops null members, e.g. a wrapper with a null
                // NtripProfile comes out as {"Version":"2.0"}.
                cJsonOut = JsonConvert.SerializeObject(cObj, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
                return new Result();
            }
            catch (Exception e)
            {
                return new Result(e);
            }
        }

        public Result SaveData(NtripProfileResult cObj, string csFile)
        {
            if (cObj == null)
            {
                return new Result(eStatus.INVALID_INPUT);
            }
            try
            {
                Result cResult;
                cResult = JsonSerializeData(cObj, out string cJsonOut);
                if (cResult.Status != eStatus.SUCCESS)
                    return cResult;

                // StreamWriter with a path creates the file or overwrites it; an IO error here is
                // caught below and returned as a Result.
                StreamWriter cWriter = new StreamWriter(csFile);
                cWriter.Write(cJsonOut);
                cWriter.Close();

                return cResult;
                
            }
            catch (Exception e)
            {
                return new Result(e);
            }
        }
    }
}
