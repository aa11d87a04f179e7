using System.Collections.Generic;
using System.Linq;
using LicUtility.PelvaRia;

namespace LicUtility
{
    /// <summary>
    /// Ricerca dei prodotti sul servizio catalogo (PelvaRia). L'endpoint del client è quello
    /// configurato nel file di configurazione del programma (contratto "PelvaRia.IPelvaRia").
    /// </summary>
    public static class MapService
    {
        /// <summary>
        /// Restituisce il prodotto con il codice di attivazione dato, oppure null se il servizio
        /// non lo trova.
        /// </summary>
        public static MPProduct GetProductByCodAttivazione(string csCodProdAttiv)
        {
            PelvaRiaClient cClient = new PelvaRiaClient();
            try
            {
                MPSearchCriteriaProduct cCriteria = new MPSearchCriteriaProduct();
                cCriteria.ActivationCode = csCodProdAttiv;

                int nTotal;
                List<MPProduct> cProducts;
                if (cClient.GetProducts(out nTotal, out cProducts, cCriteria) != StatuseStatus.SUCCESS || cProducts == null)
                    return null;

                return cProducts.FirstOrDefault(p => p.ActivationCode == csCodProdAttiv);
            }
            finally
            {
                if (cClient.State == System.ServiceModel.CommunicationState.Faulted)
                    cClient.Abort();
                else
                    cClient.Close();
            }
        }
    }
}
