/*
 * One test sends a request and a reply split in two over a loopback socket, through Receive and
 * HandlePacket; the other checks that Clear stops handling and that a repeated Init registers each
 * handler once.
 */
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CrystalNetClient;
using Xunit;

public class SessionTests {
    /// <summary>
    /// The length field is four little-endian bytes counting the body plus the two type bytes, with
    /// only the low byte set; Frame(4, "{}") gives 4,0,0,0,33,4 and the two body bytes, eight in
    /// all.
    /// </summary>
    static byte[] Frame(int sub, string body) {
        byte[] data = Encoding.UTF8.GetBytes(body);
        return new byte[] { (byte)(data.Length + 2), 0, 0, 0, 33, (byte)sub }.Concat(data).ToArray();
    }

    [Fact]
    public void OwnInfoGoesOnTheWireAndItsReplyFillsMyInfo() {
        using (TcpClient server = Game.Server()) {
            NetworkStream stream = server.GetStream();
            Game.Mgr.OnC2104_Balance_OwnInfo();
            byte[] sent = new byte[8];
            for (int read = 0; read < 8; read += stream.Read(sent, read, 8 - read)) { }
            Assert.Equal(Frame(4, "{}"), sent);

            byte[] reply = Frame(4, "{\"own\":{\"cid\":77}}");
            // Seven bytes stop inside the body, so Receive must hold the partial frame.
            stream.Write(reply, 0, 7);
            Thread.Sleep(100);
            Assert.Null(Session.session.Receive());  // not whole yet
            stream.Write(reply, 7, reply.Length - 7);
            NetworkPacket packet = null;
            for (int i = 0; packet == null && i < 100; i++) {
                Thread.Sleep(20);
                packet = Session.session.Receive();
            }
            PluginSingleton<ProtolHandler>.Instance.HandlePacket(packet);
            Assert.Equal(77, Game.Mgr.myInfo.cid);
        }
    }

    [Fact]
    public void AfterClearNothingIsHandledAndASecondInitRunsEachHandlerOnce() {
        BalanceArenaMgr mgr = Game.Mgr;
        mgr.Init();
        // Starts recordList from an empty review list, so only the following 0x14 counts toward
        // Assert.Single.
        Game.Push(0x09, new { fightReview = new object[0] });
        Game.Push(0x14, new { fightReview = new { saveTime = 1 } });
        Assert.Single(mgr.recordList);

        mgr.Clear();
        Game.Push(0x14, new { fightReview = new { saveTime = 2 } });
        Game.Push(0x04, new { own = new { cid = 5 } });
        Assert.Single(mgr.recordList);
        Assert.NotEqual(5, mgr.myInfo.cid);

        mgr.Init();
        Game.Push(0x14, new { fightReview = new { saveTime = 3 } });
        Assert.Equal(2, mgr.recordList.Count);
    }
}
