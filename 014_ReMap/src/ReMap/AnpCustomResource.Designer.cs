namespace ReMap {
    
    
    /// <summary>
    ///   Classe di risorse fortemente tipizzata per la ricerca di stringhe localizzate e così via.
    /// </summary>
    // Questa classe è stata generata automaticamente dalla classe StronglyTypedResourceBuilder
    // mediante uno strumento quale ResGen o Visual Studio.
    // Per aggiungere o rimuovere un membro, modificare il file con estensione ResX ed eseguire nuovamente ResGen
    // con l'opzione /str oppure ricompilare il progetto VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AnpCustomResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AnpCustomResource() {
        }
        
        /// <summary>
        ///   Restituisce l'istanza di ResourceManager nella cache utilizzata da questa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ReMap.AnpCustomResource", typeof(AnpCustomResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Esegue l'override della proprietà CurrentUICulture del thread corrente per tutte le
        ///   ricerche di risorse utilizzando questa classe di risorse fortemente tipizzata.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap Norrimex {
            get {
                object obj = ResourceManager.GetObject("Norrimex", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap google_earth {
            get {
                object obj = ResourceManager.GetObject("google_earth", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap help {
            get {
                object obj = ResourceManager.GetObject("help", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap imgSections_16x16 {
            get {
                object obj = ResourceManager.GetObject("imgSections_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap information {
            get {
                object obj = ResourceManager.GetObject("information", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Informazioni.
        /// </summary>
        internal static string m_lblInformation {
            get {
                return ResourceManager.GetString("m_lblInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap map {
            get {
                object obj = ResourceManager.GetObject("map", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a È necessario attribuire i dati al punto di intervento..
        /// </summary>
        internal static string msgAttPoint {
            get {
                return ResourceManager.GetString("msgAttPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Importazione coordinate riuscita.
        /// </summary>
        internal static string msgCoordImportSuccess {
            get {
                return ResourceManager.GetString("msgCoordImportSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Creazione file kmz in corso.
        /// </summary>
        internal static string msgCreationKmz {
            get {
                return ResourceManager.GetString("msgCreationKmz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a È stato rilevato un errore durante la visualizzazione..
        /// </summary>
        internal static string msgDispError {
            get {
                return ResourceManager.GetString("msgDispError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore nella creazione del documento. Riprovare..
        /// </summary>
        internal static string msgErrorCreateFile {
            get {
                return ResourceManager.GetString("msgErrorCreateFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Export non riuscito.
        /// </summary>
        internal static string msgErrorExpInfo {
            get {
                return ResourceManager.GetString("msgErrorExpInfo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esecuzione dell&apos;operazione interrotta.
        /// </summary>
        internal static string msgErrorObjsDraw {
            get {
                return ResourceManager.GetString("msgErrorObjsDraw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si è verificato un errore durante il salvataggio dell&apos;itinerario..
        /// </summary>
        internal static string msgErrorSaveRoute {
            get {
                return ResourceManager.GetString("msgErrorSaveRoute", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Esportazione in Google Earth per visualizzare le ripetizioni .
        /// </summary>
        internal static string msgExpGE {
            get {
                return ResourceManager.GetString("msgExpGE", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Il percorso è stato salvato in un file di Google Earth..
        /// </summary>
        internal static string msgExpkmz {
            get {
                return ResourceManager.GetString("msgExpkmz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Dead reckoning in corso..
        /// </summary>
        internal static string msgFindZero {
            get {
                return ResourceManager.GetString("msgFindZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore dell&apos;import coordinate. .
        /// </summary>
        internal static string msgImportCoordError {
            get {
                return ResourceManager.GetString("msgImportCoordError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Inserire coordinate reali del punto di intervento..
        /// </summary>
        internal static string msgInsertCoordReal {
            get {
                return ResourceManager.GetString("msgInsertCoordReal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore sulle coordinate del punto di intervento.     
        ///Controllare le coordinate inserite e ripetere l&apos;operazione.    
        ///    
        ///Il valore minimo per la latitudine è -90.0000000, il valore massimo è 90.0000000.
        ///  .
        /// </summary>
        internal static string msgLatError {
            get {
                return ResourceManager.GetString("msgLatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona il punto fiduciale di riferimento sulla cartografia.
        /// </summary>
        internal static string msglblPoint1 {
            get {
                return ResourceManager.GetString("msglblPoint1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore sulle coordinate del punto di intervento.     
        ///Controllare le coordinate inserite e ripetere l&apos;operazione.    
        ///    
        ///Il valore minimo per la longitudine è -180.0000000, il valore massimo è 180.0000000.
        ///  .
        /// </summary>
        internal static string msgLongError {
            get {
                return ResourceManager.GetString("msgLongError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a È necessario definire il paramento Nome.
        /// </summary>
        internal static string msgNameIsReq {
            get {
                return ResourceManager.GetString("msgNameIsReq", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Si deve prima calibrare un&apos;immagine e poi importare i punti..
        /// </summary>
        internal static string msgNoCalibration {
            get {
                return ResourceManager.GetString("msgNoCalibration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non sono stati trovati dati di interesse..
        /// </summary>
        internal static string msgNoDataFound {
            get {
                return ResourceManager.GetString("msgNoDataFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessuna immagine aggiunta alla lista.
        /// </summary>
        internal static string msgNoImageSel {
            get {
                return ResourceManager.GetString("msgNoImageSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Le coordinate del punto di intervento non sono state inserite. Non è possibile utilizzare la rete del Catasto. .
        /// </summary>
        internal static string msgNoinsCoordReal {
            get {
                return ResourceManager.GetString("msgNoinsCoordReal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Nessun layer da disegnare.
        /// </summary>
        internal static string msgNoLayers {
            get {
                return ResourceManager.GetString("msgNoLayers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a È necessario aver inserito l&apos;origine della missione prima di eseguire la trasformazione di coordinate.
        /// </summary>
        internal static string msgNoOriginSel {
            get {
                return ResourceManager.GetString("msgNoOriginSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non sono stati trovati link con punti esterni della rete del catasto.
        /// </summary>
        internal static string msgNoPFFound {
            get {
                return ResourceManager.GetString("msgNoPFFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare la provincia in cui avvenuto il sinistro..
        /// </summary>
        internal static string msgNoProvSel {
            get {
                return ResourceManager.GetString("msgNoProvSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I dati inseriti non sono corretti.
        /// </summary>
        internal static string msgNotCorrect {
            get {
                return ResourceManager.GetString("msgNotCorrect", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Non trovato..
        /// </summary>
        internal static string msgNotFound {
            get {
                return ResourceManager.GetString("msgNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore, nessun punto di interesse selezionato.
        /// </summary>
        internal static string msgNoWayPointSel {
            get {
                return ResourceManager.GetString("msgNoWayPointSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore durante la ricerca dei punti d&apos;interesse, riprovare!.
        /// </summary>
        internal static string msgNoWayPointsFound {
            get {
                return ResourceManager.GetString("msgNoWayPointsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operazione annullata.
        /// </summary>
        internal static string msgOpCancel {
            get {
                return ResourceManager.GetString("msgOpCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Operazione terminata con successo.
        /// </summary>
        internal static string msgOpSuccess {
            get {
                return ResourceManager.GetString("msgOpSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Errore durante la creazione del documento PDF.
        /// </summary>
        internal static string msgPdfError {
            get {
                return ResourceManager.GetString("msgPdfError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Punto 1 non selezionato sulla cartografia..
        /// </summary>
        internal static string msgPoint1NotSel {
            get {
                return ResourceManager.GetString("msgPoint1NotSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Punto 2 non selezionato sulla cartografia.
        /// </summary>
        internal static string msgPoint2NotSel {
            get {
                return ResourceManager.GetString("msgPoint2NotSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I dati inseriti non sono corretti. Controllare il valore della rotazione..
        /// </summary>
        internal static string msgSelectInternalPoint {
            get {
                return ResourceManager.GetString("msgSelectInternalPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare il primo punto fiduciale.
        /// </summary>
        internal static string msgSelFidPoint {
            get {
                return ResourceManager.GetString("msgSelFidPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare un punto sulla mappa..
        /// </summary>
        internal static string msgSelFirstPointOnMap {
            get {
                return ResourceManager.GetString("msgSelFirstPointOnMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona un&apos;immagine.
        /// </summary>
        internal static string msgSelImage {
            get {
                return ResourceManager.GetString("msgSelImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare il punto di intervento sulla cartografia.
        /// </summary>
        internal static string msgSelPoint {
            get {
                return ResourceManager.GetString("msgSelPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Scorrere la cartina per selezionare un punto con precisione. Premere INVIO per inserire il punto.
        /// </summary>
        internal static string msgSelPointIns {
            get {
                return ResourceManager.GetString("msgSelPointIns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona i punti sulla mappa per terminare l&apos;inserimento. Premere INVIO per azzerare l&apos;inserimento..
        /// </summary>
        internal static string msgSelpointsSel {
            get {
                return ResourceManager.GetString("msgSelpointsSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Seleziona una polilinea.
        /// </summary>
        internal static string msgSelPolyline {
            get {
                return ResourceManager.GetString("msgSelPolyline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare il secondo punto fiduciale.
        /// </summary>
        internal static string msgSelSecondPointOnMap {
            get {
                return ResourceManager.GetString("msgSelSecondPointOnMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Selezionare i punti sulla cartografia.
        /// </summary>
        internal static string msgSelTwoMapPoint {
            get {
                return ResourceManager.GetString("msgSelTwoMapPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vuoi eliminare gli elementi selezionati?.
        /// </summary>
        internal static string msgSureDelElementSel {
            get {
                return ResourceManager.GetString("msgSureDelElementSel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Vuoi eliminare i punti selezionati?.
        /// </summary>
        internal static string msgSureDelPoints {
            get {
                return ResourceManager.GetString("msgSureDelPoints", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sei sicuro di voler interrompere l&apos;operazione?.
        /// </summary>
        internal static string msgSureInterrOp {
            get {
                return ResourceManager.GetString("msgSureInterrOp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a Sei sicuro di voler interrompere l&apos;operazione?.
        /// </summary>
        internal static string msgSureIntOp {
            get {
                return ResourceManager.GetString("msgSureIntOp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una stringa localizzata simile a I dati inseriti non sono corretti.
        /// </summary>
        internal static string msgUncorrectSelectedPoint {
            get {
                return ResourceManager.GetString("msgUncorrectSelectedPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap note2 {
            get {
                object obj = ResourceManager.GetObject("note2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Cerca una risorsa localizzata di tipo System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap www {
            get {
                object obj = ResourceManager.GetObject("www", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
