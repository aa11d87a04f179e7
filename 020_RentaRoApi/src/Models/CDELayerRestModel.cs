using System;

namespace RentaRo.Api.Models
{
    public class CDELayerRestModel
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
        /// Codice associato al layer
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// URL di accesso al layer
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Spazio occupato sul disco
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Spazio occupato sul disco dali zip
        /// </summary>
        public long SizeZip { get; set; }

        /// <summary>
        /// Tipo di layer
        /// </summary>
        public EType Type { get; set; }

        /// <summary>
        /// Riferimento all'item a cui afferisce
        /// </summary>
        public int ItemOid { get; set; }

        /// <summary>
        /// Riferimento alla folder al quale afferisce
        /// </summary>
        public int FolderOid { get; set; }

        /// <summary>
        /// The members have no explicit values, so their order defines the numbers that are stored
        /// or serialized.
        /// </summary>
        public enum EType
        {
            CATASTO,
            ZONA_INTERESSE,
            MARKER_ACTIVITY,
            MAPS,
            ORT,
            MODEL
        }
    }
}
