using System;
using System.ServiceModel;
using MapSoapServer;
using SelraVo;
using Xunit;

namespace SelraVo.Tests
{
    /// <summary>
    /// The helper against the local stand-in service: the service URL is the client's own setting,
    /// pointed at the stand-in on 127.0.0.1.
    /// </summary>
    public class ServiceConnectHelperTests : IDisposable
    {
        private readonly MapService m_cService = new MapService();
        private readonly ServiceHost m_cHost;
        private readonly string m_csUrl;

        public ServiceConnectHelperTests()
        {
            m_cService.AddAccount("mario", "segreta");
            m_cHost = Server.Start(m_cService);
            m_csUrl = m_cHost.BaseAddresses[0].ToString();
        }

        public void Dispose()
        {
            m_cHost.Close();
        }

        [Fact]
        public void ConnectService_SendsLoginHeader_AndDisconnects()
        {
            ServiceConnectHelper.ConnectService(7, m_csUrl, false, null, null, null, "MapService", "mario", "segreta", out IMapService cService, out OperationContextScope cScope);

            OblaLix cSeen = cService.WhoAmI();
            cService.SetValue("k", "v1");
            Assert.Equal("v1", cService.GetValue("k"));
            Assert.Equal("mario", cSeen.Login);
            Assert.Equal(7, cSeen.IdNation);
            Assert.Equal(1, cSeen.LoggedUserId);

            ServiceConnectHelper.Disconnect((ICommunicationObject)cService, cScope);
            Assert.Equal(CommunicationState.Closed, ((ICommunicationObject)cService).State);
        }

        [Fact]
        public void ContextScopesByThread_AreDisposedNewestFirst()
        {
            ServiceConnectHelper.ConnectService(1, m_csUrl, false, null, null, null, "MapService", "mario", "segreta", out IMapService cFirst, out OperationContextScope cScope1);
            ServiceConnectHelper.AddContextScopeByThread(cScope1);
            ServiceConnectHelper.ConnectService(1, m_csUrl, false, null, null, null, "MapService", "mario", "segreta", out IMapService cSecond, out OperationContextScope cScope2);
            ServiceConnectHelper.AddContextScopeByThread(cScope2);
            Assert.Equal("mario", cSecond.WhoAmI().Login);

            ServiceConnectHelper.DisposeContextScopeByThread();

            Assert.Null(OperationContext.Current);
            ((ICommunicationObject)cFirst).Close();
            ((ICommunicationObject)cSecond).Close();
        }

        [Fact]
        public void SetSoapHeader_KeepsTheHeaderAlreadySet()
        {
            OblaLix cHeader = new OblaLix() { Login = "mario", Psw = "segreta", ClientId = "c1" };
            ServiceConnectHelper.ConnectService(m_csUrl, "MapService", false, null, null, null, cHeader, out IMapService cService, out OperationContextScope cScope);

            ServiceConnectHelper.SetSoapHeader(new OblaLix() { Login = "altro", Psw = "x" });

            OblaLix cSeen = cService.WhoAmI();
            Assert.Equal("mario", cSeen.Login);
            Assert.Equal("c1", cSeen.ClientId);
            Assert.Equal(1, cSeen.IdNation);
            ServiceConnectHelper.Disconnect((ICommunicationObject)cService, cScope);
        }

        [Fact]
        public void MissingHeaderOrService_Throws()
        {
            Assert.Throws<Exception>(() => ServiceConnectHelper.ConnectService(m_csUrl, "MapService", false, null, null, null, null, out IMapService cService, out OperationContextScope cScope));
            Assert.Throws<Exception>(() => ServiceConnectHelper.Disconnect(null, null));
            Assert.Null(OperationContext.Current);
        }
    }
}
