/*
 * Wraps calls to the remote license web service. Each public method creates a fresh
 * LicService.Service client, points its Url at Resource1.m_csUrLicenseService, forwards its
 * arguments and passes back what the service returns. A null argument can stop a method before any
 * client is made. A non-SUCCESS status is returned unchanged, and exceptions from the client are
 * rethrown to the caller. The hard-key methods also call
 * ServiceAccessSupport.SetServiceHeaderLicense on the client before calling, and array results are
 * copied into Lists, with license rows enriched with product names from MapService; no state is
 * kept between calls, so methods can be called in any order.
 */
using System;
using System.Collections.Generic;


namespace LicUtility
{
    public class LicRemoteService
    {
        /// <summary>
        /// Saves a license through the service and returns the service's saved copy and message.
        /// bCheckDuplicati is forwarded as is; this method does no checking of its own.
        /// </summary>
        public LicService.eStatus SaveLicenseToDb(LicService.LicenseObj cLicense, bool bCheckDuplicati, out LicService.LicenseObj cSavedLicense, out string csMessage)
        {
            cSavedLicense = null;
            csMessage = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;
                
                // The Url is set from the resource value before any call, so every wrapper here
                // talks to the same configured endpoint.
                LicService.Service cService = new LicUtility.LicService.Service();
                cService.Url = LicUtility.Resource1.m_csUrLicenseService;

                
                nStat = cService.SaveLicenseToDb(cLicense, bCheckDuplicati, out cSavedLicense, out csMessage);
                // The status goes back as received, so the caller sees the exact service code
                // rather than a generic error; csMessage keeps whatever text the service gave.
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                // Exceptions from the client, such as a failed request, reach the caller as
                // exceptions; they are never turned into a status here.
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// A null license returns OBJ_REQUIRED at once, without creating a client, and csMess is
        /// then empty.
        /// </summary>
        public LicService.eStatus UpdateLicenseToDb(LicService.LicenseObj cLicense, out string csMess)
        {
            csMess = string.Empty;
            if (cLicense == null)
            {
                return LicService.eStatus.OBJ_REQUIRED;
            }

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

               
                nStat = cService.UpdateLicenseToDb(cLicense, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Asks the service to compute a license code from the five input strings, which are passed
        /// through without any checks. csCodLicenza is whatever the service puts in its out
        /// parameter.
        /// </summary>
        public LicService.eStatus CalcLicenza(string csCodNazione, string csCodCliente, string csCodProd, string csOLEDataScad,
           string csMac, out string csCodLicenza, out string csMess)
        {
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                
                nStat = cService.CalcLicenza(csCodNazione, csCodCliente, csCodProd, csOLEDataScad, csMac, out csCodLicenza, 
                    out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        public LicService.eStatus GetNumLicenzeAttive(string csCodCliente, string csCodProd, LicService.LicenseType eLicense, out int nNumLicenzeDisponibili, out string csMess)
        {
            // Starts at 0 and is replaced by the service's out value, so it reads 0 only if the
            // service itself returns 0.
            nNumLicenzeDisponibili = 0;
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

               
                nStat = cService.GetNumLicenzeAttive(csCodCliente, csCodProd, eLicense, out nNumLicenzeDisponibili, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// The answer is carried only by the returned status, as there is no bool out parameter;
        /// the caller has to read a non-SUCCESS code as the result.
        /// </summary>
        public LicService.eStatus ExistLicenseByCodCliente_CodLicenza(string csCodCliente, string csCodLicenza, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                
                nStat = cService.ExistLicenseByCodCliente_CodLicenza(csCodCliente, csCodLicenza, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Forwards to the service method named ExistLicenseByCodCliente_CodAttivProdotto; as
        /// above, only the status carries the answer.
        /// </summary>
        public LicService.eStatus ExistLicenseByCodCliente_CodProdAttiv(string csCodCliente, string csCodProdAttiv, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                                
                nStat = cService.ExistLicenseByCodCliente_CodAttivProdotto(csCodCliente, csCodProdAttiv, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Unlike the two methods above, the answer comes back in bExist, so SUCCESS can come back
        /// with bExist either true or false.
        /// </summary>
        public LicService.eStatus ExistActivationBySeriale_CodProdAttiv(string csSeriale, string csCodProdAttiv, out bool bExist, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                
                nStat = cService.ExistActivationBySeriale_CodProdAttiv(csSeriale, csCodProdAttiv, out bExist, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Returns the single activation matched by seriale and activation product code, as the
        /// service supplies it in cAttiv.
        /// </summary>
        public LicService.eStatus GetActivationBySeriale_CodProdAttiv(string csSeriale, string csCodProdAttiv,           
            out LicService.LicUtenteProdAttiv cAttiv, out string csMess)
        {
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                nStat = cService.GetActivationBySeriale_CodProdAttiv(csSeriale, csCodProdAttiv, out cAttiv, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Calls the service's GetActivationsBySeriale and copies the returned array into a new
        /// List. On a non-SUCCESS status cAttivs stays null.
        /// </summary>
        public LicService.eStatus GetActivationBySeriale(string csSeriale, out List<LicService.LicUtenteProdAttiv> cAttivs, out string csMess)
        {
            cAttivs = null;
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;
                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                
                LicService.LicUtenteProdAttiv[] cLicenses = null;
                nStat = cService.GetActivationsBySeriale(csSeriale, out cLicenses, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
                // The List constructor needs a non-null array: a null array with SUCCESS makes it
                // throw ArgumentNullException, which is rethrown below. An empty array gives an
                // empty List.
                cAttivs = new List<LicService.LicUtenteProdAttiv>(cLicenses);
                // Only the local reference is cleared; the List still holds the same element
                // objects, since it copies references, not the objects.
                cLicenses = null;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Same array-to-List pattern as GetActivationBySeriale, for the demo activations;
        /// cAttivsDemo stays null when the service reports a failure.
        /// </summary>
        public LicService.eStatus GetDemoBySeriale(string csSeriale, out List<LicService.LicUtenteProdAttiv> cAttivsDemo, out string csMess)
        {
            cAttivsDemo = null;
            csMess = string.Empty;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;
                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                
                LicService.LicUtenteProdAttiv[] cAttivsDemoList = null;
                nStat = cService.GetDemoBySeriale(csSeriale, out cAttivsDemoList, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
                cAttivsDemo = new List<LicService.LicUtenteProdAttiv>(cAttivsDemoList);
                cAttivsDemoList = null;
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

       

        /// <summary>
        /// Forwards to the service method GetLicenByCodCliente_CodAttivProd; cLicense is null
        /// before the call and then holds whatever the service returns.
        /// </summary>
        public LicService.eStatus GetLicenseByCodCliente_CodProdAttiv(
            string csCodCliente, string csCodProdAttiv, out LicService.LicenseObj cLicense,
            out string csMess)
        {
            cLicense = null;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                
                nStat = cService.GetLicenByCodCliente_CodAttivProd(csCodCliente, csCodProdAttiv, out cLicense,  out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Fetches licenses for an external customer code, copies them into a List, then fills
        /// CsProductName on each. If the fill step reports failure, GENERIC_ERROR is returned while
        /// cLicenses already holds the list.
        /// </summary>
        public LicService.eStatus GetLicensesByCodExtCliente(string csCodExtCliente, out List<LicService.LicenseObj> cLicenses, 
            out string csMess)
        {
            cLicenses = null;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;
                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                LicService.LicenseObj[] cLics = null;

                nStat = cService.GetLicensesByCodExtCliente(csCodExtCliente, out cLics, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }

                // An empty array yields an empty List, and the fill loop below then does nothing
                // and reports success.
                cLicenses = new List<LicService.LicenseObj>(cLics);
                cLics = null;

                //dati esterni
                if (!FillDatiExtLicense(cLicenses))
                {
                    return LicService.eStatus.GENERIC_ERROR;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// For each license in list order, looks up the product by CsCodProdAttiv and copies its
        /// Name into CsProductName. It returns true after the loop; any exception from the lookup
        /// or the Name read is rethrown, leaving earlier licenses already updated.
        /// </summary>
        private bool FillDatiExtLicense(List<LicService.LicenseObj> cLicenses)
        {
            try
            {
                foreach (LicService.LicenseObj cLicense in cLicenses)
                {
                    PelvaRia.MPProduct cExtProd = MapService.GetProductByCodAttivazione(cLicense.CsCodProdAttiv);

                    cLicense.CsProductName = cExtProd.Name;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return true;
        }

        /// <summary>
        /// Same enrichment for activations, but it stops at the first activation whose product
        /// lookup returns null and returns false. Activations before that one keep their new names
        /// and later ones stay untouched; an empty list returns true.
        /// </summary>
        private bool FillDatiExtActivation(List<LicService.LicUtenteProdAttiv> cActivations)
        {
            //trovo il prodotto relativo alla licenza
            foreach (LicService.LicUtenteProdAttiv cActivation in cActivations)
            {
                PelvaRia.MPProduct cExtProd = MapService.GetProductByCodAttivazione(cActivation.CsCodProdAttiv);
                if (cExtProd == null)
                {
                    return false;
                }
                cActivation.CsProductName = cExtProd.Name;
                
            }
            return true;
        }

        /// <summary>
        /// Sends a command and its parameter to the service and returns the text result in
        /// csResult. The client is declared outside try so that finally can reach it.
        /// </summary>
        public LicService.eStatus ExecuteCommand(string csCommand, string csParameter, out string csResult)
        {
            csResult = string.Empty;
            LicService.Service cService = null;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;
                cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                

                nStat = cService.ExecuteCommand(csCommand, csParameter, out csResult);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // The finally block disposes the client whether the call succeeds, returns a
                // failure status or throws; the null check covers a throw before the client was
                // assigned.
                if (cService != null)
                {
                    cService.Dispose();
                }
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// A null activation throws before any client is made, and the message uses
        /// LicStatus.eStatus, so it reads "Custom Error: OBJ_REQUIRED". UpdateLicenseToDb instead
        /// returns that status. bForceUpdate is forwarded unchanged.
        /// </summary>
        public LicService.eStatus ActivateSerialeProdotto(bool bForceUpdate, LicService.LicUtenteProdAttiv cLicAttiv, out string csMess)
        {
            csMess = string.Empty;

            if (cLicAttiv == null)
            {
                throw new Exception("Custom Error: " + LicStatus.eStatus.OBJ_REQUIRED);
            }

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                
                nStat = cService.ActivateSerialeProdotto(bForceUpdate, cLicAttiv, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Supplies the count read by LicStatisticsObj.NProdsAttivati; nCnt stays 0 unless the
        /// service sets it.
        /// </summary>
        public LicService.eStatus GetCntProdotti(out int nCnt, out string csMess)
        {
            nCnt = 0;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                                
                nStat = cService.GetCntProdotti(out nCnt, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Supplies the total read by LicStatisticsObj.NAttivEffettuate; nSum starts at 0 and is
        /// then taken from the service.
        /// </summary>
        public LicService.eStatus GetSumActivations(out int nSum, out string csMess)
        {
            nSum = 0;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                                
                nStat = cService.GetSumActivations(out nSum, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Supplies the total read by LicStatisticsObj.NAttivEmesse; it follows the same pattern as
        /// GetSumActivations.
        /// </summary>
        public LicService.eStatus GetSumActivationEmesse(out int nSum, out string csMess)
        {
            nSum = 0;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;
                                
                nStat = cService.GetSumActivationEmesse(out nSum, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// Source of the grouped counts kept by LicCountGroupProds.SetGroupProd; cGroupByProd
        /// starts null and is then set from the service's out value.
        /// </summary>
        public LicService.eStatus GetCountLicensesGroupByProd(out LicService.LicGroupByProdObj cGroupByProd, out string csMess)
        {
            cGroupByProd = null;
            csMess = string.Empty;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                nStat = cService.GetCountLicensesGroupByProd(out cGroupByProd, out csMess);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;

        }

        #region HARD KEY ATTIV
        /// <summary>
        /// Methods from here on also call SetServiceHeaderLicense on the client before the service
        /// call and return no message string, only the status and the object.
        /// </summary>
        public LicService.eStatus SaveLicHardKeyAttivToDb(LicService.LicHardwareKeyAttiv cLicAtt, out LicService.LicHardwareKeyAttiv cSavedLicAttiv)
        {
            cSavedLicAttiv = null;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                // Runs after the client is built and before the service call, so the header is in
                // place for this client's request.
                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.SaveLicHardKeyAttivToDb(cLicAtt, out cSavedLicAttiv);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        public LicService.eStatus UpdateLicHardKeyAttivToDb(LicService.LicHardwareKeyAttiv cLicAttiv)
        {
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.UpdateLicHardKeyAttivToDb(cLicAttiv);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// eState is nullable and forwarded as is; what a null state selects is decided by the
        /// service. cLicAttiv is null before the call.
        /// </summary>
        public LicService.eStatus GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKey(string csCodCliente, string csCodProdotto, string csIdHrdKey, LicService.eStatoAttivazioneKey? eState, out LicService.LicHardwareKeyAttiv cLicAttiv)
        {
            cLicAttiv = null;

            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.GetLicHardKeyAttivByCodCliente_CodProd_IdHrdKey(csCodCliente, csCodProdotto, csIdHrdKey, eState, out cLicAttiv);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        #endregion

        #region HARD KEY

        /// <summary>
        /// cSavedLic is assigned only by the service call; if the call throws, the method exits
        /// through the rethrow.
        /// </summary>
        public LicService.eStatus SaveLicHardKeyToDb(LicService.LicHardwareKey cLic, out LicService.LicHardwareKey cSavedLic)
        {
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.SaveLicHardKeyToDb(cLic, out cSavedLic);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        public LicService.eStatus UpdateLicHardKeyToDb(LicService.LicHardwareKey cLic)
        {
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.UpdateLicHardKeyToDb(cLic);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }
            }
            catch (Exception exc)
            {
                throw exc;
            }

            return LicService.eStatus.SUCCESS;
        }

        /// <summary>
        /// The array is declared outside try so that the finally block can clear it on every path,
        /// including failures and exceptions.
        /// </summary>
        public LicService.eStatus GetLicHardKeyAttivByCodCliente(string csCodCliente, LicService.eStatoAttivazioneKey? eState, out List<LicService.LicHardwareKeyAttiv> cLicAttivs)
        {
            cLicAttivs = null;

            LicService.LicHardwareKeyAttiv[] cLicAttivsArray = null;
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.GetLicHardKeyAttivByCodCliente(csCodCliente, eState, out cLicAttivsArray);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }

                // The List copies the element references out of the array, so clearing the array
                // afterwards does not empty the List.
                cLicAttivs = new List<LicService.LicHardwareKeyAttiv>(cLicAttivsArray);
            }
            catch (Exception exc)
            {
                throw exc;
            }
            finally
            {
                // Array.Clear sets only the array's slots to null; the List built above keeps its
                // own references, so the caller still gets every element.
                if(cLicAttivsArray!= null)
                {
                    Array.Clear(cLicAttivsArray, 0, cLicAttivsArray.Length);
                    cLicAttivsArray = null;
                }
            }

            return LicService.eStatus.SUCCESS;
        }


        /// <summary>
        /// Returns the service's bool directly with no status value, so a failed call shows up only
        /// as an exception.
        /// </summary>
        public bool IsHardwareKeyActive(string csSerialeCliente, string csCodProdotto, string csIdHrdKey)
        {
            try
            {
                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                return cService.IsHardwareKeyActive(csSerialeCliente, csCodProdotto, csIdHrdKey);
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        /// <summary>
        /// nCount comes only from the service's out parameter, and the status is returned inside
        /// the try, so nothing runs after the try/catch.
        /// </summary>
        public LicService.eStatus GetHardwareKeyCountActivations(string csCodCliente, string csCodProdAttiv, string csIdHrdKey, out int nCount)
        {
            try
            {
                LicService.eStatus nStat = LicService.eStatus.SUCCESS;

                LicService.Service cService = new LicService.Service();
                cService.Url = Resource1.m_csUrLicenseService;

                ServiceAccessSupport.SetServiceHeaderLicense(cService);


                nStat = cService.GetHardwareKeyCountActivations(csCodCliente, csCodProdAttiv, csIdHrdKey, out nCount);
                if (nStat != LicService.eStatus.SUCCESS)
                {
                    return nStat;
                }

                return LicService.eStatus.SUCCESS;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }


        #endregion
    }
}
