using System;

namespace RentaRo.Api.Models
{
    public class CDEShareRestModel
    {
        /// <summary>
        /// Unique id
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Name of project/folder/item
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Url fisica del file o della cartella
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Restituisce se la condivisione è di tipo progetto, cartella o file
        /// </summary>
        public string TypeShareClass { get; set; }

        /// <summary>
        /// Restituisce se la condivisione è privata pubblica o privata personale
        /// </summary>
        public string TypeUrlClass { get; set; }

        /// <summary>
        /// Id unico del file condiviso
        /// </summary>
        public int ItemOid { get; set; }

        /// <summary>
        /// Id unico della cartella condivisa
        /// </summary>
        public int FolderOid { get; set; }


        public int ProjectOid { get; set; }

        /// <summary>
        /// Data di scadenza della condivisione del file
        /// </summary>
        public DateTime Expire { get; set; }

        public DateTime? Entry { get; set; }

        /// <summary>
        /// Oid utente ultimo proprietario della condivisione
        /// </summary>
        public int OwnerUpdateId { get; set; }

        /// <summary>
        /// Denomination utente ultimo proprietario
        /// </summary>
        public string OwnerUpdateDenomination { get; set; }

        /// <summary>
        /// Token di autorizzazione correlato all'url (a seconda della sua tipologia)
        /// </summary>
        public string Token { get; set; }

        public enum ETypeUrlClass
        {
            PUBLIC,
            PRIVATE,
            PRIVATE_USER
        }

        public enum ETypeShareClass
        {
            PROJECT,
            FOLDER,
            ITEM
        }
    }
}
