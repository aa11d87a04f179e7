using System;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Visitor tracking record; VisitorOid is read together with VisitorType, which defaults to
    /// User with id 0 until the visitor is identified.
    /// </summary>
    public class VisitorRestModel
    {
        #region Modelli
        /// <summary>
        /// Tipologia di visitatore
        /// </summary>
        public enum eVisitorType
        {
            /// <summary>
            /// Utente  SWT
            /// </summary>
            User,
            /// <summary>
            /// Persona delle anagrafiche
            /// </summary>
            Person,
            /// <summary>
            /// Ospite
            /// </summary>
            Guest
        }
        #endregion

        #region Visitor
        /// <summary>
        /// Id
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Id di sessione del visistatore nel DataBase
        /// </summary>
        public string VisitorSession { get; set; }
        /// <summary>
        /// Tipologia visitatore
        /// </summary>
        public eVisitorType VisitorType { get; set; } = eVisitorType.User;
        /// <summary>
        /// Id utente
        /// </summary>
        public int VisitorOid { get; set; } = 0;
        /// <summary>
        /// Indirizzo ip
        /// </summary>
        public string IpAddress { get; set; }
        /// <summary>
        /// Risoluzione schermo
        /// </summary>
        public string ScreenResolution { get; set; }
        /// <summary>
        /// UserAgent
        /// </summary>
        public string UserAgent { get; set; }
        /// <summary>
        /// Totale visite
        /// </summary>
        public int VisitsCount { get; set; }
        /// <summary>
        /// Entry iniziale
        /// </summary>
        public DateTime FirstActionDate { get; set; }
        /// <summary>
        /// Entry finale
        /// </summary>
        public DateTime LastActionDate { get; set; }
        /// <summary>
        /// Città
        /// </summary>
        public GeoCityRestModel GeoCity { get; set; }
        /// <summary>
        /// Indirizzo rilevato
        /// </summary>
        public string Address { get; set; }
        /// <summary>
        /// Latitudine
        /// </summary>
        public double? Latitude { get; set; }
        /// <summary>
        /// Longitudine
        /// </summary>
        public double? Longitude { get; set; }
        /// <summary>
        /// Data e ora di inserimento record
        /// </summary>
        public DateTime Entry { get; set; }

        #endregion

        #region Public References
        /// <summary>
        /// Dispositivo
        /// </summary>
        public DeviceRestModel Device { get; set; }
        #endregion
    }
}
