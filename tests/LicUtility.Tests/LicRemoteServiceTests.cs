using System;
using System.Collections.Generic;
using LicUtility.LicService;
using Xunit;

namespace LicUtility.Tests
{
    public class LicRemoteServiceTests
    {
        [Fact]
        public void ServiceUrlDefaultsToTheResourceAddress()
        {
            Assert.StartsWith("https://", LicRemoteService.ServiceUrl);
        }

        [Fact]
        public void ExecuteCommandIsRefusedByTheService()
        {
            using (StandIn cStandIn = new StandIn())
            {
                string csResult = "not touched";
                Assert.True(StandIn.Refused(() => new LicRemoteService().ExecuteCommand("1000", "param", out csResult)));
                Assert.Equal(string.Empty, csResult);
                Assert.True(cStandIn.Received("ExecuteCommand"));
            }
        }

        [Fact]
        public void ActivationsBySerialAreRefused()
        {
            using (StandIn cStandIn = new StandIn())
            {
                List<LicUtenteProdAttiv> cAttivs = new List<LicUtenteProdAttiv>();
                string csMess;
                Assert.True(StandIn.Refused(() => new LicRemoteService().GetActivationBySeriale2("SERIAL", true, out cAttivs, out csMess)));
                Assert.Null(cAttivs);
                Assert.True(cStandIn.Received("GetActivationsBySeriale2"));
            }
        }

        [Fact]
        public void ExistLicenseByCodeReportsTheServiceRefusal()
        {
            using (StandIn cStandIn = new StandIn())
            {
                string csMess;
                Assert.True(StandIn.Refused(() => new LicRemoteService().ExistLicenseByCodCliente_CodLicenza("1", "CODE", out csMess)));
            }
        }

        [Fact]
        public void HardwareKeyIsNotActive()
        {
            using (StandIn cStandIn = new StandIn())
            {
                bool bActive;
                try { bActive = AnlSentinelKey.IsHardwareKeyActive("SERIAL", "PROD", "KEY"); }
                catch (Exception) { bActive = false; }
                Assert.False(bActive);
                Assert.True(cStandIn.Received("IsHardwareKeyActive"));
            }
        }

        [Fact]
        public void MissingObjectsAreAnsweredWithoutTheService()
        {
            string csMess;
            Assert.Equal(eStatus.OBJ_REQUIRED, new LicRemoteService().UpdateLicenseToDb(null, out csMess));
            Exception cEx = Assert.ThrowsAny<Exception>(() => new LicRemoteService().ActivateSerialeProdotto(false, null, out csMess));
            Assert.Contains("OBJ_REQUIRED", cEx.Message);
        }

        [Fact]
        public void StatisticsAndGroupCountsFailWhenRefused()
        {
            using (StandIn cStandIn = new StandIn())
            {
                Assert.ThrowsAny<Exception>(() => new LicStatisticsObj().NAttivEffettuate);
                LicCountGroupProds cGroup = new LicCountGroupProds();
                Assert.ThrowsAny<Exception>(() => cGroup.SetGroupProd());
                Assert.Null(cGroup.CGroup);
            }
        }

        [Fact]
        public void SentinelDongleIsAbsent()
        {
            string csId, csMess;
            Assert.NotEqual(0, AnlSentinelKey.ExistKey());
            Assert.False(AnlSentinelKey.RetrieveIdHrdKey(out csId, out csMess));
            Assert.Equal(string.Empty, csId);
            Assert.Equal("Nessuna chiave hardware trovata", csMess);
        }

        [Fact]
        public void ActivationRecordsMatchOnCustomerSerialAndProduct()
        {
            Comparer.LicUtenteProdAttivComparer cCmp = new Comparer.LicUtenteProdAttivComparer();
            LicUtenteProdAttiv a = new LicUtenteProdAttiv { CsCodCliente = "1", CsSeriale = "S", CsCodProdAttiv = "P" };
            LicUtenteProdAttiv b = new LicUtenteProdAttiv { CsCodCliente = "1", CsSeriale = "S", CsCodProdAttiv = "P" };
            LicUtenteProdAttiv c = new LicUtenteProdAttiv { CsCodCliente = "1", CsSeriale = "S", CsCodProdAttiv = "Q" };
            Assert.True(cCmp.Equals(a, b));
            Assert.Equal(cCmp.GetHashCode(a), cCmp.GetHashCode(b));
            Assert.False(cCmp.Equals(a, c));
            Assert.False(cCmp.Equals(a, null));
            Assert.True(cCmp.Equals(null, null));
        }
    }
}
