using System;
using System.Collections.Generic;

namespace WelraTor.Api.Models
{
    /// <summary>
    /// Classe di Base per il modello dei tipi Categoria, Attività , Tag e Punto di Interesse in modello individuale
    /// </summary>
    public class CategoryRestModel
    {
        /// <summary>
        /// Plugin type code for a category icon.
        /// </summary>
        public const int PLGTYPE_ICON = 1248428131;
        public const string TABLENAME = "tblProductCategory";

        /// <summary>
        /// Tipologia della classificazione
        /// </summary>
        /// <remarks>Enumeratore Tipologico</remarks>
        public enum eTypology { Product, Activity, Undefined, Interest, Group, TdF, Tag }
        /// <summary>
        /// Public is the first member, so a new category defaults to Public.
        /// </summary>
        public enum eVisibility { Public, Private}
        public int Oid { get; set; }
        public int Sort { get; set; }
        public DateTime Entry { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
        public int Plugintype { get; set; }
        public eTypology Typology { get; set; }
        public eVisibility Visibility { get; set; }
        public int OwnerOid { get; set; }
        public int ParentOid { get; set; }
        public int CompanyOid { get; set; }
        public AttachmentRestModel Icon { get; set; }
        public List<AttachmentRestModel> Attachments { get; set; } = new List<AttachmentRestModel>();
        public List<CategoryRestModel> Children { get; set; } = new List<CategoryRestModel>();

    }
    
}
