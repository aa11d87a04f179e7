/*
 * Moves survey book data between the drawing engine and WGS84 geographic coordinates, both ways,
 * using XML files shared with the external GE plugin executable. For an import, the plugin is
 * launched with a command word and the XML it leaves at a fixed path is read right after the
 * launch call returns; the XML becomes a GPS book and may also yield a raster image, which is
 * georeferenced with an affine transform. For an export, the book is first written to a temporary
 * XML file of stations, alignments, contours, fiducial triangles and KML fragments in CDATA, and
 * the plugin is then launched to consume it. Local engine coordinates are converted to geographic
 * ones the same way throughout: offset, inverse Euler rotation about the base GPS station's
 * vertex, then cartesian-to-WGS84. The readers of the book share engine state: when
 * RototraslaFiduciali is set they switch the MISCOBJ option off, reprocess, read, and then switch
 * it back on and reprocess.
 */
using System;
using System.Windows;
using System.Xml;
using System.Windows.Interop;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using Norrimex;
using System.Windows.Threading;
using GeoCalc;
using AnJobs;
using System.Net;
using System.Net.Sockets;
using System.Globalization;
using FC.GEPluginCtrls.HttpServer;
using ZenriTra;
using AnGeoAffine = ReMap.AnGeoAffine;

namespace Norrimex
{
	/// <summary>
	/// Holds only static members: every method works on the shared Program managers (EngineMng,
	/// LayerMng, PromptMng) and the file paths in AnCommon, so calls act on whatever document is
	/// currently open.
	/// </summary>
	internal class AnWgs84CoordMng
	{
      /// <summary>
      /// Import runs in a fixed order: a new document, an empty image layer, the plugin launch,
      /// then the read of the plugin's XML. A false result from FileNew stops everything before the
      /// plugin starts.
      /// </summary>
      internal static void ImportGoogleEarth()
      {
         bool ret;

         ret = AnMenuController.FileNew();

         if (ret == false)
            return;

         long nLayerId;
         string csLayer = "ANP_ESTRATTI_IMG";
         // Create gives the layer's id through nLayerId, and Clear then empties the layer, so
         // images left from an earlier import in the same layer are removed before new ones are
         // inserted.
         Program.LayerMng.Create(csLayer, 7, out nLayerId);
         Program.LayerMng.Clear(csLayer);

         // If the plugin file is missing, a message is shown and the import stops, but the new
         // document and the cleared layer are already in place.
         string csGEPluginPath = AnCommon.GEPluginFilePath;
         if (File.Exists(csGEPluginPath) == false)
         {
            Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csGEPluginPath + " " + LanguageRes.Language.msgNotFound + ".");
            return;
         }

         // "ImportAnalist" is the command word passed to the plugin. ImportFileXmlGE reads
         // whatever is at GEImportFilePath as soon as this call returns.
         AnUtility.ProcessStart(csGEPluginPath, "ImportAnalist", true);

         // The boolean result is not checked, so InitializeControls runs whether or not the XML
         // produced a book (no file, wrong root count or import="NO" all give false).
         ImportFileXmlGE();         
         Program.InitializeControls();
      }

      /// <summary>
      /// Attiva Google Earth sulle coordinate indicate e legge dal Xml le coordinate scelte.
      /// </summary>
      internal static bool CatchCoordFromGE(ref double dLat, ref double dLong)
      {
         // The values passed in through dLat and dLong seed the plugin's view. On success both are
         // replaced by the values read back from the export XML.
         string csGEPluginPath = AnCommon.GEPluginFilePath;
         if (File.Exists(csGEPluginPath) == false)
         {
            Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csGEPluginPath + " " + LanguageRes.Language.msgNotFound + ".");
            return false;
         }

         // The command is "Remap" followed by the two doubles joined with spaces. Double-to-string
         // concatenation uses the current culture, so 45.5 becomes "45,5" where comma is the
         // decimal separator.
         AnUtility.ProcessStart(csGEPluginPath, "Remap " + dLat + " " + dLong, true);

