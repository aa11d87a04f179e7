using System;
using System.Threading.Tasks;
using CloudServices;
using RentaRo.Api;
using Utility.Status;
using Xunit;

namespace RentaRo.Api.Tests
{
    /// <summary>The local cloud stand-in, started in-process on a free port of 127.0.0.1.</summary>
    public sealed class CloudFixture : IDisposable
    {
        public const string USER = "mario.rossi@example.org", PASSWORD = "segreta";

        public StandInServer Server { get; } = new StandInServer();

        public CloudFixture()
        {
            Server.AddUser(USER, PASSWORD);
            Server.Start();
        }

        /// <summary>A client as the callers build it, with its RestUrl set to the stand-in.</summary>
        public ApiClient NewClient() => new ApiClient(new ApiClientSettings { RestUrl = Server.BaseUrl });

        public async Task<ApiClient> SignedIn()
        {
            ApiClient cApi = NewClient();
            Assert.Equal(eStatus.SUCCESS, (await cApi.RentaRo.Login(USER, PASSWORD)).Status);
            return cApi;
        }

        public void Dispose() => Server.Dispose();
    }
}
