using Utility.Status;
using System;

namespace RentaRo.Api.Models
{
    public class CDEComponentRestModel
    {
        /// <summary>
        /// Oid (id unico)
        /// </summary>
        public int Oid { get; set; }

        /// <summary>
        /// Nome del componente. Verrà usato in un path url
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Path in cui è stato estratto lo zip. Utile per non riestrarre i file se sono già stati estratti.
        /// </summary>
        public string RelativePath { get; set; }

        /// <summary>
        /// URL di accesso al componente
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Spazio occupato sul disco
        /// </summary>
        public long Size { get; set; }

        /// <summary>
        /// Spazio occupato sul disco da zip
        /// </summary>
        public long SizeZip { get; set; }

        /// <summary>
        /// Tipo di componente
        /// </summary>
        public ETypeComponent Type { get; set; }

        public EClassComponent Class { get; set; }


        /// <summary>
        /// These members carry no explicit values, so reordering them changes the numbers they map
        /// to.
        /// </summary>
        public enum EClassComponent
        {
            GEOJSON,
            ORT
        }

        public enum ETypeComponent
        {
            /// <summary>
            /// Analistic
            /// </summary>
            ANALIST,

            /// <summary>
            /// Cde Completo
            /// </summary>
            CDE,

            /// <summary>
            /// Analistica Mobile
            /// </summary>
            ANALIST_MOBILE
        }

        public int RelatedId { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// Related id del padre
        /// </summary>
        public int ParentRelatedId { get; set; }

        /// <summary>
        /// This carries a timeout for the component's work. The units are not stated here.
        /// </summary>
        public int Timeout { get; set; }
    }
}
