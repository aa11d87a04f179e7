/*
 * Reads the province and municipality tables embedded in the assembly as Norrimex.Dll.province.txt
 * and Norrimex.Dll.comuni.txt, one semicolon-separated record per line. Province lines are
 * code;name and municipality lines are province;name;code. Each call opens the resource again and
 * scans it from the top, so every lookup costs a full read and returns the first matching line.
 * GetProvinciaFromComune chains two scans: the municipality first, then its province.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Norrimex
{
    public static class ProvinceComuniProcedures
    {
        /// <summary>
        /// Builds AnData(name, code) from each line in file order. A line with fewer than two
        /// fields throws; the exception is shown via MessageBox and false is returned, with the
        /// list holding only the lines read so far.
        /// </summary>
        public static Boolean GetProvince(out List<AnData> cProvince)
        {
            cProvince = new List<AnData>();

            StreamReader sr = null;

            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.province.txt"));
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    AnData cProv = new AnData(sList[1], sList[0]);

                    cProvince.Add(cProv);
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox(ex.Message);
                return false;
            }
            finally
            {
                if (sr != null) sr.Close();
            }

            return true;
        }

        /// <summary>
        /// A null or empty csSiglaProv returns every municipality; otherwise only lines whose first
        /// field equals it exactly are kept. Lines without exactly three fields are skipped, and
        /// any exception returns false without a message.
        /// </summary>
        public static Boolean GetComuni(string csSiglaProv, out List<AnData> cComuni)
        {
            StreamReader sr = null;
            cComuni = new List<AnData>();

            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.comuni.txt"));
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    if (sList.Length == 3)
                    {
                        if (String.IsNullOrEmpty(csSiglaProv) || (csSiglaProv == sList[0]))
                        {

                            AnData cComune = new AnData(sList[1], sList[2], sList[0]);

                            cComuni.Add(cComune);
                        }
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                sr.Close();
            }

            return true;
        }

        /// <summary>
        /// Returns the name for a province code, or "" when the code is absent or on any error.
        /// </summary>
        public static string GetProvinciaByCode(string csCodeProv)
        {
            StreamReader sr = null;
            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.province.txt"));
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    if (csCodeProv == sList[0])
                    {
                        return sList[1];
                    }
                }
            }
            catch
            {
                return "";
            }
            finally
            {
                sr.Close();
            }

            return "";
        }
        /// <summary>
        /// Code and section are concatenated before being compared with the third field, e.g. "A12"
        /// and "B" match a line whose code is "A12B". Returns "" when absent or on error.
        /// </summary>
        public static string GetComuneByCode(string csCode, string csCodeSez)
        {
            StreamReader sr = null;

            string sValToFind = csCode + csCodeSez;

            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.comuni.txt"));
                string line;

                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    if (sValToFind == sList[2])
                    {
                        return sList[1];
                    }
                }
            }
            catch
            {
                return "";
            }
            finally
            {
                sr.Close();
            }

            return "";
        }

        /// <summary>
        /// Exact match on the code field; the AnData gets name, code and province in that order. An
        /// exception shows its message and returns false.
        /// </summary>
        public static Boolean GetComuneFromCode(string csCode, out AnData cComune)
        {
            cComune = null;


            StreamReader sr = null;
            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.comuni.txt"));
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    if (csCode == sList[2])
                    {
                        cComune = new AnData(sList[1], sList[2], sList[0]);

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Program.MessageBox(ex.Message);
                return false;
            }
            finally
            {
                sr.Close();
            }

            return false;
        }

        public static Boolean GetProvinciaFromComune(string csCodeComune, out AnData cProvincia)
        {
            cProvincia = null;

            AnData cComune;
            Boolean bOk = GetComuneFromCode(csCodeComune, out cComune);
            if (!bOk)
            {
                return false;
            }

            StreamReader sr = null;
            try
            {
                sr = new StreamReader(Assembly.GetExecutingAssembly().
                        GetManifestResourceStream("Norrimex.Dll.province.txt"));
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    string[] sList = line.Split(';');

                    // The province is found by comparing each province code with cComune.Value2.
                    // The method returns false when either the municipality or the province is not
                    // found.
                    if (sList[0] == cComune.Value2.ToString())
                    {
                        cProvincia = new AnData(sList[1], sList[0]);

                        return true;
                    }
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                sr.Close();
            }

            return false;
        }
    }
}
