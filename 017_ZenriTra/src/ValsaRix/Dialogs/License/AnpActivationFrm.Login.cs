using System.Threading.Tasks;
using RentaRo.Api;
using Utility.Status;

namespace ValsaRix.Dialogs.License
{
    public partial class AnpActivationFrm
    {
        /// <summary>
        /// Login del cliente sul servizio cloud delle licenze (client già creato col suo indirizzo).
        /// False se il servizio rifiuta o non risponde.
        /// </summary>
        private static bool LoginCustomer(ApiClient client, string csLogin, string csPassword, out MPVisitorRestModel cCustomer)
        {
            cCustomer = null;
            var cResult = Task.Run(async () => await client.RentaRo.Login(csLogin, csPassword)).Result;
            if (cResult.Status != eStatus.SUCCESS || cResult.Visitor == null)
                return false;

            cCustomer = cResult.Visitor;
            return true;
        }

        /// <summary>
        /// Dati del cliente collegato (col seriale della licenza); va chiamato dopo LoginCustomer.
        /// </summary>
        private static bool GetCustomerDetail(ApiClient client, out PersonRestModel cDetail)
        {
            cDetail = null;
            var cResult = Task.Run(async () => await client.RentaRo.GetCurrentVisitorDetail()).Result;
            if (cResult.Status != eStatus.SUCCESS || cResult.Person == null)
                return false;

            cDetail = cResult.Person;
            return true;
        }
    }
}