         // The export file is checked only after the plugin call returns. A missing file shows a
         // message without the trailing period used by the plugin-path message.
         string csExportPath = AnCommon.GEExportFilePath;
         if (File.Exists(csExportPath) == false)
         {
            Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csExportPath + " " + LanguageRes.Language.msgNotFound);
            return false;
         }

         XmlDocument doc = new XmlDocument();
         // A null XmlResolver stops XmlDocument from fetching external DTDs or entities while
         // loading.
         doc.XmlResolver = null;
         doc.Load(csExportPath);

         // Exactly one GOOGLEEXPORT element is required anywhere in the document; none or several
         // give false and leave both coordinates unchanged.
         XmlNodeList colNodes = doc.DocumentElement.SelectNodes("//GOOGLEEXPORT");
         if (colNodes.Count != 1)
            return false;

         XmlNode node = colNodes[0];
         string csImport = node.Attributes["import"].InnerText;
         // Only the exact text "NO" counts as a refusal; any other value of the import attribute
         // lets the read go on.
         if (csImport == "NO")
            return false;

         // The "//" steps match LATITUDINE at any depth under GOOGLEEXPORT, and exactly one such
         // node must exist.
         colNodes = doc.DocumentElement.SelectNodes("//GOOGLEEXPORT//LATITUDINE");
         if (colNodes.Count == 1)
         {
            string csItem = colNodes[0].InnerText;
            // dLat is written before the longitude is checked. If LONGITUDINE is then missing or
            // repeated, the method returns false with dLat already changed and dLong still at its
            // old value.
            dLat = AnUtility.ConvertToDouble(csItem);
         }
         else
            return false;

         colNodes = doc.DocumentElement.SelectNodes("//GOOGLEEXPORT//LONGITUDINE");
         if (colNodes.Count == 1)
         {
            string csItem = colNodes[0].InnerText;
            dLong = AnUtility.ConvertToDouble(csItem);
         }
         else
            return false;

         return true;
      }

      /// <summary>
      /// Esporta libretto in formato Kmz.
      /// </summary>
      internal static void EsportaFileKmz()
      {
         // Export to KMZ: options come from the dialog, the book is written to the temporary XML,
         // and the plugin is launched with the SaveKml command.
         bool ret;
         AnExportGEDlg dlg = new AnExportGEDlg();
         ret = Program.ShowDialog(dlg);
         if (ret == false)
            return;
         
         bool bExportOtherEnt = dlg.IsExportOtherEnt;
         bool bExportCont = dlg.IsExportContourn;
         string csStyleName = dlg.StyleName;
         // A leading space lets the style be appended as a second argument: style "Red" gives the
         // argument string "SaveKml Red", and an empty style leaves plain "SaveKml".
         if (string.IsNullOrEmpty(csStyleName) == false)
            csStyleName = " " + csStyleName;

 
         // The XML is written before the plugin path is checked, so a missing plugin still leaves
         // a freshly written temporary file behind.
         ret = EsportaFileXmlLibretto(bExportCont, bExportOtherEnt);
         if (ret == false)
            return;

         string csGEPluginPath = AnCommon.GEPluginFilePath;
         if (File.Exists(csGEPluginPath) == false)
         {
            Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csGEPluginPath + " " + LanguageRes.Language.msgNotFound + ".");
            return;
         }

         AnUtility.ProcessStart(csGEPluginPath, "SaveKml" + csStyleName, true);
      }

      /// <summary>
      /// Same flow as EsportaFileKmz, but the plugin gets only the style name as its arguments,
      /// with no command word and no added space. An empty style launches it with an empty argument
      /// string.
      /// </summary>
      public static void ViewLibInGE()
      {
         AnExportGEDlg dlg = new AnExportGEDlg();
         if (Program.ShowDialog(dlg) == false)
            return;

         bool bExportOtherEnt = dlg.IsExportOtherEnt;
         bool bExportCont = dlg.IsExportContourn;
         string csStyleName = dlg.StyleName;

         bool ret = EsportaFileXmlLibretto(bExportCont, bExportOtherEnt);
         if (ret == false)
            return;

         string csGEPluginPath = AnCommon.GEPluginFilePath;
         if (File.Exists(csGEPluginPath) == false)
         {
            Program.MessageBox(LanguageRes.Language.msgAttFile + " " + csGEPluginPath + " " + LanguageRes.Language.msgNotFound + ".");
            return;
         }

         AnUtility.ProcessStart(csGEPluginPath, csStyleName, true);
      }

      /// <summary>
      /// Returns false when the import file is missing, GOOGLEIMPORT is not unique, or import is
      /// "NO". Otherwise it creates the book from the POINT list, optionally inserts and
      /// georeferences one image, and returns true.
      /// </summary>
      public static bool ImportFileXmlGE()
      {
         AnGlobalStationGPS cBaseGPS = null;
         ObservableCollection<AnGlobalStationGPS> cPointsList = new ObservableCollection<AnGlobalStationGPS>();      
       
         string csImportPath = AnCommon.GEImportFilePath;
         if (File.Exists(csImportPath) == false)
            return false;

         XmlDocument doc = new XmlDocument();
         doc.XmlResolver = null;
         doc.Load(csImportPath);

         XmlNodeList colNodes = doc.DocumentElement.SelectNodes("//GOOGLEIMPORT");
         if (colNodes.Count != 1)
            return false;

         XmlNode node = colNodes[0];
         string csImport = node.Attributes["import"].InnerText;
         if (csImport == "NO")
            return false;

         // POINT nodes are taken in document order and named "1", "2", … by position.
         // rettangoloWgs84 keeps the names of the points tagged as corners, in the slots BL=0,
         // TL=1, TR=2, BR=3; a corner no point is tagged with stays null.
         colNodes = doc.DocumentElement.SelectNodes("//GOOGLEIMPORT//POINTS//POINT");
         string[] rettangoloWgs84 = new string[4];
         for (int i = 0; i < colNodes.Count; i++)
         {
            XmlNode item = colNodes[i];
            // Latitude, Longitude and Z are read as attributes through AnUtility.ConvertToDouble;
            // the point's Rectangle tag is read from the same attribute set below.
            double dLat = AnUtility.ConvertToDouble(item.Attributes["Latitude"].InnerText);
            double dLong = AnUtility.ConvertToDouble(item.Attributes["Longitude"].InnerText);
            double dAlt = AnUtility.ConvertToDouble(item.Attributes["Z"].InnerText);
            string csName = (i + 1).ToString();
            AnGlobalStationGPS cNewGpsWgs84 = new AnGlobalStationGPS(csName);
            cNewGpsWgs84.Latitudine = dLat;
            cNewGpsWgs84.Longitudine = dLong;
            cNewGpsWgs84.Altitudine = dAlt;
            
            // Every attribute is scanned, but only Rectangle is used. If two points carry the same
            // corner tag, the later one overwrites the slot.
            foreach (XmlAttribute attr in item.Attributes)
            {
               if (attr.Name == "Rectangle")
               {
                  if (attr.InnerText == "BL")
                     rettangoloWgs84[0] = csName;
                  else if (attr.InnerText == "TL")
                     rettangoloWgs84[1] = csName;
                  else if (attr.InnerText == "TR")
                     rettangoloWgs84[2] = csName;
                  else if (attr.InnerText == "BR")
                     rettangoloWgs84[3] = csName;
               }               
            }

            // The first POINT becomes the base station and every later one is added to its point
            // list. With no POINT nodes, cBaseGPS stays null and an empty list is handed to
            // CreateLibrettoGps.
            if (i == 0)
               cBaseGPS = cNewGpsWgs84;
            else
               cPointsList.Add(cNewGpsWgs84);
         }

         Program.EngineMng.CreateLibrettoGps(cBaseGPS, cPointsList);

         // The image is inserted at this default-constructed point. Its final placement comes from
         // the georeferencing below, not from this centre.
         AnPoint3d cImageCenter = new AnPoint3d();

         // An image is processed only when there is exactly one IMAGE element whose import
         // attribute is "OK". Its text is the image path, and nWidth/nHeight are parsed with
         // Convert.ToInt32.
         colNodes = doc.DocumentElement.SelectNodes("//GOOGLEIMPORT//IMAGE");
         if (colNodes.Count == 1)
         {
            XmlNode item = colNodes[0];
            string csResult = item.Attributes["import"].InnerText;
            if (csResult == "OK")
            {
               string csLayer = "ANP_ESTRATTI_IMG";
               long nLayerId;
               Program.LayerMng.Create(csLayer, 7, out nLayerId);

               string csPath = item.InnerText;
               int nWidth = Convert.ToInt32(item.Attributes["nWidth"].InnerText);
               int nHeight = Convert.ToInt32(item.Attributes["nHeight"].InnerText);

               double dX, dY;
               // GetDimensionLib gives the book's extent, which is divided by the pixel sizes.
               // Because nWidth and nHeight are ints promoted to double, a zero size gives
               // infinity here rather than an exception.
               Program.EngineMng.GetDimensionLib(out dX, out dY);
               double dMap = dY / nWidth;
               double dMapY = dX / nHeight;
               dMap = dMapY = 1;  // non riesco a risolvere il buco di precisione che si crea, quindi forzo per ora.

               long nImageId;
               Program.PromptMng.InsertRasterImage(csPath, cImageCenter, csLayer, dMap, dMapY, out nImageId);
               
               List<AnPoint3d> imagePoints;
               // The stretch points are the inserted image's corners in drawing units, and
               // GePoints resolves the corner names to real points. Both lists are indexed the
               // same way below, so they must come back in matching order.
               Program.PromptMng.GetImageStreachPoints(nImageId, out imagePoints);
               List<AnPoint3d> realPoints = Program.EngineMng.GePoints(rettangoloWgs84);
                  
               // Scelgo i punti BL, TL, TR per l'affine e il georeferenziamento.
               List<AnPoint3d> imagePointsBase = new List<AnPoint3d>();
               // Indices 0, 1 and 3 are taken from both lists, so each chosen image corner is
               // paired with the real point at the same position. Three non-collinear pairs are
               // enough to fix a 2D affine transform.
               imagePointsBase.Add(imagePoints[0]);
               imagePointsBase.Add(imagePoints[1]);
               imagePointsBase.Add(imagePoints[3]);
               List<AnPoint3d> realPointsTo = new List<AnPoint3d>();
               realPointsTo.Add(realPoints[0]);
               realPointsTo.Add(realPoints[1]);
               realPointsTo.Add(realPoints[3]);
               
               // The source points (CreateFrom) are set before the destination points
               // (CreateToNew2), and only then is the transform applied to the image through
               // GeorefImage.
               AnGeoAffine cAffine = new AnGeoAffine();
               cAffine.CreateFrom(imagePointsBase);
               cAffine.CreateToNew2(realPointsTo);
               Program.PromptMng.GeorefImage(nImageId, cAffine);
            }
         }
         
         return true;
      }
      
      /// <summary>
      ///  Crea file Xml da cui leggere il libretto per l'esportazione in file Kmz.
      /// </summary>
      static bool EsportaFileXmlLibretto(bool bExportCont = true, bool bExportOtherLayers = true)
      {
         string csExportPath = AnCommon.GETmpFilePath;
         // The old temporary file is removed first, so after an early false return there is no
         // stale file for the plugin to read.
         if (File.Exists(csExportPath))
            File.Delete(csExportPath);

         if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
         {
            AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 0);
            AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
         }
         
         // The current affine state is saved and the affine is turned off, so the coordinates
         // written below come from the engine with the affine inactive. The saved value is put
         // back once the book objects are written.
         int isActive = AnJobs.Analist.AffineIsActive(Program.EngineMng.m_hEngine);         
         AnJobs.Analist.AffineSetActive(Program.EngineMng.m_hEngine, 0);
      
         List<AnObject> colLib;
         bool bResult = Program.EngineMng.GetLibretto(out colLib);
         if (bResult == false)
         {
            if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
            { 
               AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 1);
               AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
            }

            Program.MessageBox(LanguageRes.Language.msgNoBlocketFound);
            return false;
         }
                  
         // Trovo la prima stazione Gps disponibile
         AnGlobalStationGPS cBaseGPS = null;
         // Only the first GPS station is looked up here. Whether it exists decides if polygons are
         // written as plain Poligono elements (no GPS) or later as KML contours (GPS present).
         foreach (AnObject cObj in colLib)
         {
            if (cObj is AnStationGPS)
            {
               AnStationGPS cStGps = cObj as AnStationGPS;
               Program.EngineMng.GetGlobalStationGps(cStGps, out cBaseGPS);
               break;
            }
         }
         
         // Apro il file Xml
         XmlTextWriter writer = new XmlTextWriter(csExportPath, System.Text.Encoding.UTF8);
         // The writer writes no XML declaration and no indentation. Every Write* helper below must
         // leave its elements balanced, because they all share this one root.
         writer.WriteStartElement("root");

         foreach (AnObject cObj in colLib)
         {
            // The type checks run in order and only the first match writes. Objects of any other
            // type are skipped, and AnPolygon is written only when contours are requested and the
            // book has no GPS station.
            if (cObj is AnStationCel)
            {
               AnStationCel cStationCel = cObj as AnStationCel;
               WriteStationCelXml(ref writer, cStationCel);
            }
            else if (cObj is AnStationGPS)
            {
               AnStationGPS cStationGps = cObj as AnStationGPS;
               WriteStationGpsXml(ref writer, cStationGps);
            }
            else if (cObj is AnAllineamento)
            {
               AnAllineamento cAll = cObj as AnAllineamento;
               WriteAllineamentoXml(ref writer, cAll);
            }
            else if (bExportCont && cBaseGPS == null && cObj is AnPolygon)
            {
               AnPolygon cPolygon = cObj as AnPolygon;
               WriteContornoXml(ref writer, cPolygon);
            }
            else if (cObj is AnStationPF)
            {
               AnStationPF cStationFid = cObj as AnStationPF;
               WriteFiducialiXml(ref writer, cStationFid);
            }
         }

         // The affine state and then MISCOBJ are restored before the offset loop, so dDiffX/dDiffY
         // are read with the engine back in its original settings.
         AnJobs.Analist.AffineSetActive(Program.EngineMng.m_hEngine, isActive);

         if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
         {
            AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 1);
            AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
         }
            
         // The offset is the X/Y of the first GPS station, or, when the book has none, of the
         // first cell station. Every exported drawing coordinate has this offset subtracted before
         // conversion; with neither station type it stays 0,0.
         double dDiffX = 0;
         double dDiffY = 0;
         foreach (AnObject cObj in colLib)
         {
            // When a GPS base exists, cell stations are skipped by the first condition and the
            // loop stops at the first GPS station, which also fetches cBaseGPS again.
            if (cBaseGPS == null && cObj is AnStationCel)
            {
               AnStationCel cStationCel = cObj as AnStationCel;               
               double dTmpx = 0;
               double dTmpy = 0;
               double dTmpz = 0;
               int ptType;
               Program.EngineMng.GetCoord(cStationCel.Name, out dTmpx, out dTmpy, out dTmpz, out ptType);

               dDiffX = dTmpx;
               dDiffY = dTmpy;
               break;
            }
            else if (cObj is AnStationGPS)
            {
               AnStationGPS cStationGPS = cObj as AnStationGPS;
               Program.EngineMng.GetGlobalStationGps(cStationGPS, out cBaseGPS);
                              
               double dTmpx = 0;
               double dTmpy = 0;
               double dTmpz = 0;
               int ptType;
               Program.EngineMng.GetCoord(cStationGPS.Name, out dTmpx, out dTmpy, out dTmpz, out ptType);

               dDiffX = dTmpx;
               dDiffY = dTmpy;
               break;
            }
         }

         // OtherEntities is opened only when there is a GPS base and at least one KML block is
         // requested. The matching close below uses the same test, so the element stays balanced.
         if (cBaseGPS != null)
         {
            if (bExportCont || bExportOtherLayers)
               writer.WriteStartElement("OtherEntities");
         }

         if (bExportCont && cBaseGPS != null)
         {
            string csKmlConturni;
            // The contours and the other layers each go into their own CDATA section inside the
            // same OtherEntities element. Without a GPS base no KML is produced at all, since the
            // conversion needs its vertex.
            GetKmlContorniEntities(cBaseGPS, dDiffX, dDiffY, out csKmlConturni);

            writer.WriteCData(csKmlConturni);
         }

         if (bExportOtherLayers && cBaseGPS != null)
         {
            string csKmlOtherEntities;
            GetKmlOtherEntities(cBaseGPS, dDiffX, dDiffY, out csKmlOtherEntities);
            
            writer.WriteCData(csKmlOtherEntities);
         }

         if (cBaseGPS != null)
         {
            if (bExportCont || bExportOtherLayers)
               writer.WriteEndElement();
         }

         // This closes "root". Close flushes the writer and releases the file for the plugin.
         writer.WriteEndElement();
         writer.Close();

         return true;
      }

      /// <summary>
      /// Converts only the layer named by the LayerPoligoni setting. csKml stays empty when that
      /// layer is missing, hidden or frozen.
      /// </summary>
      static void GetKmlContorniEntities(AnGlobalStationGPS cBaseGPS, double dDiffX, double dDiffY, out string csKml)
      {
         csKml = "";

         double dBaseX = cBaseGPS.VertexBX;
         double dBaseY = cBaseGPS.VertexBY;
         double dBaseZ = cBaseGPS.VertexBZ;
         // The Euler transform is built from the base station's vertex, and the same vertex is
         // added back after the inverse rotation in GetKmlLayerEntities.
         AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf(dBaseX, dBaseY, dBaseZ);
        
         // Poligoni
         AnLayer cLayer;
         bool found = Program.LayerMng.GetLayerByName(Properties.Settings.Default.LayerPoligoni, out cLayer);
         if (found)
         {
            if (cLayer.IsVisible == false || cLayer.IsFrozen)
               return;

            GetKmlLayerEntities(cLayer, cBaseGPS, cEuBaseTrasf, dBaseX, dBaseY, dBaseZ, dDiffX, dDiffY, ref csKml);
         }
      }

      /// <summary>
      /// Appends KML for every visible, unfrozen layer except those IsLayerLibretto reports, in the
      /// order GetAllLayers returns them.
      /// </summary>
      static void GetKmlOtherEntities(AnGlobalStationGPS cBaseGPS, double dDiffX, double dDiffY, out string csKml)
      {
         csKml = "";

         double dBaseX = cBaseGPS.VertexBX;
         double dBaseY = cBaseGPS.VertexBY;
         double dBaseZ = cBaseGPS.VertexBZ;
         AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf(dBaseX, dBaseY, dBaseZ);
         
         // Altri livelli
         List<AnLayer> colLayers;
         Program.LayerMng.GetAllLayers(out colLayers);
         foreach(AnLayer cLayer in colLayers)
         {
            if (cLayer.IsVisible == false || cLayer.IsFrozen)
               continue;

            // Se il layer e` di stampa libretto oppure disegno allora lo salto.
            if (AnDrawMng.IsLayerLibretto(cLayer.Name))
               continue;

            GetKmlLayerEntities(cLayer, cBaseGPS, cEuBaseTrasf, dBaseX, dBaseY, dBaseZ, dDiffX, dDiffY, ref csKml);
         }      
      }
      
      /// <summary>
      /// Appends one KML element per supported entity of the layer to csKml. Entities of other
      /// types add nothing. A locked layer is unlocked for the read and locked again at the end.
      /// </summary>
      static void GetKmlLayerEntities(AnLayer cLayer, AnGlobalStationGPS cBaseGPS, AnEuleroTrasf cEuBaseTrasf, double dBaseX, double dBaseY, double dBaseZ, double dDiffX, double dDiffY, ref string csKml)
      {
         bool isLocked = false;
         // isLocked records whether this method did the unlocking, so only layers that were locked
         // on entry are locked again.
         if (cLayer.IsLocked)
         {
            Program.LayerMng.SetLocked(cLayer.Name, false);
            isLocked = true;
         }

         List<long> entitiesIds;
         Program.LayerMng.GetEntitiesArrayFromLayer(cLayer.Name, "", out entitiesIds);
         foreach (long id in entitiesIds)
         {
            // An entity color index of 256 is replaced by the layer's color index. ConvertToDouble
            // on the layer value, followed by the int cast, drops any fractional part.
            int colIndex = Program.PromptMng.GetColorByEntityId(id);
            if (colIndex == 256)
               colIndex = (int)AnUtility.ConvertToDouble(cLayer.ColorIndex);
            
            // The entity type is compared as a string against the enum names, so the type text
            // must match LINE, TEXT and the others exactly.
            string csType = Program.PromptMng.GetEntityType(id);            
            if (csType == AnEntityType.LINE.ToString()) 
            {
               AnPoint3d l1, l2;
               Program.PromptMng.GetPointsFromLineId(id, out l1, out l2);

               // Conversion chain used for every entity: subtract the offset from X and Y only (Z
               // is left as is), apply the inverse Euler rotation, add the base vertex, then
               // convert to WGS84. With an offset of (1000, 2000), a point at (1010, 2005, 3)
               // enters the rotation as (10, 5, 3).
               double dLinex = l1.X - dDiffX;
               double dLiney = l1.Y - dDiffY;
               double dLinez = l1.Z;
               cEuBaseTrasf.TrasformPointInv(ref dLinex, ref dLiney, ref dLinez);

               double lat1, long1, alt1;
               // This call takes its outputs in longitude, latitude, altitude order, and GetGradi
               // turns the angles into the degree values written in the coordinates string.
               AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dLinex, dBaseY + dLiney, dBaseZ + dLinez, out long1, out lat1, out alt1);
              
               dLinex = l2.X - dDiffX;
               dLiney = l2.Y - dDiffY;
               dLinez = l2.Z;
               cEuBaseTrasf.TrasformPointInv(ref dLinex, ref dLiney, ref dLinez);

               double lat2, long2, alt2;
               AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dLinex, dBaseY + dLiney, dBaseZ + dLinez, out long2, out lat2, out alt2);

               // Lines, polylines and circles get width 2. Their altitudes are formatted by
               // string.Format with the current culture.
               string csStyle = CreateInLineStyle(colIndex, 2);
               csKml += string.Format("<Placemark>\n<name>line_{0}</name>\n{1}\n<LineString>\n<tessellate>1</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n{2},{3},{4} {5},{6},{7}\n</coordinates>\n</LineString>\n</Placemark>\n\n", 
                                       id, 
                                       csStyle, 
                                       AnConvertAngle.GetGradi(long1), 
                                       AnConvertAngle.GetGradi(lat1), 
                                       alt1, 
                                       AnConvertAngle.GetGradi(long2), 
                                       AnConvertAngle.GetGradi(lat2), 
                                       alt2);
            }
            else if (csType == AnEntityType.TEXT.ToString()) 
            {
               // A text entity becomes a point placemark whose name and description are both the
               // text itself. Its style carries only the color, so the width and label scale keep
               // the default 1.
               string csText = Program.PromptMng.GetTextFromId(id);

               AnPoint3d pt = Program.PromptMng.GetTextPositionFromId(id);
               double dX = pt.X - dDiffX;
               double dY = pt.Y - dDiffY;
               double dZ = pt.Z;
               cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

               double dLatRes = 0;
               double dLongRes = 0;
               double dAltRes = 0;
               AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dX, dBaseY + dY, dBaseZ + dZ, out dLatRes, out dLongRes, out dAltRes);

               string csStyle = CreateInLineStyle(colIndex);
               csKml += string.Format("<Placemark>\n<name>{0}</name>\n{1}\n<description>{0}</description>\n<Point>\n<coordinates>\n{2}, {3}, {4}</coordinates>\n</Point>\n</Placemark>\n\n",
                                        csText,
                                        csStyle,
                                        AnConvertAngle.GetGradi(dLatRes),
                                        AnConvertAngle.GetGradi(dLongRes),
                                        dAltRes);
            }
            else if ((csType == AnEntityType.LWPOLYLINE.ToString()) || (csType == AnEntityType.POLYLINE.ToString()))
            {
               // Each polyline vertex becomes one coordinate tuple followed by a space and a
               // newline, and the whole list goes into a single LineString named polyline_<id>.
               string csPolyName = "polyline_" + id.ToString();
               List<AnPoint3d> pts;
               double dElev;
               Program.PromptMng.GetPoints3DFromPolylineId(id, out pts, out dElev);

               string csKmlCoords = "";
               foreach (AnPoint3d pt in pts)
               {
                  double dX = pt.X - dDiffX;
                  double dY = pt.Y - dDiffY;
                  double dZ = pt.Z;
                  cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

                  double dLatRes = 0;
                  double dLongRes = 0;
                  double dAltRes = 0;
                  AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dX, dBaseY + dY, dBaseZ + dZ, out dLatRes, out dLongRes, out dAltRes);

                  csKmlCoords += AnConvertAngle.GetGradi(dLatRes) + "," + AnConvertAngle.GetGradi(dLongRes) + "," + dAltRes + " \n";
               }

               string csStyle = CreateInLineStyle(colIndex, 2);
               string csResult = string.Format("<Placemark>\n<name>{0}</name>\n{1}\n<LineString>\n<tessellate>1</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n{2}\n</coordinates>\n</LineString>\n</Placemark>\n\n",
                                                csPolyName,
                                                csStyle,
                                                csKmlCoords);
               
               csKml += csResult;
            }
            else if (csType == AnEntityType.CIRCLE.ToString()) 
            { 
               string csCircleName = "circle_" + id.ToString();

               AnPoint3d cenPnt;
               double dRadius;
               Program.PromptMng.GetCircleFromId(id, out cenPnt, out dRadius);

               // A circle is written as a LineString through 51 points from GetCirclePoints, so
               // the outline is drawn without a fill.
               List<AnPoint3d> outPts = AnUtility.GetCirclePoints(51, cenPnt, dRadius, 1);
               string csKmlCoords = "";
               foreach (AnPoint3d pt in outPts)
               {
                  double dX = pt.X - dDiffX;
                  double dY = pt.Y - dDiffY;
                  double dZ = pt.Z;
                  cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

                  double dLatRes = 0;
                  double dLongRes = 0;
                  double dAltRes = 0;
                  AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dX, dBaseY + dY, dBaseZ + dZ, out dLatRes, out dLongRes, out dAltRes);

                  csKmlCoords += AnConvertAngle.GetGradi(dLatRes) + "," + AnConvertAngle.GetGradi(dLongRes) + "," + dAltRes + " \n";
               }

               string csStyle = CreateInLineStyle(colIndex, 2);
               string csResult = string.Format("<Placemark>\n<name>{0}</name>\n{1}\n<LineString>\n<tessellate>1</tessellate>\n<altitudeMode>clampToGround</altitudeMode>\n<coordinates>\n{2}\n</coordinates>\n</LineString>\n</Placemark>\n\n",
                                                csCircleName,
                                                csStyle,
                                                csKmlCoords);

               csKml += csResult;
            }
            else if (csType == AnEntityType.IMAGE.ToString())
            {
               // A local HTTP server is created on the loopback address, port 8080, serving
               // ServerFolderPath, and started for every image entity. Any exception from creating
               // or starting it is swallowed, and the export goes on.
               try
               {
                  GEServer cServer = new GEServer(IPAddress.Loopback, 8080, AnCommon.ServerFolderPath);
                  cServer.Start();
               }
               catch { }
               
               string csUrl;
               AnPoint3d cInsertPoint;
               double dWidth, dHeight;
               bool res = Program.PromptMng.GetRasterImageFromId(id, out csUrl, out cInsertPoint, out dWidth, out dHeight);
               if (res)
               {
                  List<AnPoint3d> imagePoints;
                  Program.PromptMng.GetImageStreachPoints(id, out imagePoints);
                     
                  // The image is copied into the served folder as raster_<id>.jpg whatever its
                  // source format, so the overlay's href can name it on the same port.
                  string csImageName = "raster_" + id.ToString() + ".jpg";
                  string csPath = AnCommon.ServerFolderPath + "\\" + csImageName; 
                  if (File.Exists(csPath))
                     File.Delete(csPath);

                  // The read-only flag is cleared so a later export can delete the copy:
                  // File.Delete throws on a read-only file.
                  File.Copy(csUrl, csPath, true);
                  FileInfo file = new FileInfo(csPath);
                  file.IsReadOnly = false;
                                                                                   
                  // Each stretch point goes through the same conversion chain, but its altitude is
                  // written as 0 in the overlay.
                  List<string> outCoords = new List<string>();            
                  foreach (AnPoint3d pt in imagePoints)
                  {
                     double dX = pt.X - dDiffX;
                     double dY = pt.Y - dDiffY;
                     double dZ = pt.Z;
                     cEuBaseTrasf.TrasformPointInv(ref dX, ref dY, ref dZ);

                     double dLatRes = 0;
                     double dLongRes = 0;
                     double dAltRes = 0;
                     AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + dX, dBaseY + dY, dBaseZ + dZ, out dLatRes, out dLongRes, out dAltRes);

                     outCoords.Add(string.Format("{0},{1},{2} ", AnConvertAngle.GetGradi(dLatRes), AnConvertAngle.GetGradi(dLongRes), 0));                   
                  }

                  string csRasterPath = "http://localhost:8080/" + csImageName;
                 
                  // gx:LatLonQuad needs four corners, so at least four stretch points are
                  // required. They are written in the order 0, 3, 2, 1, the first corner and then
                  // the remaining three in reverse.
                  csKml += string.Format("<GroundOverlay>\n<name>raster_{0}</name>\n<Icon><href>{1}</href></Icon>\n<gx:LatLonQuad>\n<coordinates>\n{2} {3} {4} {5}</coordinates>\n</gx:LatLonQuad>\n</GroundOverlay>\n\n", 
                                          id, 
                                          csRasterPath, 
                                          outCoords[0], 
                                          outCoords[3], 
                                          outCoords[2], 
                                          outCoords[1]);
               }
            }
         }

         if (isLocked)
         {
            Program.LayerMng.SetLocked(cLayer.Name, true);
         }
      }
      
      /// <summary>
      /// Builds an inline KML Style from positional arguments: 0 is the color, 1 the width, 2 the
      /// icon href, and any further position is ignored. A null argument keeps the default for its
      /// position.
      /// </summary>
      public static string CreateInLineStyle(params object[] cList)
      {
         if (cList == null)
            return "";

         string csCol = "ff000000";
         double dWidth = 1.0;
         string csIcon = "";

         int i = 0;
         foreach (object cPar in cList)
         {         
            if (cPar != null)
            {
               switch (i)
	            {
                  case 0:
                     // Only a boxed Int32 is treated as a color index and passed to
                     // GetHexColorFrom. A long or any other type goes through ToString and is used
                     // as the color text.
                     Type type = cPar.GetType();
                     if (type.Name == "Int32")
                       csCol = AnUtility.GetHexColorFrom((int)cPar);
                     else
                        csCol = cPar.ToString();
                     break;
                  case 1:
                     dWidth = Convert.ToDouble(cPar);
                     break;
                  case 2:
                     csIcon = cPar.ToString();
                     break;
                  case 3:
                     break;
                  default:
                     break;
	            }
            }
            i++;
         }

         // The same color is used for both LineStyle and PolyStyle. Width and scale use the
         // current culture's ToString, so CreateInLineStyle(5, 2) gives the color from index 5,
         // width 2 and label scale 2.
         string input1 = string.Format("\n<LineStyle><color>{0}</color><width>{1}</width></LineStyle>\n<PolyStyle><color>{0}</color></PolyStyle>\n", csCol, dWidth.ToString());
         string input2 = string.Empty;
         string input3 = string.Empty;
         
         if (!string.IsNullOrEmpty(csIcon))
            csIcon = "<href>" + csIcon + "</href>";
         
         // IconStyle is always emitted. With no icon, its Icon element is simply empty.
         input2 = string.Format("\n<IconStyle>\n<Icon>{0}</Icon></IconStyle>\n", csIcon);
         input3 = string.Format("\n<LabelStyle>\n<scale>{0}</scale></LabelStyle>\n", dWidth.ToString());

         return "<Style>" + input1 + input2 + input3 + "</Style>";
      }
      
      static void WriteFiducialiXml(ref XmlTextWriter writer, AnStationPF cStation)
      {
         List<AnPointPF> colPoints = new List<AnPointPF>();        
         // Coordinates are gathered for the station's points that GetCoord resolves; unresolved
         // points are left out of the vertex buffer.
         cStation.GetItems(colPoints);

         // The buffer is initialised before this station's points are added, so each call to
         // WriteFiducialiXml triangulates its own station only.
         Analist.VertexBufferInit();
         
         double x, y, z;
         int type;
         foreach (AnPointPF cP in colPoints)
         {
            bool res = Program.EngineMng.GetCoord(cP.Name, out x, out y, out z, out type);
            if (res)
            {
               AnPoint3d cIn = new AnPoint3d(x, y, z);
               Analist.VertexBufferAdd(cIn);
            }
         }

         List<AnPoint3d> outCol = new List<AnPoint3d>();         
         // TriangleGetItems returns the triangle vertices as a flat list, three per triangle. The
         // loop steps by three and so expects a count that is a multiple of three.
         Analist.TriangleGetItems(Program.EngineMng.m_hEngine, outCol);

         int nCount = outCol.Count;
         for (int i = 0; i < nCount; i += 3)
         {
            AnPoint3d p1 = outCol[i];
            AnPoint3d p2 = outCol[i+1];
            AnPoint3d p3 = outCol[i+2];
            WriteTriangleFidXml(ref writer, p1, p2, p3);
         }
      }

      /// <summary>
      /// Writes one triangle as a closed Poligono of four Vertice elements, the first vertex
      /// repeated at the end. It is named "Fiduciale" with Colore "3", and coordinates use "f5" in
      /// the current culture.
      /// </summary>
      static void WriteTriangleFidXml(ref XmlTextWriter writer, AnPoint3d cP1, AnPoint3d cP2, AnPoint3d cP3)
      {
         writer.WriteStartElement("Poligono");
         writer.WriteElementString("Name", "Fiduciale");
         writer.WriteElementString("Colore", "3");

         writer.WriteStartElement("Punti"); 

         writer.WriteStartElement("Vertice"); 
         writer.WriteElementString("X", cP1.X.ToString("f5"));
         writer.WriteElementString("Y", cP1.Y.ToString("f5"));
         writer.WriteElementString("Z", cP1.Z.ToString("f5"));
         writer.WriteEndElement(); 

         writer.WriteStartElement("Vertice"); 
         writer.WriteElementString("X", cP2.X.ToString("f5"));
         writer.WriteElementString("Y", cP2.Y.ToString("f5"));
         writer.WriteElementString("Z", cP2.Z.ToString("f5"));
         writer.WriteEndElement();        

         writer.WriteStartElement("Vertice"); 
         writer.WriteElementString("X", cP3.X.ToString("f5"));
         writer.WriteElementString("Y", cP3.Y.ToString("f5"));
         writer.WriteElementString("Z", cP3.Z.ToString("f5"));
         writer.WriteEndElement();

         writer.WriteStartElement("Vertice"); 
         writer.WriteElementString("X", cP1.X.ToString("f5"));
         writer.WriteElementString("Y", cP1.Y.ToString("f5"));
         writer.WriteElementString("Z", cP1.Z.ToString("f5"));
         writer.WriteEndElement();
         writer.WriteEndElement(); 

         writer.WriteEndElement(); 
      }
      
      /// <summary>
      /// The contour gets Colore "1", and only vertices whose point exists in the engine are
      /// written. The Punti element may therefore hold fewer points than the polygon, or none.
      /// </summary>
      static void WriteContornoXml(ref XmlTextWriter writer, AnPolygon cPolygon)
      {
         writer.WriteStartElement("Poligono");
         writer.WriteElementString("Name", cPolygon.Name);
         writer.WriteElementString("Colore", "1");

         writer.WriteStartElement("Punti");

         List<AnPolygonVertex> outCol = new List<AnPolygonVertex>();         
         cPolygon.GetItems(outCol);
         foreach (AnPolygonVertex cVertex in outCol)
         {
            if (Program.EngineMng.ExistPoint(cVertex.Name))
               WritePointCelXml(ref writer, cVertex.Name, "");
         }

         writer.WriteEndElement();
         writer.WriteEndElement();      
      }

      /// <summary>
      /// An alignment is written with an empty comment, followed by one Punto per squadro. Only
      /// each squadro's point name and comment are used; its two numeric values are not written.
      /// </summary>
      static void WriteAllineamentoXml(ref XmlTextWriter writer, AnAllineamento cAll)
      {
         writer.WriteStartElement("Allineamento");
         writer.WriteElementString("Name", cAll.Name);

         writer.WriteStartElement("Commento");
         writer.WriteCData("");
         writer.WriteEndElement();

         writer.WriteStartElement("Punti");

         List<AnSquadro> outCol = new List<AnSquadro>();         
         cAll.GetItems(outCol);
         string pn, com;
         double d, s;

         for (int i = 0; i < outCol.Count; i++)
         {            
            AnSquadro cSq = outCol[i];
            cSq.GetData(out pn, out com, out d, out s);
            WritePointCelXml(ref writer, pn, com);
         }
         
         writer.WriteEndElement();
         writer.WriteEndElement();
      }
            
      static void WritePointCelXml(ref XmlTextWriter writer, string csPointName, string csPointComm)
      {
         writer.WriteStartElement("Punto");
         writer.WriteElementString("Name", csPointName);

         writer.WriteStartElement("Commento");
         writer.WriteCData(csPointComm);
         writer.WriteEndElement();

         double x, y, z;
         int type;
         // Coordinates come straight from the engine's coordinate dictionary. Being out
         // parameters, x, y and z are always assigned before they are written.
         AnJobs.Analist.CoordDicGet(Program.EngineMng.m_hEngine, csPointName, out x, out y, out z, out type);

         writer.WriteElementString("X", x.ToString("f5"));
         writer.WriteElementString("Y", y.ToString("f5"));
         writer.WriteElementString("Z", z.ToString("f5"));

         writer.WriteEndElement();
      }

      /// <summary>
      /// Writes a cell station's own X/Y/Z, then one Punto for each of its measured points, using
      /// the point name and comment from GetData.
      /// </summary>
      static void WriteStationCelXml(ref XmlTextWriter writer, AnStationCel cStationCel)
      {
         writer.WriteStartElement("Stazione");
         writer.WriteElementString("Name", cStationCel.Name);

         writer.WriteStartElement("Commento");
         writer.WriteCData(cStationCel.Comm);
         writer.WriteEndElement();

         double x = 0.0;
         double y = 0.0;
         double z = 0.0;
         int type;
         Program.EngineMng.GetCoord(cStationCel.Name, out x, out y, out z, out type);

         writer.WriteElementString("X", x.ToString("f5"));
         writer.WriteElementString("Y", y.ToString("f5"));
         writer.WriteElementString("Z", z.ToString("f5"));
         
         writer.WriteStartElement("Punti");

         List<AnPointCel> outCol = new List<AnPointCel>();         
         cStationCel.GetItems(outCol);
         string pn, com;
         double dist, sius, siss, hRif;
         foreach (AnPointCel cPointCel in outCol)
         {
            cPointCel.GetData(out pn, out com, out dist, out sius, out siss, out hRif);
            WritePointCelXml(ref writer, pn, com);
         }
         
         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      /// <summary>
      /// Writes a GPS station with its local X/Y/Z and its GPS values: GpsX from longGps, GpsY from
      /// latGps and GpsZ from altGps, followed by its points under PuntiGps.
      /// </summary>
      static void WriteStationGpsXml(ref XmlTextWriter writer, AnStationGPS cStationGps)
      {
         double x = 0.0; 
         double y = 0.0; 
         double z = 0.0;
         int iYuse;
         Program.EngineMng.GetCoord(cStationGps.Name, out x, out y, out z, out iYuse);       

         string csName;
         double lat;
         double altGps;
         double longGps;
         double latGps;
         string csStComm;
         cStationGps.GetData(out csName, out csStComm, out longGps, out latGps, out altGps, out lat);
         
         writer.WriteStartElement("StazioneGps"); 
         writer.WriteElementString("Name", cStationGps.Name);
         
         writer.WriteStartElement("Commento");
         writer.WriteCData(csStComm);
         writer.WriteEndElement();

         writer.WriteElementString("X", x.ToString("f5")); 
         writer.WriteElementString("Y", y.ToString("f5")); 
         writer.WriteElementString("Z", z.ToString("f5")); 
         
         writer.WriteElementString("GpsX", longGps.ToString("f5")); 
         writer.WriteElementString("GpsY", latGps.ToString("f5")); 
         writer.WriteElementString("GpsZ", altGps.ToString("f5")); 

         writer.WriteStartElement("PuntiGps");

         List<AnPointGPS> outCol = new List<AnPointGPS>();         
         cStationGps.GetItems(outCol);
         foreach (AnPointGPS cPointGps in outCol)
         {           
            WritePointGpsXml(ref writer, cPointGps);
         }
         
         writer.WriteEndElement();
         writer.WriteEndElement();
      }

      static void WritePointGpsXml(ref XmlTextWriter writer, AnPointGPS cPoint)
      {
         writer.WriteStartElement("PuntoGps");
         writer.WriteElementString("Name", cPoint.Name);
         writer.WriteStartElement("Commento");
         writer.WriteCData(cPoint.Commento);
         writer.WriteEndElement();

         double x, y, z;
         int yuse;
         Program.EngineMng.GetCoord(cPoint.Name, out x, out y, out z, out yuse);

         writer.WriteElementString("X", x.ToString("f5"));
         writer.WriteElementString("Y", y.ToString("f5"));
         writer.WriteElementString("Z", z.ToString("f5"));

         string name, comm, other;
         double latG, lat, dist, sinxf, sinzf;
         // GpsX, GpsY and GpsZ are filled from GetData's second, third and fourth outputs, in that
         // order.
         cPoint.GetData(out name, out latG, out lat, out dist, out sinxf, out sinzf, out comm, out other);
         writer.WriteElementString("GpsX", latG.ToString("f5"));
         writer.WriteElementString("GpsY", lat.ToString("f5"));
         writer.WriteElementString("GpsZ", dist.ToString("f5"));

         writer.WriteEndElement();
      }
      
      /// <summary>
      /// Trasformo dalle coordinate della stazione base in coordinate Wgs84 
      /// e le passo a GeoCalc per il calcolo inverso.
      /// </summary>
      internal static bool TransformCoordWgs84Libretto()
      {
         // Unlike GetCoordsWgs84Libretto, this method does not switch MISCOBJ off first, so
         // coordinates are read with the engine in its current state.
         List<AnObject> colLib;
         bool result = Program.EngineMng.GetLibretto(out colLib);
         if (result == false)
         {
            Program.MessageBox(LanguageRes.Language.msgNoBlocketFound);
            return false;
         }

         List<GcPunto> punti = new List<GcPunto>();
         
         AnGlobalStationGPS cBaseGPS = null;
         // Every GPS station and its points are added to the list, and the first GPS station
         // becomes the base for the conversion. Without a GPS station a message is shown and
         // nothing is passed on.
         foreach (AnObject cObj in colLib)
         {
            if (cObj is AnStationGPS)
            {
               AnStationGPS cStGps = cObj as AnStationGPS;
               AnGlobalStationGPS cGlobGpsTmp;
               Program.EngineMng.GetGlobalStationGps(cStGps, out cGlobGpsTmp);
               if (cBaseGPS == null)
                  cBaseGPS = cGlobGpsTmp;

               GcPunto cPtBaseGPS = new GcPunto(cGlobGpsTmp.Name, cGlobGpsTmp.Latitudine, cGlobGpsTmp.Longitudine, cGlobGpsTmp.Altitudine, cGlobGpsTmp.Commento);
               punti.Add(cPtBaseGPS);
               
               foreach (AnGlobalStationGPS cGpsPt in cGlobGpsTmp.PointsList)
               {
                  GcPunto cPtDerGPS = new GcPunto(cGpsPt.Name, cGpsPt.Latitudine, cGpsPt.Longitudine, cGpsPt.Altitudine, cGpsPt.Commento);
                  punti.Add(cPtDerGPS);
               }
            }
         }

         if (cBaseGPS == null)
         {
            Program.MessageBox(LanguageRes.Language.msgNoStGpsFound);
            return false;
         }
       
         double dBaseX = cBaseGPS.VertexBX;
         double dBaseY = cBaseGPS.VertexBY;
         double dBaseZ = cBaseGPS.VertexBZ;
         AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf(dBaseX, dBaseY, dBaseZ);

         foreach (AnObject cObj in colLib)
         {
            if (cObj is AnStationCel)
            {
               AnStationCel cStationCel = cObj as AnStationCel;
               
               double x = 0;
               double y = 0;
               double z = 0;
               int yuse;
               // No offset is subtracted here: the engine coordinate goes straight into the
               // inverse rotation and then has the base vertex added, unlike the KML export, which
               // first removes dDiffX/dDiffY.
               Program.EngineMng.GetCoord(cStationCel.Name, out x, out y, out z, out yuse);
                
               cEuBaseTrasf.TrasformPointInv(ref x, ref y, ref z);
               
               double latLib, longLib, altLib;
               AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + x, dBaseY + y, dBaseZ + z, out longLib, out latLib, out altLib);
               GcPunto cPtLibGPS = new GcPunto(cStationCel.Name, AnConvertAngle.GetGradi(latLib), AnConvertAngle.GetGradi(longLib), altLib, cStationCel.Comm);
               punti.Add(cPtLibGPS);

               List<AnPointCel> colPointsCel = new List<AnPointCel>();
               cStationCel.GetItems(colPointsCel);

               foreach (AnPointCel cPointCel in colPointsCel)
               {
                  Program.EngineMng.GetCoord(cPointCel.Name, out x, out y, out z, out yuse);

                  cEuBaseTrasf.TrasformPointInv(ref x, ref y, ref z);
               
                  AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + x, dBaseY + y, dBaseZ + z, out longLib, out latLib, out altLib);
                  GcPunto cPtLibCel = new GcPunto(cPointCel.Name, AnConvertAngle.GetGradi(latLib), AnConvertAngle.GetGradi(longLib), altLib, cPointCel.Commento);
                  punti.Add(cPtLibCel);
               }
            }
         }

         // The main window handle gives the parent window for GeoCalc, which then runs its inverse
         // calculation on the collected points.
         var window = System.Windows.Forms.Control.FromHandle(Program.MainWindowHandle);
         GeoCalc.Program.StartGeoCalc(window, punti, GcConversionType.CalcInversa);

         return true;
      }
      
      /// <summary>
      /// Calcola le coordinate Wgs84 delle stazioni e dei punti del libretto.
      /// </summary>
      public static bool GetCoordsWgs84Libretto(out List<AnGlobalStationGPS> cPointsGpsList)
      {
         // The list is created before any check, so a caller gets an empty list when false is
         // returned.
         cPointsGpsList = new List<AnGlobalStationGPS>();
         
         if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
         { 
            AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 0);
            AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
         }
         
         List<AnObject> colLib;
         bool result = Program.EngineMng.GetLibretto(out colLib);
         if (result == false)
         {
            if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
            { 
               AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 1);
               AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
            }
            
            Program.MessageBox(LanguageRes.Language.msgNoBlocketFound);
            return false;
         }
                  
         AnGlobalStationGPS cBaseGPS = null;
         // The output order is: each GPS station followed by its points, then each cell station
         // followed by its points. A point measured from several stations appears once per
         // station.
         foreach (AnObject cObj in colLib)
         {
            if (cObj is AnStationGPS)
            {
               AnStationGPS cStGps = cObj as AnStationGPS;
               AnGlobalStationGPS cGlobGpsTmp;
               Program.EngineMng.GetGlobalStationGps(cStGps, out cGlobGpsTmp);
               if (cBaseGPS == null)
                  cBaseGPS = cGlobGpsTmp;

               cPointsGpsList.Add(cGlobGpsTmp);
               foreach (AnGlobalStationGPS cGpsPt in cGlobGpsTmp.PointsList)
               {
                  cPointsGpsList.Add(cGpsPt);
               }
            }
         }

         if (cBaseGPS == null)
         {
            // This return also restores MISCOBJ, so all three exit paths leave the option as it
            // was set before the book was read.
            if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
            { 
               AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 1);
               AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
            }
            
            Program.MessageBox(LanguageRes.Language.msgNoStGpsFound);
            return false;
         }
       
         double dBaseX = cBaseGPS.VertexBX;
         double dBaseY = cBaseGPS.VertexBY;
         double dBaseZ = cBaseGPS.VertexBZ;
         AnEuleroTrasf cEuBaseTrasf = new AnEuleroTrasf(dBaseX, dBaseY, dBaseZ);
         
         foreach (AnObject cObj in colLib)
         {
            if (cObj is AnStationCel)
            {
               AnStationCel cStationCel = cObj as AnStationCel;
               
               double x = 0;
               double y = 0;
               double z = 0;
               int yuse;
               Program.EngineMng.GetCoord(cStationCel.Name, out x, out y, out z, out yuse);
                
               cEuBaseTrasf.TrasformPointInv(ref x, ref y, ref z);
               
               double latLib, longLib, altLib;
               AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + x, dBaseY + y, dBaseZ + z, out longLib, out latLib, out altLib);
                              
               // Cell stations and their points are stored as AnGlobalStationGPS records with no
               // point list, their latitude and longitude in degrees through GetGradi.
               AnGlobalStationGPS cPointLibCel = new AnGlobalStationGPS(cStationCel.Name, cStationCel.Comm, null);              
               cPointLibCel.Latitudine = AnConvertAngle.GetGradi(latLib);
               cPointLibCel.Longitudine = AnConvertAngle.GetGradi(longLib);
               cPointLibCel.Altitudine = altLib;
                                             
               cPointsGpsList.Add(cPointLibCel);
               
               List<AnPointCel> colPointsCel = new List<AnPointCel>();
               cStationCel.GetItems(colPointsCel);

               foreach (AnPointCel cPointCel in colPointsCel)
               {
                  Program.EngineMng.GetCoord(cPointCel.Name, out x, out y, out z, out yuse);

                  cEuBaseTrasf.TrasformPointInv(ref x, ref y, ref z);
               
                  AnConvertAngle.ConvertCartesianeToWGS84(dBaseX + x, dBaseY + y, dBaseZ + z, out longLib, out latLib, out altLib);
                  AnGlobalStationGPS cPointLib = new AnGlobalStationGPS(cPointCel.Name, cPointCel.Commento, null);
                  cPointLib.Latitudine = AnConvertAngle.GetGradi(latLib);
                  cPointLib.Longitudine = AnConvertAngle.GetGradi(longLib);
                  cPointLib.Altitudine = altLib;
                  cPointsGpsList.Add(cPointLib);
               }
            }
         }


         if (Norrimex.Properties.Settings.Default.RototraslaFiduciali)
         { 
            AnJobs.Analist.OptSet(Program.EngineMng.m_hEngine, (int)enumOption.MISCOBJ, 1);
            AnJobs.Analist.EngineProcess(Program.EngineMng.m_hEngine, Program.EngineMng.m_hHandleHost);
         }

         return true;
      }

      /// <summary>
      /// Esporta coordinate Wgs84 su file CSV.
      /// </summary>
      /// <param name="csPath"></param>
      /// <returns></returns>
      public static bool EsportaFileWgs84Libretto(string csPath, bool bIsFormatSess)
      {
         // The target file is deleted before the book is checked, so a false result leaves no file
         // at csPath.
         if (File.Exists(csPath))
            File.Delete(csPath);

         List<AnGlobalStationGPS> cPointsGpsList;
         bool res = GetCoordsWgs84Libretto(out cPointsGpsList);
         if (res == false)
            return false;

         StreamWriter cStreamWriter = new StreamWriter(csPath);
        
         foreach (AnGlobalStationGPS cPointLib in cPointsGpsList)
         {
            // Numbers use the invariant culture, and the altitude has three decimals: a point "P1"
            // at 45.12, 9.5, 120.4567 with comment "c" gives "P1,45.12,9.5,120.457,c".
            string csLine = cPointLib.Name + "," + cPointLib.Latitudine.ToString(CultureInfo.InvariantCulture) + "," + cPointLib.Longitudine.ToString(CultureInfo.InvariantCulture) + "," + cPointLib.Altitudine.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointLib.Commento;
            // The alternative format writes LatSess and LongSess as they convert to string,
            // keeping the same name, altitude and comment columns.
            if (bIsFormatSess)
               csLine = cPointLib.Name + "," + cPointLib.LatSess + "," + cPointLib.LongSess + "," + cPointLib.Altitudine.ToString("f3", CultureInfo.InvariantCulture) + "," + cPointLib.Commento;
            cStreamWriter.WriteLine(csLine);               
         }

         cStreamWriter.Flush();
         cStreamWriter.Close();

         return true;
      }

      /// <summary>
      /// Converts each WGS84 point of the book into the chosen system. nFuso is passed as the zone
      /// to the Gauss-Boaga and UTM conversions, and names and comments are carried over.
      /// </summary>
      internal static bool TransformLibretto(AnTypeCoord cTypeCoord, int nFuso, out ObservableCollection<AnGlobalPoint> cPointsGBList)
      {
         cPointsGBList = new ObservableCollection<AnGlobalPoint>();
         
         List<AnGlobalStationGPS> cPointsGpsList;
         bool res = GetCoordsWgs84Libretto(out cPointsGpsList);
         if (res == false)
            return false;

         foreach (AnGlobalStationGPS cPointLib in cPointsGpsList)
         {
            double x = 0;
            double y = 0;
            // z starts as the altitude and is kept for Gauss-Boaga and UTM. Only the cartesian
            // conversion replaces it; any other type leaves x and y at 0.
            double z = cPointLib.Altitudine;
            if (cTypeCoord == AnTypeCoord.GaussBoaga)
            {
               AnConvertCoord.ConvertWGS84ToGaussBoaga(cPointLib.Longitudine, cPointLib.Latitudine, nFuso, out x, out y); 
            }
            else if (cTypeCoord == AnTypeCoord.UTM)
            {
               AnConvertCoord.ConvertWGS84ToUTM(cPointLib.Longitudine, cPointLib.Latitudine, nFuso, out x, out y);
            }
            else if (cTypeCoord == AnTypeCoord.Cartesiane)
            {
               // The cartesian conversion takes radians, so the degree values are converted first.
               double dLat = AnConvertCoord.GetRadianti(cPointLib.Latitudine);
               double dLong = AnConvertCoord.GetRadianti(cPointLib.Longitudine);
               AnConvertCoord.ConvertWGS84ToCartesiane(dLong, dLat, cPointLib.Altitudine, out x, out y, out z);
            }
         
            AnGlobalPoint cPointGlob = new AnGlobalPoint(cPointLib.Name, cPointLib.Commento);
            cPointGlob.Position = new AnPoint3d(x, y, z);
            
            cPointsGBList.Add(cPointGlob);
         }
      
         return true;
      }    
   }
}
