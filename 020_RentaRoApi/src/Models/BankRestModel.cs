/*
 * Bank account record with denomination, IBAN, ABI, CAB and BIC codes and a description; IsBank
 * starts true and IsDefaultBank false.
 */
using System;


namespace RentaRo.Api.Models
{
    public class BankRestModel
    {
        public int Oid { get; set; }
        public DateTime Entry { get; set; }
        public string Denomination { get; set; }
        public string IBAN { get; set; }
        public string ABI { get; set; }
        public string CAB { get; set; }
        public string BIC { get; set; }
        public string Description { get; set; }

        public bool IsBank { get; set; } = true;
        public bool IsDefaultBank { get; set; }

        public int Plugintype { get; set; }
    }
}
