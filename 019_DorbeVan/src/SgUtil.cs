using System;
using System.Collections.Generic;
using System.Text;

using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Security.Cryptography;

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
    public static class SgUtil
    {
        /// <summary>
        /// Metodo che legge il contenuto di un file e restituisce la rappresentazione in byte[]
        /// </summary>
        /// <param name="fileName">Filename completo</param>
        /// <returns>Ritorna il byte[]</returns>
        public static byte[] ReadFile(String fileName)
        {
            try
            {
                byte[] buff = null;
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                using (BinaryReader br = new BinaryReader(fs))
                {
                    // The length is cast to int and read in a single ReadBytes call. Any
                    // exception, such as a missing file, returns null.
                    long numBytes = new FileInfo(fileName).Length;
                    buff = br.ReadBytes((int)numBytes);

                    return buff;
                }
            }
            catch (Exception e) { return null; }
        }

        public enum eSaveRes { SAVED, NOT_SAVED, ERROR }


        /// <summary>
        /// Metodo che salva un'array di byte in un file
        /// </summary>
        /// <param name="CArray">Array di byte</param>
        /// <param name="csFileName">Nome del file completo</param>
        /// <param name="bSovrascrivi">Se TRUE e il file esiste, il file non viene salvato</param>
        /// <returns>Restituisce il valore della enum eSaveRes</returns>
        public static eSaveRes SaveDataTo(byte[] CArray, String csFileName, bool bSovrascrivi)
        {
            if (CArray == null)
                return eSaveRes.ERROR;

            if (string.IsNullOrEmpty(csFileName))
                return eSaveRes.ERROR;

            // The flag works the other way round from overwriting: when true, an existing file is
            // left untouched and NOT_SAVED is returned. Otherwise FileMode.Create truncates it.
            if (bSovrascrivi == true)
            {
                bool bExist = false;

                bExist = File.Exists(csFileName);

                if (bExist == true)
                    return eSaveRes.NOT_SAVED;
            }

            try
            {
                FileStream fs = new FileStream(csFileName, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                BinaryWriter bw = new BinaryWriter(fs);
                bw.Write(CArray);
                bw.Close();
            }
            catch
            {
                return eSaveRes.ERROR;
            }

            return eSaveRes.SAVED;
        }

        /// <summary>
        /// Restituisce la data nel formato dd-MM-yyyy
        /// </summary>
        /// <returns>Restituisce la data nel formato dd-MM-yyyy</returns>
        public static String GetToday()
        {
            return DateTime.Now.ToString("dd-MM-yyyy");
        }

        /// <summary>
        /// Restringe il cast da Controll a SgTextBoxUc
        /// Predispone Column, SovraColumn e Tipo.
        /// </summary>
        /// <param name="cControlsCollections">Controll collections</param>
        /// <param name="cFieldsList">Lista di campi</param>
        /// <returns>True se l'operazione è andata a buon fine, false altrimenti</returns>
        public static bool ControlsToFields(Control.ControlCollection cControlsCollections, out List<SgField> cFieldsList)
        {
            cFieldsList = null;

            if (cControlsCollections == null)
                return false;

            // An empty collection returns false with cFieldsList left null.
            if (cControlsCollections.Count == 0)
                return false;

            cFieldsList = new List<SgField>();


            try
            {
                // Every control must be an SgTextBoxUc. Any other control makes the foreach cast
                // throw, which shows a message and returns false, with cFieldsList still holding
                // the fields already added.
                foreach (SgTextBoxUc item in cControlsCollections)
                {
                    SgField field = new SgField();
                    
                    field.CsCompleteFieldName = item.CsTableFieldName;
                    field.CsField = item.CsFieldName;
                    field.CsValue = item.m_cTxtValue.Text;

                    if (field.EDbType == DbType.Double)
                    {

                        try
                        {
                            // Uses the current culture. A value that does not convert to the
                            // field's type is stored as "0".
                            Convert.ToDouble(field.CsValue); //Se lo riconverte allora l'ho formattato corretto
                        }
                        catch
                        {
                            field.CsValue = "0";
                        }
                    }


                    if (field.EDbType == DbType.Int32)
                    {
                        try
                        {
                            Convert.ToInt32(field.CsValue);
                        }
                        catch
                        {
                            field.CsValue = "0";
                        }
                    }

                    field.ImageData = item.CImageData;
                    
                    cFieldsList.Add(field);
                }
            }
            catch(Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Restituisce la SHA1 di una password
        /// </summary>
        /// <param name="csPassword">Password</param>
        /// <returns>Restituisce la SHA1 di una password</returns>
        public static string GetSHA1(string csPassword)
        {
            if(string.IsNullOrEmpty(csPassword))
                return string.Empty;

            // Encoding.Default is the machine's ANSI code page, so non-ASCII passwords can hash
            // differently on other systems. The result is 40 uppercase hex characters with no
            // dashes.
            return BitConverter.ToString(new SHA1CryptoServiceProvider().ComputeHash(Encoding.Default.GetBytes(csPassword))).Replace("-","");
        }

        /// <summary>
        /// Metodo di aiuto che permette di formare la intestazione della colonna, esempio
        /// string = "FattoriErosione" -> "Fattori Erosione"
        /// </summary>
        /// <param name="csStr">Stringa sulla graule eseguire la conversione</param>
        /// <returns>Restituisce la stringa convertita correttmente</returns>
        public static string LabelFormat(string csStr)
        {
            if (string.IsNullOrEmpty(csStr))
                return string.Empty;

            string csRes = csStr[0].ToString().ToUpper();

            for (int i = 1; i < csStr.Length; i++)
            {
                if (char.IsUpper(csStr[i]))
                    csRes += " " + char.ToLower(csStr[i]);
                else
                    csRes += csStr[i];
            }           

            return csRes;
        }

        /// <summary>
        /// Restituisce la colonna dal CompleteFileName : Esempio "Tabella1_Nome" ritorna Nome
        /// </summary>
        public static string GetLabelFromColumnName(string csCompleteFieldName)
        {
            if (string.IsNullOrEmpty(csCompleteFieldName))
                return string.Empty;

            string[] csVectCompleteField;
            string csColName;


            // Keeps the text after the last underscore: "Tabella1_Nome" gives "Nome". A name with
            // no underscore comes back whole.
            csVectCompleteField = csCompleteFieldName.Split('_');
            csColName = csVectCompleteField[csVectCompleteField.Length-1];

            if (csColName == null)
                return string.Empty;

            return csColName;
        }

        /// <summary>
        /// Restituisce un generatore di numeri pseudo-random
        /// Settato su un seed che è dato da MMddHHmmss
        /// </summary>
        public static Random MakeRandomGenerator()
        {
            // MMddHHmmss is at most 1231235959, which fits in an int. Generators made within the
            // same second get the same seed and the same sequence.
            int intSeed = System.Convert.ToInt32(string.Format("{0:MMddHHmmss}", System.DateTime.Now));
            return new Random(intSeed);
        }

        /// <summary>
        /// Metodo che effettua la conversione in array di oggetti
        /// </summary>
        /// <param name="cArray">Array di objectId</param>
        /// <param name="nErrors">Numero di errori rilevati durante l'operazione</param>
        public static SgCadObject[] ToSgCadObjectArray(ObjectId[] cArray, out int nErrors)
        {
            nErrors = 0;

            if (cArray == null)
                return null;

            // The result always has the input's length, including null slots for failures.
            SgCadObject[] cObjectArray = new SgCadObject[cArray.Length];

            for (int i = 0; i < cArray.Length; i++)
            {
                try
                {
                    cObjectArray[i] = new SgCadObject(cArray[i]);
                }
                catch
                {
                    nErrors++;
                    // A failed entry is left null in the result at the same index, and the
                    // caller's input array is changed to ObjectId.Null there.
                    cArray[i] = ObjectId.Null;
                }
            }

            return cObjectArray;
        }

        /// <summary>
        /// Il metodo effettua la conversione in double della stringa passata come parametro
        /// </summary>
        /// <param name="csExpression">Stringa passata</param>
        public static double ConvertToDouble(string csExpression)
        {
            System.Globalization.CultureInfo culeture = new System.Globalization.CultureInfo("en-US");
            System.Globalization.NumberFormatInfo ci = culeture.NumberFormat;

            // Commas become dots, so "1,5" gives 1.5. A string with both separators, such as
            // "1,234.5", becomes "1.234.5", does not parse, and gives 0.
            csExpression = csExpression.Replace(',', '.');

            Double d;
            // A failed TryParse leaves d at 0, so bad input is returned as 0 with no error.
            Double.TryParse(System.Convert.ToString(csExpression), System.Globalization.NumberStyles.Any, ci, out d);

            return d;
        }

        /// <summary>
        /// Il metodo permette di recuperare tutti gli oggetti del documento
        /// </summary>
        /// <returns>Ritorna la lista degli oggetti del documento</returns>
        public static List<SgCadObject> GetDocumentObjects()
        {
            List<SgLayer> cLayers = new List<SgLayer>();
            List<SgCadObject> cEntities = new List<SgCadObject>();

            SgLayerMng cLayerMng = new SgLayerMng();

            cLayerMng.GetLayers(out cLayers);

            Program.PROGRESSBAR.InizializeProgressBar("Lettura dei dati in corso...", cLayers.Count);

            int nProgressValue = 0;
            int nErrorsCounter = 0;

            foreach (SgLayer cLayer in cLayers)
            {
                // Cancelling discards everything collected so far and returns null.
                if (Program.PROGRESSBAR.CancelExecute) return null;

                // The bar advances for every layer, including skipped ones, so it reaches
                // cLayers.Count.
                Program.PROGRESSBAR.SetProgressBarValue(++nProgressValue);

                // Only layers that are visible, enabled and not frozen are read.
                if (cLayer.BIsVisible && cLayer.BIsEnabled && !cLayer.BIsFrozen)
                {
                    ObjectId[] cArray;

                    //Recupero gli elementi del layer corrente
                    cLayerMng.GetEntIdArrayFromLayer(cLayer.Name, "LINE,POLYLINE,LWPOLYLINE,CIRCLE,TEXT,MTEXT,IMAGE,INSERT", out cArray);
                        
                    try
                    {
                        //Aggiungo gli elementi all'array
                        int nLayerErrors;
                        // The added range can contain nulls for entities that failed to convert.
                        // They are counted here and reported once after the loop.
                        cEntities.AddRange(ToSgCadObjectArray(cArray, out nLayerErrors));
                        nErrorsCounter += nLayerErrors;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("Impossibile recuperare gli oggetti dal documento." +
                            "\nCausa errore: " + e.Message);
                        return null;
                    }
                }
            }

            //Mostro i messaggi di errore
            if (nErrorsCounter > 0)
                MessageBox.Show("Attenzione, alcune informazioni non sono state esportate perchè risultano cancellate." +
                    "\nNumero di oggetti non esportati: " + nErrorsCounter);

            return cEntities;
        }

        public static Int32 GetDocumentObjectsIdByFilter(string csFilter, out List<ObjectId> cEntities)
        {
            List<SgLayer> cLayers = new List<SgLayer>();
            cEntities = new List<ObjectId>();

            SgLayerMng cLayerMng = new SgLayerMng();

            cLayerMng.GetLayers(out cLayers);

            foreach (SgLayer cLayer in cLayers)
            {
                if (cLayer.BIsVisible && cLayer.BIsEnabled && !cLayer.BIsFrozen)
                {
                    ObjectId[] cArray;

                    //Recupero gli elementi del layer corrente
                    cLayerMng.GetEntIdArrayFromLayer(cLayer.Name, csFilter, out cArray);

                    try
                    {
                        //Aggiungo gli elementi all'array
                        cEntities.AddRange(cArray);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                        // On -1, cEntities still holds the ids gathered before the failure.
                        return -1;
                    }
                }
            }

            return cEntities.Count;
        }

        /// <summary>
        /// Restituisce il colore tramite l'indice colore proposto dalla denominazione
        /// aci(Autodesk colore standard)
        /// </summary>
        /// <param name="nIndex">Indice standard Autodesk</param>
        /// <returns>System.Drawing.Color</returns>
        public static System.Drawing.Color GetColor(int nIndex)
        {
            Autodesk.AutoCAD.Colors.Color cColor;
            // The index is cast to short, so the value must fit in a short.
            cColor = Autodesk.AutoCAD.Colors.Color.FromColorIndex(ColorMethod.None, (short)nIndex);

            return cColor.ColorValue;
        }

        /// <summary>
        /// Restituisce il color index standard Autodesk tramite il System.Drawing.Color
        /// </summary>
        /// <param name="cColor">System.Draiwing.Color</param>
        /// <returns>Il color index</returns>
        /// Note:
        ///     Se il color index risulta negativo allora è necessario controllare perchè è attivo il GreyScale Drawing:
        ///     http://civildrafthelp.com/autocad2011/index.html#!Documents/acolor.htm
        public static short GetColorIndex(System.Drawing.Color cColor)
        {
            Autodesk.AutoCAD.Colors.Color cColorAutodesk;
            cColorAutodesk = Autodesk.AutoCAD.Colors.Color.FromRgb(cColor.R, cColor.G, cColor.B);

            return cColorAutodesk.ColorIndex;
        }

        /// <summary>
        /// Restituisce il color in formato hexa partendo dal color standard RGB
        /// </summary>
        /// <param name="cColor">Il colore System.Drawing.Color</param>
        /// <returns>Il colore hexa in formato stringa</returns>
        public static string GetHexColorFrom(System.Drawing.Color cColor)
        {
            string strHexa = cColor.Name;       //ARGB

            string strR = strHexa.Substring(2, 2);
            string strG = strHexa.Substring(4, 2);
            string strB = strHexa.Substring(6, 2);

            // Relies on Name being the eight-digit ARGB hex, e.g. "ff3366cc". The characters are
            // reordered to KML's aabbggrr with a fixed alpha, so R 33, G 66, B cc gives
            // "cdcc6633".
            return "cd" + strB + strG + strR;
        }

        /// <summary>
        /// Restituisce il colore in formato html
        /// </summary>
        /// <param name="cColor">Il colore System.Drawing.Color</param>
        /// <returns>Il colore HTL</returns>
        public static string GetHTMLColorFrom(System.Drawing.Color cColor)
        {
            // Alpha is dropped: R 255, G 128, B 0 gives "#FF8000".
            string csColor = string.Format("#{0:X2}{1:X2}{2:X2}", cColor.R, cColor.G, cColor.B);
            return csColor;
        }

        /// <summary>
        /// Restituisce il colore in formato hexa partendo dal color index
        /// </summary>
        /// <param name="nIndex">Indice colore standard autodesk</param>
        public static string GetHexColorFrom(int nIndex)
        {
            return GetHexColorFrom(GetColor(nIndex));
        }
        
        /// <summary>
        /// Restituisce i punti di un cerchio partendo dalla radius e dalla posizione del centro
        /// </summary>
        /// <param name="dRadius">Raggio</param>
        /// <param name="center">Punto del centro</param>
        /// <param name="rotationInDegrees">Rotazione</param>
        /// <param name="sides">Suddivisioni del cerchio</param>
        public static List<Point3d> GetCirclePoints(int sides, Point3d center, double dRadius, int rotationInDegrees)
        {
            var points = new List<Point3d>();

            double X = 0;
            double Y = 0;
            // Angles run clockwise from the +Y axis, because X uses sin and Y uses cos. With sides
            // = 4, radius 1 and no rotation the points are (0,1), (1,0), (0,-1), (-1,0), then
            // (0,1) again. With sides <= 0 the loop never runs and the list is empty.
            float angle = 360f / sides;
            double rads = angle * Math.PI / 180.0;
            double totalRportation = rotationInDegrees * Math.PI / 180.0;

            for (int i = 0; i < sides; i++)
            {
                X = Math.Sin(rads * i + totalRportation) * dRadius;
                Y = Math.Cos(rads * i + totalRportation) * dRadius;
                // Z is always 0; center.Z is ignored.
                points.Add(new Point3d(X + center.X, Y + center.Y, 0));
            }

            // Repeats the first point to close the ring, so a non-empty result has sides + 1
            // points.
            if (points.Count > 0)
                points.Add(points[0]);
            
           return points;
        }

        /// <summary>
        /// Il metoo restituisce la lista degli oggetti selezionati
        /// </summary>
        /// <param name="bAllowMultipleSelection">Gestisce se più oggetti possono essere selezionati o meno</param>
        /// <returns>Restituisce la lista degli oggetti selezionati</returns>
        public static int SelectPolyLineByPoint(bool bAllowMultipleSelection, out List<ObjectId> cListObjId)
        {
            cListObjId = null;
            int nRetVal;
            bool bRetVal;

            //Recupero le polylinee dal documento
            List<ObjectId> cListObj = null;
            nRetVal = SgUtil.GetDocumentObjectsIdByFilter("POLYLINE,LWPOLYLINE", out cListObj);

            if (nRetVal == -1)
                return -1;

            //Dichiarazioni
            bool bIsClosed = false;
            List<SgEntity> cPolyLines = new List<SgEntity>();

            //Salvo le polilinee in una Qtreelist
            try
            {
                foreach (ObjectId cObj in cListObj)
                {
                    //Recupero i punti associati alla polyline
                    List<Point3d> cPointList = SgPolylineMng.GetPoints3DFromPolyline(cObj, out bIsClosed);

                    //Gestisco solamente polyline che sono chiuse per definizione oppure che hanno il primo e l'ultimo punto uguali
                    if (cPointList.Count >= 3 && (bIsClosed || (cPointList[0] == cPointList[cPointList.Count - 1])))
                    {
                        //Recupero il colore index per le funzionalità collegate al dynamic view
                        int nIndex = SgPolylineMng.GetColorIndexFromPolyline(cObj);

                        //la inserisco nella lista
                        cPolyLines.Add(new SgEntity(cObj, cPointList, nIndex));
                    }
                }
            }
            catch
            {
                // On failure cListObjId stays null.
                return -1;
            }

            SgPromptMng.EditorWriteMessage("Selezionare un punto interno alla polylinea:\n");
            //Richiedo dati di input ad AutoCad
            cListObjId = new List<ObjectId>();

            while (true)
            {
                SgPromptMng cPromptMng = new SgPromptMng();

                SgPoint3d cPromptPoint = null;
                SgEntity cSgEntity = new SgEntity();

                nRetVal = cPromptMng.SelectPoint(out cPromptPoint, "");

                // A positive code from SelectPoint ends the loop, and that code is returned.
                if (nRetVal > 0) //Evento Return o Ctrl+C per interrompere la funzione
                    break;

                bRetVal = SgPolylineMng.GetPolyByPoint(cPolyLines, new Point3d(cPromptPoint.X, cPromptPoint.Y, cPromptPoint.Z),
                    out cSgEntity);

                if (!bRetVal)
                {
                    SgPromptMng.EditorWriteMessage("Punto selezionato non corretto\n");
                    continue;   //Il punto può non essere corretto,
                                //riprovo con un'altra selezione
                }

                // Picking the same polyline again removes it, so repeated picks toggle the
                // selection.
                if (cListObjId.Contains(cSgEntity.m_cObjectId))
                    cListObjId.Remove(cSgEntity.m_cObjectId);
                else
                    cListObjId.Add(cSgEntity.m_cObjectId);

                //Predispongo gli oggetti trovati come selezionati a video
                Program.Document.ActiveDocument.Editor.SetImpliedSelection(cListObjId.ToArray());
                
                // In single mode the loop ends after the first valid pick. Invalid points still
                // prompt again.
                if (bAllowMultipleSelection == false)
                    break;
            }

            return nRetVal;
        }

    }

}
