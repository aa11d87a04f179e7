using System;
using System.Globalization;
using System.Threading;
using System.Xml;
using Exception = System.Exception;

namespace ZenriTra
{
    /// <summary>
    /// Video di aiuto dei dialoghi: legge l'elenco dei video (AnpCommon.UrlPathVideoFile, in inglese
    /// UrlPathVideoFileEN) e apre nel browser quello della chiave passata dal dialogo.
    /// </summary>
    class AnpDownloadVideoMng
    {
        public static void ShowVideo(string csKey)
        {
            try
            {
                string csUrl = GetVideoUrl(csKey);

                if (String.IsNullOrEmpty(csUrl))
                {
                    AnpCommon.AnpMessageError("Video not found: " + csKey);
                    return;
                }

                AnpCommon.GoToUrl(csUrl);
            }
            catch (Exception ex)
            {
                AnpCommon.AnpMessageError("Problems reading the video list\n\n" + ex.Message);
            }
        }

        /// <summary>
        /// Indirizzo del video di chiave csKey: l'elemento (o l'attributo KEY/NAME) uguale alla chiave,
        /// col suo testo o attributo URL/LINK.
        /// </summary>
        public static string GetVideoUrl(string csKey)
        {
            string csList = Thread.CurrentThread.CurrentUICulture.Name == "it-IT" ? AnpCommon.UrlPathVideoFile : AnpCommon.UrlPathVideoFileEN;

            XmlDocument cXmlDocument = new XmlDocument();
            cXmlDocument.Load(csList);

            return FindUrl(cXmlDocument, csKey);
        }

        public static string FindUrl(XmlDocument cXmlDocument, string csKey)
        {
            foreach (XmlNode cNode in cXmlDocument.DocumentElement.SelectNodes("//*"))
            {
                bool bMatch = String.Equals(cNode.Name, csKey, StringComparison.OrdinalIgnoreCase);

                if (!bMatch && cNode.Attributes != null)
                {
                    foreach (XmlAttribute cAttr in cNode.Attributes)
                    {
                        string csAttr = cAttr.Name.ToUpper(CultureInfo.InvariantCulture);

                        if ((csAttr == "KEY" || csAttr == "NAME" || csAttr == "ID") && String.Equals(cAttr.Value, csKey, StringComparison.OrdinalIgnoreCase))
                        {
                            bMatch = true;
                        }
                    }
                }

                if (!bMatch)
                {
                    continue;
                }

                if (cNode.Attributes != null)
                {
                    foreach (XmlAttribute cAttr in cNode.Attributes)
                    {
                        string csAttr = cAttr.Name.ToUpper(CultureInfo.InvariantCulture);

                        if (csAttr == "URL" || csAttr == "LINK" || csAttr == "HREF")
                        {
                            return cAttr.Value.Trim();
                        }
                    }
                }

                XmlNode cUrl = cNode.SelectSingleNode("URL|url|Url|LINK|link|Link");

                if (cUrl != null)
                {
                    return cUrl.InnerText.Trim();
                }

                if (!cNode.HasChildNodes || cNode.FirstChild is XmlText)
                {
                    return cNode.InnerText.Trim();
                }
            }

            return null;
        }
    }
}
