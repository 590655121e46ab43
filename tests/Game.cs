using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using CrystalNetClient;
using Newtonsoft.Json;
using Xunit;

// The manager and the handlers are one instance each, shared by every test.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game {
    // The manager as the program starts it: Init() again registers nothing twice.
    public static BalanceArenaMgr Mgr {
        get {
            PluginSingleton<BalanceArenaMgr>.Instance.Init();
            return PluginSingleton<BalanceArenaMgr>.Instance;
        }
    }

    // Hands a packet of main type 33 to ProtolHandler, as the frame loop does.
    public static void Push(int sub, object data) {
        PluginSingleton<ProtolHandler>.Instance.HandlePacket(new NetworkPacket(33, sub, JsonConvert.SerializeObject(data)));
    }

    // The far end of Session.session, connected on loopback to a listener of the test's own.
    public static TcpClient Server() {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Session.session.Connect(IPAddress.Loopback.ToString(), ((IPEndPoint)listener.LocalEndpoint).Port);
        TcpClient server = listener.AcceptTcpClient();
        listener.Stop();
        return server;
    }

    // A new player, so that no setting saved by an earlier run is found.
    public static long NewPlayer() {
        return PluginSingleton<PlayerInforMgr>.Instance.playerInfo.id = DateTime.UtcNow.Ticks;
    }

    // Free ids 1 and 4 lend the same quality-17 card; 2 and 5 are support cards (starLevel 7); 3 is normal.
    public static void Cards() {
        RefBalanceCard.balanceFreeCard = new Dictionary<int, RefBalanceCard> {
            [1] = new RefBalanceCard { ID = 101, quality = 17 },
            [2] = new RefBalanceCard { ID = 102, starLevel = 7 },
            [3] = new RefBalanceCard { ID = 103 },
            [4] = new RefBalanceCard { ID = 101, quality = 17 },
            [5] = new RefBalanceCard { ID = 105, starLevel = 7 },
        };
    }
}
