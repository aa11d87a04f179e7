using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace ReMap
{
    /*
    Read this
    https://developers.google.com/kml/documentation/kml_tut#div_setting_altitude_modes
*/

    class SgKMLHelper
    {
        private string m_csError;
        public string CsError
        {
            get { return m_csError; }
        }

        /*
    // ************************************************************************
    // MakeKMLFromList
    //
    /// <summary>
    /// crea il file kml grazie alla lista->quella di tutte le entità da creare nel file kml
    /// </summary>
    // ************************************************************************
    */
        public bool MakeKMLFromList(string csFilename, List<SgCadObject> cList)
        {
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

            // Solids are split out and written after all other entities through AddSolids. From
            // here on cList refers only to the non-solid entities.
            List<SgCadObject> cSolids = new List<SgCadObject>();
            List<SgCadObject> cAltrEnts = new List<SgCadObject>();
            foreach (SgCadObject cObj in cList)
            {
                if (cObj != null && cObj.IsSolid) cSolids.Add(cObj);
                else cAltrEnts.Add(cObj);
            }
            cList = cAltrEnts;

            try
            {
                // creo il file kml->in cui alloco le informazioni da scrivere
                SgFileKML cSgKMLFile = new SgFileKML(csFilename);
                // tengo traccia del nome del layer precedente, perchè mi trovo i nomi dei layer rimescolati
                string csPrecLayerName = string.Empty;
                bool bIsPrecLayerNameCreated = false;

                for (int i = 0; i < cList.Count; i = i + 1)
                {
                    // The progress bar is updated every 10 entities, counted over the non-solid
                    // list.
                    if (i % 10 == 0) Program.PROGRESSBAR.SetProgressBarValue(i);

                    SgCadObject cCadObj = cList[i];
                    if (cCadObj == null) continue;

                    // A new Folder opens every time the layer name changes between neighbouring
                    // entities. Unsorted input can therefore produce several folders for the same
                    // layer.
                    if (csPrecLayerName != cCadObj.LayerName)
                    {
                        if (!bIsPrecLayerNameCreated)
                        {
                            cSgKMLFile.AddEntity(CreateLayer(cCadObj.LayerName));
                            bIsPrecLayerNameCreated = true;
                        }
                        else cSgKMLFile.AddEntity("</Folder>" + CreateLayer(cCadObj.LayerName));
                        csPrecLayerName = cCadObj.LayerName;
                    }
                    cSgKMLFile.AddEntity(cCadObj.GetSubEntity());
                }
                cSgKMLFile.AddSolids(cSolids, cList.Count);

                SgFileKML.SerializeStatus eSerializeStatus = cSgKMLFile.Serialize();
                if (eSerializeStatus != SgFileKML.SerializeStatus.SERIALIZED)
                {
                    m_csError = cSgKMLFile.CsError;
                    return false;
                }
            }
            catch (Exception ex)
            {
                m_csError = ex.Message;
                return false;
            }
            return true;
        }

        /*
    // ************************************************************************
    // CreateInLineStyle
    //
    /// <summary>
    /// crea la sezione style nel KML file sostituendo man mano i parametri, noto che se il colore
    /// non è definito lo mette nero
    /// </summary>
    // ************************************************************************
    */
        public static string CreateInLineStyle(params object[] cList)
        {
            if (cList == null) return "";

            // parametri di default
            string color = "ff000000";
            // By default the width is taken from the text-height setting, and the label scale uses
            // that same number.
            double lineWidth = (double)Properties.Settings.Default.g_heightText;
            string heightText = "";

            int i = 0;
            foreach (object o in cList)
            {
                if (o != null)
                {
                    switch (i)
                    {
                        case 0:
                            Type t = o.GetType();
                            if (t.Name == "Int32")
                                color = SgUtil.GetHexColorFrom((int)o);
                            else
                                color = o.ToString();
                            break;
                        case 1:
                            lineWidth = System.Convert.ToDouble(o);
                            break;
                        case 2:
                            heightText = o.ToString();
                            break;
                        case 3:
                            break;
                    }
                }
                i++;
            }


            // la linea riporta tutte le informazioni del colore e dello spessore
            string sLine = string.Format("\n<LineStyle><color>{0}</color><width>{1}</width></LineStyle>\n" +
                                         "<PolyStyle><color>{0}</color></PolyStyle>\n", color, lineWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));


            string sIconStyle = string.Empty, sLebelStyle = string.Empty;
            {
                // With no icon given, IconStyle gets an empty Icon element.
                if (!string.IsNullOrEmpty(heightText)) heightText = "<href>" + heightText + "</href>";
                sIconStyle = string.Format("\n<IconStyle>\n<Icon>{0}</Icon></IconStyle>\n", heightText);
                sLebelStyle = string.Format("\n<LabelStyle>\n<scale>{0}</scale></LabelStyle>\n", lineWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return ("<Style>" + sLine + sIconStyle + sLebelStyle + "</Style>");// ritorno la stringa
        }

        /*
    // ************************************************************************
    // CreateLayer
    //
    /// <summary>
    /// in un file kml è consigliabile inserire le entità secondo criteri ben stabiliti
    /// uno di questi è quello del nome del livello, in modo da raggruppare le geometrie in cartelle
    /// </summary>
    // ************************************************************************
    */
        public static string CreateLayer(string csLayerName)
        {
            // e' corretta con 0
            return string.Format("<Folder>\n<name>{0}</name>\n<open>0</open>\n\n", System.Security.SecurityElement.Escape(csLayerName));
        }

        /*
    // ************************************************************************
    // CreateInLineStyle
    //
    /// <summary>
    /// crea un inlinestyle a partire dal colore di un oggetto acad
    /// </summary>
    // ************************************************************************
    */
        [Obsolete("Sostituito con quello parametrizzato, è possibile passare direttamente il color index")]
        public static string CreateInLineStyle(System.Drawing.Color cColor)
        {
            string color = SgUtil.GetHexColorFrom(cColor);
            // ritorno il formato standard kml per il colore
            return CreateInLineStyle(color);
        }
    }
}
