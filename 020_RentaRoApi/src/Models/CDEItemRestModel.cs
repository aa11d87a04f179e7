using Utility.Status;
using System;
using System.Collections.Generic;
using System.Net.Http.Headers;

namespace RentaRo.Api.Models
{
    public class CDEItemRestModel 
    {
        /// <summary>
        /// Oid (id unico)
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Nome del file
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Descrizione opzionale
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Oid del progetto a cui afferisce 
        /// </summary>
        public int ProjectOid { get; set; }

        /// <summary>
        /// Cartella a cui appartiene il file - da utilizzare solo se non specifichiamo il Parent
        /// </summary>
        public int FolderOid { get; set; }

        /// <summary>
        /// FileContent
        /// </summary>
        public byte[] FileContent { get; set; }

        /// <summary>
        /// Tempo in secondi per l'esecuzione dell'handler
        /// Se pari a zero viene presa in consderazione dalla case madre
        /// </summary>
        public int Timeout { get; set; }

        /// <summary>
        /// Gestore del file associato
        /// </summary>
        public int HandlerOid { get; set; }

        /// <summary>
        /// Data di inserimento
        /// </summary>
        public DateTime Entry { get; set; }

        /// <summary>
        //Data ultimo aggiornamento
        /// </summary>
        public DateTime Update { get; set; }

        /// <summary>
        /// Stato del file
        /// </summary>
        public Support.Support.eState? State { get; set; }

        /// <summary>
        /// Layer associato
        /// </summary>
        public CDELayerRestModel Layer { get; set; }
        


        /// <summary>
        /// Rappresenta il nome della classe che gestisce l'Item
        /// </summary>
        public string TypeClass { get; set; }

        /// <summary>
        /// Restituisce l'estensione del file se applicabile
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Mime Type del file
        /// </summary>
        public string MimeType { get; set; }

        /// <summary>
        /// Posizione rispetto agli altri item nella cartella
        /// </summary>
        public int Position { get; set; }

        /// <summary>
        /// OwnerOid, oid dell'utente che ha creato il progetto (col metodo WebApi)
        /// </summary>
        public int OwnerId { get; set; }

        public string OwnerDenomination { get; set; }

        public string SmartLink { get; set; }

        /// <summary>
        /// Link per l'accesso temporaneo alla risorsa
        /// </summary>
        public string PresignedUrlS3 { get; set; }

        /// <summary>
        /// Traccia il download se pari a true
        /// </summary>
        public bool Download { get; set; } = false;

        /// <summary>
        /// Indica se l'item è visibile nei risultati della ricerca
        /// </summary>
        public bool IsVisible { get; set; } = true;

        /// <summary>
        /// Indica se l'item è stato processato, true = processato
        /// </summary>
        public bool IsProcessed { get; set; } = false;

        /// <summary>
        /// Restituisce true se l'item è legato ad una condivisione read only
        /// </summary>
        public bool ReadOnlyShare { get; set; } = false;

        /// <summary>
        /// Attributo di utilti che indica se l'item ha delle dipendenze (lo stesso Oid è Parent di qualche item)
        /// </summary>
        public bool IsChilds { get; set; } = false;

        /// <summary>
        /// Lista degli Attachments
        /// </summary>
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        /// <summary>
        /// Riferimento all'ultima versione dell'attachment
        /// </summary>
        public AttachmentRestModel CurrentAttachment { get; set; }

        /// <summary>
        /// Se pari a true indica che il file è compilabile (information dello share). Se nullo considera il campo della tabella CDECondivisioni
        /// </summary>
        public bool IsFillable { get; set; } = false;

        /// <summary>
        /// Indica se l'item è editabile (information dello share)
        /// </summary>
        public bool IsEditable { get; set; } = true;

        /// <summary>
        /// Tag associati
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// QUando rileviamo che si sta accendendo da un url di owner viene restituita la home col sito in pagina intera
        /// </summary>
        public string UrlHome { get; set; }

        /// <summary>
        /// Riferimento al dynamic form associato
        /// </summary>
        public int DynamicFormOid { get; set; }

        /// <summary>
        /// Riferimento al dynamic form in compilazione
        /// </summary>
        public int DynamicFormDataOid { get; set; }

        /// <summary>
        /// Riferimento al Gantt associato
        /// </summary>
        public int GanttOid { get; set; }

    }
}
