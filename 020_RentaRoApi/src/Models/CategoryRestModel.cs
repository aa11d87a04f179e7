using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    public class CategoryRestModel
    {
        /// <summary>
        /// Tipo di plugin che gestisce le icone in applicazione mobile
        /// </summary>
        public const int PLGTYPE_ICON = 1248428131;
        /// <summary>
        /// This table name identifies categories when attachments or other records point to them
        /// through TableName and RelatedId.
        /// </summary>
        public const string TABLENAME = "tblProductCategory";

        /// <summary>
        /// The numeric values are set explicitly. Keep them unchanged when adding members, because
        /// stored or serialized values depend on them.
        /// </summary>
        public enum eTypology
        {
            /// <summary>
            /// Prodotto
            /// </summary>
            Product = 0,

            /// <summary>
            /// Attività
            /// </summary>
            Activity = 1,

            /// <summary>
            /// Non definito
            /// </summary>
            Undefined = 2,

            /// <summary>
            /// Interesse
            /// </summary>
            Interest = 3,

            /// <summary>
            /// Gruppo
            /// </summary>
            Group = 4,

            /// <summary>
            /// Tour de France
            /// </summary>
            TdF = 5,

            /// <summary>
            /// Tag
            /// </summary>
            Tag = 6
        }

        /// <summary>
        /// Modalità di visibilità della categoria
        /// </summary>
        public enum eVisibility
        {
            /// <summary>
            /// Pubblica
            /// </summary>
            Public = 0,

            /// <summary>
            /// Privata
            /// </summary>
            Private = 1
        }

        public int Oid { get; set; }

        public int Sort { get; set; }

        public DateTime Entry { get; set; }

        public string Name { get; set; }

        public string ShortDescription { get; set; }

        public int Plugintype { get; set; }

        public eTypology Typology { get; set; }

        public eVisibility Visibility { get; set; }

        public int OwnerOid {  get; set; }

        public int ParentOid { get; set; }

        public int CompanyOid { get; set; }

        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();

        /// <summary>
        /// Children and Attachments start as empty lists rather than null.
        /// </summary>
        public List< CategoryRestModel> Children { get; set; } = new List<CategoryRestModel>();

        public AttachmentRestModel Icon { get; set; }
    }
}
