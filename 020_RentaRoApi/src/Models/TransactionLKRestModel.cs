using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella TransactionLK
    /// </summary>
    public class TransactionLKRestModel
    {
        #region TransactionLK
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Data istanziazione del record. E' data inserita dal DataBase
        /// </summary>
        public DateTime Entry { get; set; }
        /// <summary>
        /// Codice transazione
        /// </summary>
        public string Transaction { get; set; }
        /// <summary>
        /// Utente a cui e' stato concesso l'utilizzo della transazione
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gettoni disponibili. Approvvigionati effettivamente dal League
        /// </summary>
        public int Available { get; set; }
        /// <summary>
        /// Totale gettoni disponibili. Generati, approvvigionati + quelli ancora da generare
        /// </summary>
        public int Total { get; set; }
        /// <summary>
        /// Gettoni assegnati
        /// </summary>
        public int Allocated { get; set; }
        /// <summary>
        /// Proprietario della transazione, che deve fornire i gettoni da approvvigionare
        /// </summary>
        public int? OwnerId { get; set; }
        /// <summary>
        /// Note
        /// </summary>
        public string Note { get; set; }
        /// <summary>
        /// Riferimenti al record Slot
        /// </summary>
        public List<SlotLKRestModel> Slots { get; set; }
        /// <summary>
        /// Numer di Slot da salvare
        /// </summary>
        public int SlotsToSave { get; set; } = 0;
        /// <summary>
        /// Codice seriale del cliente api
        /// </summary>
        public string CustomerSerial { get; set; }
        #endregion
    }

    /// <summary>
    /// Modello di ricerca dati relativi a TransactionLK
    /// </summary>
    public class TransactionLKModelSearchCriteria : BaseSearchCriteriaRestModel
    {
        /// <summary>
        /// Codice transazione
        /// </summary>
        public string Transaction { get; set; }
        /// <summary>
        /// Codice seriale della persona
        /// </summary>
        public string PersonSerial { get; set; }
        /// <summary>
        /// Id del proprietario della transazione
        /// </summary>
        public int OwnerOid { get; set; }
        /// <summary>
        /// Gettoni disponibili. Approvvigionati effettivamente dal League
        /// </summary>
        public int TotalAvailable { get; set; }
        /// <summary>
        /// Se il numero di slot disponibili supera la soglia di limite impostata
        /// </summary>
        public bool HasAvailable { get; set; }
    }
}
