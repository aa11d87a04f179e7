using System;
using System.Text;
using NetworkInstanceGuard;
using Xunit;

namespace NetworkInstanceGuard.Tests
{
    public class NetworkMessageTests
    {
        [Fact]
        public void HeartbeatRoundTripsThroughItsPacket()
        {
            Guid cId = Guid.NewGuid();
            NetworkMessage cSent = NetworkMessage.Create(MessageType.Heartbeat, cId, "Module", 1234, "PC-1");
            byte[] baPacket = cSent.Serialize();

            Assert.Equal(new byte[] { (byte)'N', (byte)'I', (byte)'G', 1 }, new ArraySegment<byte>(baPacket, 0, 4));
            Assert.Contains("\"t\":3", Encoding.UTF8.GetString(baPacket, 4, baPacket.Length - 4));

            NetworkMessage cReceived;
            Assert.True(NetworkMessage.TryDeserialize(baPacket, out cReceived));
            Assert.Equal(cSent, cReceived);
        }

        [Fact]
        public void ForeignOrBrokenPacketsAreRejected()
        {
            NetworkMessage cMessage;
            Assert.False(NetworkMessage.TryDeserialize(Encoding.UTF8.GetBytes("{\"t\":3}"), out cMessage));
            Assert.False(NetworkMessage.TryDeserialize(new byte[] { (byte)'N', (byte)'I', (byte)'G', 1 }, out cMessage));
            Assert.False(NetworkMessage.TryDeserialize(new byte[] { (byte)'N', (byte)'I', (byte)'G', 1, (byte)'{' }, out cMessage));
            Assert.Null(cMessage);
        }

        [Fact]
        public void PeerExpiresAfterItsLastHeartbeat()
        {
            PeerInfo cPeer = new PeerInfo { LastSeen = DateTimeOffset.UtcNow.AddSeconds(-10) };
            Assert.True(cPeer.IsExpired(TimeSpan.FromSeconds(5)));
            Assert.False(cPeer.IsExpired(TimeSpan.FromSeconds(30)));
        }
    }
}
