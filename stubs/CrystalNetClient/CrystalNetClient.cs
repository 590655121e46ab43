// Stand-in for the network client library: a packet and a TCP session, only the members that
// this client and the game server stand-in call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;

namespace CrystalNetClient {
    public class NetworkPacket {
        public int main;
        public int sub;
        public string body;  //the message's data as JSON

        public NetworkPacket(int main, int sub, string body) {
            this.main = main;
            this.sub = sub;
            this.body = body;
        }

        public T GetPacketData<T>() {
            return JsonConvert.DeserializeObject<T>(body);
        }

        // A frame: the 4-byte little-endian length of what follows, the main byte, the sub byte
        // and the UTF-8 JSON body, written at once.
        public void Write(Stream stream) {
            byte[] data = Encoding.UTF8.GetBytes(body);
            MemoryStream frame = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(frame);
            writer.Write(data.Length + 2);
            writer.Write((byte)main);
            writer.Write((byte)sub);
            writer.Write(data);
            stream.Write(frame.ToArray(), 0, (int)frame.Length);
        }

        // Reads one whole frame; null when the stream ends first.
        public static NetworkPacket Read(Stream stream) {
            BinaryReader reader = new BinaryReader(stream);
            try {
                int length = reader.ReadInt32();
                byte[] frame = reader.ReadBytes(length);
                if (frame.Length < length)
                    return null;
                return new NetworkPacket(frame[0], frame[1], Encoding.UTF8.GetString(frame, 2, length - 2));
            } catch (EndOfStreamException) {
                return null;
            }
        }
    }

    public class Session {
        public static Session session = new Session();

        TcpClient client;
        NetworkStream stream;
        List<byte> pending = new List<byte>();  //what has arrived of frames not yet whole

        public void Connect(string host, int port) {
            if (client != null)
                client.Close();
            client = new TcpClient(host, port);
            stream = client.GetStream();
            pending.Clear();
        }

        public void Send(NetworkPacket packet) {
            packet.Write(stream);
        }

        // The next whole packet that has arrived, or null at once when none has.
        public NetworkPacket Receive() {
            byte[] chunk = new byte[4096];
            while (client.Available > 0)
                pending.AddRange(new ArraySegment<byte>(chunk, 0, stream.Read(chunk, 0, chunk.Length)));
            MemoryStream input = new MemoryStream(pending.ToArray());
            NetworkPacket packet = NetworkPacket.Read(input);
            if (packet != null)
                pending.RemoveRange(0, (int)input.Position);
            return packet;
        }
    }
}
