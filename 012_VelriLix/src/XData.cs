/*
 * Keeps string values under string keys inside one JSON object string, with Newtonsoft.Json
 * reading and rewriting the whole object on each call. Add parses the string into a dictionary,
 * inserts or replaces one key, and writes the new text back through the ref parameter. Get parses
 * the string and looks up a key without changing it. The generic overloads first turn an object
 * into its own JSON text and store that text as the value. Every method reports failure by
 * returning false and putting a message in the static LastError, which a later successful call
 * does not clear.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace VelriLix
{
    public static class XData
    {
        public static string LastError;

        //XData의 Dictionary에 Key/Value를 추가한다.
        public static bool Add(ref string csXData, string csKey, string csValue)
        {
            try
            {
                // Null becomes an empty string because DeserializeObject throws on null, while an
                // empty string parses to null and leads to a fresh dictionary below.
                if (string.IsNullOrEmpty(csXData))
                {
                    csXData = string.Empty;
                }

                Dictionary<string, string> cDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);

                if (cDic == null)
                {
                    cDic = new Dictionary<string, string>();
                }

                string strValue;
                // Either branch leaves csKey mapped to csValue; a null key throws here and ends in
                // the catch.
                if (cDic.TryGetValue(csKey, out strValue) == false)
                {
                    cDic.Add(csKey, csValue);
                }
                else
                {
                    cDic[csKey] = csValue;
                }

                // The caller's string is replaced only here, so a failed call leaves it unchanged,
                // except that a null input has already become an empty string.
                csXData = JsonConvert.SerializeObject(cDic);
                return true;

            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        //XData의 Dictionary에서 Key/Value를 가져온다.
        public static bool Get(string csXData, string csKey, out string csValue)
        {
            // On a missing key, TryGetValue overwrites this with null, so the empty string
            // survives only when no dictionary was parsed.
            csValue = string.Empty;

            try
            {
                if (string.IsNullOrEmpty(csXData))
                {
                    csXData = string.Empty;
                }

                Dictionary<string, string> cDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);

                if (cDic != null)
                {
                    // A missing key returns false without setting LastError.
                    return cDic.TryGetValue(csKey, out csValue);
                }

                return false;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        //Object를 string으로 변환한다.
        public static bool ToJson<T>(T cObj, out string csJson)
        {
            csJson = string.Empty;
            try
            {
                csJson = JsonConvert.SerializeObject(cObj);
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }

        }

        //string 을 Object로 변환한다.
        public static bool FromJson<T>(string csJson, out T cObj)
        {
            cObj = default(T);
            try
            {
                // A null csJson throws inside DeserializeObject and is reported through LastError.
                cObj = JsonConvert.DeserializeObject<T>(csJson);
                return true;
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        //XData의 Dictionary에 Key/Value를 추가한다.
        //key가 있으면 Object 내용이 Update
        public static bool Add<T>(ref string csXData, T cXData, string csKey)
        {
            // Starting with an empty dictionary lets an empty csXData skip parsing.
            Dictionary<string, string> cDic = new Dictionary<string, string>();

            try
            {
                if (string.IsNullOrEmpty(csKey))
                {
                    LastError = "INVALID_PARAMETER";
                    return false;
                }

                string strValue;
                // A serialization failure leaves csXData unchanged; ToJson has set LastError.
                if (ToJson<T>(cXData, out strValue) == false)
                    return false;

                if (!string.IsNullOrEmpty(csXData))
                    cDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                
                string strOldValue;
                if (cDic.TryGetValue(csKey, out strOldValue) == false)
                {
                    cDic.Add(csKey, strValue);
                }
                else
                {
                    cDic[csKey] = strValue;
                }

                // Example: adding 5 under "n" to an empty string gives {"n":"5"}, and an object
                // {"X":1} under "p" is stored as the escaped string "{\"X\":1}".
                csXData = JsonConvert.SerializeObject(cDic);
                return true;

            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }

        //XData의 Dictionary에서 Key/Value를 가져온다.
        public static bool Get<T>(string csXData, string csKey, out T cObj)
        {
            string strValue = string.Empty;
            cObj = default(T);
            Dictionary<string, string> cDic = new Dictionary<string, string>();

            try
            {
                if (string.IsNullOrEmpty(csKey))
                {
                    LastError = "INVALID_PARAMETER";
                    return false;
                }

                // An empty csXData gets a NO_ITEM_FIND message, unlike the string overload, which
                // returns false without a message.
                if (string.IsNullOrEmpty(csXData))
                {
                    LastError = "NO_ITEM_FIND";
                    return false;
                }

                cDic = JsonConvert.DeserializeObject<Dictionary<string, string>>(csXData);
                if (cDic.TryGetValue(csKey, out strValue) == false)
                {
                    LastError = "NO_ITEM_FIND";
                    return false;
                }

                // The stored text must be valid JSON for T, so a raw value abc written by the
                // string Add fails here even for T = string, while "5" parses as an int.
                return FromJson<T>(strValue, out cObj);
            }
            catch (Exception ex)
            {
                LastError = ex.Message;
                return false;
            }
        }
    }
}
