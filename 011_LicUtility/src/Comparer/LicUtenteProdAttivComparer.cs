using LicUtility.LicService;
using System.Collections.Generic;

namespace LicUtility.Comparer
{
    /// <summary>
    /// Two null records count as equal; one null never matches.
    /// </summary>
    public class LicUtenteProdAttivComparer : IEqualityComparer<LicUtenteProdAttiv>
    {
        public bool Equals(LicUtenteProdAttiv x, LicUtenteProdAttiv y)
        {
            // Verifica se entrambi gli oggetti sono nulli
            if ((x == null) && (y == null))
            {
                return true;
            }

            // Verifica se uno dei due è nullo
            if((x == null) || (y == null))
            {
                return false;
            }

            // Confronta le chiavi della classe (CsCodCliente, CsSeriale e CsCodProdAttiv)
            if (x.CsCodCliente == y.CsCodCliente &&
                x.CsSeriale == y.CsSeriale &&
                x.CsCodProdAttiv == y.CsCodProdAttiv)
            {
                return true;
            }

            // Records match only when customer code, serial and activation product code are all
            // equal, compared with ordinal string equality.
            return false;
        }

        public int GetHashCode(LicUtenteProdAttiv obj)
        {
            if (obj == null)
            {
                return 0;
            }

            // Definizione di un numero primo per la moltiplicazione
            int prime = 17;

            // Calcola l'hash code delle chiavi
            int hash = prime;
            // Null and empty keys are skipped, so both hash alike, yet Equals treats null and ""
            // as different; this only costs a collision.
            if (!string.IsNullOrEmpty(obj.CsCodCliente))
            {
                // Seed 17, times 23 per key: with one key of hash h the result is 391 + h, and
                // overflow wraps unchecked.
                hash = (hash * 23) + obj.CsCodCliente.GetHashCode();
            }
            if (!string.IsNullOrEmpty(obj.CsSeriale))
            {
                hash = (hash * 23) + obj.CsSeriale.GetHashCode();
            }
            if (!string.IsNullOrEmpty(obj.CsCodProdAttiv))
            {
                hash = (hash * 23) + obj.CsCodProdAttiv.GetHashCode();
            }

            return hash;
        }
    }
}
