using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Interop.Common;

namespace ZenriTra
{
    public partial class AnpDatabase
    {
        /// <summary>
        /// Procedura che legge tutti i tracciati stradali presenti nel documento corrente
        /// </summary>
        /// <returns></returns>
        public bool LoadTracciatiFromDb()
        {
            // Inizializza la lista m_cTracciatiList con una nuova lista di oggetti AnpTracciato
            m_cTracciatiList = new List<AnpTracciato>();

            // Verifica se il documento non è stato distrutto. Se è distrutto, esce anticipatamente dal metodo
            if (Program.AnpDocument.DocumentDestroyed)
            {
                // Leaving here returns false with an empty list, so callers never see alignments
                // from a destroyed document.
                return(false);
            }

            // Recupera i layer che contengono i tracciati e assegna la lista di layer alla variabile cLayer. corrisponde 1.1.Tracciati_GER
            AnpLayerMng.GetLayersFromSubName(AnpCommon.LayerTracciati, out List<AnpLayer> cLayer);
            // Recupera tutti gli archi presenti nei layer dei tracciati e li memorizza in una lista di oggetti ObjectId denominata cTrackArcList.
            AnpLayerMng.GetEntitiesArrayFromLayers(cLayer, "ARC", out List<ObjectId> cTrackArcList);


            // Blocca il documento attivo per evitare modifiche durante l'elaborazione
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // Recupera tutti i blocchi "ANP_TRACCIATO" e assegna la lista di ObjectId di questi blocchi alla variabile cBlockList
                // Controlla se il recupero dei blocchi dal layer ha avuto successo
                if (AnpBlockMng.GetBlocks("ANP_TRACCIATO", out List<ObjectId> cBlockList))
                {
                    // Ciclo foreach per iterare su ciascun ObjectId di blocco trovato
                    foreach (ObjectId cBlockId in cBlockList)
                    {
                        // The try sits inside the loop so that an alignment that throws only shows
                        // its message; the blocks after it still load and the method still returns
                        // true.
                        try
                        {
                            // Recupera l'entità DBObject associata all'ObjectId del blocco
                            if (!AnpPromptMng.GetEntityById(cBlockId, out DBObject cBlock))
                            {
                                // A block whose entity cannot be opened is skipped and is not
                                // added to the list.
                                continue;
                            }
                            // Recupera il nome del tracciato dagli XData del blocco
                            if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_NAME", out string strValue))
                            {
                                // Verifica se il nome del tracciato è vuoto o nullo
                                if (string.IsNullOrEmpty(strValue))
                                {
                                    // Blocks with an empty name are skipped before any alignment
                                    // is created, so no nameless alignment is ever added.
                                    continue;
                                }
                                // Crea un nuovo oggetto AnpTracciato utilizzando il blocco e il nome recuperati
                                AnpTracciato cTracciato = new AnpTracciato(cBlock.ObjectId, cBlock.Handle.Value, strValue);
                                // Aggiunge il nuovo tracciato alla lista m_cTracciatiList
                                m_cTracciatiList.Add(cTracciato);

                                // Recupera l'oggetto blocco AcadBlock per il blocco corrente. Questa operazione esegue una conversione dell'oggetto cBlock.ObjectId, che rappresenta un blocco in Autocad, in un oggetto di tipo AcadBlock.
                                AnpBlockMng.GetBlockById(cBlockId, out AcadBlock acadBloock);
                                // Verifica se l'oggetto acadBlock è diverso da null cioè AcadBlock non può essere null nel metodo AnpBlockMng.GetBlockById
                                // L'ho messo solo per Compilatore che non riconosce che non puà essere null
                                if (acadBloock != null)
                                {
                                    // Se il blocco è stato trovato, assegna il nome del blocco al tracciato
                                    cTracciato.BlockName = acadBloock.Name;
                                }

                                // Recupera il profilo dal database associato al blocco del tracciato
                                // Metodo legge una Polilinea Fittizia che ho creato 5.2.PolyFittizie_GER - ProfiloTracciato_LWP
                                // Polilinea fittizia è creata in armonia con la Polilinea eseguita sulla superficie del terreno 1.1.Tracciati_GER - SuperficieTracciato_LWP
                                if (LoadProfilefromDb(cBlockId, out AnpProfile cProfilo))
                                {
                                    // Imposta i parametri della sezione corrente
                                    cProfilo.Finche.ViewFincaPunti = false;
                                    // Alignment profiles show distances in hectometres instead of
                                    // point labels.
                                    cProfilo.Finche.ViewFincaDistEttometriche = true;
                                    // Imposto che questo profilo è di un tracciato stradale
                                    cProfilo.IsTracciatoProfile = true;
                                    // Imposta il profilo recuperato come profilo del tracciato corrente
                                    cTracciato.Profilo = cProfilo;
                                }

                                // Legge i dati della profilo e carica in cProfilo
                                if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_PROFILE_PROFSECT", out strValue))
                                {
                                    // Only "0" and "1" change the flags; any other value leaves
                                    // the profile's current settings.
                                    if (strValue == "0")
                                    {
                                        // 0 means draw the title blocks of the sections and not
                                        // the profile sections.
                                        cProfilo.DrawProfileSections = false;
                                        cProfilo.DrawFincheSections = true;
                                    }
                                    else if (strValue == "1")
                                    {
                                        // 1 means draw the profile sections and not their title
                                        // blocks.
                                        cProfilo.DrawProfileSections = true;
                                        cProfilo.DrawFincheSections = false;
                                    }
                                }



                                // Recupera XData relativi a TRACCIATO stradale
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_MODEL", out strValue))
                                {
                                    // The model is stored as a numeric handle; Convert throws on
                                    // text that is not a number, and the try above catches it.
                                    cTracciato.ModelHandle = Convert.ToInt64(strValue);
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_POLYID", out strValue))
                                {
                                    // Handles are stored as decimal numbers and turned back into
                                    // ObjectIds in the current database.
                                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                    cTracciato.PolyId = cObjId;
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_TEXTNAMEID", out strValue))
                                {
                                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                    cTracciato.TextNameId = cObjId;
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_GROUPID", out strValue))
                                {
                                    AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                    cTracciato.GroupId = cObjId;
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORINDEX", out strValue))
                                {
                                    // Colour indexes are read as 16-bit values, so text outside
                                    // the Int16 range throws.
                                    cTracciato.ColorIndex = Convert.ToInt16(strValue);
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_COLORCURVEINDEX", out strValue))
                                {
                                    cTracciato.ColorCurveIndex = Convert.ToInt16(strValue);
                                }

                                // Recupera XData relativi a TRACCIATO
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_CAMPIONAMENTO", out strValue))
                                {
                                    // The sampling value must be an integer; a decimal value
                                    // throws.
                                    cTracciato.Campionamento = Convert.ToInt32(strValue);
                                }

                                // Recupero quindi  la distanza progressiva utilizzata nel tracciato
                                if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_TRACCIATO_DISTPROGR", out strValue))
                                {
                                    // The progressive distance must also be an integer; a decimal
                                    // value throws.
                                    cTracciato.DistProgressive = Convert.ToInt32(strValue);
                                }

                                // Aggiunge le curve del tracciato dalla lista di archi cTrackArcList
                                foreach (ObjectId cEntId in cTrackArcList)
                                {
                                    // Assegna Curve collegata alla Tracciato corrente
                                    if (Program.AnpDocument.Database.GetXData(cEntId, AnpCommon.AppXDataName, "ANP_TRACCIATO_ID", out strValue))
                                    {
                                        // Arcs are matched to this alignment by comparing the
                                        // stored text with the decimal form of the block handle
                                        // value passed to the constructor. Arcs that belong to
                                        // other alignments are skipped.
                                        if (strValue != cTracciato.Handle.ToString())
                                        {
                                            continue;
                                        }

                                        // Every arc that matches the handle becomes a curve, even
                                        // when its index or radius is missing from the XData.
                                        AnpCurve cCurve = new AnpCurve(null);
                                        cCurve.ArcId = cEntId;

                                        if (GetXData(cEntId, AnpCommon.AppXDataName, "ANP_TRACCIATO_INDEX", out strValue))
                                        {
                                            cCurve.Index = Convert.ToInt32(strValue);
                                        }

                                        if (GetXData(cEntId, AnpCommon.AppXDataName, "ANP_TRACCIATO_RADIUS", out strValue))
                                        {
                                            // The radius goes through the shared double
                                            // conversion, the same one used for the section
                                            // values.
                                            cCurve.Radius = AnpCommon.ConvertToDouble(strValue);
                                        }

                                        cTracciato.Curve.Add(cCurve);
                                    }
                                }

                                // Ordina l'elenco in base all'indice della curve
                                cTracciato.Curve.Sort(delegate (AnpCurve cNum1, AnpCurve cNum2)
                                {
                                    return cNum1.Index.CompareTo(cNum2.Index);
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }

                // True is returned whenever the document is usable, even when no blocks were found
                // or some alignments failed.
                return(true);
            }
        }

        /// <summary>
        /// Procedura che legge tutte le sezioni presenti  nel documento corrente
        /// </summary>
        /// <param name="cSectionsList">Ritorna la lista delle sezioni </param>
        /// <returns></returns>
        public bool LoadSectionsFromDb(out List<AnpSection> cSectionsList)
        {
            // Inizializza la lista delle sezioni sezioni
            cSectionsList = new List<AnpSection>();

            // Verifica se il documento non è stato distrutto. Se è distrutto, esce anticipatamente dal metodo
            if (Program.AnpDocument.DocumentDestroyed)
            {
                // A destroyed document gives false and an empty section list.
                return(false);
            }

            // Blocca il documento attivo per evitare modifiche durante l'elaborazione
            using (Program.AnpDocument.ActiveDocument.LockDocument())
            {
                // One try covers every section, so the first exception stops the whole loop and
                // returns false; the sections added before it stay in the list.
                try
                {
                    // Il metodo restituisce una lista dei blocchi con il nome ANP_SSECTION
                    // Recupera lista delle sezioni dei blocchi inseriti
                    if (AnpBlockMng.GetBlocks("ANP_SSECTION", out List<ObjectId> cBlocks))
                    {
                        // Cicla tutti i blocchi e inizializza una nuova sezione leggendo i dati XData
                        foreach (ObjectId cBlockId in cBlocks)
                        {
                            // Recupera l'entità DBObject associata all'ObjectId del blocco
                            if (AnpPromptMng.GetEntityById(cBlockId, out DBObject cBlock))
                            {
                                // Recupera il nome della profilo
                                if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_NAME", out string strValue))
                                {
                                    // Se il nome è vuoto o nullo la sezione viene ignorata
                                    if (string.IsNullOrEmpty(strValue))
                                    {
                                        // Blocks with an empty name are skipped before a section
                                        // is created.
                                        continue;
                                    }

                                    // Crea una nuova profilo con il blocco e il nome recuperati
                                    AnpSection cSection = new AnpSection(cBlockId);

                                    // Aggiunge la nuova area alla lista delle sezioni sezioni
                                    cSectionsList.Add(cSection);

                                    // Imposta il nome della sezione
                                    cSection.Name = strValue;

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_MODEL", out strValue))
                                    {
                                        // The section model handle is stored in the section's
                                        // profile, not in the section itself.
                                        cSection.Profile.ModelHandle = Convert.ToInt64(strValue);
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_TEXTID", out strValue))
                                    {
                                        // This overload receives the handle string directly, while
                                        // other fields convert the text to Int64 first.
                                        AnpPromptMng.GetObjectIdByHandle(strValue, out ObjectId cHandleId);
                                        cSection.TextId = cHandleId;
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_MODELPROJ", out strValue))
                                    {
                                        cSection.Profile.ModelProjHandle = Convert.ToInt64(strValue);
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_SCALEX", out strValue))
                                    {
                                        cSection.Profile.Sections.ScaleX = AnpCommon.ConvertToDouble(strValue);
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_SCALEY", out strValue))
                                    {
                                        double dblvalue = AnpCommon.ConvertToDouble(strValue);
                                        // In Cad il valore è gia in scala con ScaleX!!!
                                        cSection.Profile.Sections.ScaleY = dblvalue;

                                        // Calcola la scala di Disegno
                                        double dblScaleDraw = dblvalue / cSection.Profile.Sections.ScaleX;  // Scala di disegno = ScaleY
                                        cSection.Profile.Sections.ScaleYDraw = dblScaleDraw;
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_FONT", out strValue))
                                    {
                                        double dblvalue = AnpCommon.ConvertToDouble(strValue);

                                        cSection.Profile.Sections.FontSize = dblvalue;
                                        // Disegnando il fon è in realtà più grande
                                        // Il valore che devo disegnare equivale a
                                        cSection.Profile.Sections.FontSizeDraw = dblvalue * cSection.Profile.Sections.ScaleX;
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_HFINCHE", out strValue))
                                    {
                                        double dblvalue = AnpCommon.ConvertToDouble(strValue);

                                        cSection.Profile.Sections.HeightFinche = dblvalue;
                                        // Disegnando il onteza è in realtà più grande
                                        // Il valore che devo disegnare equivale a
                                        cSection.Profile.Sections.HeightFincheDraw = dblvalue * cSection.Profile.Sections.ScaleX;
                                    }

                                    // Recupera XData relativi 
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_QUOTARIF", out strValue))
                                    {
                                        cSection.QuotaRif = AnpCommon.ConvertToDouble(strValue);
                                    }

                                    // Recupero handle e id del Gruppo
                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_AGID", out strValue))
                                    {
                                        // The group handle is stored as a decimal number.
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                        cSection.GroupId = cObjId;
                                    }

                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_FROMPOLY", out strValue))
                                    {
                                        // Only the exact text "1" sets the flag; any other value
                                        // leaves the default.
                                        if (strValue == "1")
                                        {
                                            cSection.IsFromPoly = true;
                                        }
                                    }

                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_QUOTASTART", out strValue))
                                    {
                                        cSection.QuotaStart = AnpCommon.ConvertToDouble(strValue);
                                    }

                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_PLSECTIONID", out strValue))
                                    {
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                        cSection.PolylineSectionId = cObjId;
                                    }

                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_PNTID", out strValue))
                                    {
                                        // The reference point comes from an object found through
                                        // its handle.
                                        AnpPromptMng.GetObjectIdByHandle(strValue, out ObjectId cObjId);
                                        // Il punto di riferimento è lo Start point della linea
                                        if (AnpPromptMng.GetEntityById(cObjId, out DBObject cDBObject))
                                        {
                                            // The reference point is the start point of the linked
                                            // line, read at load time.
                                            cSection.PointRef = (cDBObject as Line).StartPoint;
                                            cSection.PointRefId = cDBObject.ObjectId;
                                        }
                                    }

                                    if (GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_POLYTRACC3DID", out strValue))
                                    {
                                        AnpPromptMng.GetObjectIdByHandle(strValue, out ObjectId cObjId);
                                        // The 3D alignment polyline is linked only through its
                                        // ObjectId and is not opened here.
                                        cSection.Polylinen3dTracciatoId = cObjId;
                                    }

                                    // Recupera id della Linea del profilo
                                    if (Program.AnpDocument.Database.GetXData(cBlock, AnpCommon.AppXDataName, "ANP_SECTION_LINEID", out strValue))
                                    {
                                        // The section line handle is stored as a decimal number.
                                        AnpPromptMng.GetObjectIdByHandle(Convert.ToInt64(strValue), out ObjectId cObjId);
                                        cSection.LineId = cObjId;

                                        // Recupera l'oggetto Linea associato all'ObjectId trovato
                                        AnpPromptMng.GetEntityById(cObjId, out DBObject cDbObj);
                                        // A missing object or one that is not a Line gives null,
                                        // and the line settings below are then skipped.
                                        Line cLine = cDbObj as Line;
                                        // Verifica se l'oggetto è stato recuperato con successo e assegna tutti i parametri
                                        if (cLine != null)
                                        {
                                            // Correggo Cordinate Z riga
                                            if (cLine.StartPoint.Z != 0 || cLine.EndPoint.Z != 0)
                                            {
                                                // Correggo le ordinate  della riga
                                                Point3d ptStart = new Point3d(cLine.StartPoint.X, cLine.StartPoint.Y, 0);
                                                // The line is flattened to Z 0 in the drawing
                                                // whenever either end has a non-zero Z.
                                                Point3d ptEnd = new Point3d(cLine.EndPoint.X, cLine.EndPoint.Y, 0);
                                                AnpPromptMng.SetLinePosition(cObjId, ptStart, ptEnd);
                                            }


                                            // Colour and midpoint are read from the object opened
                                            // before the flattening, so they reflect that state.
                                            cSection.LineColorIndex = (short)cLine.ColorIndex;
                                            // The section keeps a reference to the opened Line
                                            // object itself.
                                            cSection.SectionLine = cLine;

                                            // Punto centrale della Linea
                                            cSection.AssePointLine = cLine.GetPointAtDist(cLine.Length / 2);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return(false);
                }

                // True is returned when no exception occurred, even if no blocks were found.
                return(true);
            }
        }
    }
}
