using RentaRo.Api.Support;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using WelraTor.Api.Models;

namespace RentaRo.Api.Models
{
    /// <summary>
    /// Modello della tabella User
    /// </summary>
    public class UserRestModel : RegisterRestModel
    {
        #region User

        /// <summary>
        /// Hides the inherited Oid with a new property, so code that holds the object as
        /// RegisterRestModel reads and writes a different Oid than code that holds it as
        /// UserRestModel.
        /// </summary>
        public new int Oid { get; set; }
        /// <summary>
        /// Titolo
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// Nome
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Cognome
        /// </summary>
        public string Surname { get; set; }
        /// <summary>
        /// Fuso orario dell'utente
        /// </summary>
        public TimeZoneInfo TimeZone
        {
            // Resolved on every read and never stored; only TimeZoneId is set, and serialization
            // may emit this derived value as well.
            get
            {
                // An empty or null id gives null, while an id unknown to the host throws
                // TimeZoneNotFoundException from FindSystemTimeZoneById, so the same id can work
                // on one server and fail on another.
                if (!string.IsNullOrEmpty(TimeZoneId))
                    return TimeZoneInfo.FindSystemTimeZoneById(TimeZoneId);
                else
                    return null;
            }
        }
        /// <summary>
        /// Id dei TimeZoneInfo
        /// </summary>
        public string TimeZoneId { get; set; }
        /// <summary>
        /// Telefono
        /// </summary>
        public string Phone { get; set; }
        /// <summary>
        /// Se i gruppi e le iscrizioni sono stati creati in automatica per la generazione di nuovi utenti
        /// </summary>
        public bool IsMapGenerated { get; set; }
        /// <summary>
        /// Id dei gruppi utente formattati nella forma ",1,42,56,"
        /// </summary>
        public string GroupOids { get; set; }
        /// <summary>
        /// Denominazioni dei gruppi di appartenenza dell'utente
        /// </summary>
        public string GroupNames { get; set; }
        /// <summary>
        /// Se l'account dell'utente e' confermato
        /// </summary>
        public bool? IsAccountConfirmed { get; set; }
        /// <summary>
        /// Token dell'utente
        /// </summary>
        public string Token { get; set; }
        /// <summary>
        /// Se il numero di cellulare e' confermato
        /// </summary>
        public bool? IsMobileConfirmed { get; set; }
        #endregion

        /// <summary>
        /// Identifies a user not yet saved, judged by the Oid declared in this class.
        /// </summary>
        public bool IsNew()
        {
            // Any id of zero or less counts as new, so the default 0 and negative placeholders
            // both mean a record to insert.
            return Oid < 1;
        }

        #region Public References

        /// <summary>
        /// Lista delle companies associate all'utente
        /// </summary>
        public List<CompanyRestModel> Companies { get; set; } = new List<CompanyRestModel>();

        #endregion
    }

    

    /// <summary>
    /// Modello di ricerca dati relativi a MobileUser
    /// </summary>
    public class UserRestModelSearchCriteria
    {
        /// <summary>
        /// Ottiene o imposta la lista degli id dei riferimenti ricercati
        /// </summary>
        public List<int> Oids { get; set; }
        /// <summary>
        /// Ottiene o imposta il id da ricercare
        /// </summary>
        public int Oid { get; set; }
        /// <summary>
        /// Ottiene o imposta oid dell'azienda da ricercare
        /// </summary>
        public int CompanyOid { get; set; }
        /// <summary>
        /// Ottiene o imposta il nome utente da ricercare
        /// </summary>
        public string Username { get; set; }
        /// <summary>
        /// Ottiene o imposta la password da ricercare
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Ottiene o imposta il nome da ricercare
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Ottiene o imposta il cognome da ricercare
        /// </summary>
        public string Surname { get; set; }
        /// <summary>
        /// Nazione
        /// </summary>
        public string Nation { get; set; }
        /// <summary>
        /// Regione
        /// </summary>
        public string Region { get; set; }
        /// <summary>
        /// Provincia
        /// </summary>
        public string Province { get; set; }
        /// <summary>
        /// Comune
        /// </summary>
        public string City { get; set; }
        /// <summary>
        /// Ricerca trasverasle attraverso piu' nomi di campi
        /// </summary>
        public string SearchFullText { get; set; }
        /// <summary>
        /// Take
        /// </summary>
        public int Take { get; set; }
        /// <summary>
        /// From
        /// </summary>
        public int From { get; set; }
        /// <summary>
        /// Stato del record
        /// </summary>
        public Support.Support.eState? State { get; set; }
        /// <summary>
        /// Filtra per token
        /// </summary>
        public string Token { get; set; }
    }
}
