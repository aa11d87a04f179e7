/*
 * Holds the data of one table cell: its row and column, descriptive texts, template, a flag
 * exchanged as "1"/"0" text, and a string-keyed store of extra string values.
 */
using System;
using System.Collections.Generic;

namespace ZenriTra.Class
{
    public class AnAbacosCell
    {
        public String LastError { get; set; }
        public int Row { get; set; }
        public int Col { get; set; }
        public String Code { get; set; }
        public String Parts { get; set; }
        public String Descr { get; set; }
        public String Area { get; set; }
        public String Len { get; set; }
        public Boolean Sub { get; set; }
        public void SetSub(String csData)
        {
            // Only the exact text "1" sets the flag; "0", null, empty or any other text clears it,
            // so SetSub(GetSub()) gives back the same value.
            if (csData == "1")
            {
                Sub = true;
            }
            else
            {
                Sub = false;
            }
        }
        public String GetSub()
        {
            if (Sub == true)
            {
                return "1";
            }
            return "0";
        }
        public string Template { get; set; }
        public string TemplatePath { get; set; }
        Dictionary<string, object> CustomData = new Dictionary<string, object>();
        public Boolean SetCustomData(string str, string csExt)
        {
            if(String.IsNullOrEmpty(str) == true)
            {
                return false;
            }
            try
            {
                // Dictionary.Add throws on a key already present, so a duplicate keeps the stored
                // value, puts the exception message in LastError and returns false.
                CustomData.Add(str, csExt);
                return true;

            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
        public String GetCustomData(string str)
        {
            Object obj;
            CustomData.TryGetValue(str, out obj);
            // A missing key yields an empty string rather than null; stored values are always
            // strings because SetCustomData only adds strings.
            if(obj != null)
            {
                return obj as string;
            }
            return string.Empty;
        }
    }
}
