/*
 * Holds process-wide named values in one static dictionary shared by all callers. Set adds or
 * overwrites, Get reads, Delete removes and Reset empties. Exceptions are swallowed, so callers
 * see null or false instead.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace DorbeVan
{
    public static class SgDBVars
    {
        public static object Get(string csKey)
        {
            object cResult = null;

            try
            {
                // A missing key yields null. A null key throws inside TryGetValue, which is caught
                // and also yields null.
                if ( !m_cDictionary.TryGetValue(csKey, out cResult) )
                {
                    cResult = null;
                }
            }
            catch { cResult = null; }

            return cResult;
        }

        public static bool Set(string csKey, object cObj)
        {
            bool bResult = false;

            try
            {
                // Overwrites an existing entry instead of failing on a duplicate key; null values
                // are accepted.
                if (m_cDictionary.ContainsKey(csKey))
                {
                    m_cDictionary[csKey] = cObj;
                }
                else
                {
                    m_cDictionary.Add(csKey, cObj);
                }

                bResult = true;
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public static bool Delete(string csKey)
        {
            bool bResult = false;

            try
            {
                // False when the key was absent; a null key is caught and also gives false.
                bResult = m_cDictionary.Remove(csKey);
            }
            catch
            {
                bResult = false;
            }

            return bResult;
        }

        public static void Reset()
        {
            m_cDictionary.Clear();
        }

        public static int NCount
        {
            get
            {
                return SgDBVars.m_cDictionary.Count;
            }
        }


        private static Dictionary<string, Object> m_cDictionary = new Dictionary<string, object>();
    }
}
