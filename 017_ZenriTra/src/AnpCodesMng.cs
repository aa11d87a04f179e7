/*
 * Keeps a catalogue of codes in an XML file, together with DWG files stored under block names.
 * Reading fills a table keyed by group name, each entry a list of codes, plus a list of the codes
 * in one requested group. Saving rebuilds the whole XML from such a table. The DWG helpers copy a
 * drawing into the codes folder under a given or generated name, and delete it by that name.
 */
using System;
using System.Collections.Generic;
using ZenriTra.Properties;
using System.Xml;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using System.IO;
using System.Collections;
using System.Windows.Forms;
using Exception = System.Exception;

namespace ZenriTra
{
    class AnpCodesMng
    {
        /// <summary>
        /// Both ref arguments are replaced with new collections at once, so what the caller passed
        /// in is dropped. Returns false only when neither the local file nor the fallback file
        /// exists; XML load errors propagate.
        /// </summary>
        public static bool ReadCodesFromXML(string csNomeGruppo, ref Hashtable cHtGroups, ref List<AnpCode> cCodesList)
        {
            cHtGroups = new Hashtable();
            cCodesList = new List<AnpCode>();

            string csFile = AnpCommon.LocalFileCodeXML;

            // A missing local copy is seeded from the fallback file. Saves always write the local
            // path, so later edits change only the copy.
            if (!File.Exists(csFile))
            {
                string csBCFile = AnpCommon.FileCodeXML;                

                if (!File.Exists(csBCFile))
                {
                    return false;
                }
                else
                {
                    File.Copy(csBCFile, csFile);
                }
            }

            XmlDocument cXmlDocument = new XmlDocument();
            cXmlDocument.Load(csFile);

            XmlNodeList aNodeList = cXmlDocument.DocumentElement.SelectNodes("//CODES//CODE");

            foreach (XmlNode cNode in aNodeList)
            {
                string csValue = cNode.InnerText;

                // Attributes are read by position, not by name: first the code name, then the
                // group, then the block name. This is the order SaveCodesToXML writes them in. A
                // CODE element with no attribute makes this index throw.
                AnpCode cCode = new AnpCode(cNode.Attributes[0].InnerText, csValue);

                if (cNode.Attributes.Count > 1)
                {
                    cCode.Group = cNode.Attributes[1].InnerText;
                }

                if (cNode.Attributes.Count > 2)
                {
                    cCode.DwgBlockName = cNode.Attributes[2].InnerText;
                }

                // An empty group falls back to the default resource text before filtering, so
                // passing that text as csNomeGruppo also returns the ungrouped codes.
                if (String.IsNullOrEmpty(cCode.Group))
                {
                    cCode.Group = AnpCustomResource.msgDefault;
                }

                List<AnpCode> aCodes;

                if (cHtGroups.ContainsKey(cCode.Group))
                {
                    aCodes = cHtGroups[cCode.Group] as List<AnpCode>;
                }
                else
                {
                    aCodes = new List<AnpCode>();
                }

                aCodes.Add(cCode);
                cHtGroups[cCode.Group] = aCodes;

                if (cCode.Group == csNomeGruppo)
                {
                    cCodesList.Add(cCode);
                }
            }

            return true;
        }

        /// <summary>
        /// Overwrites the local file with every code of every group. The group attribute comes from
        /// the table key, not from the code's own Group. Always returns true; save errors
        /// propagate.
        /// </summary>
        public static bool SaveCodesToXML(Hashtable cHtGroups)
        {
            XmlDocument cXmlDocument = new XmlDocument();

            XmlDeclaration xmldecl;
            xmldecl = cXmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);

            XmlElement cRoot = cXmlDocument.CreateElement("CODES");
            // With no document element yet, the reference node is null, so the declaration is
            // appended and the root element follows it.
            cXmlDocument.InsertBefore(xmldecl, cXmlDocument.DocumentElement);
            cXmlDocument.AppendChild(cRoot);

            foreach (string cs in cHtGroups.Keys)
            {
                List<AnpCode> aCodes = cHtGroups[cs] as List<AnpCode>;

                foreach (AnpCode cCode in aCodes)
                {
                    XmlElement cXmlCode = AddXmlNode(cXmlDocument, cRoot, "CODE", cCode.Description);
                    cXmlCode.SetAttribute("nome", cCode.Name);
                    cXmlCode.SetAttribute("gruppo", cs);
                    cXmlCode.SetAttribute("DwgBlock", cCode.DwgBlockName);
                }
            }

            cXmlDocument.Save(AnpCommon.LocalFileCodeXML);

            return true;
        }

        static XmlElement AddXmlNode(XmlDocument cXmlDocument, XmlElement cNode, string csParam, string csValue)
        {
            XmlElement cXmlNode = cXmlDocument.CreateElement("", csParam, "");
            XmlText cXmlText = cXmlDocument.CreateTextNode(csValue);

            cXmlNode.AppendChild(cXmlText);
            cNode.AppendChild(cXmlNode);

            return cXmlNode;
        }

        /// <summary>
        /// Counts up from 1 until "Blocco_N" matches no existing file name, ignoring the extension.
        /// With Blocco_1.dwg and Blocco_2.dwg present, the result is Blocco_3. The folder is listed
        /// only once, before counting.
        /// </summary>
        static string GetNewFileName()
        {
            string csPath = AnpCommon.FilesDwgCodesFolderPath;

            int iNum = 0;
            string[] aFiles = Directory.GetFiles(csPath);

            do
            {
                iNum += 1;
            }
            while (ExistModel("Blocco_" + iNum.ToString(), aFiles));

            return "Blocco_" + iNum.ToString();
        }

        static bool ExistModel(string csName, string[] csFiles)
        {
            foreach (string csFile in csFiles)
            {
                if (Path.GetFileNameWithoutExtension(csFile) == csName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When no name is given, a generated one is written back through csBlockName, even if the
        /// copy then fails. Errors are shown in a message box and are not rethrown.
        /// </summary>
        public static void SaveFileDwg(string csFilePath, ref string csBlockName)
        {
            if (String.IsNullOrEmpty(csBlockName))
            {
                csBlockName = GetNewFileName();
            }

            try
            {
                string csNewFile = AnpCommon.FilesDwgCodesFolderPath + @"\" + csBlockName + ".dwg";

                // Copia il file nel percorso desiderato
                if (File.Exists(csNewFile))
                {
                    // File.Copy without overwrite throws when the target exists, so an older file
                    // of the same name is removed first.
                    File.Delete(csNewFile);
                }

                File.Copy(csFilePath, csNewFile);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        public static void DeleteFileDwg(string csBlockName)
        {
            try
            {
                string csNewFile = AnpCommon.FilesDwgCodesFolderPath + @"\" + csBlockName + ".dwg";

                if (File.Exists(csNewFile))
                {
                    File.Delete(csNewFile);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }
    }
}
