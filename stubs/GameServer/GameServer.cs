// Stand-in for the game server: it computes nothing. Arguments: a port and a replies file, a JSON
// object from request id (such as "2103") to the messages sent back, [{"id": "2101", "data": {...}}].
// It listens on 127.0.0.1, serves one client after another, and prints each request's id and body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CrystalNetClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class Reply {
    public string id;
    public JToken data;
}

static class GameServer {
    static void Main(string[] args) {
        var replies = JsonConvert.DeserializeObject<Dictionary<string, List<Reply>>>(File.ReadAllText(args[1]));
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("listening on " + listener.LocalEndpoint);
        while (true) {
            using (TcpClient client = listener.AcceptTcpClient()) {
                Stream stream = client.GetStream();
                try {
                    NetworkPacket request;
                    while ((request = NetworkPacket.Read(stream)) != null) {
                        string id = request.main.ToString("x2") + request.sub.ToString("x2");
                        Console.WriteLine(id + " " + request.body);
                        List<Reply> list;
                        if (!replies.TryGetValue(id, out list))
                            continue;
                        foreach (Reply reply in list)
                            new NetworkPacket(Convert.ToInt32(reply.id.Substring(0, 2), 16), Convert.ToInt32(reply.id.Substring(2), 16), reply.data.ToString(Formatting.None)).Write(stream);
                    }
                } catch (IOException) {
                    // the client went away
                }
            }
        }
    }
}
