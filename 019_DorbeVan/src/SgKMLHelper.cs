/*
 * Builds KML text fragments and writes a KML file from a list of CAD objects. CreateInLineStyle
 * turns optional positional values into an inline Style element with line, polygon and,
 * optionally, icon parts. CreateLayer opens a Folder for one layer name. MakeKMLFromList walks the
 * objects in order, opens a Folder whenever the layer name changes and closes the one before it,
 * adds each object's own fragment to an SgFileKML, then serializes it. Failures return false and
 * leave their text in m_csError.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.EditorInput;

using Autodesk.AutoCAD.Interop;
using Autodesk.AutoCAD.Interop.Common;
using System.Drawing;
using System.Windows.Forms.Design;


namespace DorbeVan
{
    class SgKMLHelper
    {
        /// <summary>
        /// Set only when MakeKMLFromList fails and never cleared, so after a successful call it can
        /// still hold an earlier message.
        /// </summary>
        private string m_csError;

        public string CsError
        {
            get { return m_csError; }
        }

        /// <summary>
        /// Il metodo inizializza lo stile inline da passare al kml
        /// Non fornendo il parametro lo stile resistuisce un colore nero e width = 1
        /// </summary>
        /// <param name="cList">Nell'ordine: il colore (in formato hexa con bit A attivo 1FFFFFFF oppure color index),
        /// la width delle linee (1.5 = 1.5 pollici ; 0 = linea sottile per ogni risoluzione),
        /// il path dell'icona e la scala dell'icona</param>
        /// <returns>La stringa che serializza il tag Style inline</returns>
        public static string CreateInLineStyle(params object[] cList)
        {
            // Only an explicit null array returns empty; a call with no arguments gets an empty
            // array and yields a Style with all defaults.
            if (cList == null)
                return string.Empty;

            // The defaults are opaque black in KML aabbggrr order, width 1, no icon and scale 1.
            string csColor = "ff000000";
            double dWidth = 1;
            string csIconPath = String.Empty;

            double dScale = 1;
            int nPosition = 0;
            // nPosition counts every element, nulls included, so a null keeps its slot:
            // CreateInLineStyle(null, 2.5) keeps black and sets width 2.5. Elements after the
            // fourth are ignored.
            foreach (object cElem in cList)
            {
                if (cElem == null)
                {
                    nPosition++;
                    continue;
                }

                switch (nPosition)
                {
                    case 0:
                        Type t = cElem.GetType();

                        // Only an Int32 is treated as an AutoCAD color index and converted through
                        // SgUtil.GetHexColorFrom; any other type, including other integer types,
                        // is written with ToString.
                        if (t.Name.Equals("Int32"))
                        {
                            csColor = SgUtil.GetHexColorFrom(Convert.ToInt32(cElem));
                            break;
                        }

                        csColor = cElem.ToString();
                        break;

                    case 1:
                        dWidth = Convert.ToDouble(cElem);
                        break;

                    case 2:
                        csIconPath = cElem.ToString();
                        break;

                    case 3:
                        dScale = Convert.ToDouble(cElem);
                        break;
                }

                nPosition++;
            }

            //Stile linee e colori
            string csLineStyle = string.Format("\n<LineStyle><color>{0}</color><width>{1}</width></LineStyle>\n" +
                     "<PolyStyle><color>{0}</color></PolyStyle>\n",
                     csColor, dWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));


            //Stile icona
            string csIconStyle = string.Empty;
            // The IconStyle part is written only when an icon path was given, and its scale uses
            // the invariant decimal point, as the width does above.
            if (!string.IsNullOrEmpty(csIconPath))
            {
                csIconStyle = string.Format("\n<IconStyle><scale>{0}</scale>\n" +
                    "<Icon><href>{1}</href></Icon></IconStyle>\n",
                    dScale.ToString(System.Globalization.CultureInfo.InvariantCulture), csIconPath);
            }

            string strTmp = "<Style>" + csLineStyle + csIconStyle +  "</Style>";

            return strTmp;
        }

        /// <summary>
        /// Crea il Layer
        /// Creato apposta per le necessità di google classi di ordinamento e nascondimento
        /// </summary>
        /// <param name="csLayerName">Nome del layer</param>
        /// <returns>La stringa che apre il tag Folder del layer</returns>
        public static string CreateLayer(string csLayerName)
        {
            // The name is XML-escaped, so A&B becomes A&amp;B. The Folder is left open, and the
            // caller must add the closing tag.
            string csLayer = string.Format("<Folder>\n" +
                                          "<name>{0}</name>\n" +
                                          "<open>0</open>\n\n",
                                          System.Security.SecurityElement.Escape(csLayerName));

            return csLayer;
        }

        [Obsolete("Sostituito con quello parametrizzato, è possibile passare direttamente il color index")]
        public static string CreateInLineStyle(System.Drawing.Color cColor)
        {
            // Passes the hex text as a string, so it reaches position 0 through the ToString
            // branch.
            string csColor = SgUtil.GetHexColorFrom(cColor);
            return CreateInLineStyle(csColor);
        }

        public bool MakeKMLFromList(string csFilename, List<SgCadObject> cList)
        {
            #region Controlli e dichirazioni

            if (string.IsNullOrEmpty(csFilename))
            {
                m_csError = "csFilename is null";
                return false;
            }

            if (cList == null)
            {
                m_csError = "cList is null";
                return false;
            }
            
            #endregion

            try
            {
                SgFileKML cFileKML = new SgFileKML(csFilename);

                string strLayer    =  string.Empty;
                // Becomes true when the first Folder opens and stays true. It decides whether a
                // layer change must first close the previous Folder and whether one closing tag is
                // added at the end.
                bool bIsFirstLayer = false;

                foreach (SgCadObject cElement in cList)
                {
                    if(cElement == null)
                        continue;

                    // Grouping follows input order, so only adjacent elements share a Folder:
                    // layers A, B, A give three Folders. strLayer starts empty, so leading
                    // elements with an empty layer name go before any Folder.
                    if (strLayer != cElement.CsLayerName)
                    {
                        if (!bIsFirstLayer)
                        {
                            cFileKML.AddEntity(CreateLayer(cElement.CsLayerName));
                            bIsFirstLayer = true;
                            
                        }
                        else
                            cFileKML.AddEntity("</Folder>" + CreateLayer(cElement.CsLayerName));

                        strLayer = cElement.CsLayerName;
                    }

                    cFileKML.AddEntity(cElement.GetSubEntity());                    
    
                }

                // Closes the last Folder; if none was opened, nothing is added.
                if (bIsFirstLayer)
                    cFileKML.AddEntity("</Folder>");

                //Serializzo
                SgFileKML.SerializeStatus status = cFileKML.Serialize();

                if (status != SgFileKML.SerializeStatus.SERIALIZED)
                {
                    m_csError = cFileKML.CsError;
                    return false;
                }
            }
            catch(Exception e)
            {
                // Exceptions from building the file, its fragments or serializing become false,
                // with their message kept.
                m_csError = e.Message;
                return false;
            }

            return true;
        }
    }
}
