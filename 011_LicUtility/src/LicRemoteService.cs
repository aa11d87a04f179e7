/*
 * Wraps a remote SOAP license service in synchronous methods that return an eStatus code and hand
 * their data back through out parameters. Each service method gets a fresh client from
 * ConnectService, which reads the static ServiceUrl and builds an HTTPS binding. The method then
 * fills a generated request object and blocks on the async proxy call through
 * Task.Run(...).Result. A status other than SUCCESS is passed back unchanged and the out values
 * keep their preset defaults; on SUCCESS the response fields are copied out. The hardware-key
 * operations also attach a MyHeader holding the login and password supplied by
 * ServiceAccessSupport, and GetLicensesByCodExtCliente fills in product names through MapService.
 */
#pragma warning disable CA1031
#pragma warning disable CA1848
#pragma warning disable CA1707
#pragma warning disable CA2000
#pragma warning disable CA1873

using LicUtility.LicService;
using LicUtility.PelvaRia;
using MPProduct = LicUtility.PelvaRia.MPProduct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LicUtility
{
    /// <summary>
    /// Instances hold no state of their own; the connection settings live in the static fields
    /// below, so a change to them applies to every instance at its next call.
    /// </summary>
    public class LicRemoteService
    {
        /// <summary>
        /// ConnectService reads this on every call rather than once at startup, so assigning a new
        /// URL redirects each later request; the starting value comes from Resource1.
        /// </summary>
        public static string ServiceUrl = Resource1.m_csUrLicenseService ;
        public static bool UseProxy = false;
        public static string ProxyIp = string.Empty;
        public static string ProxyUsername = string.Empty;
        public static string ProxyPsw = string.Empty;
        /// <summary>
        /// Builds a new client for every call and returns it, so the caller owns the client from
        /// then on. No connection is opened here: WCF proxies connect on their first operation, so
        /// network errors appear later, inside each service method.
        /// </summary>
        public static ServiceSoapClient ConnectService()
        {
            try
            {
                // BasicHttpsBinding uses transport security and needs an https address, so
                // ServiceUrl must use that scheme.
                BasicHttpsBinding _binding = new BasicHttpsBinding();
                // Raises the received-message limit from the WCF default of 65536 bytes to the
                // largest Int32, so large replies such as long license or activation lists are not
                // rejected for size.
                _binding.MaxReceivedMessageSize = Int32.MaxValue;
                // No client credential is sent at transport level; the hardware-key methods
                // further down carry their login data in a MyHeader instead.
                _binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;

                // A malformed ServiceUrl makes this constructor throw, and the catch below passes
                // that exception to the caller.
                EndpointAddress _remoteAddress = new EndpointAddress(ServiceUrl);

                ServiceSoapClient client = new LicUtility.LicService.ServiceSoapClient(_binding, _remoteAddress);

                return client;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #region Servizi di LicenseServer
        /// <summary>
        /// Sends the license together with the duplicate-check flag. On SUCCESS the copy stored by
        /// the service and its message come back through cSavedLicense and csMessage.
        /// </summary>
        public eStatus SaveLicenseToDb(LicenseObj cLicense, bool bCheckDuplicati, out LicenseObj cSavedLicense, out string csMessage)
        {
            // The out values are preset so that every return path leaves them defined; after a
            // status other than SUCCESS they stay null and empty.
            cSavedLicense = null;
            csMessage = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();
                SaveLicenseToDbRequest cRequest = new SaveLicenseToDbRequest();
                cRequest.cLicense = cLicense;
                cRequest.bCheck = bCheckDuplicati;

                // Task.Run runs the async proxy call on the thread pool, and .Result blocks the
                // caller until it finishes. A fault therefore arrives wrapped in an
                // AggregateException, which the catch rethrows. Every service method below repeats
                // this pattern.
                SaveLicenseToDbResponse cResponse = Task.Run(async () => await cService.SaveLicenseToDbAsync(cRequest)).Result;

                // A status other than SUCCESS is returned as it is, and the message the service
                // sent with it is not copied into csMessage.
                if (cResponse.SaveLicenseToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.SaveLicenseToDbResult;
                }

                cSavedLicense = cResponse.cSavedLicense;
                csMessage = cResponse.csMessage;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Unlike the activation methods, which throw on a null argument, this method reports a
        /// null license as OBJ_REQUIRED without contacting the service.
        /// </summary>
        public eStatus UpdateLicenseToDb(LicenseObj cLicense, out string csMess)
        {
            csMess = string.Empty;
            if (cLicense == null)
            {
                return eStatus.OBJ_REQUIRED;
            }

            try
            {
                ServiceSoapClient cService = ConnectService();
                UpdateLicenseToDbRequest cRequest = new UpdateLicenseToDbRequest();
                cRequest.cLicense = cLicense;

                UpdateLicenseToDbResponse cResponse = Task.Run(async () => await cService.UpdateLicenseToDbAsync(cRequest)).Result;

                if (cResponse.UpdateLicenseToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.UpdateLicenseToDbResult;
                }

                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Asks the service to compute a license code from country, customer, product, expiry and
        /// MAC strings. All five are forwarded untrimmed and unchanged, so csOLEDataScad must
        /// already be in the form the service expects.
        /// </summary>
        public eStatus CalcLicenza(string csCodNazione,
                                    string csCodCliente,
                                    string csCodProd,
                                    string csOLEDataScad,
                                    string csMac,
                                    out string csCodLicenza,
                                    out string csMess)
        {
            csMess = string.Empty;
            csCodLicenza = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();
                CalcLicenzaRequest cRequest = new CalcLicenzaRequest();
                cRequest.csMac = csMac;
                cRequest.csOLEDataScad = csOLEDataScad;
                cRequest.csCodProd = csCodProd;
                cRequest.csCodNazione = csCodNazione;
                cRequest.csCodCliente = csCodCliente;

                CalcLicenzaResponse cResponse = Task.Run(async () => await cService.CalcLicenzaAsync(cRequest)).Result;

                if (cResponse.CalcLicenzaResult != eStatus.SUCCESS)
                {
                    return cResponse.CalcLicenzaResult;
                }
                csMess = cResponse.csMess;
                csCodLicenza = cResponse.csCodLicenza;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// On SUCCESS, nNumLicenzeDisponibili receives the service's count; on any other status it
        /// stays 0, so a 0 means "none" only when the returned status is SUCCESS.
        /// </summary>
        public eStatus GetNumLicenzeAttive(string csCodCliente, string csCodProd, LicenseType eLicense, out int nNumLicenzeDisponibili, out string csMess)
        {
            nNumLicenzeDisponibili = 0;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetNumLicenzeAttiveRequest cRequest = new GetNumLicenzeAttiveRequest();
                // Surrounding whitespace is trimmed from both codes, so " ABC " and "ABC" produce
                // the same query. A null code throws NullReferenceException here, and the catch
                // rethrows it.
                cRequest.csCodCliente = csCodCliente.Trim();
                cRequest.csCodProd = csCodProd.Trim();
                // The cast converts between the two LicenseType enums by their underlying number,
                // not by name, so both enums must keep matching numeric values. For example, a
                // local member worth 2 becomes whichever service member is worth 2.
                cRequest.eLicense = (LicService.LicenseType)eLicense;

                GetNumLicenzeAttiveResponse cResponse = Task.Run(async () => await cService.GetNumLicenzeAttiveAsync(cRequest)).Result;

                if (cResponse.GetNumLicenzeAttiveResult != eStatus.SUCCESS)
                {
                    return cResponse.GetNumLicenzeAttiveResult;
                }
                nNumLicenzeDisponibili = cResponse.nNumLicenzeDisponibili;
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// There is no bool out here, unlike ExistActivationBySeriale_CodProdAttiv, so the caller
        /// learns the answer only from the returned status.
        /// </summary>
        public eStatus ExistLicenseByCodCliente_CodLicenza(string csCodCliente, string csCodLicenza, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                // The local named eStatus has the same name as its enum type; C# still resolves
                // eStatus.SUCCESS to the enum member, so the comparison below is against the enum
                // value.
                eStatus eStatus = eStatus.SUCCESS;
                ServiceSoapClient cService = ConnectService();

                ExistLicenseByCodCliente_CodLicenzaRequest cRequest = new ExistLicenseByCodCliente_CodLicenzaRequest();
                cRequest.csCodCliente = csCodCliente;
                cRequest.csCodLicenza = csCodLicenza;

                ExistLicenseByCodCliente_CodLicenzaResponse cResponse = Task.Run(async () => await cService.ExistLicenseByCodCliente_CodLicenzaAsync(cRequest)).Result;

                eStatus = cResponse.ExistLicenseByCodCliente_CodLicenzaResult;
                if (eStatus != eStatus.SUCCESS)
                {
                    return eStatus;
                }
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        public eStatus ExistLicenseByCodCliente_CodProdAttiv(string csCodCliente, string csCodProdAttiv, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                ExistLicenseByCodCliente_CodAttivProdottoRequest cRequest = new ExistLicenseByCodCliente_CodAttivProdottoRequest();
                // These codes are trimmed before sending, while the sibling lookups forward their
                // codes exactly as given, so the trimming differs from one method to the next.
                cRequest.csCodAttivProd = csCodProdAttiv.Trim();
                cRequest.csCodCliente = csCodCliente.Trim();

                ExistLicenseByCodCliente_CodAttivProdottoResponse cResponse = Task.Run(async () => await cService.ExistLicenseByCodCliente_CodAttivProdottoAsync(cRequest)).Result;

                if (cResponse.ExistLicenseByCodCliente_CodAttivProdottoResult != eStatus.SUCCESS)
                {
                    return cResponse.ExistLicenseByCodCliente_CodAttivProdottoResult;
                }
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// The answer comes back in bExist, which is copied only on SUCCESS; a false bExist
        /// therefore means "not found" only when the returned status is SUCCESS.
        /// </summary>
        public eStatus ExistActivationBySeriale_CodProdAttiv(string csSeriale, string csCodProdAttiv, out bool bExist, out string csMess)
        {
            csMess = string.Empty;
            bExist = false;
            try
            {
                ServiceSoapClient cService = ConnectService();

                ExistActivationBySeriale_CodProdAttivRequest cRequest = new ExistActivationBySeriale_CodProdAttivRequest();
                cRequest.csSeriale = csSeriale;
                cRequest.csCodProdAttiv = csCodProdAttiv;

                ExistActivationBySeriale_CodProdAttivResponse cResponse = Task.Run(async () => await cService.ExistActivationBySeriale_CodProdAttivAsync(cRequest)).Result;

                if (cResponse.ExistActivationBySeriale_CodProdAttivResult != eStatus.SUCCESS)
                {
                    return cResponse.ExistActivationBySeriale_CodProdAttivResult;
                }
                csMess = cResponse.csMess;
                bExist = cResponse.bExist;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Fetches the single activation that matches the serial and activation code; cAttiv stays
        /// null whenever the status is not SUCCESS.
        /// </summary>
        public eStatus GetActivationBySeriale_CodProdAttiv(string csSeriale, string csCodProdAttiv, out LicUtenteProdAttiv cAttiv, out string csMess)
        {
            csMess = string.Empty;
            cAttiv = null;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetActivationBySeriale_CodProdAttivRequest cRequest = new GetActivationBySeriale_CodProdAttivRequest();
                cRequest.csSeriale = csSeriale;
                cRequest.csCodProdAttiv = csCodProdAttiv;

                GetActivationBySeriale_CodProdAttivResponse cResponse = Task.Run(async () => await cService.GetActivationBySeriale_CodProdAttivAsync(cRequest)).Result;

                if (cResponse.GetActivationBySeriale_CodProdAttivResult != eStatus.SUCCESS)
                {
                    return cResponse.GetActivationBySeriale_CodProdAttivResult;
                }
                csMess = cResponse.csMess;
                cAttiv = cResponse.cAttiv;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Returns every activation recorded for one activation code, copied into a List that the
        /// caller may modify.
        /// </summary>
        public eStatus GetLicUtenteProdByCodProdAttiv(string csCodProdAttiv, out List<LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicUtenteProdByCodProdAttivRequest cRequest = new GetLicUtenteProdByCodProdAttivRequest();
                cRequest.csCodProdAttiv = csCodProdAttiv;

                GetLicUtenteProdByCodProdAttivResponse cResponse = Task.Run(async () => await cService.GetLicUtenteProdByCodProdAttivAsync(cRequest)).Result;

                if (cResponse.GetLicUtenteProdByCodProdAttivResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicUtenteProdByCodProdAttivResult;
                }
                csMess = cResponse.csMess;
                // ToList copies the returned array into a new List. If the service returns a null
                // array, ToList throws ArgumentNullException, which the catch rethrows.
                cAttivs = cResponse.cAttivs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Same request and result shape as GetLicUtenteProdByCodProdAttiv, but it calls the
        /// service's NoInfoProduct operation; the same ToList rule applies to its result.
        /// </summary>
        public eStatus GetLicUtenteProdByCodProdAttivNoInfoProduct(string csCodProdAttiv, out List<LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicUtenteProdByCodProdAttivNoInfoProductRequest cRequest = new GetLicUtenteProdByCodProdAttivNoInfoProductRequest();
                cRequest.csCodProdAttiv = csCodProdAttiv;

                GetLicUtenteProdByCodProdAttivNoInfoProductResponse cResponse = Task.Run(async () => await cService.GetLicUtenteProdByCodProdAttivNoInfoProductAsync(cRequest)).Result;

                if (cResponse.GetLicUtenteProdByCodProdAttivNoInfoProductResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicUtenteProdByCodProdAttivNoInfoProductResult;
                }
                csMess = cResponse.csMess;
                cAttivs = cResponse.cAttivs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Sends the activation code together with a DateTime lower bound; the date is forwarded as
        /// given, with its time of day, and the list comes back as a new List.
        /// </summary>
        public eStatus GetLicUtenteProdByCodProdAttiv_DataScadenzaFrom(string csCodProdAttiv, DateTime cDataScadenzaFrom, out List<LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest cRequest = new GetLicUtenteProdByCodProdAttiv_DataScadenzaFromRequest();
                cRequest.csCodProdAttiv = csCodProdAttiv;
                cRequest.cDataScadenzaFrom = cDataScadenzaFrom;

                GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResponse cResponse = Task.Run(async () => await cService.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromAsync(cRequest)).Result;

                if (cResponse.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicUtenteProdByCodProdAttiv_DataScadenzaFromResult;
                }
                cAttivs = cResponse.cAttivs.ToList();
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Despite the singular name, this calls the plural GetActivationsBySeriale operation and
        /// returns a list of activations for the serial.
        /// </summary>
        public eStatus GetActivationBySeriale(string csSeriale, out List<LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetActivationsBySerialeRequest cRequest = new GetActivationsBySerialeRequest();
                cRequest.csSeriale = csSeriale;

                GetActivationsBySerialeResponse cResponse = Task.Run(async () => await cService.GetActivationsBySerialeAsync(cRequest)).Result;

                if (cResponse.GetActivationsBySerialeResult != eStatus.SUCCESS)
                {
                    return cResponse.GetActivationsBySerialeResult;
                }
                cAttivs = cResponse.cAttivs.ToList();
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// The parameter bRetrieveInfoProductExt is sent as the request field
        /// bRetrieveInfoExtProduct; the words are in a different order but they carry the same
        /// flag.
        /// </summary>
        public eStatus GetActivationBySeriale2(string csSeriale, bool bRetrieveInfoProductExt, out List<LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetActivationsBySeriale2Request cRequest = new GetActivationsBySeriale2Request();
                cRequest.csSeriale = csSeriale;
                cRequest.bRetrieveInfoExtProduct = bRetrieveInfoProductExt;

                GetActivationsBySeriale2Response cResponse = Task.Run(async () => await cService.GetActivationsBySeriale2Async(cRequest)).Result;

                if (cResponse.GetActivationsBySeriale2Result != eStatus.SUCCESS)
                {
                    return cResponse.GetActivationsBySeriale2Result;
                }
                cAttivs = cResponse.cAttivs.ToList();
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Returns the demo activations for a serial in cAttivsDemo; a null array from the service
        /// throws inside ToList, as in the other list lookups.
        /// </summary>
        public eStatus GetDemoBySeriale(string csSeriale, out List<LicUtenteProdAttiv> cAttivsDemo, out string csMess)
        {
            cAttivsDemo = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetDemoBySerialeRequest cRequest = new GetDemoBySerialeRequest();
                cRequest.csSeriale = csSeriale;

                GetDemoBySerialeResponse cResponse = Task.Run(async () => await cService.GetDemoBySerialeAsync(cRequest)).Result;

                if (cResponse.GetDemoBySerialeResult != eStatus.SUCCESS)
                {
                    return cResponse.GetDemoBySerialeResult;
                }
                cAttivsDemo = cResponse.cAttivsDemo.ToList();
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// The parameter csCodProdAttiv is sent in the request field csCodAttivProd; the names
        /// differ but they hold the same value.
        /// </summary>
        public eStatus GetLicenseByCodCliente_CodProdAttiv(string csCodCliente, string csCodProdAttiv, out LicenseObj cLicense, out string csMess)
        {
            cLicense = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicenByCodCliente_CodAttivProdRequest cRequest = new GetLicenByCodCliente_CodAttivProdRequest();
                cRequest.csCodAttivProd = csCodProdAttiv;
                cRequest.csCodCliente = csCodCliente;

                GetLicenByCodCliente_CodAttivProdResponse cResponse = Task.Run(async () => await cService.GetLicenByCodCliente_CodAttivProdAsync(cRequest)).Result;

                if (cResponse.GetLicenByCodCliente_CodAttivProdResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicenByCodCliente_CodAttivProdResult;
                }
                cLicense = cResponse.cLicense;
                // csMess starts empty, so this += leaves exactly the service's message, the same
                // result as plain assignment.
                csMess += cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Works in two steps: it fetches the licenses for an external customer code, then sets
        /// each license's product name through FillDatiExtLicense. The service message is not
        /// copied, so csMess stays empty on every path.
        /// </summary>
        public eStatus GetLicensesByCodExtCliente(string csCodExtCliente, out List<LicenseObj> cLicenses, out string csMess)
        {
            cLicenses = null;
            csMess = string.Empty;

            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicensesByCodExtClienteRequest cRequest = new GetLicensesByCodExtClienteRequest();
                cRequest.csCodExtCliente = csCodExtCliente;

                GetLicensesByCodExtClienteResponse cResponse = Task.Run(async () => await cService.GetLicensesByCodExtClienteAsync(cRequest)).Result;

                if (cResponse.GetLicensesByCodExtClienteResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicensesByCodExtClienteResult;
                }

                cLicenses = cResponse.cLicenses.ToList();


                // cLicenses is assigned before this check, so if FillDatiExtLicense returned false
                // the caller would receive GENERIC_ERROR with the list still set.
                if (!FillDatiExtLicense(cLicenses))
                {
                    return eStatus.GENERIC_ERROR;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Sets CsProductName on each license in place, which changes the same objects the caller
        /// holds, with one MapService lookup per license. A lookup that yields null fails at
        /// cProd.Name with a NullReferenceException, which propagates through the rethrow;
        /// otherwise the method returns true. An empty list returns true without any lookup.
        /// </summary>
        private bool FillDatiExtLicense(List<LicenseObj> cLicenses)
        {
            try
            {

                foreach (LicenseObj cLic in cLicenses)
                {
                    MPProduct cProd = MapService.GetProductByCodAttivazione(cLic.CsCodProdAttiv);
                    cLic.CsProductName = cProd.Name;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }
        /// <summary>
        /// Stops at the first activation whose product lookup returns null and returns false;
        /// activations before it keep the names already set. An empty list returns true.
        /// </summary>
        private bool FillDatiExtActivation(List<LicUtenteProdAttiv> cActivations)
        {
            foreach (LicUtenteProdAttiv cActiv in cActivations)
            {
                MPProduct cProd = MapService.GetProductByCodAttivazione(cActiv.CsCodProdAttiv);
                if (cProd == null)
                    return false;
                cActiv.CsProductName = cProd.Name;
            }
            return true;
        }
        /// <summary>
        /// Sends a command name and a parameter string to the service and returns its result text;
        /// neither value is checked or interpreted here.
        /// </summary>
        public eStatus ExecuteCommand(string csCommand, string csParameter, out string csResult)
        {
            csResult = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                ExecuteCommandRequest cRequest = new ExecuteCommandRequest();
                cRequest.csCommand = csCommand;
                cRequest.csParameter = csParameter;

                ExecuteCommandResponse cResponse = Task.Run(async () => await cService.ExecuteCommandAsync(cRequest)).Result;

                if (cResponse.ExecuteCommandResult != eStatus.SUCCESS)
                {
                    return cResponse.ExecuteCommandResult;
                }

                csResult = cResponse.csResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// A null activation throws an Exception with the message "Custom Error: OBJ_REQUIRED",
        /// built from the enum name, instead of returning a status. The check sits before the try,
        /// so it is thrown directly.
        /// </summary>
        public eStatus ActivateSerialeProdotto(bool bForceUpdate, LicUtenteProdAttiv cLicAttiv, out string csMess)
        {
            csMess = string.Empty;
            if (cLicAttiv == null)
            {
                throw new Exception("Custom Error: " + LicStatus.eStatus.OBJ_REQUIRED.ToString());
            }

            try
            {
                ServiceSoapClient cService = ConnectService();

                ActivateSerialeProdottoRequest cRequest = new ActivateSerialeProdottoRequest();
                cRequest.cLicAttiv = cLicAttiv;
                cRequest.bForceUpdate = bForceUpdate;

                ActivateSerialeProdottoResponse cResponse = Task.Run(async () => await cService.ActivateSerialeProdottoAsync(cRequest)).Result;

                if (cResponse.ActivateSerialeProdottoResult != eStatus.SUCCESS)
                {
                    return cResponse.ActivateSerialeProdottoResult;
                }
                // csMess is empty at this point, so += yields just the service's message.
                csMess += cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Sends the whole list in one request as a new array. A null list throws like
        /// ActivateSerialeProdotto, an empty list is sent as an empty array, and null entries
        /// inside the list are not checked here.
        /// </summary>
        public eStatus ActivateSerialiProdotti(bool bForceUpdate, List<LicUtenteProdAttiv> cLicAttivs, out string csMess)
        {
            csMess = string.Empty;
            if (cLicAttivs == null)
            {
                throw new Exception("Custom Error: " + LicStatus.eStatus.OBJ_REQUIRED.ToString());
            }

            try
            {
                ServiceSoapClient cService = ConnectService();

                ActivateListSerialeProdottoRequest cRequest = new ActivateListSerialeProdottoRequest();
                cRequest.bForceUpdate = bForceUpdate;
                cRequest.cLicAttivs = cLicAttivs.ToArray();

                ActivateListSerialeProdottoResponse cResponse = Task.Run(async () => await cService.ActivateListSerialeProdottoAsync(cRequest)).Result;

                if (cResponse.ActivateListSerialeProdottoResult != eStatus.SUCCESS)
                {
                    return cResponse.ActivateListSerialeProdottoResult;
                }
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Takes no input, and the request object is sent empty. nCnt stays 0 unless the status is
        /// SUCCESS.
        /// </summary>
        public eStatus GetCntProdotti(out int nCnt, out string csMess)
        {
            nCnt = 0;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetCntProdottiRequest cRequest = new GetCntProdottiRequest();

                GetCntProdottiResponse cResponse = Task.Run(async () => await cService.GetCntProdottiAsync(cRequest)).Result;

                if (cResponse.GetCntProdottiResult != eStatus.SUCCESS)
                {
                    return cResponse.GetCntProdottiResult;
                }
                nCnt = cResponse.nCnt;
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Same pattern as GetCntProdotti: an empty request, and nSum is filled only on SUCCESS.
        /// </summary>
        public eStatus GetSumActivations(out int nSum,out string csMess)
        {
            nSum = 0;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetSumActivationsRequest cRequest = new GetSumActivationsRequest();

                GetSumActivationsResponse cResponse = Task.Run(async () => await cService.GetSumActivationsAsync(cRequest)).Result;

                if (cResponse.GetSumActivationsResult != eStatus.SUCCESS)
                {
                    return cResponse.GetSumActivationsResult;
                }
                nSum = cResponse.nSum;
                csMess = cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// An empty request like GetSumActivations, but it calls the GetSumActivationEmesse
        /// operation; csMess is empty before the +=, so it ends up holding only the service
        /// message.
        /// </summary>
        public eStatus GetSumActivationEmesse(out int nSum, out string csMess)
        {
            nSum = 0;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetSumActivationEmesseRequest cRequest = new GetSumActivationEmesseRequest();

                GetSumActivationEmesseResponse cResponse = Task.Run(async () => await cService.GetSumActivationEmesseAsync(cRequest)).Result;

                if (cResponse.GetSumActivationEmesseResult != eStatus.SUCCESS)
                {
                    return cResponse.GetSumActivationEmesseResult;
                }
                nSum = cResponse.nSum;
                csMess += cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Returns the service's per-product license counts as one LicGroupByProdObj, which stays
        /// null unless the status is SUCCESS.
        /// </summary>
        public eStatus GetCountLicensesGroupByProd(out LicGroupByProdObj cGroupByProd, out string csMess)
        {
            cGroupByProd = null;
            csMess = string.Empty;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetCountLicensesGroupByProdRequest cRequest = new GetCountLicensesGroupByProdRequest();

                GetCountLicensesGroupByProdResponse cResponse = Task.Run(async () => await cService.GetCountLicensesGroupByProdAsync(cRequest)).Result;

                if (cResponse.GetCountLicensesGroupByProdResult != eStatus.SUCCESS)
                {
                    return cResponse.GetCountLicensesGroupByProdResult;
                }
                cGroupByProd = cResponse.cGroupByProd;
                csMess += cResponse.csMess;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// From here on, the hardware-key calls put the service login and password from
        /// ServiceAccessSupport into a MyHeader. These methods have no message out value, so only
        /// the status explains a failure.
        /// </summary>
        public eStatus SaveLicHardKeyAttivToDb(LicHardwareKeyAttiv cLicAtt, out LicHardwareKeyAttiv cSavedLicAttiv)
        {
            cSavedLicAttiv = null;
            try
            {
                ServiceSoapClient cService = ConnectService();

                SaveLicHardKeyAttivToDbRequest cRequest = new SaveLicHardKeyAttivToDbRequest();
                cRequest.cLicAtt = cLicAtt;
                // Here the header travels inside the request wrapper; the update methods below
                // pass it as a separate argument, because their generated proxy signatures differ.
                cRequest.MyHeader = new MyHeader();
                cRequest.MyHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cRequest.MyHeader.CsPassword = ServiceAccessSupport.GetServicePassword();

                SaveLicHardKeyAttivToDbResponse cResponse = Task.Run(async () => await cService.SaveLicHardKeyAttivToDbAsync(cRequest)).Result;

                if (cResponse.SaveLicHardKeyAttivToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.SaveLicHardKeyAttivToDbResult;
                }
                cSavedLicAttiv = cResponse.cSavedLicAttiv;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Only a status comes back; no updated object is returned, so the caller keeps its own
        /// cLicAttiv as the current copy.
        /// </summary>
        public eStatus UpdateLicHardKeyAttivToDb(LicHardwareKeyAttiv cLicAttiv)
        {
            ServiceSoapClient cService;
            MyHeader cHeader;
            try
            {
                cService = ConnectService();

                cHeader = new MyHeader();
                cHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cHeader.CsPassword = ServiceAccessSupport.GetServicePassword();

                // This proxy takes the header and the object as separate arguments rather than a
                // request object, so the header is built as a local variable.
                UpdateLicHardKeyAttivToDbResponse cResponse = Task.Run(async () => await cService.UpdateLicHardKeyAttivToDbAsync(cHeader, cLicAttiv)).Result;

                if (cResponse.UpdateLicHardKeyAttivToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.UpdateLicHardKeyAttivToDbResult;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// eState is nullable and forwarded as is, so passing null leaves it to the service how a
        /// missing state filter is treated.
        /// </summary>
        public eStatus GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKey(string csCodCliente, string csCodProdotto, string csIdHrdKey, eStatoAttivazioneKey? eState, out LicHardwareKeyAttiv cLicAttiv)
        {
            cLicAttiv = null;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest cRequest = new GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyRequest();
                cRequest.MyHeader = new MyHeader();
                cRequest.MyHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cRequest.MyHeader.CsPassword = ServiceAccessSupport.GetServicePassword();
                cRequest.csCodCliente = csCodCliente;
                cRequest.csIdHrdKey = csIdHrdKey;
                cRequest.csCodProdotto = csCodProdotto;
                cRequest.eState = eState;

                GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResponse cResponse = Task.Run(async () => await cService.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyAsync(cRequest)).Result;

                if (cResponse.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKeyResult;
                }

                cLicAttiv = cResponse.cLicAttiv;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Builds the header inside the request like SaveLicHardKeyAttivToDb; cSavedLic receives
        /// the service's stored copy only on SUCCESS.
        /// </summary>
        public eStatus SaveLicHardKeyToDb(LicHardwareKey cLic, out LicHardwareKey cSavedLic)
        {
            cSavedLic = null;
            try
            {
                ServiceSoapClient cService = ConnectService();

                SaveLicHardKeyToDbRequest cRequest = new SaveLicHardKeyToDbRequest();
                cRequest.MyHeader = new MyHeader();
                cRequest.MyHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cRequest.MyHeader.CsPassword = ServiceAccessSupport.GetServicePassword();
                cRequest.cLic = cLic;

                SaveLicHardKeyToDbResponse cResponse = Task.Run(async () => await cService.SaveLicHardKeyToDbAsync(cRequest)).Result;

                if (cResponse.SaveLicHardKeyToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.SaveLicHardKeyToDbResult;
                }
                cSavedLic = cResponse.cSavedLic;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }
        /// <summary>
        /// Mirrors UpdateLicHardKeyAttivToDb for the key record itself: the header is passed as a
        /// separate proxy argument, and only the status comes back.
        /// </summary>
        public eStatus UpdateLicHardKeyToDb(LicHardwareKey cLic)
        {
            ServiceSoapClient cService;
            MyHeader cHeader;
            try
            {
                cService = ConnectService();
                cHeader = new MyHeader();
                cHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cHeader.CsPassword = ServiceAccessSupport.GetServicePassword();

                UpdateLicHardKeyToDbResponse cResponse = Task.Run(async () => await cService.UpdateLicHardKeyToDbAsync(cHeader, cLic)).Result;

                if (cResponse.UpdateLicHardKeyToDbResult != eStatus.SUCCESS)
                {
                    return cResponse.UpdateLicHardKeyToDbResult;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Returns the customer's key activations, optionally filtered by the nullable eState, as a
        /// new List copied from the response array.
        /// </summary>
        public eStatus GetLicHardKeyAttivByCodCliente(string csCodCliente, eStatoAttivazioneKey? eState, out List<LicHardwareKeyAttiv> cLicAttivs)
        {
            cLicAttivs = null;
            LicHardwareKeyAttiv[] cList = null;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetLicHardKeyAttivByCodClienteRequest cRequest = new GetLicHardKeyAttivByCodClienteRequest();
                cRequest.MyHeader = new MyHeader();
                cRequest.MyHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cRequest.MyHeader.CsPassword = ServiceAccessSupport.GetServicePassword();
                cRequest.eState = eState;
                cRequest.csCodCliente = csCodCliente;


                GetLicHardKeyAttivByCodClienteResponse cResponse = Task.Run(async () => await cService.GetLicHardKeyAttivByCodClienteAsync(cRequest)).Result;

                if (cResponse.GetLicHardKeyAttivByCodClienteResult != eStatus.SUCCESS)
                {
                    return cResponse.GetLicHardKeyAttivByCodClienteResult;
                }
                // A null array in the response makes ToList throw ArgumentNullException, which
                // reaches the caller through the rethrow.
                cLicAttivs = cResponse.cLicAttivs.ToList();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cList != null)
                {
                    Array.Clear(cList, 0, cList.Length);
                }
            }

            return eStatus.SUCCESS;
        }

        /// <summary>
        /// Returns the service's bool directly, with no eStatus, so a failed call surfaces only as
        /// an exception and never as false.
        /// </summary>
        public bool IsHardwareKeyActive(string csSerialeCliente, string csCodProdotto, string csIdHrdKey)
        {
            ServiceSoapClient cService;
            MyHeader cHeader;
            try
            {
                cService = ConnectService();
                cHeader = new MyHeader();
                cHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cHeader.CsPassword = ServiceAccessSupport.GetServicePassword();

                IsHardwareKeyActiveResponse cResponse = Task.Run(async () => await cService.IsHardwareKeyActiveAsync(cHeader, csSerialeCliente, csCodProdotto, csIdHrdKey)).Result;
                return cResponse.IsHardwareKeyActiveResult;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// nCount stays 0 when the status is not SUCCESS, so a 0 is a real count only when SUCCESS
        /// is returned.
        /// </summary>
        public eStatus GetHardwareKeyCountActivations(string csCodCliente, string csCodProdAttiv, string csIdHrdKey, out int nCount)
        {
            nCount = 0;
            try
            {
                ServiceSoapClient cService = ConnectService();

                GetHardwareKeyCountActivationsRequest cRequest = new GetHardwareKeyCountActivationsRequest();
                cRequest.MyHeader = new MyHeader();
                cRequest.MyHeader.CsUserName = ServiceAccessSupport.GetServiceLogin();
                cRequest.MyHeader.CsPassword = ServiceAccessSupport.GetServicePassword();
                cRequest.csCodCliente = csCodCliente;
                cRequest.csCodProdAttiv = csCodProdAttiv;
                cRequest.csIdHrdKey = csIdHrdKey;

                GetHardwareKeyCountActivationsResponse cResponse = Task.Run(async () => await cService.GetHardwareKeyCountActivationsAsync(cRequest)).Result;

                if (cResponse.GetHardwareKeyCountActivationsResult != eStatus.SUCCESS)
                {
                    return cResponse.GetHardwareKeyCountActivationsResult;
                }
                nCount = cResponse.nCount;
                // Every path returns or throws inside the try, so no return statement is needed
                // after the catch.
                return eStatus.SUCCESS;
            }
            catch (Exception ex)
            {
                throw ex;
            }


        }

        #endregion Servizi di LicenseServer
    }
}
#pragma warning restore CA2000
#pragma warning restore CA1873
#pragma warning restore CA1707
#pragma warning restore CA1848
#pragma warning restore CA1031
